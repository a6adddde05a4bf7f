using TalriTia.Net.Annotations;

using Microsoft.Xna.Framework.Audio;

using CYVEREX.Framework.Audio;
using CYVEREX.Framework.Content;

/// <summary>
/// Represents an asset factory of <see cref="Sound"/>.
/// </summary>
sealed class SoundAssetFactory : AssetFactory<Sound, SoundEffect>
{
    /// <summary>
    /// Kept as well as passed to the base constructor, because CreateNewInstance needs it to build
    /// each Sound.
    /// </summary>
    private readonly IContentManager contentManager;

    /// <summary>
    /// Initializes a new instance of the <see cref="AssetFactory{Sound,SoundEffect}"/> class.
    /// </summary>
    /// <param name="contentManager">
    /// <inheritdoc cref="AssetFactory{Sound,SoundEffect}(CYVEREX.Framework.Content.IContentManager)" path="//param[@name='contentManager']/*"/>
    /// </param>
    public SoundAssetFactory([NotNull] IContentManager contentManager) : base(contentManager) => this.contentManager = contentManager;

    /// <inheritdoc/>
    protected override Sound CreateNewInstance() => new Sound(contentManager);
}
