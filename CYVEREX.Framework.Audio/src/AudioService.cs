// ReSharper disable NotAccessedField.Local
#pragma warning disable CA1812

using System;
using System.Collections.Generic;

using CYVEREX.Framework.Audio;

/// <summary>
/// Provides audio support for the application.
/// </summary>
sealed partial class AudioService : IAudioService, IDisposable
{
    private readonly SoundInstanceFactory soundInstanceFactory;
    private readonly SoundInstanceLimiter soundInstanceLimiter;

    private bool playsSounds;
    private bool playsMusic;

    /// <summary>
    /// Assigned by InitializeSoundEffectCategories in the constructor. The null-forgiving value
    /// only covers the time before that call.
    /// </summary>
    private SoundEffectCategoryCollection soundEffectCategories = null!;

    /// <summary>
    /// Initializes a new instance of the <see cref="AudioService"/> class.
    /// </summary>
    public AudioService()
    {
        soundInstances = new List<SoundInstance>();

        InitializeSoundEffectCategories(new SoundEffectCategoryCollection());

        // These subscriptions must come after InitializeSoundEffectCategories, because the
        // property reads the field that call assigns and is null until then.
        SoundEffectCategories.DefaultCategoryChanged += SoundEffectCategories_OnDefaultCategoryChanged;
        SoundEffectCategories.CollectionChanged += SoundEffectCategories_OnCollectionChanged;
        SoundEffectCategories.AddVolumeChangedHandler(SoundEffectCategory_OnVolumeChanged);

        soundInstanceFactory = new SoundInstanceFactory();
        // The service is told about every SoundInstance the factory releases back to its pool.
        soundInstanceFactory.InstanceReleased += SoundInstanceFactory_OnInstanceReleased;

        soundInstanceLimiter = new SoundInstanceLimiter();
    }

    private readonly List<SoundInstance> soundInstances;

    /// <summary>
    /// Gets the <see cref="SoundEffectCategoryCollection"/> used by the <see cref="AudioService"/> to manage sound categories.
    /// </summary>
    public SoundEffectCategoryCollection SoundEffectCategories => soundEffectCategories;

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
}
