using System.Diagnostics.CodeAnalysis;
using TalriTia.Net.Annotations;
using NotNullAttribute = TalriTia.Net.Annotations.NotNullAttribute;

namespace CYVEREX.Framework.DependencyInjection.Fluent
{
    /// <summary>
    ///   Combines <see cref="IFluentResolver{TEntity}"/> and the named resolution part.
    /// </summary>
    public interface IFluentGenericResolver<TEntity> : IFluentResolver<TEntity>
        where TEntity : class
    {
        /// <summary>
        ///   Gets the resolver instance which defines the resolution name.
        /// </summary>
        /// <param name="name">The dependency name.</param>
        /// <returns>
        ///   The resolver instance.
        /// </returns>
        [NotNull]
        IFluentResolver<TEntity> Named([NotNull] string name);

        /// <summary>
        ///   Gets the resolver instance with the dependency resolution argument.
        /// </summary>
        /// <typeparam name="TArgument">The type of the parameters.</typeparam>
        /// <param name="argument">The parameters.</param>
        /// <returns>
        ///   The resolver instance.
        /// </returns>
        [NotNull]
        [SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords"
            , MessageId = "With", Justification = "This is Fluent interface: it's supposed to be this way.")]
        IFluentResolver<TEntity> With<TArgument>(TArgument argument) where TArgument : class;
    }
}
