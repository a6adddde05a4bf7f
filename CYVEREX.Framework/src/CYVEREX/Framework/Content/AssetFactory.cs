namespace CYVEREX.Framework.Content;

using TalriTia.Net.Diagnostics;
using TalriTia.Net.Annotations;
using NotNullAttribute = TalriTia.Net.Annotations.NotNullAttribute;
using global::System;

/// <summary>
/// Represents an abstract class for creating <see cref="Asset{TContent}"/> instance.
/// </summary>
/// <typeparam name="TAsset">The asset type.</typeparam>
/// <typeparam name="TContent">The content type.</typeparam>
public abstract class AssetFactory<TAsset, TContent> : ReusableObjectFactory<TAsset>, IAssetFactory
where TAsset : Asset<TContent>
where TContent : class
{
  /// <summary>
  /// Initializes a new instance of the <see cref="AssetFactory{TAsset, TContent}"/> class.
  /// </summary>
  /// <param name="contentManager">The content manager to load content at runtile.</param>
  [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Value type.")]
  protected AssetFactory([NotNull] IContentManager contentManager)
  {
    this.contentManager = contentManager;
  }

  /// <summary>
  /// Gets the asset type.
  /// </summary>
  /// <value>The asset type.</value>
  [NotNull]
  public Type AssetType => typeof(TAsset);

  /// <summary>
  /// Creates an asset instance from the given file name.
  /// </summary>
  /// <param name="fileName">
  /// The file name to load the content at runtime.
  /// </param>
  /// <returns>An <see cref="Asset{TContent}"/> instance.</returns>
  [NotNull]
  public object Load([NotNull] string fileName)
  {
    // The instance comes from the reusable object factory and may be a recycled asset. That is why
    // its content and file name are assigned again here.
    var result = GetInstance();
    result.SetContent(contentManager.Load<TContent>(fileName));
    // The file name is recorded so that releasing the asset later tells the content manager to
    // release the same file it loaded.
    result.SetFileName(fileName);
    return result;
  }

  /// <summary>
  /// Creates an asset instance from the given content.
  /// </summary>
  /// <param name="content">The content of the asset.</param>
  /// <param name="resourceDisposeManager">
  /// The manager that disposes the content resources. Can be <c>null</c>.
  /// </param>
  /// <returns>An <see cref="Asset{TContent}"/> instance.</returns>
  [NotNull]
  public TAsset Create([NotNull] TContent content, [CanBeNull] IResourceDisposeManager resourceDisposeManager)
  {
    var result = GetInstance();
    result.SetContent(content);
    // The file name is cleared so that Release never hands content to the content manager that it
    // did not load. Disposal goes through the given manager instead, which may be null.
    result.SetFileName(null);
    result.SetResourceDisposeManager(resourceDisposeManager);
    return result;
  }

  private readonly IContentManager contentManager;
}
