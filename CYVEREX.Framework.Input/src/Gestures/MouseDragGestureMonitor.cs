/*
 * Tracks one drag, from button down to button up, against a mouse keys state and a cursor state. A
 * press starts tracking and records the start point. While the button is held, each update records
 * position and delta, then tests the offset from the start against the gesture's direction and
 * minimum offset. IsExecuted is true only on held updates from recognition on, and a stroke
 * gesture reports once and then stays silent until release.
 */
using System;
using CYVEREX.Framework.Input.States;
using TalriTia.Net.Annotations;
using Microsoft.Xna.Framework;

namespace CYVEREX.Framework.Input.Gestures
{
	public class MouseDragGestureMonitor : InputGestureMonitor
	{
		private readonly MouseCursorState cursorState;

		private readonly KeysState<MouseKey> keysState;

		private readonly MouseDragGesture gesture;

		private bool isDragging = false;

		private bool isDragRecognized;

		private bool isStrokeCompleted;

		public MouseDragGestureMonitor([NotNull] MouseDragGesture mouseDragGesture, [NotNull] KeysState<MouseKey> keysState, [NotNull] MouseCursorState cursorState) : base (mouseDragGesture)
		{
			gesture = mouseDragGesture;
			this.keysState = keysState;
			this.cursorState = cursorState;
		}

		public override void Update(GameTime gameTime)
		{
			bool isExecuted = false;
			if (this.isDragging)
			{
				// Release ends the drag and resets both flags, so IsExecuted is false on the
				// release update.
				if (this.keysState.IsKeyUp(this.gesture.MouseKey))
				{
					this.isDragging = false;
					this.isDragRecognized = false;
					this.isStrokeCompleted = false;
				}
				else
				{
					this.gesture.RecordDrag(this.cursorState.CurrentValue, this.cursorState.CurrentValue - this.gesture.GetLastPosition());
					if (!this.isDragRecognized)
					{
						Vector2 offset = this.cursorState.CurrentValue - this.gesture.StartingPoint;
						if (this.gesture.GestureType == AxisGestureType.MoveAny)
						{
							// Example with MinimumOffset 5: an offset of (3, 4) has length 5 and
							// is not enough, since the test is strictly greater.
							if ((double)offset.Length () > (double)this.gesture.MinimumOffset)
							{
								this.isDragRecognized = true;
							}
						}
						else
						{
							float absOffsetX = Math.Abs(offset.X);
							float absOffsetY = Math.Abs(offset.Y);
							switch (this.gesture.GestureType)
							{
							case AxisGestureType.MoveUp:
								// Up is a negative Y offset. The vertical part must also exceed
								// the horizontal part, so an exact diagonal matches no direction.
								this.isDragRecognized = ((double)offset.Y < 0.0 && (double)absOffsetY > (double)this.gesture.MinimumOffset && (double)absOffsetY > (double)absOffsetX);
								break;
							case AxisGestureType.MoveDown:
								this.isDragRecognized = ((double)offset.Y > 0.0 && (double)absOffsetY > (double)this.gesture.MinimumOffset && (double)absOffsetY > (double)absOffsetX);
								break;
							case AxisGestureType.MoveLeft:
								this.isDragRecognized = ((double)offset.X < 0.0 && (double)absOffsetX > (double)this.gesture.MinimumOffset && (double)absOffsetX > (double)absOffsetY);
								break;
							case AxisGestureType.MoveRight:
								this.isDragRecognized = ((double)offset.X > 0.0 && (double)absOffsetX > (double)this.gesture.MinimumOffset && (double)absOffsetX > (double)absOffsetY);
								break;
							}
						}
					}
					else if (this.gesture.IsStrokeGesture)
					{
						this.isStrokeCompleted = true;
					}
					isExecuted = true;
				}
			}
			else
			{
				if (this.keysState.IsKeyDown(this.gesture.MouseKey))
				{
					this.isDragging = true;
					this.gesture.RecordDrag(this.cursorState.CurrentValue, Vector2.Zero);
					this.gesture.StartingPoint = this.cursorState.CurrentValue;
					isExecuted = true;
				}
			}
			this.IsExecuted = (isExecuted && this.isDragRecognized && !this.isStrokeCompleted);
		}

		protected override void OnClearState()
		{
			this.isDragging = false;
			this.isDragRecognized = false;
			this.isStrokeCompleted = false;
		}
	}
}
