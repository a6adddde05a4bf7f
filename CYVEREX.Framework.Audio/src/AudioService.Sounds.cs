using System;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

using CYVEREX.Framework.Audio;
using CYVEREX.Framework.Collections;

/// <summary>
/// Plays, pauses, resumes and stops the <see cref="Sound"/> objects of the emitters, one <see cref="SoundInstance"/> per play.
/// </summary>
sealed partial class AudioService
{
    private bool isDisposed;

    /// <summary>
    /// Gets the maximum count of sound instances playing at once.
    /// </summary>
    public int GetMaximumSoundInstancesCount()
    {
        return soundInstanceLimiter.GetMaxInstances();
    }

    /// <summary>
    /// Sets the maximum count of sound instances playing at once.
    /// </summary>
    public void SetMaximumSoundInstancesCount(int value)
    {
        soundInstanceLimiter.SetMaxInstances(value);
    }

    /// <summary>
    /// Gets the maximum count of instances of one sound effect playing at once; 0 means no limit.
    /// </summary>
    public int GetMaximumInstancesPerSound()
    {
        return soundInstanceLimiter.GetMaxInstancesPerSound();
    }

    /// <summary>
    /// Sets the maximum count of instances of one sound effect playing at once; 0 means no limit.
    /// </summary>
    public void SetMaximumInstancesPerSound(int value)
    {
        soundInstanceLimiter.SetMaxInstancesPerSound(value);
    }

    /// <summary>
    /// Plays a sound on a new instance, unless the <see cref="SoundInstanceLimiter"/> refuses one.
    /// </summary>
    /// <param name="sound">The sound to play.</param>
    public void PlaySoundEffect(Sound sound)
    {
        var soundEffectInstance = soundInstanceLimiter.TryCreateInstance(sound.Content);
        if (soundEffectInstance == null)
            return;

        var instance = soundInstanceFactory.Get();
        instance.SetSound(sound);
        instance.SetSoundEffectInstance(soundEffectInstance);

        // The effect instance throws outside these ranges, and OpenAL rejects NaN.
        ApplyVolume(instance);
        if (!float.IsNaN(sound.Pan))
            soundEffectInstance.Pan = MathHelper.Clamp(sound.Pan, -1.0f, 1.0f);
        if (!float.IsNaN(sound.Pitch))
            soundEffectInstance.Pitch = MathHelper.Clamp(sound.Pitch, -1.0f, 1.0f);
        soundEffectInstance.IsLooped = sound.IsLooped;

        soundEffectInstance.Play();
        instance.SetState(SoundState.Playing);
        soundInstances.Add(instance);
        playsSounds = true;

        sound.SetState(SoundState.Playing);
    }

    /// <summary>
    /// Pauses the playing instances of a sound.
    /// </summary>
    /// <param name="sound">The sound to pause.</param>
    public void PauseSoundEffect(Sound sound)
    {
        var instances = soundInstances.Where(x => x.GetSound() == sound && x.GetState() == SoundState.Playing).ToList();
        foreach (var instance in instances)
        {
            instance.GetSoundEffectInstance().Pause();
            instance.SetState(SoundState.Paused);
        }

        // A sound with nothing playing keeps its state.
        if (instances.Count > 0)
            sound.SetState(SoundState.Paused);
    }

    /// <summary>
    /// Resumes the paused instances of a sound.
    /// </summary>
    /// <param name="sound">The sound to resume.</param>
    public void ResumeSoundEffect(Sound sound)
    {
        var instances = soundInstances.Where(x => x.GetSound() == sound && x.GetState() == SoundState.Paused).ToList();
        foreach (var instance in instances)
        {
            instance.GetSoundEffectInstance().Resume();
            instance.SetState(SoundState.Playing);
        }

        if (instances.Count > 0)
            sound.SetState(SoundState.Playing);
    }

