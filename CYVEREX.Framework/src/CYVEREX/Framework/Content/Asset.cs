using TalriTia.Net.Annotations;

namespace CYVEREX.Framework.Content;

using TalriTia.Net.Diagnostics;

/// <summary>
/// Represents a game content asset.
/// </summary>
/// <typeparam name="TContent">The content type.</typeparam>
public abstract class Asset<TContent> : ReusableObject where TContent : class
{
  /// <summary>
  /// Initializes a new instance of the <see cref="Asset{TContent}"/> class.
  /// </summary>
  /// <param name="contentManager">The content manager to load content.</param>
  protected Asset([NotNull] IContentManager contentManager)
  {
    // The content manager is kept so that Release can hand loaded files back to it by name.
    this.contentManager = contentManager;
  }

  /// <summary>
  /// Gets the content.
  /// </summary>
  /// <value>The content.</value>
  [NotNull]
  public TContent Content => content;

  internal void SetContent(TContent value)
  {
    content = value;
  }

  /// <summary>
  /// Gets the name of the asset file.
  /// </summary>
  /// <value>The name of the asset file. Can be <c>null</c>.</value>
  [CanBeNull]
  public string FileName => fileName;

  internal void SetFileName(string value)
  {
    fileName = value;
  }

  internal IResourceDisposeManager GetResourceDisposeManager()
  {
    return resourceDisposeManager;
  }

  internal void SetResourceDisposeManager(IResourceDisposeManager value)
  {
    resourceDisposeManager = value;
  }

  /// <summary>
  /// Called when the disposing.
  /// </summary>
  /// <param name="disposing">
  /// <c>True</c> if managed resources should be disposed; otherwise, <c>false</c>.
  /// </param>
  protected sealed override void OnDisposed(bool disposing)
  {
    // Disposal and release both run through Release, so the asset cleans up the same way whether
    // it is disposed or returned for reuse.
    Release();
  }

  /// <summary>
  /// Called when the release.
  /// </summary>
  protected override void OnReleased()
  {
    base.OnReleased();
    Release();
  }

  /// <summary>
  /// Each resource is cleared after it is given back. A second call then disposes nothing and
  /// releases nothing, so calling this twice is harmless.
  /// </summary>
  private void Release()
  {
    if (GetResourceDisposeManager() != null)
    {
      GetResourceDisposeManager().Dispose();
      SetResourceDisposeManager(null);
    }
    // Only assets loaded from a file carry a file name. Assets built from content passed in
    // directly are never released to the content manager.
    if (FileName != null)
    {
      contentManager.Release(FileName);
    }
    SetFileName(null);
    content = null;
  }

  private readonly IContentManager contentManager;
  private TContent content;
  private string fileName;
  private IResourceDisposeManager resourceDisposeManager;
}
