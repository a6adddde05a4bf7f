namespace CYVEREX.Framework
{
    #region Using Directives

    using System;
    using System.Collections.Generic;

    using TalriTia.Net.Annotations;
    using TalriTia.Net.Diagnostics;

    #endregion

    /// <summary>
    /// Disposes the resources it was given, one by one on request or all together.
    /// </summary>
    public sealed class ResourceDisposeManager : IResourceDisposeManager
    {
        #region Constants and Fields

        private readonly List<IDisposable> resources;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ResourceDisposeManager"/> class.
        /// </summary>
        /// <param name="resources">The resources to dispose.</param>
        public ResourceDisposeManager([NotNull] IEnumerable<IDisposable> resources)
        {
            Validate.ArgumentNotNull(resources, "resources");

            this.resources = new List<IDisposable>(resources);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Disposes every resource that is still held.
        /// </summary>
        public void Dispose()
        {
            var disposables = this.resources.ToArray();
            this.resources.Clear();
            foreach (var disposable in disposables)
            {
                disposable.Dispose();
            }
        }


        /// <summary>
        /// Disposes one resource; it is not disposed again with the others.
        /// </summary>
        /// <param name="disposable">The resource to dispose.</param>
        public void Dispose([NotNull] IDisposable disposable)
        {
            Validate.ArgumentNotNull(disposable, "disposable");

            this.resources.Remove(disposable);
            disposable.Dispose();
        }

        #endregion
    }
}
