using System.Diagnostics.CodeAnalysis;
using NotNullAttribute = TalriTia.Net.Annotations.NotNullAttribute;

namespace CYVEREX.Framework.Content;

using global::System;
using global::System.Globalization;
using global::System.IO;
using TalriTia.Net.Annotations;
using TalriTia.Net.Diagnostics;

/// <summary>
/// Represents a game content item with a compatible <see cref="Asset{TContent}"/>.
/// </summary>
/// <typeparam name="TAsset">The asset type.</typeparam>
[UsedImplicitly(ImplicitUseKindFlags.Default, ImplicitUseTargetFlags.WithMembers)]
public abstract class ContentItem<TAsset> : IContentItem
{
  /// <summary>
  /// Initializes a new instance of the <see cref="ContentItem{TAsset}"/> class.
  /// </summary>
  /// <param name="folder">The content folder.</param>
  /// <param name="name">The name of content item.</param>
  /// <param name="cultureName">The culture name.</param>
  [SuppressMessage("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands", Justification = "As designed.")]
  protected ContentItem([NotNull] string folder, [NotNull] string name, [CanBeNull] string cultureName)
  {
    this.folder = folder;
    this.name = name;
    if (!string.IsNullOrEmpty(cultureName))
    {
      // A non-empty culture name is appended to the file name after a separator, so "Title" with
      // "fr-FR" becomes the name, then the separator, then "fr-FR". The Name property keeps the
      // bare name because the field was assigned before this suffix; only Path includes it.
      name += ResourceStrings.LoadString(-998828841) + cultureName;
    }
    path = global::System.IO.Path.Combine(folder, name);
    // A null or empty culture name maps to the neutral resource culture. An unknown name throws
    // CultureNotFoundException.
    culture = CultureInfoCache.GetCulture(cultureName);
  }

  /// <summary>
  /// Gets the asset type.
  /// </summary>
  /// <value>The asset type.</value>
  [NotNull]
  public Type AssetType => typeof(TAsset);

  /// <summary>
  /// Gets the culture information.
  /// </summary>
  /// <value>The culture information.</value>
  public CultureInfo Culture => culture;

  /// <summary>
  /// Gets the content folder.
  /// </summary>
  /// <value>The content folder.</value>
  [NotNull]
  public string Folder => folder;

  /// <summary>
  /// Gets the content name.
  /// </summary>
  /// <value>The content name.</value>
  [NotNull]
  public string Name => name;

  /// <summary>
  /// Gets the content path.
  /// </summary>
  /// <value>The content path.</value>
  [NotNull]
  public string Path => path;

  private CultureInfo culture;
  private string folder;
  private string name;
  private string path;
}
