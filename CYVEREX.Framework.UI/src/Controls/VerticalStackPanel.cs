/*
 * Stacks its Control children top to bottom on each update preview and sizes itself to fit them. A
 * first pass takes the width as the largest of Fix(Size).X and each child's scaled,
 * margin-extended width. A second pass places the children one below another with Gap between
 * them, each aligned by the panel's HorizontalAlignment.
 */
namespace CYVEREX.Framework.UI.Controls
{
	using System;

	using Microsoft.Xna.Framework;

	using CYVEREX.Framework.Bindings;
	using CYVEREX.Framework.Commands;

	/// <summary>Stack panel, where items follow one after another vertically.</summary>
	public class VerticalStackPanel : Control
	{
		/// <summary>Gap size for panel.</summary>
		public static readonly DependencyProperty<float> GapProperty = DependencyProperty.Register<float>("Gap", typeof(VerticalStackPanel));

		private readonly DependencyPropertyValue<float> gap;

		/// <summary>Initializes a new instance of the <see cref="VerticalStackPanel" /> class.</summary>
		public VerticalStackPanel()
		{
			this.gap = GetDependencyPropertyValue<float>(GapProperty);
		}

		/// <summary>Gets or sets gap.</summary>
		public float Gap
		{
			get { return this.gap.Value; }
			set { this.gap.Value = value; }
		}

		protected override void UpdateCommandPreviewCore(object sender, PreviewExecutedEventArgs<GameTime> e)
		{
			var actualMinSize = Measurement.Fix(Size);

			foreach (var child in base.Children)
			{
				var control = child as Control;

				if (control == null)
				{
					continue;
				}

				// Children that are not Controls, or whose ActualSize is invalid, are skipped in
				// both passes and take no gap.
				if (Measurement.IsInvalid(control.ActualSize))
				{
					continue;
				}

				Vector2 size = control.ActualSize;
				Vector2 scale = control.Scale;

				Vector2 candidate = size * scale;

				candidate = Measurement.Extend(candidate, Measurement.Fix(control.Margin));

				if (float.IsNaN(candidate.X))
				{
					continue;
				}

				actualMinSize.X = Math.Max(candidate.X, actualMinSize.X);
			}

			float currentYOffset = 0;
			float currentYPosition = ActualPosition.Y;

			for (int index = 0; index < base.Children.Count; index++)
			{
				var child = base.Children[index] as Control;

				if (child != null && !Measurement.IsInvalid(child.ActualSize))
				{
					Vector2 inner = child.ActualSize;
					Vector2 scale = child.Scale;

					Vector2 candidate = inner * scale;

					float offset = 0;
					var margin = Measurement.Fix(child.Margin);

					candidate = Measurement.Extend(candidate, margin);

					// Any alignment other than Center or Max leaves offset 0, at the left edge.
					// Center splits the spare width, and Max pushes the child to the right.
					switch (HorizontalAlignment)
					{
						case Alignment.Center:
							offset = (actualMinSize.X - candidate.X) / 2;
							break;
						case Alignment.Max:
							offset = actualMinSize.X - candidate.X;
							break;
					}

					child.Position = new Vector2(offset + ActualPosition.X + margin.Left, currentYPosition + margin.Top);

					// The height is the bottom of the last placed child, with no trailing gap. For
					// example, unscaled children 30 and 40 tall, without margins and with Gap 5,
					// sit at 0 and 35, giving a height of 75; with no placed children the height
					// is 0.
					currentYOffset = currentYPosition - ActualPosition.Y + candidate.Y;

					currentYPosition = currentYOffset + ActualPosition.Y + Gap;
				}
			}

			// Size is overwritten here, so the next pass starts its width from this result.
			ActualSize = Size = new Vector2(actualMinSize.X, currentYOffset);
		}
	}
}
