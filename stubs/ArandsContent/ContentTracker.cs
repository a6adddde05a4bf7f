// Stand-in for Arands.Content.ContentTracker, an outside XNA content library that can't be had here.
// It hands every call on to MonoGame's ContentManager and counts the loads of each asset, so that
// Release unloads an asset only when the last of its users releases it.
namespace Arands.Content
{
    #region Using Directives

    using System;
    using System.Collections.Generic;

    using Microsoft.Xna.Framework.Content;

    #endregion

    /// <summary>
    /// Loads assets through a <see cref="ContentManager"/> and counts how often each one is in use.
    /// </summary>
    public class ContentTracker : IDisposable
    {
        #region Constants and Fields

        private readonly ContentManager contentManager;

        /// <summary>
        /// Load counts per asset name, keyed the way MonoGame keys its own cache.
        /// </summary>
        private readonly Dictionary<string, int> references = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ContentTracker"/> class.
        /// </summary>
        /// <param name="serviceProvider">The service provider of the game.</param>
        public ContentTracker(IServiceProvider serviceProvider)
        {
            this.contentManager = new ContentManager(serviceProvider);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ContentTracker"/> class.
        /// </summary>
        /// <param name="serviceProvider">The service provider of the game.</param>
        /// <param name="rootDirectory">The root directory of the content.</param>
        public ContentTracker(IServiceProvider serviceProvider, string rootDirectory)
        {
            this.contentManager = new ContentManager(serviceProvider, rootDirectory);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the root directory of the content.
        /// </summary>
        public string RootDirectory
        {
            get
            {
                return this.contentManager.RootDirectory;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Loads an asset and counts one more user of it.
        /// </summary>
        /// <typeparam name="T">The asset type.</typeparam>
        /// <param name="assetName">The asset name, relative to the root directory.</param>
        /// <returns>The asset; the same object for every user.</returns>
        public T Load<T>(string assetName)
        {
            var result = this.contentManager.Load<T>(assetName);
            var key = GetKey(assetName);
            int count;
            this.references.TryGetValue(key, out count);
            this.references[key] = count + 1;
            return result;
        }

        /// <summary>
        /// Counts one user less of an asset and unloads it when nobody uses it any more.
        /// </summary>
        /// <param name="assetName">The asset name, relative to the root directory.</param>
        public void Release(string assetName)
        {
            var key = GetKey(assetName);
            int count;
            if (!this.references.TryGetValue(key, out count))
            {
                return;
            }

            if (count > 1)
            {
                this.references[key] = count - 1;
                return;
            }

            this.references.Remove(key);
            this.contentManager.UnloadAsset(assetName);
        }

        /// <summary>
        /// Unloads every asset, whoever uses it.
        /// </summary>
        public void Unload()
        {
            this.references.Clear();
            this.contentManager.Unload();
        }

        /// <summary>
        /// Releases the content manager.
        /// </summary>
        public void Dispose()
        {
            this.references.Clear();
            this.contentManager.Dispose();
        }

        #endregion

        #region Methods

        private static string GetKey(string assetName)
        {
            return assetName.Replace('\\', '/');
        }

        #endregion
    }
}
