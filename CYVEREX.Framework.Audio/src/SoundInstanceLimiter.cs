using System;

using Microsoft.Xna.Framework.Audio;

using TalriTia.Net.Annotations;

/// <summary>
/// Represents a factory of <see cref="SoundEffectInstance"/> limiting how many of them exist at once.
/// </summary>
/// <remarks>See https://msdn.microsoft.com/en-us/library/bb195887.aspx for info about repeatedly-playing SoundEffects.</remarks>
sealed class SoundInstanceLimiter : IDisposable
{
    private bool isDisposed;

    private int maxInstances;
    private int maxInstancesPerSound;

    private readonly InstanceRegistry registry = new InstanceRegistry();

    /// <summary>
    /// Initializes a new instance of the <see cref="SoundInstanceLimiter"/> class.
    /// </summary>
    public SoundInstanceLimiter()
    {
        // The total cap starts at 15. The per-sound cap stays 0, which the check in
        // TryCreateInstance treats as no per-sound limit.
        SetMaxInstances(15);
    }

    /// <summary>
    /// Gets the maximum amount of <see cref="SoundEffectInstance"/> availabe at once.
    /// </summary>
    public int GetMaxInstances()
    {
        return maxInstances;
    }

    /// <summary>
    /// Sets the maximum amount of <see cref="SoundEffectInstance"/> availabe at once.
    /// </summary>
    public void SetMaxInstances(int value)
    {
        // Not validated. A value of 0 or less makes TryCreateInstance refuse every request,
        // because the count is never below it.
        maxInstances = value;
    }

    /// <summary>
    /// Gets the amount of <see cref="SoundEffectInstance"/> availabe to a specific <see cref="SoundEffect"/>. 
    /// </summary>
    public int GetMaxInstancesPerSound()
    {
        return maxInstancesPerSound;
    }

    /// <summary>
    /// Sets the amount of <see cref="SoundEffectInstance"/> availabe to a specific <see cref="SoundEffect"/>. 
    /// </summary>
    public void SetMaxInstancesPerSound(int value)
    {
        // 0 disables the per-sound limit. A negative value refuses every request, because any
        // count is at least that large.
        maxInstancesPerSound = value;
    }

    /// <summary>
    /// Gets a <see cref="SoundEffectInstance"/> for a specific <see cref="SoundEffect"/>.
    /// </summary>
    /// <param name="soundEffect">The <see cref="SoundEffect"/> of which to get the <see cref="SoundEffectInstance"/>.</param>
    /// <returns>The <see cref="SoundEffectInstance"/> if token, otherwise <see langword="null"/>.</returns>
    [return: CanBeNull]
    public SoundEffectInstance? TryCreateInstance([NotNull] SoundEffect soundEffect)
    {
        // The total cap is checked before the per-sound cap. Example: with caps 15 and 3, a fourth
        // concurrent instance of one effect returns null even when only 5 exist overall.
        if (registry.GetCount() >= GetMaxInstances())
            return null;

        // Limit per-SoundEffect sounds.
        if (GetMaxInstancesPerSound() != 0 && registry.GetValueCount(soundEffect) >= GetMaxInstancesPerSound())
            return null;

        // Created only after both checks pass, and registered at once so the next call's counts
        // include it.
        var instance = soundEffect.CreateInstance();

        registry.Add(soundEffect, instance);

        return instance;
    }

    /// <summary>
    /// Releases the sound effect instance.
    /// </summary>
    /// <param name="soundEffect">The sound effect of which instance to release.</param>
    /// <param name="instance">The instance to release.</param>
    public void ReturnInstance([CanBeNull] SoundEffect? soundEffect, [NotNull] SoundEffectInstance instance)
    {
        // With no source effect, the registry drops its first stored entry instead, keeping the
        // total count in step with the disposal below.
        if (soundEffect is null)
            registry.RemoveFirstValue();
        else
            registry.Remove(soundEffect, instance);

        // The instance is disposed here, so the caller must not use it after returning it.
        instance.Dispose();
    }

    /// <summary>
    /// If disposing equals <see langword="true"/>, disposes the registry of created instances and sets the "disposed" flag.
    /// </summary>
    /// <param name="disposing">
    /// <see langword="true"/> to release managed resources; otherwise, <see langword="false"/>.
    /// </param>
    private void Dispose(bool disposing)
    {
        // The finalizer path does nothing; only an explicit Dispose releases the registry.
        if (!disposing)
            return;

        // Repeated Dispose calls are no-ops.
        if (isDisposed)
            return;

        registry.Dispose();

        isDisposed = true;
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
}
