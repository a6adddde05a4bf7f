namespace CYVEREX.Framework.UI.Controls
{
	using TalriTia.Net.Annotations;

	using CYVEREX.Framework.Bindings;

	/// <summary>Кнопка с двумя возможными состояниями: ON и OFF.</summary>
	public class Toggle : Button
	{
		/// <summary>Включена или нет.</summary>
		[UsedImplicitly]
		public static readonly DependencyProperty<bool> ToggledProperty = DependencyProperty.Register<bool>("Toggled", typeof(Toggle));

		private readonly DependencyPropertyValue<bool> toggledProperty;

		/// <summary>Initializes a new instance of the <see cref="Toggle" /> class.</summary>
		public Toggle()
		{
			this.toggledProperty = GetDependencyPropertyValue<bool>(ToggledProperty);

			// Click may still arrive while disabled, so the flip is guarded here.
			Click += (sender, e) =>
				{
					if (Enabled)
					{
						Toggled = !Toggled;
					}
				};
		}

		/// <summary>Включена или нет.</summary>
		public bool Toggled
		{
			get { return this.toggledProperty.Value; }
			set { this.toggledProperty.Value = value; }
		}
	}
}
