using System.Diagnostics.CodeAnalysis;
using NotNullAttribute = TalriTia.Net.Annotations.NotNullAttribute;

namespace CYVEREX.Framework.Content;

using System;
using System.Collections.Generic;
using System.Linq;
using CYVEREX.Framework.DependencyInjection;
using TalriTia.Net.Annotations;
using TalriTia.Net.Diagnostics;

/// <summary>
/// Represents a game content service.
/// </summary>
[UsedImplicitly(ImplicitUseKindFlags.Default, ImplicitUseTargetFlags.WithMembers)]
public sealed class ContentService : IContentService
{
  /// <summary>
  /// Initializes a new instance of the <see cref="ContentService"/> class.
  /// </summary>
  /// <param name="instanceResolver">The instance resolver.</param>
  /// <param name="contentManager">The content manager.</param>
  public ContentService([NotNull] IInstanceResolver instanceResolver, [NotNull] IContentManager contentManager)
  {
    this.instanceResolver = instanceResolver;
    this.contentManager = contentManager;
  }

  /// <summary>
  /// Initializes this service.
  /// </summary>
  public void Initialize()
  {
    // Each resolved factory is registered under its AssetType. Dictionary.Add throws
    // ArgumentException when two factories report the same type, and a second call to Initialize
    // throws for the same reason.
    foreach (var assetFactory in instanceResolver.ResolveAll<IAssetFactory>())
    {
      assetFactories.Add(assetFactory.AssetType, assetFactory);
    }

    initialized = true;
  }

  /// <summary>
  /// Loads a game asset with the given parameters.
  /// </summary>
  /// <typeparam name="TContent">The content type.</typeparam>
  /// <param name="contentItem">The content item.</param>
  /// <returns>A game asset with the given <see cref="ContentItem{TAsset}"/> instance.</returns>
  public TContent Load<TContent>(ContentItem<TContent> contentItem) where TContent : class
  {
    // This loads by the item's combined path, which already includes the culture suffix if there
    // is one.
    return Load<TContent>(contentItem.Path);
  }

  /// <summary>
  /// Loads a game asset with the given parameters.
  /// </summary>
  /// <typeparam name="T">The return value type.</typeparam>
  /// <param name="assetName">The asset name to load content from.</param>
  /// <returns>A game asset with the given asset name.</returns>
  /// <include file='CSharpComments.xml' path='comments/loadAssetExceptions/ExceptionType[@Name="CYVEREX.Framework.Content.ContentService"]'/>
  [NotNull]
  public T Load<T>([NotNull] string assetName) where T : class
  {
    // Get the asset type
    var type = typeof(T);

    // Get the asset factory
    var factory = GetAssetFactory(type);

    // Create a content, if there is no factory 
    if (factory == null)
    {
      // A type with no matching factory is loaded straight from the content manager and returned
      // unwrapped.
      return contentManager.Load<T>(assetName);
    }

    // Create a new asset object
    return (T) factory.Load(assetName);
  }

  [CanBeNull]
  private IAssetFactory GetAssetFactory([NotNull] Type type)
  {
    // Lookup order is: an exact registration first, then a previously cached match, then a scan
    // for a registered base type or interface of the requested type.
    if (assetFactories.ContainsKey(type))
    {
      return assetFactories[type];
    }
    
    if (assetFactoryCache.ContainsKey(type))
    {
      return assetFactoryCache[type];
    }
    
    // When several registered types are assignable from the requested type, the first one the
    // dictionary enumerates wins.
    var result = assetFactories.Keys
      .Where(t => t.IsAssignableFrom(type))
      .Select(GetRegisteredAssetFactory)
      .FirstOrDefault();
    
    // cache the asset factory type
    if (result != null)
    {
      // Only hits are cached. A type with no factory is scanned again on every load.
      assetFactoryCache.Add(type, result);
      return result;
    }
    
    return null;
  }
  
  private IAssetFactory GetRegisteredAssetFactory(Type t)
  {
    return assetFactories[t];
  }

  private readonly Dictionary<Type, IAssetFactory> assetFactories = new Dictionary<Type, IAssetFactory>();
  private bool initialized;
  private readonly Dictionary<Type, IAssetFactory> assetFactoryCache = new Dictionary<Type, IAssetFactory>();
  private readonly IInstanceResolver instanceResolver;
  private readonly IContentManager contentManager;
}
