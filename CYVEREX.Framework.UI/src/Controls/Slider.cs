/*
 * Lets the user pick a float between 0 and MaximumValue by pressing or dragging a button along one
 * axis, and publishes the button's placement as the Shift thickness. InternalActionOnDown maps the
 * cursor to a value and passes it through ValueTo, which clamps it. The change callbacks on Value
 * and ButtonSize then recompute Shift. currentOffset carries state across the down calls of one
 * press, and OnStateChanged clears it when the state returns to Normal.
 */
namespace CYVEREX.Framework.UI.Controls
{
	using System;

	using TalriTia.Net.Annotations;

	using Microsoft.Xna.Framework;

	using CYVEREX.Framework.Bindings;
	using CYVEREX.Framework.UI.Managers;

	/// <summary>Представляет разновидность Button, хранит значение от 0 до MaximumValue и доступно перетаскивание.</summary>
	public class Slider : Button
	{
		/// <summary>Размер перетаскиваемого объекта.</summary>
		[UsedImplicitly]
		public static readonly DependencyProperty<Vector2> ButtonSizeProperty = DependencyProperty.Register("ButtonSize", typeof(Slider), () => Vector2.Zero);

		/// <summary>Определяет ориентацию Slider.</summary>
		[UsedImplicitly]
		public static readonly DependencyProperty<bool> IsVerticalProperty = DependencyProperty.Register<bool>("IsVertical", typeof(Slider));

		/// <summary>Максимальное значение.</summary>
		[UsedImplicitly]
		public static readonly DependencyProperty<float> MaximumValueProperty = DependencyProperty.Register("MaximumValue", typeof(Slider), () => 1f);

		/// <summary>Смещение перетаскиваемого объекта.</summary>
		[UsedImplicitly]
		public static readonly DependencyProperty<Thickness> ShiftProperty = DependencyProperty.Register("Shift", typeof(Slider), new PropertyMetadata<Thickness>((o, n) => o == n));

		/// <summary>Значение.</summary>
		[UsedImplicitly]
		public static readonly DependencyProperty<float> ValueProperty = DependencyProperty.Register("Value", typeof(Slider), () => 0f);

		private readonly DependencyPropertyValue<Vector2> buttonSizeProperty;

		private readonly DependencyPropertyValue<bool> isVerticalProperty;

		private readonly DependencyPropertyValue<float> maximumValueProperty;

		private readonly DependencyPropertyValue<Thickness> shiftProperty;

		private readonly DependencyPropertyValue<float> valueProperty;

		/// <summary>
		/// Distance from the button's leading edge to the point where it is held. NaN means no
		/// press is in progress.
		/// </summary>
		private float currentOffset;

		/// <summary>Initializes a new instance of the <see cref="Slider" /> class.</summary>
		public Slider()
		{
			AllowDragClick = true;
			AllowDownIfDown = true;

			this.currentOffset = float.NaN;

			this.maximumValueProperty = GetDependencyPropertyValue<float>(MaximumValueProperty);

			this.valueProperty = GetDependencyPropertyValue<float>(ValueProperty);

			this.shiftProperty = GetDependencyPropertyValue<Thickness>(ShiftProperty);

			this.buttonSizeProperty = GetDependencyPropertyValue<Vector2>(ButtonSizeProperty);

			this.buttonSizeProperty.AddValueChangedCallback(ShiftProgress);

			this.isVerticalProperty = GetDependencyPropertyValue<bool>(IsVerticalProperty);

			this.valueProperty.AddValueChangedCallback(ShiftProgress);
		}

		/// <summary>Gets or sets the size of the dragged object.</summary>
		public Vector2 ButtonSize
		{
			get { return this.buttonSizeProperty.Value; }
			set { this.buttonSizeProperty.Value = value; }
		}

		/// <summary>Gets or sets a value indicating whether this is vertical.</summary>
		public bool IsVertical
		{
			get { return this.isVerticalProperty.Value; }
			set { this.isVerticalProperty.Value = value; }
		}

		/// <summary>Максимальное значение.</summary>
		[UsedImplicitly]
		public float MaximumValue
		{
			get { return this.maximumValueProperty.Value; }
			set { this.maximumValueProperty.Value = value; }
		}

		/// <summary>Смещение перетаскиваемого объекта.</summary>
		public Thickness Shift
		{
			get { return this.shiftProperty.Value; }
			set { this.shiftProperty.Value = value; }
		}

		/// <summary>Значение.</summary>
		[UsedImplicitly]
		public float Value
		{
			get { return this.valueProperty.Value; }
			set { this.valueProperty.Value = value; }
		}

		/// <summary>Set new value.</summary>
		/// <param name="newValue">New value.</param>
		public void ValueTo(float newValue)
		{
			// Clamps to 0..MaximumValue, so a drag past either end pins the value there. For
			// example, with MaximumValue 1, 1.4 becomes 1 and -0.2 becomes 0.
			Value = Math.Max(Math.Min(newValue, MaximumValue), 0);
		}

