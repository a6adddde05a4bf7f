using System;
using CYVEREX.Framework.Input.States;
using TalriTia.Net.Annotations;
using Microsoft.Xna.Framework;

namespace CYVEREX.Framework.Input.Gestures
{
	/// <summary>
	/// Press the key to start a drag, move past MinimumOffset to recognize it, release to reset.
	/// IsExecuted is true only while a drag is recognized.
	/// </summary>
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
				// Releasing the key clears all drag flags, so the next press starts recognition
				// over.
				if (this.keysState.IsKeyUp(this.gesture.MouseKey))
				{
					this.isDragging = false;
					this.isDragRecognized = false;
					this.isStrokeCompleted = false;
				}
				else
				{
					// Delta is updated before recognition is checked, so it stays current even
					// while the drag is not yet recognized.
					Vector2 vector = this.gesture.GetLastPosition();
					this.gesture.RecordDrag(this.cursorState.CurrentValue, this.cursorState.CurrentValue - vector);
					if (!this.isDragRecognized)
					{
						// Offset is measured from the press point, so slow movement accumulates.
						// With MoveAny and MinimumOffset 5, (3,4) has length 5 and fails, while
						// (3,5) passes.
						Vector2 vector2 = this.cursorState.CurrentValue - this.gesture.StartingPoint;
						if (this.gesture.GestureType == AxisGestureType.MoveAny)
						{
							if ((double)vector2.Length () > (double)this.gesture.MinimumOffset)
							{
								this.isDragRecognized = true;
							}
						}
						else
						{
							// A directional drag must exceed MinimumOffset along its axis and
							// exceed the other axis. With MoveRight and MinimumOffset 5, (8,3)
							// passes and (8,9) fails. This is re-tested every update until it
							// passes.
							float num3 = Math.Abs(vector2.X);
							float num4 = Math.Abs(vector2.Y);
							switch (this.gesture.GestureType)
							{
							case AxisGestureType.MoveUp:
								this.isDragRecognized = ((double)vector2.Y < 0.0 && (double)num4 > (double)this.gesture.MinimumOffset && (double)num4 > (double)num3);
								break;
							case AxisGestureType.MoveDown:
								this.isDragRecognized = ((double)vector2.Y > 0.0 && (double)num4 > (double)this.gesture.MinimumOffset && (double)num4 > (double)num3);
								break;
							case AxisGestureType.MoveLeft:
								this.isDragRecognized = ((double)vector2.X < 0.0 && (double)num3 > (double)this.gesture.MinimumOffset && (double)num3 > (double)num4);
								break;
							case AxisGestureType.MoveRight:
								this.isDragRecognized = ((double)vector2.X > 0.0 && (double)num3 > (double)this.gesture.MinimumOffset && (double)num3 > (double)num4);
								break;
							}
						}
					}
					else if (this.gesture.IsStrokeGesture)
					{
						// A stroke gesture executes only in the update that recognized it. From
						// the next update until release it is marked completed.
						this.isStrokeCompleted = true;
					}
					isExecuted = true;
				}
			}
			else
			{
				// The press records the start point with zero delta. Nothing executes yet because
				// recognition was reset.
				if (this.keysState.IsKeyDown(this.gesture.MouseKey))
				{
					this.isDragging = true;
					this.gesture.RecordDrag(this.cursorState.CurrentValue, new Vector2 (0f, 0f));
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
