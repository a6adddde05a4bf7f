using System;

using Microsoft.Xna.Framework.Audio;

using CYVEREX.Framework.Audio;

/// <summary>
/// Holds the <see cref="Sound"/> that a <see cref="SoundInstance"/> plays and the <see cref="SoundEffectInstance"/> it plays with.
/// </summary>
sealed partial class SoundInstance
{
    /// <summary>
    /// Gets the <see cref="Sound"/> played by this instance.
    /// </summary>
    public Sound GetSound()
    {
        return sound;
    }

    /// <summary>
    /// Sets the <see cref="Sound"/> played by this instance.
    /// </summary>
    public void SetSound(Sound value)
    {
        sound = value;
    }

    /// <summary>
    /// Gets the <see cref="SoundEffectInstance"/> that plays the sound.
    /// </summary>
    public SoundEffectInstance GetSoundEffectInstance()
    {
        return soundEffectInstance;
    }

    /// <summary>
    /// Sets the <see cref="SoundEffectInstance"/> that plays the sound.
    /// </summary>
    public void SetSoundEffectInstance(SoundEffectInstance value)
    {
        soundEffectInstance = value;
    }

    /// <summary>
    /// Gets the state that <see cref="AudioService"/> last gave this instance.
    /// </summary>
    public SoundState GetState()
    {
        return state;
    }

    /// <summary>
    /// Sets the state that <see cref="AudioService"/> gives this instance.
    /// </summary>
    public void SetState(SoundState value)
    {
        state = value;
    }

    /// <summary>
    /// Gets the time from which the instance is to be stopped; <see cref="DateTime.MinValue"/> while no stop is scheduled.
    /// </summary>
    public DateTime GetReleasingDateTime()
    {
        return releasingDateTime;
    }

    /// <summary>
    /// Schedules the instance to be stopped by the first update at or after the given time.
    /// </summary>
    public void SetReleasingDateTime(DateTime value)
    {
        releasingDateTime = value;
    }

    /// <summary>
    /// Drops the references to the sound and its effect instance. The effect instance goes back to the
    /// <see cref="SoundInstanceLimiter"/> through <see cref="AudioService"/>, which disposes it there.
    /// </summary>
    private void ReleaseResources()
    {
        sound = null;
        soundEffectInstance = null;
        state = SoundState.Stopped;
        releasingDateTime = DateTime.MinValue;
    }
}
