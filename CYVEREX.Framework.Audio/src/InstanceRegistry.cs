using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework.Audio;

/// <summary>
/// Keeps the <see cref="SoundEffectInstance"/> objects created for each <see cref="SoundEffect"/>.
/// </summary>
sealed partial class InstanceRegistry : IDisposable
{
    private bool isDisposed;
    private int count;

    /// <summary>
    /// Instances are grouped by source effect, so the per-sound count is a single dictionary
    /// lookup.
    /// </summary>
    private readonly Dictionary<SoundEffect, List<SoundEffectInstance>> instances = new Dictionary<SoundEffect, List<SoundEffectInstance>>();

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
}
