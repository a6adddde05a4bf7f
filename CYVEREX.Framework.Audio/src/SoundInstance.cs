using System;

using Microsoft.Xna.Framework.Audio;

using CYVEREX.Framework;
using CYVEREX.Framework.Audio;

/// <summary>
/// Represents an instance of a <see cref="Sound"/> created by <see cref="AudioService"/>.
/// </summary>
sealed partial class SoundInstance : ReusableObject
{
    #region Private Fields

    /// <summary>
    /// Disposal and release to the pool both call ReleaseResources, so a pooled object is torn down
    /// the same way as a disposed one.
    /// </summary>
    private SoundState state;
    private Sound? sound;
    private SoundEffectInstance? soundEffectInstance;

    private DateTime releasingDateTime;

    #endregion

    /// <inheritdoc/>
    protected override void OnDisposed(bool disposing)
    {
        ReleaseResources();
    }

    /// <inheritdoc/>
    protected override void OnReleased()
    {
        ReleaseResources();
    }
}
