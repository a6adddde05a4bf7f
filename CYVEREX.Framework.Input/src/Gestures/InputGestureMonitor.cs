/*
 * Base for monitors that subclasses drive from Update. They report results through IsExecuted,
 * which raises the gesture's StateChanged event.
 */
using TalriTia.Net.Annotations;
using TalriTia.Net.Diagnostics;
using Microsoft.Xna.Framework;

namespace CYVEREX.Framework.Input.Gestures
{
	public abstract class InputGestureMonitor
	{
		private bool isExecuted;

		[NotNull]
		private InputGesture inputGesture;

		protected InputGestureMonitor([NotNull] InputGesture inputGesture)
		{
			Validate.ArgumentNotNull(inputGesture, "inputGesture");
			SetInputGesture(inputGesture);
		}

		public abstract void Update([NotNull] GameTime gameTime);

		protected abstract void OnClearState();

		public InputGesture InputGesture
		{
			get
			{
				return inputGesture;
			}
		}

		private void SetInputGesture(InputGesture value)
		{
			inputGesture = value;
		}

		public bool IsExecuted
		{
			get
			{
				return isExecuted;
			}
			protected set
			{
				// Only a repeated false is swallowed. Setting true raises StateChanged every time,
				// even when already true, and a change from true to false raises it once.
				if (isExecuted == value && !value)
				{
					return;
				}
				isExecuted = value;
				this.InputGesture.RaiseStateChanged();
			}
		}

		public void ClearState()
		{
			// Writes the field directly, so clearing raises no StateChanged.
			isExecuted = false;
			this.OnClearState();
		}
	}
}
