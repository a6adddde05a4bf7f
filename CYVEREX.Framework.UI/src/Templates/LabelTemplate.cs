namespace CYVEREX.Framework.UI.Templates
{
    using System;
    using TalriTia.Net.Annotations;
    using Controls;
    using DependencyInjection;
    using Framework.Templates;
    using Microsoft.Xna.Framework;
    using Render.Sprites;

    /// <summary>
    ///   Represents a <see cref="ControlTemplate{TControl}" /> that will be used to
    ///   build <see cref="Label" /> instances.
    /// </summary>
    public sealed class LabelTemplate : ControlTemplate<Label>
    {
        private readonly Guid _id = new Guid("{94FB9D64-63D4-477E-A858-8992AA2808E1}");
        /// <summary>
        /// Text is white unless Color is set.
        /// </summary>
        private Color _color = Color.White;

        /// <summary>
        ///   Gets or sets a default value of <see cref="Font" /> if it was not
        ///   explicitly set for that instance.
        /// </summary>
        [CanBeNull, UsedImplicitly]
        public static UI.Skins.FontSkin DefaultFont { get; set; }

        /// <summary>
        ///   Gets or sets the color of the text.
        /// </summary>
        public Color Color
        {
            get { return _color; }
            [UsedImplicitly]
            set { _color = value; }
        }

        [CanBeNull]
        private Skins.FontSkin _font;
        /// <summary>
        ///   Gets or sets the <see cref="UI.Skins.FontSkin" /> that will be used to render the
        ///   text of the <see cref="Label" />.
        /// </summary>
        [CanBeNull]
        public Skins.FontSkin Font
        {
            get { return _font; }
            [UsedImplicitly]
            set { _font = value; }
        }

        /// <summary>
        ///   Gets the unique identifier of this <see cref="LabelTemplate" />.
        /// </summary>
        public override Guid Guid
        {
            get { return _id; }
        }

        /// <summary>
        ///   Builds the <paramref name="label" />.
        /// </summary>
        /// <param name="label"> The <see cref="Label" /> that should be build. </param>
        /// <param name="instanceResolver"> The <see cref="IInstanceResolver" /> that can be used to resolve services. </param>
        /// <param name="resourceDisposeManager"> The <see cref="IResourceDisposeManager" /> that can be used to allow disposing resources. </param>
        /// <param name="dataContextBinder "> A <see cref="IDataContextBinder" /> that allows setting a data context. </param>
        protected override void Build(Label label, IInstanceResolver instanceResolver,
            ref IResourceDisposeManager resourceDisposeManager,
            ref IDataContextBinder dataContextBinder)
        {
            // Font must be set here, either directly or through DefaultFont, because it is used
            // unconditionally below. Both fallbacks are written into the template and kept for
            // later builds.
            if (Font == null && DefaultFont != null)
                Font = DefaultFont;
            if (Skin == null && DefaultSkin != null)
                Skin = DefaultSkin;

            // The colour is copied once onto the label. The renderer then follows the label's
            // Color through the binding below.
            label.Color = Color;

            // The skin is built first and the text is built from a copy of the font skin with the
            // raised depth offset, so the text renderer gets the adjusted offset while Font (which
            // may be the shared DefaultFont) keeps its own.
            var font = Font;
            if (Skin != null)
            {
                Skin.BuildSkin(label, instanceResolver);

                // Adapt the depth according to the labels skin - otherwise, a value of 0
                // for the labels LayerDepthOffset would result in the background being
                // drawn in front of the label because of a precision problem.
                font = new Skins.FontSkin(Font.ContentItem) { LayerDepthOffset = Font.LayerDepthOffset + Skin.LayerDepthOffset };
            }

            var renderer = font.BuildSkin(label, instanceResolver);

            // These bindings carry label properties to the text renderer, so changes made on the
            // label after building still reach the rendered text.
            renderer.SetBinding(SpriteRendererBase.ScaleProperty, label, Label.TextScaleProperty);
            renderer.SetBinding(TextRenderer.TextProperty, label, Label.TextProperty);
            renderer.SetBinding(SpriteRendererBase.ColorProperty, label, Label.ColorProperty);
            renderer.SetBinding(TextRenderer.HorizontalAlignmentProperty, label,
                                Control.HorizontalAlignmentProperty);
            renderer.SetBinding(TextRenderer.VerticalAlignmentProperty, label,
                                Control.VerticalAlignmentProperty);
            renderer.SetBinding(TextRenderer.IsWordWrapProperty, label, Label.IsWordWrapProperty);
            renderer.SetBinding(TextRenderer.MaxSizeProperty, label, Control.MaxSizeProperty);

            // TextSize flows the other way: the label takes its value from the renderer's Size.
            label.SetBinding(Label.TextSizeProperty, renderer, TextRenderer.SizeProperty);
        }
    }
}
