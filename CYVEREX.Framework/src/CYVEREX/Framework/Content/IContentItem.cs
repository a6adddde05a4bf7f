/*
 * Describes a content item by its asset type, culture, name, path and folder, each declared
 * non-null. The attribute marks implementers and their members as used implicitly.
 */
namespace CYVEREX.Framework.Content
{
    #region Using Directives

    using System;
    using System.Globalization;

    using TalriTia.Net.Annotations;

    #endregion
    
    [UsedImplicitly(ImplicitUseKindFlags.InstantiatedNoFixedConstructorSignature, ImplicitUseTargetFlags.WithMembers)]
    public interface IContentItem
    {
        #region Public Properties

        [NotNull]
        Type AssetType { get; }

        [NotNull]
        CultureInfo Culture { get; }

        [NotNull]
        string Name { get; }

        [NotNull]
        string Path { get; }

        [NotNull]
        string Folder { get; }

        #endregion
    }
}
