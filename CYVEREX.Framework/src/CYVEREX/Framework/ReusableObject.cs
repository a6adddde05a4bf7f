namespace CYVEREX.Framework
{
    #region Using Directives

    using System;

    using TalriTia.Net.Annotations;

    #endregion

    /// <summary>
    /// An object that is disposed once, or, when a <see cref="ReusableObjectFactory{T}"/> handed it out, goes back to that
    /// factory's pool on <see cref="Dispose"/> to be handed out again.
    /// </summary>
    public abstract class ReusableObject : IDisposable
    {
        #region Fields

        private bool isDisposed;

        /// <summary>
        /// The factory that handed this object out and takes it back on Dispose; null while pooled or not pooled at all.
        /// </summary>
        private IReusableObjectOwner owner;

        #endregion

        #region Public Events

        /// <summary>
        /// Occurs once, when this object is disposed for good (not when it goes back to its pool).
        /// </summary>
        public event EventHandler Disposed;

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the identifier of this object, if any.
        /// </summary>
        [CanBeNull]
        public string Id { get; protected set; }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Returns this object to the factory that handed it out, or else disposes it once.
        /// </summary>
        public void Dispose()
        {
            if (this.owner != null)
            {
                IReusableObjectOwner factory = this.owner;
                this.owner = null;
                this.OnReleased();
                factory.Release(this);
                return;
            }

            if (this.isDisposed)
            {
                return;
            }

            this.isDisposed = true;
            this.OnDisposed(true);

            EventHandler handler = this.Disposed;
            this.Disposed = null;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }

            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Returns a user-readable string that identifies this object.
        /// </summary>
        /// <returns>A user-readable string.</returns>
        [NotNull]
        public virtual string ToDebugVisualizerString()
        {
            return this.GetType().Name;
        }

        #endregion

        #region Internal Methods

        internal void SetOwner([CanBeNull] IReusableObjectOwner value)
        {
            this.owner = value;
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Called once when this object is disposed for good.
        /// </summary>
        /// <param name="disposing"><c>true</c> when called from <see cref="Dispose"/>.</param>
        protected virtual void OnDisposed(bool disposing)
        {
        }

        /// <summary>
        /// Called when this object goes back to the pool of the factory that handed it out.
        /// </summary>
        protected virtual void OnReleased()
        {
        }

        #endregion
    }

    /// <summary>
    /// A pool that takes back the objects it handed out.
    /// </summary>
    internal interface IReusableObjectOwner
    {
        void Release([NotNull] ReusableObject instance);
    }
}