		protected override void InternalActionOnDown(Vector2 cursorPosition)
		{
			Vector2 position = ActualPosition;

			var value = Value;

			if (IsVertical)
			{
				// A NaN button size counts as 0. actualSize is the length the button's leading
				// edge can travel, and virtualButtonPosition is where that edge sits for the
				// current Value.
				float buttonSize = float.IsNaN(ButtonSize.Y) ? 0 : ButtonSize.Y;

				float actualSize = Size.Y - buttonSize;

				var virtualButtonPosition = new Vector2(position.X, position.Y + (Value / MaximumValue * actualSize));

				// On the first call of a press, a cursor outside the button moves the value so the
				// button centres on the cursor, with a grip of half the button. A cursor on the
				// button keeps the value and records where it was grabbed, so the button does not
				// jump.
				if (float.IsNaN(this.currentOffset))
				{
					if (virtualButtonPosition.Y > cursorPosition.Y || cursorPosition.Y > virtualButtonPosition.Y + buttonSize)
					{
						value = (cursorPosition.Y - position.Y - (buttonSize / 2)) * MaximumValue / actualSize;

						this.currentOffset = buttonSize / 2;
					}
					else
					{
						this.currentOffset = cursorPosition.Y - virtualButtonPosition.Y;
					}
				}
				else
				{
					value = (cursorPosition.Y - position.Y - this.currentOffset) * MaximumValue / actualSize;
				}
			}
			else
			{
				float buttonSize = float.IsNaN(ButtonSize.X) ? 0 : ButtonSize.X;

				float actualSize = Size.X - buttonSize;

				var virtualButtonPosition = new Vector2(position.X + (Value / MaximumValue * actualSize), position.Y);

				if (float.IsNaN(this.currentOffset))
				{
					if (virtualButtonPosition.X > cursorPosition.X || cursorPosition.X > virtualButtonPosition.X + buttonSize)
					{
						// For example, Size.X 200, ButtonSize.X 20, MaximumValue 1 and Value 0
						// give actualSize 180 and a button spanning X+0..X+20. A press at X+110 is
						// outside it, which gives (110 - 10) * 1 / 180 ≈ 0.556 and a grip of 10.
						value = (cursorPosition.X - position.X - (buttonSize / 2)) * MaximumValue / actualSize;

						this.currentOffset = buttonSize / 2;
					}
					else
					{
						this.currentOffset = cursorPosition.X - virtualButtonPosition.X;
					}
				}
				else
				{
					// Later calls subtract the remembered grip, so the leading edge follows the
					// cursor at the same distance.
					value = (cursorPosition.X - position.X - this.currentOffset) * MaximumValue / actualSize;
				}
			}

			ValueTo(value);
		}

		protected override void OnStateChanged(CommonVisualState oldValue, CommonVisualState newValue)
		{
			if (!float.IsNaN(this.currentOffset) && newValue == CommonVisualState.Normal)
			{
				this.currentOffset = float.NaN;
			}

			base.OnStateChanged(oldValue, newValue);
		}

		private void ShiftProgress(Vector2 oldValue, Vector2 newValue)
		{
			ShiftProgress();
		}

		private void ShiftProgress(float oldValue, float newValue)
		{
			ShiftProgress();
		}

		/// <summary>
		/// Runs only from the Value and ButtonSize change callbacks, so changing IsVertical,
		/// MaximumValue or Size alone does not recompute Shift. Sides that are not recomputed keep
		/// their current Shift values.
		/// </summary>
		private void ShiftProgress()
		{
			if (IsVertical)
			{
				// With a NaN button size, only the leading side is set, to the full length times
				// Value / MaximumValue.
				if (float.IsNaN(ButtonSize.Y))
				{
					Shift = new Thickness(Shift.Left, Size.Y * Value / MaximumValue, Shift.Right, Shift.Bottom);
				}
				else
				{
					// Otherwise the leading and trailing sides split the free length, so together
					// with the button they fill Size. For example, Size.Y 200, ButtonSize.Y 20 and
					// Value 0.5 of 1 give Top 90 and Bottom 90.
					float size = Size.Y - ButtonSize.Y;
					float quotient = Value / MaximumValue;

					Shift = new Thickness(Shift.Left, size * quotient, Shift.Right, size * (1 - quotient));
				}
			}
			else
			{
				if (float.IsNaN(ButtonSize.X))
				{
					Shift = new Thickness(Size.X * Value / MaximumValue, Shift.Top, Shift.Right, Shift.Bottom);
				}
				else
				{
					float size = Size.X - ButtonSize.X;
					float quotient = Value / MaximumValue;

					Shift = new Thickness(size * quotient, Shift.Top, size * (1 - quotient), Shift.Bottom);
				}
			}
		}
	}
}