    /// <summary>
    /// Stops the instances of a sound.
    /// </summary>
    /// <param name="sound">The sound to stop.</param>
    /// <param name="immediate">
    /// <see langword="true"/> to stop now; <see langword="false"/> to stop at the next <see cref="Update"/>.
    /// </param>
    public void StopSoundEffect(Sound sound, bool immediate)
    {
        var instances = soundInstances.Where(x => x.GetSound() == sound).ToList();
        if (!immediate)
        {
            var now = DateTime.UtcNow;
            foreach (var instance in instances)
                instance.SetReleasingDateTime(now);
            return;
        }

        foreach (var instance in instances)
            ReleaseInstance(instance);

        sound.SetState(SoundState.Stopped);
    }

    /// <summary>
    /// Stops the instances whose stop is due and frees the instances that have stopped.
    /// </summary>
    public void Update()
    {
        if (!playsSounds)
            return;

        var now = DateTime.UtcNow;

        // Backwards, because releasing an instance takes it out of the list.
        for (int i = soundInstances.Count - 1; i >= 0; i--)
        {
            var instance = soundInstances[i];
            var releasingDateTime = instance.GetReleasingDateTime();
            if ((releasingDateTime != DateTime.MinValue && releasingDateTime <= now) ||
                instance.GetSoundEffectInstance().State == SoundState.Stopped)
            {
                ReleaseInstance(instance);
            }
        }
    }

    /// <summary>
    /// Stops an instance, gives its effect instance back to the limiter and the instance back to its pool.
    /// The sound reads as stopped once none of its instances is left.
    /// </summary>
    private void ReleaseInstance(SoundInstance instance)
    {
        var sound = instance.GetSound();
        var soundEffectInstance = instance.GetSoundEffectInstance();

        soundEffectInstance.Stop(true);
        // A sound released while it played has no content left; the limiter then drops its first entry.
        soundInstanceLimiter.ReturnInstance(sound.Content, soundEffectInstance);

        // Back to the pool: the factory raises InstanceReleased, which takes it out of soundInstances.
        instance.Dispose();

        if (!soundInstances.Any(x => x.GetSound() == sound))
            sound.SetState(SoundState.Stopped);
    }

    private void InitializeSoundEffectCategories(SoundEffectCategoryCollection categories)
    {
        soundEffectCategories = categories;
    }

    /// <summary>
    /// Sets the volume of an instance from the category its sound names, or else from the default category.
    /// A volume that is not set (NaN) is skipped.
    /// </summary>
    private void ApplyVolume(SoundInstance instance)
    {
        var sound = instance.GetSound();
        var category = soundEffectCategories.FirstOrDefault(x => sound.Category != null && x.Name == sound.Category) ?? soundEffectCategories.DefaultCategory;
        if (category == null || float.IsNaN(category.Volume))
            return;

        instance.GetSoundEffectInstance().Volume = MathHelper.Clamp(category.Volume, 0.0f, 1.0f);
    }

    private void ApplyVolumes()
    {
        foreach (var instance in soundInstances)
            ApplyVolume(instance);
    }

    private void SoundEffectCategories_OnDefaultCategoryChanged(object sender, EventArgs e)
    {
        ApplyVolumes();
    }

    private void SoundEffectCategories_OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs<SoundEffectCategory> e)
    {
        ApplyVolumes();
    }

    private void SoundEffectCategory_OnVolumeChanged(object sender, EventArgs e)
    {
        ApplyVolumes();
    }

    private void SoundInstanceFactory_OnInstanceReleased(object sender, SoundInstance instance)
    {
        soundInstances.Remove(instance);
        playsSounds = soundInstances.Count > 0;
    }

    /// <summary>
    /// If disposing equals <see langword="true"/>, stops and releases the instances, then disposes the pool and the limiter.
    /// </summary>
    /// <param name="disposing">
    /// <see langword="true"/> to release managed resources; otherwise, <see langword="false"/>.
    /// </param>
    private void Dispose(bool disposing)
    {
        if (!disposing || isDisposed)
            return;

        for (int i = soundInstances.Count - 1; i >= 0; i--)
            ReleaseInstance(soundInstances[i]);

        soundInstanceFactory.Dispose();
        soundInstanceLimiter.Dispose();

        isDisposed = true;
    }
}
