using System.Collections.Generic;
using System.Linq;
using TalriTia.Net.Annotations;
using Microsoft.Xna.Framework;
using CYVEREX.Framework.Bindings;
using CYVEREX.Framework.Render.Assets;

namespace CYVEREX.Framework.Render.Sprites {

    /// <summary>
    /// Represents a sprite particles renderer that can be rendered by an <see cref="ILayerTransitionsBatcher"/>.
    /// </summary>
    public sealed class SpriteParticlesRenderer : SpriteRendererBase {
        private readonly ISpriteParticleSystem particleSystem;
        private readonly Sprite sprite;

        /// <summary>
        /// Identifies the <see cref="CurrentStateName"/> dependency property
        /// </summary>
        [PublicAPI]
        public static readonly DependencyProperty<string> CurrentStateNameProperty =
            DependencyProperty.Register<string>(nameof(CurrentStateName), typeof(SpriteParticlesRenderer));

        private DependencyPropertyValue<string> currentStateNameProperty;
        private readonly List<SpriteRenderState> renderStates = new List<SpriteRenderState>();

        /// <summary>
        /// Initializes a new instance of the <see cref="SpriteParticlesRenderer"/> class.
        /// </summary>
        /// <param name="sprite">A sprite that is rendered by the <see cref="SpriteParticlesRenderer"/>.</param>
        /// <param name="particleSystem">A sprite particle system that creates the particles of the sprite.</param>
        public SpriteParticlesRenderer([NotNull] Sprite sprite, [NotNull] ISpriteParticleSystem particleSystem) : base(null) {
            this.sprite = sprite;
            this.particleSystem = particleSystem;

            // Render states are taken once here and the list never changes afterwards, so
            // AddToLayer and RemoveFromLayer always act on the same set.
            this.renderStates.AddRange(this.particleSystem.Initialize(this.sprite));

            // The renderer is active from construction onwards; Start is only needed after Stop.
            this.SubscribeToRenderCommand();

            this.currentStateNameProperty = this.GetDependencyPropertyValue(CurrentStateNameProperty);
            // The default state is set before the callback is attached, so the callback does not
            // run for it and the render states keep what Initialize gave them.
            this.currentStateNameProperty.Value = sprite.DefaultStateName;
            this.currentStateNameProperty.AddValueChangedCallback(this.OnStateNamePropertyValueChanged);
        }

        /// <summary>
        /// Gets or sets a name of the sprite state.
        /// </summary>
        /// <value>A name of the sprite state</value>
        [NotNull]
        public string CurrentStateName {
            get => this.currentStateNameProperty;
            set => this.currentStateNameProperty.Value = value;
        }

        /// <summary>
        /// Resets the sprite particle renderer.
        /// </summary>
        public void Reset() {
            this.particleSystem.Reset();
        }

        /// <summary>
        /// Activates the sprite particle renderer, so it can be rendered if it is added to an <see cref="ILayerTransitionsBatcher"/>.
        /// </summary>
        public void Start() {
            this.SubscribeToRenderCommand();
        }

        /// <summary>
        /// Deactivates the sprite particle renderer, so it cannot be rendered even if it is added to an <see cref="ILayerTransitionsBatcher"/>.
        /// </summary>
        public void Stop() {
            this.UnsubscribeFromRenderCommand();
            // Stopping also resets the particles, so a later Start begins from a fresh system,
            // while Reset alone leaves the renderer subscribed.
            this.particleSystem.Reset();
        }

        /// <inheritdoc cref="RendererBase.AddToLayer" />
        protected override void AddToLayer(object layerId) {
            foreach (var renderState in this.renderStates) {
                // Every render state of the sprite goes into the same layer.
                this.sprite.GetSource().AddRenderer(renderState, layerId);
            }
        }

        /// <inheritdoc cref="RendererBase.OnColorChanged" />
        protected override void OnColorChanged(Color oldValue, Color newValue) {
            this.particleSystem.UpdateParticlesColor(newValue);
        }

        /// <inheritdoc cref="RendererBase.OnDisposed" />
        protected override void OnDisposed(bool disposing) {
            base.OnDisposed(disposing);
            // The particle system and the sprite are owned by this renderer and are disposed only
            // on an explicit dispose, after the base cleanup.
            if (!disposing)
                return;

            this.particleSystem.Dispose();
            this.sprite.Dispose();
        }

        /// <inheritdoc cref="RendererBase.OnLayerDepthChanged" />
        protected override void OnLayerDepthChanged(float oldValue, float newValue) {
            this.particleSystem.UpdateParticlesLayerDepth(newValue);
        }

        /// <inheritdoc cref="RendererBase.OnOpacityChanged" />
        protected override void OnOpacityChanged(float oldValue, float newValue) {
            this.particleSystem.UpdateParticlesOpacity(newValue);
        }

        /// <inheritdoc cref="RendererBase.OnPositionChanged" />
        protected override void OnPositionChanged(Vector2 oldValue, Vector2 newValue) {
            // Both old and new positions are handed on, unlike colour, opacity and depth, which
            // pass only the new value.
            this.particleSystem.UpdateParticlesPosition(oldValue, newValue);
        }

        /// <inheritdoc cref="RenderableBase.OnRenderCommandExecuted" />
        protected override void OnRenderCommandExecuted(GameTime gameTime) {
            // Particles advance only while subscribed to the render command.
            this.particleSystem.Update(gameTime);
        }

        /// <inheritdoc cref="RendererBase.OnRotationChanged" />
        protected override void OnRotationChanged(float oldValue, float newValue) {
            this.particleSystem.UpdateParticlesRotation(oldValue, newValue);
        }

        /// <inheritdoc cref="RendererBase.OnScaleChanged" />
        protected override void OnScaleChanged(Vector2 oldValue, Vector2 newValue) {
            this.particleSystem.UpdateParticlesScale(oldValue, newValue);
        }

        /// <inheritdoc cref="RendererBase.RemoveFromLayer" />
        protected override void RemoveFromLayer(object layerId) {
            foreach (var renderState in this.renderStates) {
                this.sprite.GetSource().RemoveRenderer(renderState, layerId);
            }
        }

        private void OnStateNamePropertyValueChanged([CanBeNull] string oldValue, [NotNull] string value) {
            // SingleOrDefault throws if more than one sprite state has this name; if none matches,
            // every render state is given null.
            var newCurrentState = this.sprite.States.SingleOrDefault(c => c.Name == value);

            foreach (var renderState in this.renderStates) {
                renderState.SetState(newCurrentState);
            }
        }
    }
}
