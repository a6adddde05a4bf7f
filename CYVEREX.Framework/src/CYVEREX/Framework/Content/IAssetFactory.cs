/*
 * Turns a file name into a non-null asset object, and reports a non-null Type through AssetType.
 */
namespace CYVEREX.Framework.Content
{
    #region Using Directives

    using System;

    using TalriTia.Net.Annotations;

    #endregion

    public interface IAssetFactory
    {
        #region Public Properties

        [NotNull]
        Type AssetType { get; }

        #endregion

        #region Public Methods

        [NotNull]
        object Load([NotNull] string fileName);

        #endregion
    }
}
