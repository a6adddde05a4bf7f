/*
 * Scrolls its content by shifting its own Padding in response to touch and mouse-drag input. The
 * constructor maps both gestures to UICommands.InputCommand and binds Process and ProcessPreview
 * to that command. Process turns a gesture's delta into a new padding and hands it to ScrollTo,
 * which clamps it against Size and ContentSize before assigning Padding.
 */
namespace CYVEREX.Framework.UI.Controls
{
	using TalriTia.Net.Annotations;

	using Microsoft.Xna.Framework;

	using CYVEREX.Framework.Bindings;
	using CYVEREX.Framework.Commands;
	using CYVEREX.Framework.Input.Gestures;

	/// <summary>A content container with a scroll bar.</summary>
	public class Scroll : Control
	{
		/// <summary>Size of inner content.</summary>
		[UsedImplicitly]
		public static readonly DependencyProperty<Vector2> ContentSizeProperty = DependencyProperty.Register<Vector2>("ContentSize", typeof(Scroll), () => Measurement.NaNVector);

		private readonly DependencyPropertyValue<Vector2> contentSize;

		/// <summary>Initializes a new instance of the <see cref="Scroll" /> class.</summary>
		public Scroll()
		{
			this.contentSize = GetDependencyPropertyValue<Vector2>(ContentSizeProperty);

			AddCommandsMappings();

			var binding = CreateCommandBinding<InputGesture>(UICommands.InputCommand);

			binding.PreviewExecuted += ProcessPreview;

			binding.Executed += Process;
		}

		/// <summary>Size of inner content.</summary>
		public Vector2 ContentSize
		{
			get { return this.contentSize.Value; }

			[UsedImplicitly]
			set { this.contentSize.Value = value; }
		}

		/// <summary>Scrolls the content to the specified padding.</summary>
		/// <param name="leftPadding">Padding from left side.</param>
		/// <param name="topPadding">Padding from top side.</param>
		public void ScrollTo(int leftPadding, int topPadding)
		{
			ScrollTo(new Thickness(leftPadding, topPadding, 0, 0));
		}

		/// <summary>Scrolls the content to the specified padding.</summary>
		/// <param name="newPadding">New padding.</param>
		public void ScrollTo(Thickness newPadding)
		{
			// Left may not go below Size.X - ContentSize.X, which is as far left as the content
			// can move. For example, Size.X 100 and ContentSize.X 300 give a limit of -200, so
			// -250 becomes -200. While ContentSize keeps its NaN default this comparison is false,
			// and no lower limit applies.
			if (newPadding.Left < Size.X - ContentSize.X)
			{
				newPadding = new Thickness(Size.X - ContentSize.X, newPadding.Top, 0, 0);
			}

			if (newPadding.Top < Size.Y - ContentSize.Y)
			{
				newPadding = new Thickness(newPadding.Left, Size.Y - ContentSize.Y, 0, 0);
			}

			// A positive offset is rejected by keeping the current Padding value on that axis.
			// Right and Bottom are always 0 in the result.
			if (newPadding.Left > 0)
			{
				newPadding = new Thickness(Padding.Left, newPadding.Top, 0, 0);
			}

			if (newPadding.Top > 0)
			{
				newPadding = new Thickness(newPadding.Left, Padding.Top, 0, 0);
			}

			Padding = newPadding;
		}

		private void AddCommandsMappings()
		{
			var touchGesture = new TouchLocationGesture();

			InputCommandMappingCollection.AddMapping<TouchLocationGesture, InputGesture>(touchGesture, UICommands.InputCommand, () => touchGesture);

			var mouseDragGesture = new MouseDragGesture();

			InputCommandMappingCollection.AddMapping<MouseDragGesture, InputGesture>(mouseDragGesture, UICommands.InputCommand, () => mouseDragGesture);
		}

		private void Process([NotNull] object sender, [NotNull] ExecutedEventArgs<InputGesture> command)
		{
			// A hidden or disabled scroll leaves the command unhandled and does not move.
			if (!ActualVisibility || !Enabled)
			{
				command.Handled = false;

				return;
			}

			var touchGesture = command.Parameter as TouchLocationGesture;
			var dragGesture = command.Parameter as MouseDragGesture;

			if (touchGesture == null && dragGesture == null)
			{
				command.Handled = false;

				return;
			}

			// Touch scrolls only when the current touch point lies inside the control's actual
			// bounds, while mouse drags below apply wherever the pointer is. Adding the delta to
			// Padding moves the content along with the pointer.
			if (touchGesture != null && Measurement.IsInRectangle(touchGesture.CurrentAxisValue, ActualPosition, ActualSize, new Thickness(), Scale))
			{
				var newPadding = new Thickness(Padding.Left + touchGesture.AxisDelta.X, Padding.Top + touchGesture.AxisDelta.Y, 0, 0);

				ScrollTo(newPadding);

				command.Handled = true;
			}

			if (dragGesture != null)
			{
				var newPadding = new Thickness(Padding.Left + dragGesture.Delta.X, Padding.Top + dragGesture.Delta.Y, 0, 0);

				ScrollTo(newPadding);

				command.Handled = true;
			}
		}

		private void ProcessPreview([NotNull] object sender, [NotNull] PreviewExecutedEventArgs<InputGesture> command)
		{
			// A hidden scroll stops the input command's routing at the preview stage. Only
			// visibility is checked here; Enabled is checked in Process.
			if (!ActualVisibility)
			{
				command.ContinueRouting = false;
			}
		}
	}
}
