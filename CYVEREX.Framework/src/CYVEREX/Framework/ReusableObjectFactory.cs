namespace CYVEREX.Framework
{
    #region Using Directives

    using System;
    using System.Collections.Generic;

    using TalriTia.Net.Annotations;

    #endregion

    /// <summary>
    /// Hands out instances of <typeparamref name="T"/> from a pool, creating new ones when the pool is empty. An instance
    /// comes back to the pool when its user disposes it.
    /// </summary>
    /// <typeparam name="T">The type of the pooled objects.</typeparam>
    public abstract class ReusableObjectFactory<T> : IReusableObjectOwner, IDisposable
        where T : ReusableObject
    {
        #region Fields

        private readonly HashSet<T> handedOut = new HashSet<T>(ReferenceEqualityComparer.Instance);

        private readonly Stack<T> pool = new Stack<T>();

        private bool isDisposed;

        #endregion

        #region Public Events

        /// <summary>
        /// Occurs when an instance comes back to the pool; the event data is that instance.
        /// </summary>
        public event EventHandler<T> InstanceReleased;

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Disposes the pooled and the handed-out instances for good.
        /// </summary>
        public void Dispose()
        {
            if (this.isDisposed)
            {
                return;
            }

            this.isDisposed = true;

            var instances = new List<T>(this.handedOut);
            instances.AddRange(this.pool);
            this.handedOut.Clear();
            this.pool.Clear();

            foreach (T instance in instances)
            {
                instance.SetOwner(null);
                instance.Dispose();
            }

            this.InstanceReleased = null;
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Hands out a pooled instance, or a new one when the pool is empty.
        /// </summary>
        /// <returns>The instance; disposing it returns it to this factory.</returns>
        [NotNull]
        public T Get()
        {
            return this.GetInstance();
        }

        #endregion

        #region Explicit Interface Methods

        void IReusableObjectOwner.Release(ReusableObject instance)
        {
            var item = (T)instance;
            if (!this.handedOut.Remove(item))
            {
                return;
            }

            this.pool.Push(item);
            this.OnInstanceReleased(item);

            EventHandler<T> handler = this.InstanceReleased;
            if (handler != null)
            {
                handler(this, item);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Creates a new instance when the pool is empty.
        /// </summary>
        /// <returns>The new instance.</returns>
        [NotNull]
        protected abstract T CreateNewInstance();

        /// <summary>
        /// Hands out a pooled instance, or a new one when the pool is empty.
        /// </summary>
        /// <returns>The instance; disposing it returns it to this factory.</returns>
        [NotNull]
        protected T GetInstance()
        {
            T instance = this.pool.Count > 0 ? this.pool.Pop() : this.CreateNewInstance();
            instance.SetOwner(this);
            this.handedOut.Add(instance);
            this.OnInstanceAdded(instance);
            return instance;
        }

        /// <summary>
        /// Called when an instance is handed out.
        /// </summary>
        /// <param name="instance">The instance.</param>
        protected virtual void OnInstanceAdded([NotNull] T instance)
        {
        }

        /// <summary>
        /// Called when an instance comes back to the pool.
        /// </summary>
        /// <param name="instance">The instance.</param>
        protected virtual void OnInstanceReleased([NotNull] T instance)
        {
        }

        #endregion
    }
}
