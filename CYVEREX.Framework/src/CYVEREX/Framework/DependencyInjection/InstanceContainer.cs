namespace CYVEREX.Framework.DependencyInjection
{
    #region Using Directives

    using System;
    using System.Collections.Generic;

    using TalriTia.Net.Annotations;
    using TalriTia.Net.Diagnostics;

    using CYVEREX.Framework.DependencyInjection.Fluent;

    #endregion

    /// <summary>
    /// Registers factories and instances by type, name and argument type, and resolves them.
    /// </summary>
    /// <remarks>
    /// Every registered type has its own scope under one root <see cref="ResolverContainer"/>; the unnamed
    /// registration of a scope has the empty name. A factory that takes an argument lives one scope deeper,
    /// in the scope of its argument type, so factories of one type that differ only by argument stay apart.
    /// </remarks>
    public sealed class InstanceContainer : IInstanceContainer
    {
        #region Constants and Fields

        private readonly ResolverContainer root = new ResolverContainer();

        #endregion

        #region Public Methods

        /// <summary>
        /// Releases the registrations. Instances created by the container are not disposed.
        /// </summary>
        public void Dispose()
        {
            this.root.Dispose();
        }


        /// <summary>
        /// Starts a fluent resolution of <typeparamref name="TEntity"/>.
        /// </summary>
        public IFluentGenericResolver<TEntity> For<TEntity>() where TEntity : class
        {
            return new FluentResolver<TEntity>(this);
        }


        public void RegisterType<TEntity>(Func<IInstanceResolver, TEntity> createInstanceDelegate)
            where TEntity : class
        {
            this.RegisterType(createInstanceDelegate, string.Empty, false);
        }


        public void RegisterType<TEntity>(Func<IInstanceResolver, TEntity> createInstanceDelegate, string name)
            where TEntity : class
        {
            this.RegisterType(createInstanceDelegate, name, false);
        }


        public void RegisterType<TEntity>(Func<IInstanceResolver, TEntity> createInstanceDelegate, bool singleton)
            where TEntity : class
        {
            this.RegisterType(createInstanceDelegate, string.Empty, singleton);
        }


        public void RegisterType<TEntity>(Func<IInstanceResolver, TEntity> createInstanceDelegate, string name, bool singleton)
            where TEntity : class
        {
            Validate.ArgumentNotNull(createInstanceDelegate, "createInstanceDelegate");
            Validate.ArgumentNotNull(name, "name");

            this.root.GetChildScope<TEntity>().RegisterWithCaching(createInstanceDelegate, name, singleton);
        }


        public void RegisterType<TEntity, TArgument>(Func<IInstanceResolver, TArgument, TEntity> createInstanceDelegate)
            where TEntity : class
            where TArgument : class
        {
            Validate.ArgumentNotNull(createInstanceDelegate, "createInstanceDelegate");

            this.root.GetChildScope<TEntity>().GetChildScope<TArgument>().Register<TArgument>(createInstanceDelegate);
        }


        public void RegisterType<TEntity>(TEntity instance) where TEntity : class
        {
            this.RegisterType(instance, string.Empty);
        }


        public void RegisterType<TEntity>(TEntity instance, string name) where TEntity : class
        {
            Validate.ArgumentNotNull(instance, "instance");

            this.RegisterType<TEntity>(resolver => instance, name, false);
        }


        public TEntity Resolve<TEntity>() where TEntity : class
        {
            return this.Resolve<TEntity>(string.Empty);
        }


        public TEntity Resolve<TEntity>(string name) where TEntity : class
        {
            TEntity entity;
            InvalidOperationException error;
            if (!this.TryResolveNamed(name, out entity, out error))
            {
                throw error;
            }

            return entity;
        }


        public TEntity Resolve<TEntity, TArgument>(TArgument argument)
            where TEntity : class
            where TArgument : class
        {
            TEntity entity;
            InvalidOperationException error;
            if (!this.TryResolveWithArgument(argument, out entity, out error))
            {
                throw error;
            }

            return entity;
        }


        /// <summary>
        /// Creates an instance from every registration of <typeparamref name="TEntity"/>, named or not;
        /// factories that take an argument are left out.
        /// </summary>
        public IList<TEntity> ResolveAll<TEntity>() where TEntity : class
        {
            var result = new List<TEntity>();
            ResolverContainer scope;
            InvalidOperationException error;
            if (this.root.TryGetChild(typeof(TEntity), out scope, out error))
            {
                foreach (var registration in scope.GetRegistrations())
                {
                    result.Add(registration.CreateInstance<TEntity, object>(this, null));
                }
            }

            return result;
        }


        public bool TryResolve<TEntity>(out TEntity entity) where TEntity : class
        {
            return this.TryResolve<TEntity>(string.Empty, out entity);
        }


        public bool TryResolve<TEntity>(string name, out TEntity entity) where TEntity : class
        {
            InvalidOperationException error;
            return this.TryResolveNamed(name, out entity, out error);
        }


        public bool TryResolve<TEntity, TArgument>(TArgument argument, out TEntity entity)
            where TEntity : class
            where TArgument : class
        {
            InvalidOperationException error;
            return this.TryResolveWithArgument(argument, out entity, out error);
        }

        #endregion

        #region Methods

        private bool TryResolveNamed<TEntity>([CanBeNull] string name, [CanBeNull] out TEntity entity, [CanBeNull] out InvalidOperationException error)
            where TEntity : class
        {
            ResolverContainer scope;
            IInstanceFactory registration;
            if (!this.root.TryGetChild(typeof(TEntity), out scope, out error)
                || !scope.TryGetRegistration(name, out registration, out error))
            {
                entity = null;
                return false;
            }

            entity = registration.CreateInstance<TEntity, object>(this, null);
            return true;
        }


        private bool TryResolveWithArgument<TEntity, TArgument>([CanBeNull] TArgument argument, [CanBeNull] out TEntity entity, [CanBeNull] out InvalidOperationException error)
            where TEntity : class
            where TArgument : class
        {
            ResolverContainer scope;
            ResolverContainer argumentScope;
            IInstanceFactory registration;
            if (!this.root.TryGetChild(typeof(TEntity), out scope, out error)
                || !scope.TryGetChild(typeof(TArgument), out argumentScope, out error)
                || !argumentScope.TryGetRegistration(null, out registration, out error))
            {
                entity = null;
                return false;
            }

            entity = registration.CreateInstance<TEntity, TArgument>(this, argument);
            return true;
        }

        #endregion
    }
}
