using System;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using TalriTia.Net.Annotations;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using CYVEREX.Framework.Bindings;
using CYVEREX.Framework.Extensions;
using CYVEREX.Framework.Render.Assets;
using CYVEREX.Framework.Render.Content;
using CYVEREX.Framework.Render.Content.SpriteAnimations;
using CYVEREX.Framework.Render.Sprites.Animations;
using NotNullAttribute = TalriTia.Net.Annotations.NotNullAttribute;

namespace CYVEREX.Framework.Render.Sprites
{
    /// <summary>
    /// An object that encapsulates all of the rendering functionality of the <see cref="Sprite"/> including the
    /// selection of the current state. It is the only class that allows to change the state of the sprite and disable
    /// visibility of particular frames of the sprite. It also allows to change the current state animation.
    /// </summary>
    public sealed class SpriteRenderer : SpriteRendererBase
    {
        /// <summary>The identifier of the <see cref="CurrentStateName"/> property.</summary>
        [NotNull]
        public static readonly DependencyProperty<string> CurrentStateNameProperty =
            DependencyProperty.Register<string>("CurrentStateName", typeof(SpriteRenderer));

        private readonly Sprite spriteProxy;
        [NotNull]
        private readonly SpriteRenderState spriteRenderState;
        [NotNull]
        private DependencyPropertyValue<string> currentStateName;
        [CanBeNull]
        private SpriteEffects? effects;
        private bool isDisposed;

