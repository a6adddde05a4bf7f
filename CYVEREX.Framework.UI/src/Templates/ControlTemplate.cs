namespace CYVEREX.Framework.UI.Templates
{
    using System.Diagnostics.CodeAnalysis;
    using TalriTia.Net.Annotations;
    using Controls;
    using Framework.Templates;
    using Skins;
    using NotNullAttribute = TalriTia.Net.Annotations.NotNullAttribute;

    /// <summary>
    ///   Represents a template that can be used to create <see cref="Control" /> instances.
    /// </summary>
    /// <typeparam name="TControl"> The type of the control associated to the template. </typeparam>
    public abstract class ControlTemplate<TControl> : GenericGameEntityTemplate<TControl>
        where TControl : Control, new()
    {
        /// <summary>
        ///   Gets or sets the default <see cref="SkinBase" />.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes",
            Justification = "As designed.")]
        public static SkinBase DefaultSkin { get; [UsedImplicitly] set; }

        /// <summary>
        /// DefaultSkin is static on a generic type, so each control type keeps its own default;
        /// ControlTemplate&lt;Button&gt; and ControlTemplate&lt;Label&gt; don't share one. A null
        /// Skin lets Build fall back to it.
        /// </summary>
        private SkinBase _skin;
        /// <summary>
        ///   Gets or sets the skin that will be initialized and applied to instances of <see cref="TControl" />.
        /// </summary>
        public SkinBase Skin
        {
            get { return _skin; }
            [UsedImplicitly] set { _skin = value; }
        }
    }
}
