namespace CYVEREX.Framework.UI.Controls
{
	using Microsoft.Xna.Framework;

	using TalriTia.Net.Annotations;

	using CYVEREX.Framework.Bindings;

	/// <summary>Сообщяет о состоянии определенной операции.</summary>
	public class ProgressBar : Control
	{
		/// <summary>Максимальное значение индикатора.</summary>
		[UsedImplicitly]
		public static readonly DependencyProperty<int> MaximumProgressValueProperty = DependencyProperty.Register<int>("MaximumProgressValue", typeof(ProgressBar));

		/// <summary>Позволяет определить режим заполнения элемента ProgressBar.</summary>
		[UsedImplicitly]
		public static readonly DependencyProperty<bool> IsVerticalProperty = DependencyProperty.Register<bool>("IsVertical", typeof(ProgressBar));

		/// <summary>This property holds the current progress.</summary>
		/// <value>The current progress value to use primarily as an extender property.</value>
		[UsedImplicitly]
		public static readonly DependencyProperty<int> ProgressProperty = DependencyProperty.Register<int>("Progress", typeof(ProgressBar));

		private readonly DependencyPropertyValue<bool> isVertical;
		private readonly DependencyPropertyValue<int> maximumProgressValue;
		private readonly DependencyPropertyValue<int> progress;

		/// <summary>Initializes a new instance of the <see cref="ProgressBar"/> class.</summary>
		public ProgressBar()
		{
			// None of the three values is checked or clamped here, so Progress may be negative or
			// exceed MaximumProgressValue.
			this.maximumProgressValue = GetDependencyPropertyValue<int>(MaximumProgressValueProperty);

			// Each accessor reads and writes through the value obtained for its registered
			// property, so changes made by bindings and through the setter stay in one place.
			this.progress = GetDependencyPropertyValue<int>(ProgressProperty);

			this.isVertical = GetDependencyPropertyValue<bool>(IsVerticalProperty);
		}

		/// <summary>Gets or sets a value indicating whether то is vertical.</summary>
		public bool IsVertical
		{
			// Only stored here; nothing in this class uses the orientation.
			get { return this.isVertical.Value; }
			set { this.isVertical.Value = value; }
		}

		/// <summary>This property holds the maximum progress for which this bar should be drawn at 100%.</summary>
		/// <value>The maximum progress value to use primarily as an extender property.</value>
		[UsedImplicitly]
		public int MaximumProgressValue
		{
			get { return this.maximumProgressValue.Value; }
			set { this.maximumProgressValue.Value = value; }
		}

		/// <summary>This property holds the current progress.</summary>
		/// <value>The current progress value to use primarily as an extender property.</value>
		[UsedImplicitly]
		public int Progress
		{
			get { return this.progress.Value; }
			set { this.progress.Value = value; }
		}
	}
}
