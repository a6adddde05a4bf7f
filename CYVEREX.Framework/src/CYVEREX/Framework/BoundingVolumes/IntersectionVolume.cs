/*
 * Holds a BoundingVolume in a dependency property and raises one Changed event both when the
 * property is reassigned and when the held volume reports its own change. The property callback
 * moves the subscription from the old volume to the new one.
 */
using System;
using System.Threading;
using TalriTia.Net.Annotations;
using CYVEREX.Framework.Bindings;
using CYVEREX.Framework.Hierarchy;

namespace CYVEREX.Framework.BoundingVolumes
{
	public class IntersectionVolume : Functionality
	{
		private readonly DependencyPropertyValue<BoundingVolume> boundingVolume;
		private EventHandler changed;

		public IntersectionVolume()
		{
			boundingVolume = this.GetDependencyPropertyValue(BoundingVolumeProperty);
			// Registering here makes every later change of the value run the two-value callback
			// below.
			boundingVolume.AddValueChangedCallback(BoundingVolumeChanged);
		}


		public static readonly DependencyProperty<BoundingVolume> BoundingVolumeProperty = DependencyProperty.Register<BoundingVolume>(ResourceStrings.LoadString(-998828417), typeof(IntersectionVolume));

		public event EventHandler Changed
		{
			// Adds the handler without a lock: the combined delegate is swapped in only if the
			// field still holds what was read, retrying otherwise.
			add
			{
				EventHandler comparand;
				var oldValue = changed;
				do
				{
					comparand = oldValue;
					var newValue = (EventHandler)Delegate.Combine(comparand, value);
					oldValue = Interlocked.CompareExchange(ref changed, newValue, comparand);
				} while(!ReferenceEquals(oldValue, comparand));
			}
			remove
			{
				EventHandler comparand;
				var oldValue = changed;
				do
				{
					comparand = oldValue;
					var newValue = (EventHandler)Delegate.Remove(comparand, value);
					oldValue = Interlocked.CompareExchange(ref changed, newValue, comparand);
				} while(!ReferenceEquals(oldValue, comparand));
			}
		}

		public BoundingVolume BoundingVolume
		{
			get
			{
				return boundingVolume.Value;
			}
			set
			{
				boundingVolume.Value = value;
			}
		}
		

		private void BoundingVolumeChanged([NotNull] object sender, [NotNull] EventArgs e)
		{
			OnBoundingVolumeChanged();
		}

		private void OnBoundingVolumeChanged()
		{
			if(changed != null)
			{
				changed(this, EventArgs.Empty);
			}
		}

		private void BoundingVolumeChanged([CanBeNull] BoundingVolume oldValue, [CanBeNull] BoundingVolume newValue)
		{
			// Detaching here stops a replaced volume from still raising Changed; null means
			// nothing was, or now is, held.
			if(oldValue != null)
			{
				oldValue.Changed -= BoundingVolumeChanged;
			}

			if(newValue != null)
			{
				newValue.Changed += BoundingVolumeChanged;
			}

			OnBoundingVolumeChanged();
		}
	}
}