        /// <summary>Initializes a new instance of <see cref="SpriteRenderer"/> class with the specified
        /// <see cref="spriteRenderState"/> or creates the default one.</summary>
        /// <param name="sprite">The sprite that uses this renderer to render its states.</param>
        /// <param name="spriteRenderState">The sprite render state or<c>null</c>.</param>
        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope",
            Justification = "As designed.")]
        public SpriteRenderer([NotNull] Sprite sprite, [CanBeNull] SpriteRenderState spriteRenderState = null)
            : base(null)
        {
            Require.NotNull(sprite, "sprite");

            // The render state must be initialized with the sprite's content before UpdateEffects,
            // because UpdateEffects reads CurrentState from it.
            spriteProxy = sprite;
            this.spriteRenderState = spriteRenderState ?? SpriteRenderState.Create();
            this.spriteRenderState.Initialize(spriteProxy.Content);
            UpdateEffects();
            // The handler is attached after the first UpdateEffects call, so later state changes
            // made through the render state itself also refresh the effects.
            this.spriteRenderState.CurrentStateChanged += spriteRenderState_CurrentStateChanged;
            UpdateAnimationLifespanSubscription();

            currentStateName = GetDependencyPropertyValue(CurrentStateNameProperty);
            // The initial name is assigned before the change callback is added. This keeps it from
            // passing back through the name lookup and setting a state that is already current.
            currentStateName.Value = this.spriteRenderState.GetState().Name;
            currentStateName.AddValueChangedCallback(currentStateName_ValueChanged);

            // The render state cuts what it draws to the clip region.
            GetDependencyPropertyValue(ClipRegionProperty).AddValueChangedCallback(clipRegion_ValueChanged);
        }

        /// <summary>Gets the animations controller of the current state.</summary>
        /// <value>The animations controller object.</value>
        [NotNull]
        public SpriteAnimationsController Animation
        {
            get { return spriteRenderState.Animation; }
        }

        /// <summary>Gets or sets the current frame if the animation was paused.</summary>
        /// <value>Index of the current frame. Should be zero-based.</value>
        public int CurrentFrame
        {
            get { return spriteRenderState.CurrentFrameIndex; }
            set
            {
                // The index must be in the range 0 to FramesCount - 1 of the current state. A
                // state with zero frames rejects every value.
                Require.ArgumentInRange(value >= 0, "value");
                Require.ArgumentInRange(value < CurrentState.FramesCount, "value");

                spriteRenderState.CurrentFrameIndex = value;
            }
        }

        /// <summary>Gets or sets the current sprite state.</summary>
        /// <value>The current <see cref="SpriteState"/> of the sprite.</value>
        [NotNull]
        public SpriteState CurrentState
        {
            get { return spriteRenderState.GetState(); }
            set
            {
                // Setting the same state again is a no-op, so the effects are not recomputed.
                if (spriteRenderState.GetState() == value)
                {
                    return;
                }

                spriteRenderState.SetState(value);
                UpdateEffects();
                currentStateName.Value = value.Name;
            }
        }

        /// <summary>Gets the name of the current sprite state.</summary>
        /// <value>The name of the <see cref="SpriteState"/> of the sprite.</value>
        [NotNull]
        public string CurrentStateName
        {
            get { return currentStateName; }
            // Assigning a name goes through the value-changed callback, which looks the state up
            // in States and selects it.
            set { currentStateName.Value = value; }
        }

        /// <summary>Gets the name of the default state.</summary>
        /// <value>The name of the default state.</value>
        [NotNull]
        public string DefaultStateName
        {
            get { return spriteProxy.DefaultStateName; }
        }

        /// <summary>Gets or sets the sprite effects.</summary>
        /// <returns>The <see cref="SpriteEffects"/> to apply.</returns>
        public SpriteEffects? Effects
        {
            get { return effects; }
            set
            {
                effects = value;
                // The new override is applied to the render state immediately and is not deferred
                // until the next state change.
                UpdateEffects();
            }
        }

        /// <summary>Gets whether this renderer is disposed or not.</summary>
        public bool IsDisposed
        {
            get { return isDisposed; }
        }

        /// <summary>Gets the states of this sprite.</summary>
        /// <value>The <see cref="SpriteState"/> list of the sprite.</value>
        [NotNull]
        public ReadOnlyCollection<SpriteState> States
        {
            get { return spriteProxy.States; }
        }

        /// <summary>Fast forwards the current state animation.</summary>
        /// <param name="timeSpan">The amount of time to forward the animation.</param>
        public void FastForwardStateAnimation(TimeSpan timeSpan)
        {
            // A state without animations ignores all animation commands, including the
            // subscription update.
            if (spriteRenderState.Animation.AnimationCount == 0)
            {
                return;
            }

            // The update is applied at once and the render command subscription is left as it is.
            spriteRenderState.Animation.UpdateAnimators(timeSpan);
        }

        /// <summary>Pauses the current state animation keeping the current frame.</summary>
        public void PauseStateAnimation()
        {
            if (spriteRenderState.Animation.AnimationCount == 0)
            {
                return;
            }

            spriteRenderState.Animation.Pause();
            // After every change to the play state, the render command subscription is brought in
            // line with the new AnimationState.
            UpdateAnimationLifespanSubscription();
        }

        /// <summary>Plays the current state animation from the current frame.</summary>
        public void PlayStateAnimation()
        {
            if (spriteRenderState.Animation.AnimationCount == 0)
            {
                return;
            }

            spriteRenderState.Animation.Play();
            UpdateAnimationLifespanSubscription();
        }

        /// <summary>Plays the current state animation from the current frame specifying whether the animation is
        /// looped.</summary>
        /// <param name="looped">True if the animation is looped, false if the animation should stop once it has
        /// completed. This value will be applied to all animations if the <see cref="Sprite"/> has more than one.</param>
        public void PlayStateAnimation(bool looped)
        {
            if (spriteRenderState.Animation.AnimationCount == 0)
            {
                return;
            }

            spriteRenderState.Animation.PlayLooped(looped);
            UpdateAnimationLifespanSubscription();
        }

        /// <summary>Plays the current state animation from the current frame specifying whether the animation is
        /// looped and the animation speed.</summary>
        /// <param name="looped">True if the animation will looped, false if the animation should stop once it has
        /// completed. This value will be applied to all animations if the <see cref="Sprite"/> has more than one.</param>
        /// <param name="speed">The animation speed.</param>
        public void PlayStateAnimation(bool looped, float speed)
        {
            if (spriteRenderState.Animation.AnimationCount == 0)
            {
                return;
            }

            spriteRenderState.Animation.PlayWithSettings(looped, speed);
            UpdateAnimationLifespanSubscription();
        }

        /// <summary>Restarts the current state animation from the first frame.</summary>
        public void RestartStateAnimation()
        {
            if (spriteRenderState.Animation.AnimationCount == 0)
            {
                return;
            }

            spriteRenderState.Animation.Restart();
            UpdateAnimationLifespanSubscription();
        }

        /// <summary>Rewinds the current state animation to the beginning.</summary>
        public void RewindStateAnimation()
        {
            if (spriteRenderState.Animation.AnimationCount == 0)
            {
                return;
            }

            // The subscription is not updated here, unlike the play, pause, restart and stop
            // commands.
            spriteRenderState.Animation.Rewind();
        }

        /// <summary>Stops the current state animation and revert back to the first frame.</summary>
        public void StopStateAnimation()
        {
            if (spriteRenderState.Animation.AnimationCount == 0)
            {
                return;
            }

            spriteRenderState.Animation.Stop();
            UpdateAnimationLifespanSubscription();
        }

        /// <summary>Adds the renderer to the corresponding layer.</summary>
        /// <param name="layerId">The object that identifies the layer.</param>
        protected override void AddToLayer(object layerId)
        {
            // The shared render state is what gets registered with the sprite's source for this
            // layer, not the renderer itself.
            spriteProxy.GetSource().AddRenderer(spriteRenderState, layerId);
        }

        /// <summary>Initializes this object. Called after this object was added to <see cref="YFGame"/>.
        /// </summary>
        protected override void OnAddedToGame()
        {
            base.OnAddedToGame();
            // Removal from the game unsubscribes, so a playing animation has to be subscribed
            // again when the renderer is added back.
            UpdateAnimationLifespanSubscription();
        }

        /// <summary>Raises the <see cref="PositionedObjectBase.ColorChanged"/> event.</summary>
        /// <param name="oldValue">The old value of the <see cref="ColoredObjectBase.Color"/> property.</param>
        /// <param name="newValue">The new value of the <see cref="ColoredObjectBase.Color"/> property.</param>
        protected override void OnColorChanged(Color oldValue, Color newValue)
        {
            spriteRenderState.Color = newValue;
        }

        /// <summary>Raises the <see cref="PositionedObjectBase.Disposed"/> event.</summary>
        /// <param name="disposing">True if the object is being disposed explicitly, false if the object is being
        /// disposed from the finalizer.</param>
        protected override void OnDisposed(bool disposing)
        {
            base.OnDisposed(disposing);

            // On the finalizer path, managed objects such as the render state are not touched.
            if (!disposing)
            {
                return;
            }

            // The flag guards against a second explicit dispose disposing the render state twice.
            if (IsDisposed)
            {
                return;
            }

            isDisposed = true;
            // The handler is detached before the render state is disposed, so a disposed renderer
            // no longer reacts to its state changes.
            spriteRenderState.CurrentStateChanged -= spriteRenderState_CurrentStateChanged;
            spriteRenderState.Dispose();
        }

        /// <summary>Raises the <see cref="PositionedObjectBase.IsVisibleChanged"/> event.</summary>
        /// <param name="oldValue">The old value of the <see cref="PositionedObjectBase.IsVisible"/> property.</param>
        /// <param name="newValue">The new value of the <see cref="PositionedObjectBase.IsVisible"/> property.</param>
        protected override void OnIsVisibleChanged(bool oldValue, bool newValue)
        {
            base.OnIsVisibleChanged(oldValue, newValue);

            // Nothing is pushed to the render state when visibility did not actually change.
            if (oldValue == newValue)
            {
                return;
            }

            spriteRenderState.IsVisible = newValue;
        }

        /// <summary>Raises the <see cref="PositionedObjectBase.LayerDepthChanged"/> event.</summary>
        /// <param name="oldValue">The old value of the <see cref="PositionedObjectBase.LayerDepth"/> property.</param>
        /// <param name="newValue">The new value of the <see cref="PositionedObjectBase.LayerDepth"/> property.</param>
        protected override void OnLayerDepthChanged(float oldValue, float newValue)
        {
            spriteRenderState.LayerDepth = newValue;
        }

        /// <summary>Raises the <see cref="ColoredObjectBase.OpacityChanged"/> event.</summary>
        /// <param name="oldValue">The old value of the <see cref="ColoredObjectBase.Opacity"/> property.</param>
        /// <param name="newValue">The new value of the <see cref="ColoredObjectBase.Opacity"/> property.</param>
        protected override void OnOpacityChanged(float oldValue, float newValue)
        {
            spriteRenderState.Opacity = newValue;
        }

        /// <summary>Raises the <see cref="PositionedObjectBase.PositionChanged"/> event.</summary>
        /// <param name="oldValue">The old value of the <see cref="PositionedObjectBase.Position"/> property.</param>
        /// <param name="newValue">The new value of the <see cref="PositionedObjectBase.Position"/> property.</param>
        protected override void OnPositionChanged(Vector2 oldValue, Vector2 newValue)
        {
            spriteRenderState.Position = newValue;
        }

        /// <summary>De-initializes this object. Called before this object was removed from <see cref="YFGame"/>.
        /// </summary>
        protected override void OnRemovedFromGame()
        {
            base.OnRemovedFromGame();
            // Once the renderer is outside the game, the animation no longer advances until
            // OnAddedToGame subscribes it again.
            UnsubscribeFromRenderCommand();
        }

        /// <summary>Raises the <see cref="SpriteRendererBase.RenderCommandExecuted"/> event.</summary>
        /// <param name="gameTime">The time elapsed since the last call.</param>
        protected override void OnRenderCommandExecuted(GameTime gameTime)
        {
            SpriteAnimationsController animationsController = spriteRenderState.Animation;
            // The animation is advanced once for each executed render command.
            animationsController.Update(gameTime);
            // An animation that has ended stops receiving render commands. Playing or restarting
            // it subscribes again.
            if (animationsController.State == AnimationState.Stopped)
            {
                UnsubscribeFromRenderCommand();
            }
        }

        /// <summary>Raises the <see cref="PositionedObjectBase.RotationChanged"/> event.</summary>
        /// <param name="oldValue">The old value of the <see cref="PositionedObjectBase.Rotation"/> property.</param>
        /// <param name="newValue">The new value of the <see cref="PositionedObjectBase.Rotation"/> property.</param>
        protected override void OnRotationChanged(float oldValue, float newValue)
        {
            spriteRenderState.Rotation = newValue;
        }

        /// <summary>Raises the <see cref="PositionedObjectBase.ScaleChanged"/> event.</summary>
        /// <param name="oldValue">The old value of the <see cref="PositionedObjectBase.Scale"/> property.</param>
        /// <param name="newValue">The new value of the <see cref="PositionedObjectBase.Scale"/> property.</param>
        protected override void OnScaleChanged(Vector2 oldValue, Vector2 newValue)
        {
            spriteRenderState.Scale = newValue;
        }

        /// <summary>Removes the renderer from the corresponding layer.</summary>
        /// <param name="layerId">The object that identifies the layer or null if this is the default layer.</param>
        protected override void RemoveFromLayer(object layerId)
        {
            // The layer identifier must match the one used in AddToLayer, or the render state
            // stays registered on the other layer.
            spriteProxy.GetSource().RemoveRenderer(spriteRenderState, layerId);
        }

        /// <summary>Changes the destination rectangle and source origin if used in the calculation so that the
        /// rectangle fits inside the clip region.</summary>
        /// <param name="destinationRectangle">The destination rectangle.</param>
        /// <param name="origin">The origin in the source rectangle.</param>
        /// <returns>True if the rectangle modified successfully with preserving its dimensions; false if the new
        /// rectangle does not fit inside the clip region and is wider or taller than the clip region. This rectangle
        /// will usually be completely discarded by the renderer.</returns>
        /// <remarks>The minimum dimension of the destination rectangle is set to 1 by the caller. The rectangle is then
        /// moved and/or resized until either its dimensions will be preserved and its coordinates fit the clip region
        /// or until its dimensions will be cut and its coordinates still somewhere outside the clip region in which
        /// case we do not modify either rectangle at all indicating that the destination rectangle is useless.
        /// </remarks>
        private bool ClipDestinationRectangleAndUpdateOrigin(ref Rectangle destinationRectangle,
            ref Vector2 origin)
        {
            // r is where the sprite would land on screen: Position minus origin, with the
            // destination size. The casts truncate toward zero. Example: Position (10, 20), origin
            // (5, 5) and size 40x30 give r = (5, 15, 40, 30).
            Rectangle r = new Rectangle((int) (Position.X - origin.X), (int) (Position.Y - origin.Y),
                destinationRectangle.Width, destinationRectangle.Height);
            Rectangle clipRegion = ClipRegion.GetValueOrDefault();
            // When r already lies inside the clip region, both ref arguments are returned
            // unchanged.
            if (clipRegion.Contains(r) || clipRegion == r)
            {
                return true;
            }

            if (!clipRegion.Intersects(r))
            {
                return false; // The rectangle is useless.
            }

            // Each of the four cuts is tested on its own against the full width or height. A cut
            // that would remove the whole extent rejects the rectangle before either argument is
            // changed, so a false result never leaves them half modified.
            int cutFromLeft = 0;
            if (r.X < clipRegion.X)
            {
                cutFromLeft = clipRegion.X - r.X;
            }

            if (cutFromLeft >= r.Width)
            {
                return false;
            }

            int cutFromTop = 0;
            if (r.Y < clipRegion.Y)
            {
                cutFromTop = clipRegion.Y - r.Y;
            }

            if (cutFromTop >= r.Height)
            {
                return false;
            }

            int cutFromBottom = 0;
            if (r.Bottom > clipRegion.Bottom)
            {
                cutFromBottom = r.Bottom - clipRegion.Bottom;
            }

            if (cutFromBottom >= r.Height)
            {
                return false;
            }

            int cutFromRight = 0;
            if (r.Right > clipRegion.Right)
            {
                cutFromRight = r.Right - clipRegion.Right;
            }

            if (cutFromRight >= r.Width)
            {
                return false; // Places the entire rectangle outside. The rectangle is useless.
            }

            // Cuts on the left and top move the rectangle's start, so the origin is shifted by the
            // same amount to keep the texture aligned. Example: clip (10, 10, 100, 100) with the r
            // above gives cutFromLeft 5, so X grows by 5, Width becomes 35 and origin.X becomes 0.
            if (cutFromLeft > 0)
            {
                destinationRectangle.X += cutFromLeft;
                destinationRectangle.Width -= cutFromLeft;
                origin.X -= cutFromLeft;
            }

            if (cutFromTop > 0)
            {
                destinationRectangle.Y += cutFromTop;
                destinationRectangle.Height -= cutFromTop;
                origin.Y -= cutFromTop;
            }

            // Cuts on the right and bottom only shrink the size, because the start point and the
            // origin stay where they are.
            if (cutFromRight > 0)
            {
                destinationRectangle.Width -= cutFromRight;
            }

            if (cutFromBottom > 0)
            {
                destinationRectangle.Height -= cutFromBottom;
            }

            return true;
        }

        private void clipRegion_ValueChanged(Rectangle? oldValue, Rectangle? newValue)
        {
            spriteRenderState.ClipRectangle = newValue;
        }

        private void spriteRenderState_CurrentStateChanged([NotNull] object sender, [NotNull] EventArgs e)
        {
            UpdateEffects();
        }

        /// <summary>
        /// A state name is expected to be unique. SingleOrDefault throws InvalidOperationException
        /// when two states share the new name.
        /// </summary>
        private void currentStateName_ValueChanged([CanBeNull] string oldValue, [NotNull] string newValue)
        {
            SpriteState spriteState = States.SingleOrDefault(ss => ss.Name.SafeEquals(newValue));
            CurrentState = spriteState;
        }

        /// <summary>
        /// An explicit Effects value overrides the state's own effects. When it is null, the
        /// current state's effects are used, so this must run again whenever the state or the
        /// override changes.
        /// </summary>
        private void UpdateEffects()
        {
            spriteRenderState.Effects = effects ?? CurrentState.Effects;
        }

        /// <summary>Updates the sprite lifespan subscription.</summary>
        private void UpdateAnimationLifespanSubscription()
        {
            if (spriteRenderState.Animation.AnimationCount > 0 &&
                spriteRenderState.Animation.State == AnimationState.Playing)
            {
                SubscribeToRenderCommand();
            }
            else
            {
                UnsubscribeFromRenderCommand();
            }
        }
    }
}
