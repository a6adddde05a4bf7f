/*
 * Resolves class-typed entities by type, by name or from a class-typed argument, and each Resolve
 * is declared to return non-null. Each TryResolve overload mirrors a Resolve overload but reports
 * success as a bool, with an out value that may be null. ResolveAll returns a non-null list, and
 * For starts a fluent resolution.
 */
namespace CYVEREX.Framework.DependencyInjection
{
    #region Using Directives

    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;

    using TalriTia.Net.Annotations;

    using CYVEREX.Framework.DependencyInjection.Fluent;
    using NotNullAttribute = TalriTia.Net.Annotations.NotNullAttribute;
    
    #endregion

    public interface IInstanceResolver
    {
        /// <summary>
        /// The name For reads fluently but matches a keyword in some languages, so the analyser
        /// rule against keyword names is suppressed here.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "For",
            Justification = "This is Fluent interface: it's supposed to be this way.")]
        [NotNull]
        IFluentGenericResolver<TEntity> For<TEntity>() where TEntity : class;


        [NotNull]
        TEntity Resolve<TEntity>()
            where TEntity : class;


        [NotNull]
        TEntity Resolve<TEntity>([NotNull] string name)
            where TEntity : class;


        [NotNull]
        TEntity Resolve<TEntity, TArgument>([NotNull] TArgument argument)
            where TEntity : class
            where TArgument : class;


        [NotNull]
        IList<TEntity> ResolveAll<TEntity>()
            where TEntity : class;


        /// <summary>
        /// Check the returned bool before using entity, since the out value is declared as possibly
        /// null.
        /// </summary>
        bool TryResolve<TEntity>([CanBeNull] out TEntity entity)
            where TEntity : class;


        bool TryResolve<TEntity>([NotNull] string name, [CanBeNull] out TEntity entity)
            where TEntity : class;


        bool TryResolve<TEntity, TArgument>([NotNull] TArgument argument, [CanBeNull] out TEntity entity)
            where TEntity : class
            where TArgument : class;
    }
}
