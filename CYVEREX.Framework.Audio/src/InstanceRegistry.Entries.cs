using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework.Audio;

/// <summary>
/// Counts the <see cref="SoundEffectInstance"/> objects in total and per <see cref="SoundEffect"/>.
/// </summary>
sealed partial class InstanceRegistry
{
    /// <summary>
    /// Gets the count of all registered instances.
    /// </summary>
    public int GetCount()
    {
        return count;
    }

    /// <summary>
    /// Gets the count of the instances registered for a <see cref="SoundEffect"/>.
    /// </summary>
    /// <param name="soundEffect">The sound effect whose instances are counted.</param>
    public int GetValueCount(SoundEffect soundEffect)
    {
        List<SoundEffectInstance> list;
        return instances.TryGetValue(soundEffect, out list) ? list.Count : 0;
    }

    /// <summary>
    /// Registers an instance of a <see cref="SoundEffect"/>.
    /// </summary>
    /// <param name="soundEffect">The sound effect of the instance.</param>
    /// <param name="instance">The instance to register.</param>
    public void Add(SoundEffect soundEffect, SoundEffectInstance instance)
    {
        List<SoundEffectInstance> list;
        if (!instances.TryGetValue(soundEffect, out list))
        {
            list = new List<SoundEffectInstance>();
            instances.Add(soundEffect, list);
        }

        list.Add(instance);
        count++;
    }

    /// <summary>
    /// Removes the first registered instance, whichever sound effect it belongs to.
    /// </summary>
    public void RemoveFirstValue()
    {
        var pair = instances.FirstOrDefault(x => x.Value.Count > 0);
        if (pair.Value == null)
            return;

        pair.Value.RemoveAt(0);
        count--;
    }

    /// <summary>
    /// Removes a registered instance of a <see cref="SoundEffect"/>. The instance is not disposed.
    /// </summary>
    /// <param name="soundEffect">The sound effect of the instance.</param>
    /// <param name="instance">The instance to remove.</param>
    public void Remove(SoundEffect soundEffect, SoundEffectInstance instance)
    {
        List<SoundEffectInstance> list;
        if (!instances.TryGetValue(soundEffect, out list) || !list.Remove(instance))
            return;

        count--;
    }

    /// <summary>
    /// If disposing equals <see langword="true"/>, disposes the instances still registered and sets the "disposed" flag.
    /// </summary>
    /// <param name="disposing">
    /// <see langword="true"/> to release managed resources; otherwise, <see langword="false"/>.
    /// </param>
    private void Dispose(bool disposing)
    {
        if (!disposing || isDisposed)
            return;

        foreach (var list in instances.Values)
        {
            foreach (var instance in list)
                instance.Dispose();
        }

        instances.Clear();
        count = 0;

        isDisposed = true;
    }
}
