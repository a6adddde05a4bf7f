/*
 * Creates SoundInstance objects for the base reusable-object factory and tracks each one between
 * its added and released hooks, clearing its sound and effect instance on release.
 */
using System.Collections.Generic;

using CYVEREX.Framework;

/// <summary>
/// Represents a factory of <see cref="SoundInstance"/>.
/// </summary>
sealed class SoundInstanceFactory : ReusableObjectFactory<SoundInstance>
{
    private readonly List<SoundInstance> soundInstances = new List<SoundInstance>();

    /// <inheritdoc/>
    protected override SoundInstance CreateNewInstance() => new SoundInstance();

    /// <inheritdoc/>
    protected override void OnInstanceAdded(SoundInstance instance)
    {
        soundInstances.Add(instance);
    }

    /// <inheritdoc/>
    protected override void OnInstanceReleased(SoundInstance instance)
    {
        // A reused instance must not keep the sound or effect instance from its previous use.
        instance.SetSound(null);
        instance.SetSoundEffectInstance(null);

        soundInstances.Remove(instance);
    }
}
