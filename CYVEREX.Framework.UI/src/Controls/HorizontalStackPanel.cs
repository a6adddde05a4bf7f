/*
 * Lays out child controls in one row starting at the panel's own position and sizes the panel to
 * fit, recomputed on each update preview.
 */
using Microsoft.Xna.Framework;
using CYVEREX.Framework.Bindings;
using CYVEREX.Framework.Commands;

namespace CYVEREX.Framework.UI.Controls
{
	public class HorizontalStackPanel : Control
	{
		public static readonly DependencyProperty<float> GapProperty = DependencyProperty.Register<float>("Gap", typeof(HorizontalStackPanel));

		private readonly DependencyPropertyValue<float> myGap;

		public HorizontalStackPanel()
		{
			myGap = GetDependencyPropertyValue<float>(GapProperty);
		}

		public float Gap
		{
			get { return myGap.Value; }
			set { myGap.Value = value; }
		}

		protected override void UpdateCommandPreviewCore(object sender, PreviewExecutedEventArgs<GameTime> e)
		{
			var finalWidth = 0.0f;
			var childXPosition = ActualPosition.X;
			var yBoundary = 0.0f;

			for (var i = 0; i < Children.Count; i++)
			{
				var currentChildAsControl = Children[i] as Control;

				// Children that are not Controls or whose size is invalid are skipped and take no
				// gap; a NaN height is left out of the row height.
				if (currentChildAsControl != null && !Measurement.IsInvalid(currentChildAsControl.Size))
				{
					if (!float.IsNaN((currentChildAsControl.Size).Y))
					{
						yBoundary = System.Math.Max(currentChildAsControl.Size.Y, yBoundary);
					}

					currentChildAsControl.Position = new Vector2(childXPosition, ActualPosition.Y);

					// Example with X at 100, Gap 5 and widths 10 then 20: the first child sits at
					// 100, width becomes 10 and the next X is 115; the second sits at 115 and
					// width becomes 35. No trailing gap is counted.
					finalWidth = (childXPosition - ActualPosition.X) + currentChildAsControl.Size.X;
					childXPosition = finalWidth + ActualPosition.X + Gap;
				}
			}

			ActualSize = Size = new Vector2(finalWidth, yBoundary);
		}
	}
}
