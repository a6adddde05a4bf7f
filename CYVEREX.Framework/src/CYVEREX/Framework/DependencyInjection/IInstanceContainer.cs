/*
 * Registers ways to build entities, which are then resolved through the inherited
 * IInstanceResolver members. Some RegisterType overloads take a factory delegate that receives the
 * resolver, so a factory can resolve its own dependencies. Others take a ready-made instance.
 * Variants add a name, a singleton flag or both. One overload takes a factory with a class-typed
 * argument, which matches the shape of Resolve<TEntity, TArgument>.
 */
namespace CYVEREX.Framework.DependencyInjection
{
    #region Using Directives

    using System;

    using TalriTia.Net.Annotations;
    
    #endregion

    public interface IInstanceContainer : IDisposable, IInstanceResolver
    {
        #region Public Methods

        void RegisterType<TEntity>([NotNull] Func<IInstanceResolver, TEntity> createInstanceDelegate)
            where TEntity : class;


        void RegisterType<TEntity>([NotNull] Func<IInstanceResolver, TEntity> createInstanceDelegate, [NotNull] string name)
            where TEntity : class;


        void RegisterType<TEntity>([NotNull] Func<IInstanceResolver, TEntity> createInstanceDelegate, bool singleton)
            where TEntity : class;


        void RegisterType<TEntity>([NotNull] Func<IInstanceResolver, TEntity> createInstanceDelegate, [NotNull] string name, bool singleton)
            where TEntity : class;


        void RegisterType<TEntity, TArgument>([NotNull] Func<IInstanceResolver, TArgument, TEntity> createInstanceDelegate)
            where TEntity : class
            where TArgument : class;


        void RegisterType<TEntity>([NotNull] TEntity instance) where TEntity : class;


        void RegisterType<TEntity>([NotNull] TEntity instance, [NotNull] string name)
            where TEntity : class;

        #endregion
    }
}
