namespace CYVEREX.Framework.Audio;

using System;

using TalriTia.Net.Annotations;

using Microsoft.Xna.Framework;

using CYVEREX.Framework.Content;
using CYVEREX.Framework.DependencyInjection;

/// <summary>
/// Represents a <see cref="GameComponent"/> which manages audio-related functionality.
/// </summary>
public sealed class AudioComponent : GameComponent
{
    private readonly AudioService audioService;

    /// <summary>
    /// Ininitialize a new instance of the <see cref="AudioComponent"/> class with the specified <see cref="Game"/> and <see cref="IInstanceContainer"/>.
    /// </summary>
    /// <param name="game">
    /// The <see cref="Game"/> to which to bind the new <see cref="AudioComponent"/>.
    /// </param>
    /// <param name="instanceContainer">
    /// The <see cref="IInstanceContainer"/> that implements an IoC container for new <see cref="AudioComponent"/>.
    /// </param>
    public AudioComponent([NotNull] Game game, [NotNull] IInstanceContainer instanceContainer) : base(game)
    {
        audioService = new AudioService();

        // Registered under the concrete type as well as the interface because SoundEmitter
        // resolves AudioService directly. Both registrations hand out this one object.
        instanceContainer.RegisterType(audioService);

        instanceContainer.RegisterType<IAudioService>(audioService);

        // The content manager is resolved only when the delegate runs, not while the component is
        // constructed. It only has to be registered by the time a SoundAssetFactory is first
        // requested.
        instanceContainer.RegisterType((Func<IInstanceResolver, SoundAssetFactory>)delegate(IInstanceResolver instanceResolver) { return new SoundAssetFactory(instanceResolver.Resolve<IContentManager>()); }, true);

        // The "Sounds" asset factory resolves the SoundAssetFactory registration instead of
        // building its own. Name-based asset lookups therefore get whatever SoundAssetFactory the
        // container supplies.
        instanceContainer.RegisterType((Func<IInstanceResolver, IAssetFactory>)delegate(IInstanceResolver instanceResolver) { return instanceResolver.Resolve<SoundAssetFactory>(); }, "Sounds", true);
        // Each emitter receives the concrete AudioService registered above, which is the same
        // object IAudioService resolves to.
        instanceContainer.RegisterType((Func<IInstanceResolver, SoundEmitter>)delegate(IInstanceResolver instanceResolver) { return new SoundEmitter(instanceResolver.Resolve<AudioService>()); });
    }

    /// <summary>
    /// Gets or sets the maximum count of <see cref="SoundInstance"/> available to play <see cref="Sound"/> simultaneously.
    /// </summary>
    public int MaximumSoundInstancesCount
    {
        // No range checking happens here; the value goes straight to the service.
        get => audioService.GetMaximumSoundInstancesCount();
        set { audioService.SetMaximumSoundInstancesCount(value); }
    }

    /// <summary>
    /// Gets or sets the maximum count of <see cref="SoundInstance"/> available to play multiple copies of same <see cref="Sound"/> simultaneously.
    /// </summary>
    public int MaximumInstancesPerSound
    {
        get => audioService.GetMaximumInstancesPerSound();
        set { audioService.SetMaximumInstancesPerSound(value); }
    }

    /// <inheritdoc/>
    public override void Update([NotNull] GameTime gameTime) => audioService.Update();

    /// <summary>
    /// Gets the <see cref="SoundEffectCategoryCollection"/> used by the <see cref="AudioService"/> to manage sound categories.
    /// </summary>
    [NotNull]
    public SoundEffectCategoryCollection SoundEffectCategories => audioService.SoundEffectCategories;

    /// <inheritdoc/>
    protected override void Dispose(bool disposing)
    {
        // The service stops and releases every sound instance it still holds.
        if (disposing)
            audioService.Dispose();

        base.Dispose(disposing);
    }
}
