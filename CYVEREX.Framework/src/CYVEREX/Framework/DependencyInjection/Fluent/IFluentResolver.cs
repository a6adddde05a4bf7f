using TalriTia.Net.Annotations;

namespace CYVEREX.Framework.DependencyInjection.Fluent
{
    /// <summary>
    ///   Encapsulates the non-generic basic part of the fluent resolver.
    /// </summary>
    public interface IFluentResolver<TEntity> where TEntity : class
    {
        /// <summary>
        ///   Resolves the fluent dependency instance.
        /// </summary>
        /// <returns>
        ///   The resolved dependency instance.
        /// </returns>
        [NotNull]
        TEntity Resolve();
    }
}
