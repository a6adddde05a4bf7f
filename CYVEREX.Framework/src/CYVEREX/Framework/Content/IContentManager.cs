/*
 * Loads named assets as a chosen type. Release takes a single asset name, Unload takes none, and
 * RootDirectory may be null; instances are also disposable.
 */
namespace CYVEREX.Framework.Content
{
    #region Using Directives

    using System;

    using TalriTia.Net.Annotations;

    #endregion

    public interface IContentManager : IDisposable
    {
        #region Public Properties

        [CanBeNull]
        string RootDirectory { get; }

        #endregion

        #region Public Methods

        [NotNull]
        TAsset Load<TAsset>([NotNull] string assetName);


        void Release([NotNull] string assetName);

        void Unload();

        #endregion
    }
}
