using System.Diagnostics.CodeAnalysis;
using NotNullAttribute = TalriTia.Net.Annotations.NotNullAttribute;

namespace CYVEREX.Framework.Content;

using System;
using global::System.Collections.Generic;
using global::System.Globalization;
using TalriTia.Net.Annotations;
using TalriTia.Net.Diagnostics;

/// <summary>
/// Represents a localized <see cref="IContentItem"/> instance.
/// </summary>
/// <typeparam name="TContentItem">
/// The localized <see cref="IContentItem"/> type.
/// </typeparam>
/// <remarks>
/// The <see cref="ContentItem{TAsset}"/> instance with
/// the <see cref="global::System.Globalization.CultureInfo.CurrentUICulture"/>
/// identifier is returned from the <see cref="GetContentItem"/> method.
/// </remarks>
public sealed class LocalizedContentItem<TContentItem> : IContentItem, ILocalizedContentItem where TContentItem : IContentItem
{
  /// <summary>
  /// Initializes a new instance of the
  /// <see cref="LocalizedContentItem{TContentItem}"/> class.
  /// </summary>
  /// <param name="localizedContentItems">
  /// The localized <see cref="IContentItem"/> instances.
  /// </param>
  /// <exception cref="ArgumentException">
  /// There must be a content item that has a neutral culture.
  /// </exception>
  [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "As designed.")]
  [SuppressMessage("Microsoft.Usage", "CA2209:LiteralsShouldBeSpelledCorrectly", MessageId = "1#", Justification = "As designed.")]
  [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2209:LiteralsShouldBeSpelledCorrectly", MessageId = "1#", Justification = "Culture Info")]
  public LocalizedContentItem([NotNull] IEnumerable<TContentItem> localizedContentItems)
  {
    // Each item is mapped under its own culture name and then under each parent, stopping at the
    // first neutral or invariant parent. A "fr-CA" item is therefore mapped only as "fr-CA",
    // because "fr" is neutral, while a neutral "fr" item is mapped as "fr". If a name is already
    // taken, the earlier item in the list keeps it.
    localizedContents = new Dictionary<string, TContentItem>();
    foreach (TContentItem contentItem in localizedContentItems)
    {
      // get the neutral content item
      var contentItemCulture = contentItem.Culture;

      // The comparison is by reference, so it matches items whose culture came from
      // CultureInfoCache as that same instance. If several items have the neutral culture, the
      // last one becomes the default while the dictionary keeps the first.
      if (contentItemCulture == CultureInfoCache.NeutralResourceCulture)
      {
        defaultContent = contentItem;
      }

      // Create a LOC service based on the CultureInfo,
      // If the CultureInfo is a neutral, it maps to all CultureInfo that has the same parent CultureInfo.
      // This mapping maybe conflict with other items which are more specific item.
      // These conflict mapping are handled by order of the localizedContentItems list.

      do
      {
        if (localizedContents.ContainsKey(contentItemCulture.Name) == false)
        {
          localizedContents.Add(contentItemCulture.Name, contentItem);
          contentItemCulture = contentItemCulture.Parent;
          continue;
        }

        contentItemCulture = contentItemCulture.Parent;
      } while (contentItemCulture.IsNeutralCulture == false && contentItemCulture != CultureInfo.InvariantCulture);
    }

    // At least one item with the neutral resource culture is required, so an empty sequence also
    // fails here.
    if (defaultContent == null)
    {
      throw new ArgumentException(ResourceStrings.LoadString(-998828849));
    }
  }

  /// <summary>
  /// Gets the asset type.
  /// </summary>
  /// <value>The asset type.</value>
  [NotNull]
  public Type AssetType => defaultContent.AssetType;

  /// <summary>
  /// Gets the culture information.
  /// </summary>
  /// <value>The culture information.</value>
  public CultureInfo Culture => CultureInfo.CurrentUICulture;

  /// <summary>
  /// Gets the folder.
  /// </summary>
  /// <value>The folder.</value>
  [NotNull]
  public string Folder => defaultContent.Folder;

  /// <summary>
  /// Gets the content name.
  /// </summary>
  /// <value>The content name.</value>
  [NotNull]
  public string Name => defaultContent.Name;

  /// <summary>
  /// Gets the content path.
  /// </summary>
  /// <value>The content path.</value>
  [NotNull]
  public string Path => defaultContent.Path;

  /// <summary>
  /// Gets the content item based on the current UI culture.
  /// </summary>
  /// <returns>The current local's content item.</returns>
  /// <remarks>
  /// Gets the neutral content item if there is no content item for the current UI culture.
  /// </remarks>
  [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate", Justification = "As designed.")]
  [NotNull]
  public TContentItem GetContentItem()
  {
    // get the current UI culture info
    var cultureInfo = CultureInfo.CurrentUICulture;
    
    // get the current UI content item
    if (localizedContents.TryGetValue(cultureInfo.Name, out var contentItem))
    {
      // An exact match on the current UI culture name wins over every fallback.
      return contentItem;
    }

    // get the parent content item
    if (cultureInfo.IsNeutralCulture == false
        && localizedContents.TryGetValue(cultureInfo.Parent.Name, out contentItem))
    {
      // A specific culture falls back one level to its parent, so "fr-CA" tries "fr". A neutral
      // culture skips this step and goes straight to the default item.
      return contentItem;
    }

    // get the default content item
    return defaultContent;
  }

  /// <summary>
  /// Gets the content based on the current UI culture.
  /// </summary>
  /// <returns>The current local's content item.</returns>
  /// <remarks>
  /// Gets the neutral content item if there is no content item for the current UI culture.
  /// </remarks>
  IContentItem ILocalizedContentItem.GetContentItem()
  {
    return GetContentItem();
  }

  private readonly Dictionary<string, TContentItem> localizedContents;
  /// <summary>
  /// AssetType, Folder, Name and Path always come from this neutral item whatever the UI culture
  /// is. Only GetContentItem picks an item by culture.
  /// </summary>
  private TContentItem defaultContent;
}
