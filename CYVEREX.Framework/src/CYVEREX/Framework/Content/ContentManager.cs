namespace CYVEREX.Framework.Content;

using System;
using Microsoft.Xna.Framework.Content;
using ContentTracker = Arands.Content.ContentTracker;
using global::TalriTia.Net.Annotations;

/// <summary>
/// Represents an implementation of the <see cref="IContentManager"/> interface.
/// </summary>
public class ContentManager : IDisposable, IContentManager
{
  /// <summary>
  /// Initializes a new instance of the <see cref="ContentManager"/> class.
  /// </summary>
  /// <param name="serviceProvider">The service provides access to other XNA game services.</param>
  /// <param name="rootDirectory">The root directory of contents.</param>
  public ContentManager([NotNull] IServiceProvider serviceProvider, [CanBeNull] string rootDirectory)
  {
    // When the root directory is null, the tracker constructor without one is used, so the
    // tracker's own default applies rather than a null path.
    contentTracker = rootDirectory == null ? new ContentTracker(serviceProvider) : new ContentTracker(serviceProvider, rootDirectory);
  }

  /// <summary>
  /// Gets the root directory of contents.
  /// </summary>
  /// <value>The root directory of contents.</value>
  [CanBeNull]
  public string RootDirectory => contentTracker.RootDirectory;

  /// <summary>
  /// Publicly releases the resources used by the <see cref="ContentManager"/> object.
  /// </summary>
  public void Dispose()
  {
    Dispose(true);
    GC.SuppressFinalize(this);
  }

  /// <summary>
  /// Loads an asset that has been processed by the <see cref="ContentProcessor"/> object implementation.
  /// </summary>
  /// <typeparam name="TAsset">The expected type of the asset.</typeparam>
  /// <param name="assetName">The case-insensitive asset name to load, relative to the loader root directory, and without a file extension.</param>
  /// <returns>The game asset with type <typeparamref name="TAsset"/>.</returns>
  /// <include file='CSharpComments.xml' path='comments/loadAssetExceptions/ExceptionType[@Name="CYVEREX.Framework.Content.ContentManager"]'/>
  public TAsset Load<TAsset>([NotNull] string assetName)
  {
    return contentTracker.Load<TAsset>(assetName);
  }

  /// <summary>
  /// Releases the specified asset from memory.
  /// </summary>
  /// <param name="assetName">The case-insensitive asset name to load, relative to the loader root directory, and without a file extension.</param>
  public void Release([NotNull] string assetName)
  {
    contentTracker.Release(assetName);
  }

  /// <summary>
  /// Manually unloads all resources which have been cached by this <see cref="ContentManager"/> object with
  /// <see cref="Load{TAsset}(string)"/> method.
  /// </summary>
  public void Unload()
  {
    contentTracker.Unload();
  }

  /// <summary>
  /// Releases resources used by the <see cref="ContentManager"/> object.
  /// </summary>
  /// <param name="disposing"><c>True</c> to release managed resources; otherwise, <c>false</c>.</param>
  protected virtual void Dispose(bool disposing)
  {
    // With disposing false nothing is touched, because the tracker is a managed object and may
    // already have been finalized.
    if (disposing == false)
    {
      return;
    }
    // The flag makes repeated Dispose calls do nothing, so the tracker is unloaded and disposed
    // exactly once.
    if (disposed)
    {
      return;
    }
    disposed = true;
    // Unload runs before Dispose so that cached assets are freed through the tracker while it can
    // still be used.
    contentTracker.Unload();
    contentTracker.Dispose();
  }

  private bool disposed;
  private readonly ContentTracker contentTracker;
}
