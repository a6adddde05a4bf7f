/*
 * Text label whose settings are dependency properties, with AutoSize and word wrap on by default,
 * a fresh ObservableStringBuilder as text, a zero TextSize and a TextScale of one. When AutoSize
 * is on, each change of TextSize is copied into Size. On disposal the label disposes its text
 * builder only while no change to Text has been seen.
 */
using TalriTia.Net.Annotations;
using Microsoft.Xna.Framework;
using CYVEREX.Framework.Bindings;
using CYVEREX.Framework.Collections;

namespace CYVEREX.Framework.UI.Controls
{
	public class Label : Control
	{
		public static readonly DependencyProperty<bool> AutoSizeProperty = DependencyProperty.Register<bool>("AutoSize", typeof(Label), () => true);
		public static readonly DependencyProperty<Color> ColorProperty = DependencyProperty.Register<Color>("Color", typeof(Label));
		public static readonly DependencyProperty<bool> IsWordWrapProperty = DependencyProperty.Register<bool>("IsWordWrap", typeof(Label), () => true);
		public static readonly DependencyProperty<ObservableStringBuilder> TextProperty = DependencyProperty.Register<ObservableStringBuilder>("Text", typeof(Label), () => new ObservableStringBuilder());
		public static readonly DependencyProperty<Vector2> TextSizeProperty = DependencyProperty.Register<Vector2>("TextSize", typeof(Label), () => Vector2.Zero);
		/// <summary>
		/// The metadata pairs the default of Vector2.One with a comparer that tests two scales with
		/// Vector2 equality.
		/// </summary>
		public static readonly DependencyProperty<Vector2> TextScaleProperty = DependencyProperty.Register<Vector2>("TextScale", typeof(Label),
			new PropertyMetadata<Vector2>(() => Vector2.One,
			(a, b) => a == b));

		private readonly DependencyPropertyValue<bool> myAutoSize;
		private readonly DependencyPropertyValue<Color> myColor;
		private readonly DependencyPropertyValue<bool> myIsWordWrap;
		private readonly DependencyPropertyValue<ObservableStringBuilder> myText;
		private readonly DependencyPropertyValue<Vector2> myTextSize;
		private readonly DependencyPropertyValue<Vector2> myTextScale;

		private bool myIsDisposed;

		/// <summary>
		/// Starts true for the builder made by the Text default and turns false on the first change
		/// to Text; it never returns to true.
		/// </summary>
		private bool myOwnsText = true;

		public Label()
		{
			myColor = GetDependencyPropertyValue<Color>(ColorProperty);
			myText = GetDependencyPropertyValue<ObservableStringBuilder>(TextProperty);
			myText.AddValueChangedCallback(OnTextChanged);
			myTextSize = GetDependencyPropertyValue<Vector2>(TextSizeProperty);
			myAutoSize = GetDependencyPropertyValue<bool>(AutoSizeProperty);
			myIsWordWrap = GetDependencyPropertyValue<bool>(IsWordWrapProperty);
			myTextScale = GetDependencyPropertyValue<Vector2>(TextScaleProperty);
			myTextSize.AddValueChangedCallback(OnTextSizeChanged);
		}

		public bool AutoSize
		{
			get { return myAutoSize.Value; }
			set { myAutoSize.Value = value; }
		}

		public Color Color
		{
			get { return myColor.Value; }
			set { myColor.Value = value; }
		}

		public bool IsWordWrap
		{
			get { return myIsWordWrap.Value; }
			set { myIsWordWrap.Value = value; }
		}

		[NotNull]
		public ObservableStringBuilder Text
		{
			get { return myText.Value; }
			set { myText.Value = value; }
		}

		public Vector2 TextSize
		{
			get { return myTextSize.Value; }
			set { myTextSize.Value = value; }
		}

		public Vector2 TextScale
		{
			get { return myTextScale.Value; }
			set { myTextScale.Value = value; }
		}

		protected override void OnDisposed(bool disposing)
		{
			// The flag makes a repeated dispose call skip the text, so the builder is disposed at
			// most once.
			if (disposing && !myIsDisposed)
			{
				if (myOwnsText&& myText.Value != null)
				{
					myText.Value.Dispose();
				}
				
				myIsDisposed = true;
			}

			base.OnDisposed(disposing);
		}
		
		/// <summary>
		/// Any change of Text, even back to an earlier builder, marks the text as not owned.
		/// </summary>
		private void OnTextChanged([NotNull] ObservableStringBuilder oldValue, [NotNull] ObservableStringBuilder value)
		{
			myOwnsText = false;
		}

		private void OnTextSizeChanged(Vector2 oldValue, Vector2 newValue)
		{
			// Turning AutoSize on later does not copy the current TextSize; only the next change
			// of TextSize does.
			if (!AutoSize)
			{
				return;
			}

			Size = newValue;
		}
	}
}
