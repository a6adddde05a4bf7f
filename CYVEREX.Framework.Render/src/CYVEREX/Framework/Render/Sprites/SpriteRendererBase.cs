/*
 * Holds the sprite appearance and placement values shared by sprite renderers: clip region, color,
 * opacity, layer depth, layer id, position, rotation and scale. Each one is a registered
 * dependency property. The constructor gets this instance's value holders and hooks each change to
 * an abstract handler, so subclasses react to new values without watching them. Layer id also
 * drives layer membership. A renderer joins its layer when added to the game, leaves it when
 * removed, and moves between layers when the id changes while it is in the game. Clip region is
 * stored with no change handler here.
 */
using System.Diagnostics.CodeAnalysis;
using TalriTia.Net.Annotations;
using Microsoft.Xna.Framework;
using CYVEREX.Framework.Bindings;
using NotNullAttribute = TalriTia.Net.Annotations.NotNullAttribute;

namespace CYVEREX.Framework.Render.Sprites
{
    [UsedImplicitly(ImplicitUseKindFlags.Default, ImplicitUseTargetFlags.WithMembers)]
    public abstract class SpriteRendererBase : RendererBase
    {
        [UsedImplicitly]
        [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures", Justification = "As designed.")]
        public static readonly DependencyProperty<Rectangle?> ClipRegionProperty =
            DependencyProperty.Register(
                "ClipRegion",
                typeof (SpriteRendererBase),
                new PropertyMetadata<Rectangle?>(
                    (x, y) =>
                    {
                        // The equality function given to the metadata treats two nulls as equal, a
                        // null and a rectangle as different, and two rectangles as equal only if
                        // they compare equal. For example, null against a 10x10 rectangle gives
                        // false.
                        return x.HasValue == y.HasValue && (!x.HasValue || x.GetValueOrDefault() == y.GetValueOrDefault());
                    }));

        /// <summary>
        /// The default factory makes sprites start white. Opacity starts at 1 and scale at one on
        /// both axes.
        /// </summary>
        public static readonly DependencyProperty<Color> ColorProperty =
            DependencyProperty.Register(
                "Color",
                typeof (SpriteRendererBase),
                () => Color.White);

        public static readonly DependencyProperty<float> OpacityProperty =
            DependencyProperty.Register(
                "Opacity",
                typeof (SpriteRendererBase),
                () => 1.0f);

        public static readonly DependencyProperty<float> LayerDepthProperty =
            DependencyProperty.Register<float>(
                "LayerDepth",
                typeof (SpriteRendererBase));

        public static readonly DependencyProperty<object> LayerIdProperty =
            DependencyProperty.Register<object>(
                "LayerId",
                typeof (SpriteRendererBase));

        public static readonly DependencyProperty<Vector2> PositionProperty =
            DependencyProperty.Register<Vector2>(
                "Position",
                typeof (SpriteRendererBase));

        public static readonly DependencyProperty<float> RotationProperty =
            DependencyProperty.Register<float>(
                "Rotation",
                typeof (SpriteRendererBase));

        public static readonly DependencyProperty<Vector2> ScaleProperty =
            DependencyProperty.Register(
                "Scale",
                typeof (SpriteRendererBase),
                () => Vector2.One);

        /// <summary>
        /// Per-instance value holders, fetched once in the constructor so that the property
        /// accessors and callbacks share the same holders.
        /// </summary>
        private readonly DependencyPropertyValue<Rectangle?> clipRegionPropertyValue;

        private readonly DependencyPropertyValue<Color> colorPropertyValue;

        private readonly DependencyPropertyValue<float> layerDepthPropertyValue;

        private readonly DependencyPropertyValue<object> layerIdPropertyValue;

        private readonly DependencyPropertyValue<Vector2> positionPropertyValue;

        private readonly DependencyPropertyValue<float> rotationPropertyValue;

        private readonly DependencyPropertyValue<float> opacityPropertyValue;

        private readonly DependencyPropertyValue<Vector2> scalePropertyValue;

        internal SpriteRendererBase([CanBeNull] IResourceDisposeManager resDisposeManager)
            : base(resDisposeManager)
        {
            // Each holder is fetched and then given its callback, so every later Value assignment
            // through the properties reaches the matching handler.
            colorPropertyValue = GetDependencyPropertyValue(ColorProperty);

            colorPropertyValue
                .AddValueChangedCallback(OnColorChanged);

            layerDepthPropertyValue = GetDependencyPropertyValue(LayerDepthProperty);

            layerDepthPropertyValue
                .AddValueChangedCallback(OnLayerDepthChanged);

            layerIdPropertyValue = GetDependencyPropertyValue(LayerIdProperty);

            layerIdPropertyValue
                .AddValueChangedCallback(
                    (@as, @by) =>
                    {
                        // Outside the game no layer membership exists, so a change only updates
                        // the stored id, and OnAddedToGame later joins whichever id is current
                        // then.
                        if (!IsInGame)
                            return;

                        // The renderer leaves the @as layer before joining @by. Null on either
                        // side skips that step, so setting LayerId to null only removes the
                        // renderer from its layer.
                        if (@as != null)
                            RemoveFromLayer(@as);
                        if (@by != null)
                            AddToLayer(@by);
                    });

            positionPropertyValue = GetDependencyPropertyValue(PositionProperty);

            positionPropertyValue
                .AddValueChangedCallback(OnPositionChanged);

            rotationPropertyValue = GetDependencyPropertyValue(RotationProperty);

            rotationPropertyValue
                .AddValueChangedCallback(OnRotationChanged);

            scalePropertyValue = GetDependencyPropertyValue(ScaleProperty);

            scalePropertyValue
                .AddValueChangedCallback(OnScaleChanged);

            opacityPropertyValue = GetDependencyPropertyValue(OpacityProperty);

            opacityPropertyValue
                .AddValueChangedCallback(OnOpacityChanged);

            // No callback is attached here, so clip region changes reach subclasses only when they
            // read ClipRegion.
            clipRegionPropertyValue = GetDependencyPropertyValue(ClipRegionProperty);
        }

        [CanBeNull]
        public Rectangle? ClipRegion
        {
            get { return clipRegionPropertyValue.Value; }
            set { clipRegionPropertyValue.Value = value; }
        }

        public Color Color
        {
            get { return colorPropertyValue.Value; }
            set { colorPropertyValue.Value = value; }
        }

        public float LayerDepth
        {
            get { return layerDepthPropertyValue.Value; }
            set { layerDepthPropertyValue.Value = value; }
        }

        [CanBeNull]
        public object LayerId
        {
            get { return layerIdPropertyValue.Value; }
            set { layerIdPropertyValue.Value = value; }
        }

        public Vector2 Position
        {
            get { return positionPropertyValue.Value; }
            set { positionPropertyValue.Value = value; }
        }

        public float Rotation
        {
            get { return rotationPropertyValue.Value; }
            set { rotationPropertyValue.Value = value; }
        }

        public Vector2 Scale
        {
            get { return scalePropertyValue.Value; }
            set { scalePropertyValue.Value = value; }
        }

        public float Opacity
        {
            get { return opacityPropertyValue.Value; }
            set { opacityPropertyValue.Value = value; }
        }

        /// <summary>
        /// Called only with a non-null id, either from the LayerId callback while in the game or
        /// from OnAddedToGame.
        /// </summary>
        protected abstract void AddToLayer([NotNull] object layerId);

        protected abstract void OnColorChanged(Color oldValue, Color newValue);

        protected abstract void OnLayerDepthChanged(float oldValue, float newValue);

        protected abstract void OnPositionChanged(Vector2 oldValue, Vector2 newValue);

        protected abstract void OnRotationChanged(float oldValue, float newValue);

        protected abstract void OnScaleChanged(Vector2 oldValue, Vector2 newValue);

        protected abstract void OnOpacityChanged(float oldValue, float newValue);

        protected abstract void RemoveFromLayer([NotNull] object layerId);

        /// <summary>
        /// Joins the layer named by the id current at this moment, including an id set while the
        /// renderer was outside the game.
        /// </summary>
        protected override void OnAddedToGame()
        {
            if (layerIdPropertyValue.Value != null)
                AddToLayer(layerIdPropertyValue.Value);
        }

        /// <summary>
        /// Leaves the current layer, which the LayerId callback kept in step while the renderer was
        /// in the game.
        /// </summary>
        protected override void OnRemovedFromGame()
        {
            if (layerIdPropertyValue.Value != null)
                RemoveFromLayer(layerIdPropertyValue.Value);
        }
    }
}
