/*
 * Holds one drawable sprite's properties and turns them into a buffer of textured, colored quads
 * for a renderer. Setters record what changed in dirty flags and raise PropertiesChanged at most
 * once per cycle. The renderer then calls ApplyPendingUpdates, which rebuilds or shifts positions,
 * recolors, rewrites texture coordinates and clips, each only as the flags require, and then
 * clears the flags through ResetChanges. Three frame layouts are handled: a single quad, a
 * nine-grid of nine quads, and a list of custom segments of one quad each. Instances come from a
 * static factory and are cleared on release or disposal so they can be reused.
 */
#region Using Directives

using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using TalriTia.Net.Annotations;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using CYVEREX.Framework.Render.Content;
using CYVEREX.Framework.Render.Sprites.Animations;
using NotNullAttribute = TalriTia.Net.Annotations.NotNullAttribute;

#endregion

namespace CYVEREX.Framework.Render.Sprites
{
    /// <summary>
    ///   A pooled object use by a <see cref="SpriteRenderer" /> to draw a sprite.
    /// </summary>
    [UsedImplicitly(ImplicitUseKindFlags.Default, ImplicitUseTargetFlags.WithMembers)]
    public class SpriteRenderState : ReusableObject
    {
        #region Fields

        /// <summary>
        /// One factory serves every instance. Create draws from it, and it builds new objects
        /// through the protected constructor.
        /// </summary>
        private static readonly SpriteRenderStateFactory __Factory = new SpriteRenderStateFactory();

        /// <summary>
        /// Built once in the constructor and kept for the object's whole life. Clear only resets
        /// it, and SetState reloads it with the new state's animations.
        /// </summary>
        private readonly SpriteAnimationsController _animationController;
        /// <summary>
        /// Frame data for _currentFrameIndex within _currentState, refreshed only by
        /// UpdateCurrentFrame. It is null after Clear until the next Initialize.
        /// </summary>
        private SpriteFrameData _currentFrame;
        private int _currentFrameIndex;
        /// <summary>
        /// State whose frames, origin, texture and animations are in use. It must belong to
        /// _sprite.States, which SetState checks.
        /// </summary>
        private SpriteState _currentState;
        /// <summary>
        /// The state in effect when the vertices were last applied. SetState stores it only on the
        /// first change since ResetChanges, so switching from A to B to C in one cycle leaves A
        /// here. ResetChanges clears it, and GetCurrentTexture reads it.
        /// </summary>
        private SpriteState _previousState;
        /// <summary>
        /// These four effective values are copied from the state on each SetState. They can then be
        /// replaced through the SetState... methods until the next state change. Vertex building
        /// combines them with the instance Color, Opacity, Scale and Rotation.
        /// </summary>
        private Color _effectiveVertexColor;
        private float _effectiveVertexOpacity;
        private float _effectiveVertexRotation;
        private Vector2 _effectiveVertexScale;
        /// <summary>
        /// Dirty flags. Each is set by a setter and read by ApplyPendingUpdates to choose which
        /// parts of the buffer to rewrite, then cleared by ResetChanges at the end of that call.
        /// </summary>
        private bool _hasLayerDepthChanged;
        private bool _hasPositionChanged;
        private bool _hasVertexColorChanged;
        private bool _hasVertexTextureCoordinatesChanged;
        private bool _hasVerticesChanged;
        /// <summary>
        /// Toggled rather than set, so an even number of visibility flips in one cycle leaves it
        /// false.
        /// </summary>
        private bool _hasVisibilityChanged;
        /// <summary>
        /// Set by the first UpdateVisual call of a cycle, so PropertiesChanged fires once until
        /// ResetChanges clears it.
        /// </summary>
        private bool _hasVisualUpdated;
        /// <summary>
        /// These defaults match the values Clear restores, so a reused instance starts like a new
        /// one.
        /// </summary>
        private Color _instanceVertexColor = Color.White;
        private float _layerDepth;
        private Vector2 _origin;
        /// <summary>
        /// Position at the last ResetChanges. The Position setter keeps it on the first move of a
        /// cycle so TranslateVertices can shift by the total offset.
        /// </summary>
        private Vector2 _originalPosition;
        private Vector2 _position;
        private float _rotation;
        private Vector2 _scale = Vector2.One;
        private SpriteContent _sprite;
        private SpriteEffects _spriteEffects;
        /// <summary>
        /// Four vertices per fragment, in the order top-left, top-right, bottom-right, bottom-left.
        /// The array only grows, so its length can exceed FragmentsCount * 4.
        /// </summary>
        private VertexPositionColorTexture[] _vertices;
        /// <summary>
        /// Fragment count the buffer was last applied with. It is recorded on the first
        /// FragmentsCount change of a cycle, and null means no change is pending.
        /// ResolveFragmentCount prefers it over the current count.
        /// </summary>
        private int? _appliedFragmentsCount;
        private int _fragmentsCount;
        /// <summary>
        /// Chosen by UpdateCurrentFrame from the frame data. It decides the fragment count and
        /// which branch writes positions and texture coordinates.
        /// </summary>
        private SpriteFrameMode _frameMode;
        private bool _isVisible = true;
        private float _opacity = 1.0f;
        /// <summary>
        /// Optional clip in the same space as the vertex positions. Null draws everything.
        /// </summary>
        private Rectangle? _clipRectangle;
        private bool _hasClipRectangleChanged;

        #endregion

        #region Constructor and Destructor

        ///<summary>
        ///  Initializes a new instance of the <see cref="SpriteRenderState" /> class.
        ///</summary>
        protected SpriteRenderState()
        {
            // The controller is handed this instance, so it is created here and not in a field
            // initializer, where this cannot be referenced.
            _animationController = new SpriteAnimationsController(this);
        }

        #endregion

        #region Events

        #region CurrentStateChanged

        ///<summary>
        ///  Occurs when the sprite current state was changed.
        ///</summary>
        public event EventHandler CurrentStateChanged;

        #endregion

        #region PropertiesChanged

        ///<summary>
        ///  Occurs when the sprite properties were changed.
        ///</summary>
        public event EventHandler PropertiesChanged;

        #endregion

        #endregion

        #region Methods

        /// <summary>
        ///   Gets the animations controller.
        /// </summary>
        [NotNull]
        public SpriteAnimationsController Animation
        {
            get { return _animationController; }
        }

        /// <summary>
        ///   Gets the current state.
        /// </summary>
        internal SpriteState GetState()
        {
            return _currentState;
        }

        /// <summary>
        /// Switches to another state of the current sprite and resets everything derived from it.
        /// _sprite must already be set, which Initialize does. A state missing from _sprite.States
        /// throws. Passing the state that is already current returns at once, so the frame index,
        /// the effective values and the running animations are all kept.
        /// </summary>
        internal void SetState([NotNull] SpriteState state)
        {
            if (ReferenceEquals(_currentState, state))
            {
                return; // No state change.
            }
            if (!_sprite.States.Contains(state))
            {
                throw new InvalidOperationException(StringResources.SpriteRenderer_UnexpectedSpriteStateError);
            }

            // Only the first change of a cycle is remembered, so GetCurrentTexture can still
            // report the texture the applied vertices were built with. After Clear both fields are
            // null, so the first SetState on a reused instance stores null here.
            if (_previousState == null)
            {
                _previousState = _currentState;
            }

            // _currentState must be assigned before UpdateCurrentFrame, which reads the frame
            // through GetState. Any effective color, opacity, scale or rotation set earlier
            // through the SetState... methods is replaced by the new state's values.
            _currentState = state;
            _effectiveVertexColor = _currentState.Color;
            _effectiveVertexOpacity = _currentState.Opacity;
            _effectiveVertexScale = _currentState.Scale;
            _effectiveVertexRotation = _currentState.Rotation;

            // A new state always starts at its first frame. UpdateCurrentFrame picks the frame
            // mode, sizes the buffer, and flags positions and texture coordinates.
            _currentFrameIndex = 0;
            UpdateCurrentFrame();

            // Colors are flagged because the effective color and opacity were just replaced.
            // UpdateVisual does nothing if PropertiesChanged already fired this cycle.
            _hasVertexColorChanged = true;
            UpdateVisual();

            // The new state's animations are loaded and started only after the frame and the
            // effective values are in place. CurrentStateChanged fires after that, so handlers see
            // the instance fully switched.
            _animationController.LoadAnimations(_currentState.Animations);
            _animationController.Play();

            if (CurrentStateChanged != null)
            {
                CurrentStateChanged(this, EventArgs.Empty);
            }
        }

        internal Color GetStateColor()
        {
            return _effectiveVertexColor;
        }

        /// <summary>
        /// The SetState... methods override one effective value until the next SetState copies the
        /// state's values back. An equal value returns early without flagging anything or raising
        /// an event. Color and opacity flag only the vertex colors.
        /// </summary>
        internal void SetStateColor(Color value)
        {
            if (_effectiveVertexColor == value)
            {
                return;
            }

            _effectiveVertexColor = value;
            _hasVertexColorChanged = true;
            UpdateVisual();
        }

        internal float GetStateOpacity()
        {
            return _effectiveVertexOpacity;
        }

        /// <summary>
        /// Supplies the second factor of the opacity product in GetVertexColor.
        /// </summary>
        internal void SetStateOpacity(float value)
        {
            if (_effectiveVertexOpacity == value)
            {
                return;
            }

            _effectiveVertexOpacity = value;
            _hasVertexColorChanged = true;
            UpdateVisual();
        }

        internal float GetStateRotation()
        {
            return _effectiveVertexRotation;
        }

        /// <summary>
        /// Rotation and scale change where every vertex lies, so they flag a full position rebuild
        /// rather than a color update.
        /// </summary>
        internal void SetStateRotation(float value)
        {
            if (_effectiveVertexRotation == value)
            {
                return;
            }

            _effectiveVertexRotation = value;
            _hasVerticesChanged = true;
            UpdateVisual();
        }

        internal Vector2 GetStateScale()
        {
            return _effectiveVertexScale;
        }

        internal void SetStateScale(Vector2 value)
        {
            if (_effectiveVertexScale == value)
            {
                return;
            }

            _effectiveVertexScale = value;
            _hasVerticesChanged = true;
            UpdateVisual();
        }

        /// <summary>
        /// Texture of the current state. GetCurrentTexture returns something else only while a
        /// state change is pending.
        /// </summary>
        internal Texture2D GetStateTexture()
        {
            return _currentState.GetTexture();
        }

        /// <summary>
        /// Until ApplyPendingUpdates runs, _previousState holds the state the buffer was built for,
        /// so this returns that state's texture. Once ResetChanges clears it, the current state's
        /// texture is returned.
        /// </summary>
        internal Texture2D GetCurrentTexture()
        {
            return _previousState != null ? _previousState.GetTexture() : GetStateTexture();
        }

        /// <summary>
        /// This flag and the visibility flag stay set until ApplyPendingUpdates resets them. They
        /// must be read before that call to see this cycle's changes.
        /// </summary>
        internal bool IsLayerDepthChanged()
        {
            return _hasLayerDepthChanged;
        }

        internal bool IsVisibilityToggled()
        {
            return _hasVisibilityChanged;
        }

        /// <summary>
        /// Returns the live array, not a copy. Its length can exceed ResolveFragmentCount() * 4
        /// because the buffer only grows.
        /// </summary>
        internal Array GetVertexBuffer()
        {
            return _vertices;
        }

        /// <summary>
        /// While a fragment count change is pending, returns the count the buffer was last applied
        /// with; otherwise returns the current count. Example: moving from a nine-grid frame to a
        /// default frame sets FragmentsCount to 1, but this returns 9 until ResetChanges.
        /// </summary>
        internal int ResolveFragmentCount()
        {
            return !_appliedFragmentsCount.HasValue ? _fragmentsCount : _appliedFragmentsCount.Value;
        }

        /// <summary>
        ///   Gets or sets the count of fragments the current frame uses.
        /// </summary>
        /// <returns>The count of fragments.</returns>
        protected internal int FragmentsCount
        {
            get { return _fragmentsCount; }

            // On the first change since ResetChanges, the count in effect before the change is
            // kept in _appliedFragmentsCount. Later changes in the same cycle leave it alone, so it
            // always holds the count the vertices were last applied with.
            protected set
            {
                if (!_appliedFragmentsCount.HasValue)
                {
                    _appliedFragmentsCount = _fragmentsCount;
                }
                _fragmentsCount = value;
            }
        }

        /// <summary>
        ///   Gets the current frame.
        /// </summary>
        [NotNull]
        protected SpriteFrameData CurrentFrame
        {
            get { return _currentFrame; }
        }

        /// <summary>
        ///   Gets the sprite.
        /// </summary>
        [NotNull]
        protected SpriteContent Sprite
        {
            get { return _sprite; }
        }

        /// <summary>
        ///   Gets or sets the effective current frame index.
        /// </summary>
        /// <returns>
        ///   The frame index or <c>-1</c> if none.
        /// </returns>
        /// <value>The frame index or <c>-1</c> if none.</value>
        [UsedImplicitly]
        public int CurrentFrameIndex
        {
            get { return _currentFrameIndex; }
            // Changing the index reloads the frame data and flags positions and texture
            // coordinates. The index is not range-checked here; it is passed to the state's
            // GetFrame as it is. SetState resets it to 0.
            set
            {
                if (_currentFrameIndex == value)
                {
                    return;
                }

                _currentFrameIndex = value;

                UpdateCurrentFrame();
            }
        }


        /// <summary>
        ///   Gets or sets the color applied on this sprite when drawing.
        ///   The resulting effective color is a lerp of the sprite color and the current state's color.
        /// </summary>
        /// <returns>
        ///   The color applied on this sprite when drawing. The default value is <see cref="Color.White"/>.
        /// </returns>
        [UsedImplicitly]
        public Color Color
        {
            get { return _instanceVertexColor; }
            set
            {
                if (_instanceVertexColor == value)
                {
                    return;
                }

                // Only colors need rewriting; positions and texture coordinates stay as they are.
                _instanceVertexColor = value;
                _hasVertexColorChanged = true;
                UpdateVisual();
            }
        }

        /// <summary>
        ///   Gets or sets the sprite effects.
        /// </summary>
        /// <returns>The sprite effects. The default value is <see cref="SpriteEffects.None"/>.</returns>
        [UsedImplicitly]
        public SpriteEffects Effects
        {
            get { return _spriteEffects; }
            set
            {
                if (_spriteEffects == value)
                {
                    return;
                }

                // Flipping changes only which texture coordinates go to which corner, so only
                // texture coordinates are flagged.
                _spriteEffects = value;
                _hasVertexTextureCoordinatesChanged = true;
                UpdateVisual();
            }
        }

        /// <summary>
        ///   Gets or sets a value indicating whether the sprite is visible.
        /// </summary>
        /// <returns><c>true</c> if the sprite is visible; otherwise, <c>false</c>. The default value is <c>true</c>.</returns>
        [UsedImplicitly]
        public bool IsVisible
        {
            get { return _isVisible; }
            set
            {
                if (_isVisible == value)
                {
                    return;
                }

                _isVisible = value;
                // The flag is flipped rather than set, because toggling twice in one cycle returns
                // to the applied visibility. For example, going true, false, true within one cycle
                // leaves IsVisibilityToggled false.
                _hasVisibilityChanged = !_hasVisibilityChanged;

                UpdateVisual();
            }
        }

        /// <summary>
        ///   Gets or sets the layer depth.
        /// </summary>
        /// <returns>The layer depth. The default value is 0.</returns>
        [UsedImplicitly]
        public float LayerDepth
        {
            get { return _layerDepth; }
            set
            {
                if (_layerDepth == value)
                {
                    return;
                }

                _layerDepth = value;
                // This class never writes layer depth into the vertices. The flag is only reported
                // through IsLayerDepthChanged.
                _hasLayerDepthChanged = true;
                UpdateVisual();
            }
        }

        /// <summary>
        ///   Gets or sets the opacity.
        ///   The resulting effective opacity is a multiplication of the sprite opacity and the current state's opacity.
        /// </summary>
        /// <returns>The opacity. The default value is 1.</returns>
        [UsedImplicitly]
        public float Opacity
        {
            get { return _opacity; }
            set
            {
                if (_opacity == value)
                {
                    return;
                }

                _opacity = value;
                // GetVertexColor multiplies this by the state opacity and scales all four color
                // channels with the product.
                _hasVertexColorChanged = true;
                UpdateVisual();
            }
        }

        /// <summary>
        ///   Gets or sets the origin.
        /// </summary>
        /// <returns>
        ///   The origin. The <see cref="Vector2.Zero"/> value specifies the top-left corner of the sprite's image. The default value is <see cref="Vector2.Zero"/>.
        /// </returns>
        [UsedImplicitly]
        public Vector2 Origin
        {
            get { return _origin; }
            set
            {
                if (_origin == value)
                {
                    return;
                }

                _origin = value;
                // The origin offsets every vertex and is itself scaled and rotated, so a full
                // rebuild is flagged.
                _hasVerticesChanged = true;
                UpdateVisual();
            }
        }

        /// <summary>
        ///   Gets or sets the position in <see cref="SpriteBatch"/>.
        /// </summary>
        /// <returns>The position. The default value is <see cref="Vector2.Zero"/>.</returns>
        [UsedImplicitly]
        public Vector2 Position
        {
            get { return _position; }
            set
            {
                if (_position == value)
                {
                    return;
                }

                // Only the first move of a cycle saves the prior position, so several moves before
                // ApplyPendingUpdates add up to one translation from where the vertices were
                // built. Example: moving 10 to 15 to 22 keeps 10, and TranslateVertices shifts by
                // 12.
                if (!_hasPositionChanged)
                {
                    _originalPosition = _position;
                }

                _position = value;
                _hasPositionChanged = true;
                UpdateVisual();
            }
        }

        /// <summary>
        ///   Gets or sets the rotation angle in radians.
        ///   The resulting effective rotation angle in radians is the sum of the current state's rotation angle and this one.
        /// </summary>
        /// <returns>
        ///   The rotation angle in radians. The rotation direction is clock-wise. The default value is <c>0</c>.
        /// </returns>
        [UsedImplicitly]
        public float Rotation
        {
            get { return _rotation; }
            set
            {
                if (_rotation == value)
                {
                    return;
                }

                _rotation = value;
                // UpdateVertices adds this to the state rotation.
                _hasVerticesChanged = true;
                UpdateVisual();
            }
        }

        /// <summary>
        ///   Gets or sets the scale.
        /// </summary>
        /// <returns>The scale. The default value is <see cref="Vector2.One"/>.</returns>
        [UsedImplicitly]
        public Vector2 Scale
        {
            get { return _scale; }
            set
            {
                if (_scale == value)
                {
                    return;
                }

                _scale = value;
                // UpdateVertices multiplies this component by component with the state scale. For
                // example, (2, 1) times (0.5, 3) gives (1, 3).
                _hasVerticesChanged = true;
                UpdateVisual();
            }
        }


        /// <summary>
        ///   Creates a new <see cref="SpriteRenderState"/>.
        /// </summary>
        /// <returns>An instance of <see cref="SpriteRenderState"/>.</returns>
        [NotNull]
        public static SpriteRenderState Create()
        {
            // The constructor is protected, so outside code obtains instances through this factory
            // call. The instance still needs Initialize before it is used.
            return __Factory.Get();
        }

        /// <summary>
        ///   Initializes the state with a provided <see cref="SpriteContent"/>.
        /// </summary>
        /// <param name="sprite">A <see cref="SpriteContent"/>.</param>
        /// <exception cref="ArgumentNullException">sprite is <c>null</c>.</exception>
        /// <overloads>Initializes this state with the specified content.</overloads>
        public void Initialize([NotNull]SpriteContent sprite)
        {
            // The null cast selects the SpriteState overload, which falls back to the sprite's
            // default state.
            Initialize(sprite, (SpriteState)null);
        }

        /// <summary>
        ///   Initializes the state with a provided <see cref="SpriteContent"/> and a state name.
        /// </summary>
        /// <param name="sprite">A <see cref="SpriteContent"/>.</param>
        /// <param name="stateName">The current sprite's state name.</param>
        /// <exception cref="ArgumentNullException">sprite is <c>null</c>.</exception>
        /// <overloads>Initializes this state with the specified content.</overloads>
        public void Initialize([NotNull]SpriteContent sprite, [CanBeNull]string stateName)
        {
            // A null or empty name means the sprite's default state name. Matching is ordinal and
            // case-sensitive. Single throws when no state, or more than one state, carries that
            // name.
            if (String.IsNullOrEmpty(stateName))
            {
                stateName = sprite.DefaultStateName;
            }
            SpriteState state = sprite.States.Where(s => String.CompareOrdinal(s.Name, stateName) == 0).Single();

            Initialize(sprite, state);
        }

        /// <summary>
        ///   Initializes the state with a provided <see cref="SpriteContent"/> and a state index.
        /// </summary>
        /// <param name="sprite">A <see cref="SpriteContent"/>.</param>
        /// <param name="state">The current sprite's state.</param>
        /// <exception cref="ArgumentNullException">sprite is <c>null</c>.</exception>
        /// <overloads>Initializes this state with the specified content.</overloads>
        public void Initialize([NotNull]SpriteContent sprite, [CanBeNull]SpriteState state)
        {
            // _sprite is assigned before SetState, because SetState checks the state against
            // _sprite.States. If the resolved state is already the current one, SetState returns
            // early and nothing is reset.
            _sprite = sprite;

            if (state == null)
            {
                state = sprite.DefaultState;
            }
            SetState(state);
        }

        /// <summary>
        ///   Gets or sets the rectangle, in the same space as the positions, outside of which nothing of the sprite is
        ///   drawn; <c>null</c> draws the whole sprite.
        /// </summary>
        internal Rectangle? ClipRectangle
        {
            get { return _clipRectangle; }
            set
            {
                // Comparing Rectangle? values checks both presence and value, so setting the same
                // rectangle again, or null again, does nothing.
                if (_clipRectangle == value)
                {
                    return;
                }

                _clipRectangle = value;
                // A changed clip makes ApplyPendingUpdates rebuild positions and texture
                // coordinates from the frame, because already clipped quads cannot be widened
                // back.
                _hasClipRectangleChanged = true;
                UpdateVisual();
            }
        }

        /// <summary>
        /// Brings the vertex buffer up to date with every change since the last call, then clears
        /// the change flags. The steps run in a fixed order: positions, then colors, then texture
        /// coordinates, and clipping last. Clipping must come last because ClipVertices reads the
        /// full, unclipped positions and texture coordinates of each quad. A call with nothing
        /// pending rewrites nothing but still runs ResetChanges.
        /// </summary>
        internal void ApplyPendingUpdates()
        {
            // Clipped quads no longer match the frame, so with a clip any change of the quads rebuilds them whole
            // before they are clipped again; a changed clip rebuilds them too.
            if (_hasClipRectangleChanged ||
                (_clipRectangle.HasValue && (_hasPositionChanged || _hasVertexTextureCoordinatesChanged)))
            {
                _hasVerticesChanged = true;
                _hasVertexTextureCoordinatesChanged = true;
            }

            // A full rebuild already includes the current position. The cheaper translation
            // therefore runs only when a move is the only position change.
            if (_hasVerticesChanged)
            {
                UpdateVertices();
            }
            else if (_hasPositionChanged)
            {
                TranslateVertices();
            }

            // Colors are written to every element of the buffer, including any spare tail past the
            // current fragments.
            if (_hasVertexColorChanged)
            {
                UpdateVertexColor();
            }
            if (_hasVertexTextureCoordinatesChanged)
            {
                UpdateTextureCoordinates();
            }
            // Clipping runs only after a full rebuild. While a clip is active, any move or texture
            // change has already been turned into a full rebuild above, so quads are never clipped
            // twice.
            if (_clipRectangle.HasValue && _hasVerticesChanged)
            {
                ClipVertices(_clipRectangle.Value);
            }
            // Clears every flag, makes the current position the new baseline for translation, and
            // drops the pending previous state and fragment count.
            ResetChanges();
        }

        /// <summary>
        ///   Sets the positions of a quad's vertices.
        /// </summary>
        /// <param name="topLeftVertex">A top-left vertex, modified in place.</param>
        /// <param name="topRightVertex">A top-right vertex, modified in place.</param>
        /// <param name="bottomRightVertex">A bottom-right vertex, modified in place.</param>
        /// <param name="bottomLeftVertex">A bottom-left vertex, modified in place.</param>
        /// <param name="topLeftPositionX">The top-left x position.</param>
        /// <param name="topLeftPositionY">The top-left y position.</param>
        /// <param name="bottomRightPositionX">The bottom-right x position.</param>
        /// <param name="bottomRightPositionY">The bottom-right y position.</param>
        protected static void SetQuadVertexPositions(ref VertexPositionColorTexture topLeftVertex,
            ref VertexPositionColorTexture topRightVertex, ref VertexPositionColorTexture bottomRightVertex,
            ref VertexPositionColorTexture bottomLeftVertex, float topLeftPositionX, float topLeftPositionY,
            float bottomRightPositionX, float bottomRightPositionY)
        {
            // Writes only X and Y of each position; color, texture coordinate and Z are left
            // alone. The four corners come from two points: top-right takes the right x with the
            // top y, and bottom-left takes the left x with the bottom y.
            topLeftVertex.Position.X = topLeftPositionX;
            topLeftVertex.Position.Y = topLeftPositionY;

            topRightVertex.Position.X = bottomRightPositionX;
            topRightVertex.Position.Y = topLeftPositionY;

            bottomLeftVertex.Position.X = topLeftPositionX;
            bottomLeftVertex.Position.Y = bottomRightPositionY;

            bottomRightVertex.Position.X = bottomRightPositionX;
            bottomRightVertex.Position.Y = bottomRightPositionY;
        }

        /// <summary>
        ///   Updates the color of a quad's vertices.
        /// </summary>
        /// <param name="topLeftVertex">A top-left vertex, modified in place.</param>
        /// <param name="topRightVertex">A top-right vertex, modified in place.</param>
        /// <param name="bottomRightVertex">A bottom-right vertex, modified in place.</param>
        /// <param name="bottomLeftVertex">A bottom-left vertex, modified in place.</param>
        /// <param name="color">The new color.</param>
        protected static void UpdateQuadVerticesColor(ref VertexPositionColorTexture topLeftVertex,
            ref VertexPositionColorTexture topRightVertex, ref VertexPositionColorTexture bottomRightVertex,
            ref VertexPositionColorTexture bottomLeftVertex, Color color)
        {
            // Every corner gets the same color, so the quad is drawn without a gradient.
            topLeftVertex.Color = color;
            topRightVertex.Color = color;
            bottomRightVertex.Color = color;
            bottomLeftVertex.Color = color;
        }

        /// <summary>
        /// Updates the color of a quad's vertices.
        /// </summary>
        /// <param name="topLeftVertex">A top-left vertex, modified in place.</param>
        /// <param name="topRightVertex">A top-right vertex, modified in place.</param>
        /// <param name="bottomRightVertex">A bottom-right vertex, modified in place.</param>
        /// <param name="bottomLeftVertex">A bottom-left vertex, modified in place.</param>
        /// <param name="color">The new color.</param>
        // ReSharper disable once InconsistentNaming
        protected static void UpdateVertexColor(ref VertexPositionColorTexture topLeftVertex,
            ref VertexPositionColorTexture topRightVertex, ref VertexPositionColorTexture bottomRightVertex,
            ref VertexPositionColorTexture bottomLeftVertex, Color color)
        {
            // The color is written unchanged. Opacity must already be folded in by the caller, as
            // GetVertexColor does.
            topLeftVertex.Color = color;
            topRightVertex.Color = color;
            bottomRightVertex.Color = color;
            bottomLeftVertex.Color = color;
        }

        /// <summary>
        /// Updates the color of a vertex.
        /// </summary>
        /// <param name="vertex">A vertex, modified in place.</param>
        /// <param name="color">The new color.</param>
        // ReSharper disable once InconsistentNaming
        protected static void UpdateVertexColor(ref VertexPositionColorTexture vertex,
            Color color)
        {
            vertex.Color = color;
        }

        /// <summary>
        ///   Applies the sprite effects.
        /// </summary>
        /// <param name="textureCoordinates">The texture coordinates.</param>
        protected void ApplySpriteEffects(ref Quaternion textureCoordinates)
        {
            // A horizontal flip swaps the two u values (X and Z), and a vertical flip swaps the
            // two v values (Y and W). For example, u from 0.25 to 0.5 becomes 0.5 to 0.25, so the
            // left corners sample the right edge. Both flags together swap both pairs.
            if ((_spriteEffects & SpriteEffects.FlipHorizontally) != 0)
            {
                float t = textureCoordinates.X;
                textureCoordinates.X = textureCoordinates.Z;
                textureCoordinates.Z = t;
            }

            if ((_spriteEffects & SpriteEffects.FlipVertically) != 0)
            {
                float t = textureCoordinates.Y;
                textureCoordinates.Y = textureCoordinates.W;
                textureCoordinates.W = t;
            }
        }

        /// <summary>
        ///   Creates an new array of <see cref="VertexPositionColorTexture"/>.
        /// </summary>
        /// <returns>An array of <see cref="VertexPositionColorTexture"/>.</returns>
        [NotNull]
        protected virtual VertexPositionColorTexture[] CreateVertexBuffer()
        {
            // The frame mode must already be set, since the fragment count comes from it;
            // UpdateCurrentFrame sets the mode before calling this. Example: a nine-grid frame
            // gives 9 fragments and a 36-element buffer.
            UpdateFragmentsCount();
            return new VertexPositionColorTexture[FragmentsCount * 4];
        }

        /// <summary>
        ///   Gets the current frame's texture coordinates.
        /// </summary>
        /// <param name="topLeft">The top-left texture coordinates.</param>
        /// <param name="bottomRight">The bottom-right texture coordinates.</param>
        protected void GetCurrentFrameTextureCoordinates(out Vector2 topLeft, out Vector2 bottomRight)
        {
            // For a nine-grid frame, the outer bounds come from the first and last of the four
            // horizontal and four vertical coordinates. Other frames use the frame's own
            // rectangle. Custom segments and sprite effects are not considered.
            if (_currentFrame.NineGridRectangle.IsEmpty)
            {
                var textureCoordinates = _currentFrame.TextureCoordinates;
                topLeft = new Vector2(textureCoordinates.X, textureCoordinates.Y);
                bottomRight = new Vector2(textureCoordinates.Z, textureCoordinates.W);
            }
            else
            {
                var textureCoordinatesH = _currentFrame.HorizontalNGridTextureCoordinates;
                var textureCoordinatesV = _currentFrame.VerticalNGridTextureCoordinates;
                topLeft = new Vector2(textureCoordinatesH.X, textureCoordinatesV.X);
                bottomRight = new Vector2(textureCoordinatesH.W, textureCoordinatesV.W);
            }
        }

        /// <summary>
        ///   Gets the current frame's vertex positions.
        /// </summary>
        /// <param name="topLeft">The top-left vertex positions.</param>
        /// <param name="bottomRight">The bottom-right vertex positions.</param>
        protected void GetCurrentFrameVertexPositions(out Vector2 topLeft, out Vector2 bottomRight)
        {
            if (_currentFrame.NineGridRectangle.IsEmpty)
            {
                var frameVertexPositions = _currentFrame.VertexPositions;
                // Get the top-left and bottom-right vertex positions.
                topLeft = new Vector2(frameVertexPositions.X, frameVertexPositions.Y);
                bottomRight = new Vector2(frameVertexPositions.Z, frameVertexPositions.W);
            }
            else
            {
                // Get the top-left and bottom-right vertex positions.
                topLeft = new Vector2(_currentFrame.GetNineGridData().Value5,
                    _currentFrame.GetNineGridData().Value6);
                // The right and bottom edges are each a sum of four nine-grid values, starting
                // from the same values used for the top-left corner.
                float right = _currentFrame.GetNineGridData().Value5 + _currentFrame.GetNineGridData().Value4 +
                              _currentFrame.GetNineGridData().Value2 + _currentFrame.GetNineGridData().Value7;
                float bottom = _currentFrame.GetNineGridData().Value6 + _currentFrame.GetNineGridData().Value8 +
                               _currentFrame.GetNineGridData().Value3 + _currentFrame.GetNineGridData().Value1;
                bottomRight = new Vector2(right, bottom);
            }
        }

        /// <summary>
        ///   Gets the effective vertex color which is a lerp between the sprite vertex color and the state vertex color,
        ///   and multiply the opacity values, weighted by the opacity values;
        /// </summary>
        /// <returns>The effective vertex color.</returns>
        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate",
            Justification = "As designed due to method complexity.")]
        protected Color GetVertexColor()
        {
            // With a white state color the instance color is used as it is, and with a white
            // instance color the state color is used. Otherwise the two are blended halfway, so a
            // red instance and a blue state give a purple. The opacity product then scales every
            // channel, alpha included: opacity 0.5 times state opacity 0.5 multiplies each channel
            // by 0.25.
            Color color;
            if (_effectiveVertexColor == Color.White)
            {
                color = _instanceVertexColor;
            }
            else if (_instanceVertexColor == Color.White)
            {
                color = _effectiveVertexColor;
            }
            else
            {
                color = Color.Lerp(_effectiveVertexColor, _instanceVertexColor, 0.5f);
            }
            color *= _opacity*_effectiveVertexOpacity;
            return color;
        }

        protected override void OnDisposed(bool disposing)
        {
            // Disposal and release both run Clear, so the instance drops its sprite, state and
            // event subscribers.
            Clear();
        }

        protected override void OnReleased()
        {
            // The base release runs before this instance is cleared.
            base.OnReleased();
            Clear();
        }

        /// <summary>
        ///   Transforms the quad's vertices at a specified output index.
        /// </summary>
        /// <param name="startOutputVertexIndex">The index where to write in the output vertices array.</param>
        [SuppressMessage("Microsoft.Usage", "CA2233:OperationsShouldNotOverflow",
            Justification = "Performance critical.")]
        protected void TransformQuadVertices(int startOutputVertexIndex)
        {
            // Writes one quad from the current frame's rectangle at the given index. The caller
            // must make sure four elements exist there.
            TransformQuadVertices(startOutputVertexIndex, _currentFrame.VertexPositions);
        }

        /// <summary>
        ///   Transforms the quad's vertices at a specified output index.
        /// </summary>
        /// <param name="startOutputVertexIndex">The index where to write in the output vertices array.</param>
        /// <param name="vertexPositions">The vertex positions.</param>
        [SuppressMessage("Microsoft.Usage", "CA2233:OperationsShouldNotOverflow",
            Justification = "Performance critical.")]
        protected void TransformQuadVertices(int startOutputVertexIndex, Quaternion vertexPositions)
        {
            // Combine the state origin and the sprite origin.
            float originX = -(_currentState.Origin.X + _origin.X);
            float originY = -(_currentState.Origin.Y + _origin.Y);
            // Both origins are negated so that the origin point lands on Position. The two scales
            // multiply and the two rotations add.
            Vector2 scale = _scale*_effectiveVertexScale;
            float rotation = _rotation + _effectiveVertexRotation;

            // Fast path. With unit scale and no rotation, each edge is only offset. Example: a
            // state origin of 4 and an instance origin of 12 give -16, so a frame spanning 0 to 32
            // at position 100 is placed from 84 to 116.
            if (scale.X == 1.0f && scale.Y == 1.0f && rotation == 0.0f)
            {
                // Translate only.
                float positionX = _position.X + originX;
                float positionY = _position.Y + originY;

                vertexPositions.X = vertexPositions.X + positionX;
                vertexPositions.Z = vertexPositions.Z + positionX;

                vertexPositions.Y = vertexPositions.Y + positionY;
                vertexPositions.W = vertexPositions.W + positionY;

                SetQuadVertexPositions(
                    ref _vertices[startOutputVertexIndex],
                    ref _vertices[startOutputVertexIndex + 1],
                    ref _vertices[startOutputVertexIndex + 2],
                    ref _vertices[startOutputVertexIndex + 3],
                    vertexPositions.X, vertexPositions.Y,
                    vertexPositions.Z, vertexPositions.W);
            }
            else
            {
                // Scale, translate and rotate.
                double sx;
                double cx;
                double ex;
                double sy;
                double cy;
                double ey;
                // cx and sx are the rotated x axis scaled by scale.X; sy and cy are the rotated y
                // axis scaled by scale.Y. ex and ey are where local point (0, 0) lands, so each
                // corner maps as x' = x*cx + y*sy + ex and y' = x*sx + y*cy + ey. Example: a
                // rotation of pi/2 with unit scale and no offset sends (10, 0) to (0, 10), which
                // is clockwise with y pointing down.
                if (rotation != 0.0f)
                {
                    double cosR = Math.Cos(rotation);
                    double sinR = Math.Sin(rotation);
                    cx = scale.X*cosR;
                    sx = scale.X*sinR;
                    sy = scale.Y*-sinR;
                    cy = scale.Y*cosR;
                    ex = originX*cx + originY*sy + _position.X;
                    ey = originX*sx + originY*cy + _position.Y;
                }
                else
                {
                    // Without rotation the cross terms are zero, leaving scaling about the origin.
                    // Example: scale 2, combined origin -5 and position 100 give ex 90, so x 10
                    // maps to 110, which equals (10 - 5) * 2 + 100.
                    cx = scale.X;
                    sx = 0.0f;
                    sy = 0.0f;
                    cy = scale.Y;
                    ex = originX*cx + _position.X;
                    ey = originY*cy + _position.Y;
                }

                SetQuadVertexPositions(
                    ref _vertices[startOutputVertexIndex],
                    ref _vertices[startOutputVertexIndex + 1],
                    ref _vertices[startOutputVertexIndex + 2],
                    ref _vertices[startOutputVertexIndex + 3],
                    vertexPositions.X, vertexPositions.Y,
                    vertexPositions.Z, vertexPositions.W,
                    cx, sx, sy, cy, ex, ey);
            }
        }

        /// <summary>
        ///   Transforms the state vertices.
        /// </summary>
        protected virtual void TranslateVertices()
        {
            // Shifts every vertex of the current fragments by the total move since the last
            // rebuild. A NaN difference, for example when either position holds NaN, cannot be
            // used for shifting, so the buffer is rebuilt instead.
            Vector2 translation = _position - _originalPosition;
            if (Single.IsNaN(translation.X) || Single.IsNaN(translation.Y))
            {
                UpdateVertices();
                return;
            }

            // Only FragmentsCount * 4 vertices are moved. Any spare tail of the buffer stays where
            // it was.
            for (int i = 0; i < FragmentsCount * 4; i++)
            {
                TranslateVertex(ref _vertices[i], translation.X, translation.Y);
            }
        }

        /// <summary>
        ///   Updates the quad's vertices texture coordinates.
        /// </summary>
        /// <param name="startVertexIndex">The index where to write in the vertices texture buffer..</param>
        /// <param name="textureCoordinates">The texture coordinates.</param>
        [SuppressMessage("Microsoft.Usage", "CA2233:OperationsShouldNotOverflow",
            Justification = "Performance critical.")]
        protected void UpdateQuadTextureCoordinates(int startVertexIndex, Quaternion textureCoordinates)
        {
            // Corners follow the buffer order top-left, top-right, bottom-right, bottom-left,
            // taking u from X or Z and v from Y or W. Sprite effects are not applied here.
            SetVertexTextureCoordinates(ref _vertices[startVertexIndex], textureCoordinates.X, textureCoordinates.Y);
            SetVertexTextureCoordinates(ref _vertices[startVertexIndex + 1], textureCoordinates.Z, textureCoordinates.Y);
            SetVertexTextureCoordinates(ref _vertices[startVertexIndex + 2], textureCoordinates.Z, textureCoordinates.W);
            SetVertexTextureCoordinates(ref _vertices[startVertexIndex + 3], textureCoordinates.X, textureCoordinates.W);
        }

        /// <summary>
        ///   Updates the texture's coordinates.
        /// </summary>
        protected virtual void UpdateTextureCoordinates()
        {
            // Each frame mode writes texture coordinates into the same vertex slots that its
            // position code in UpdateVertices writes.
            int startVertexIndex = 0;
            if (_frameMode == SpriteFrameMode.Default)
            {
                // Get the vertices texture coordinates.
                Quaternion textureCoordinates = _currentFrame.TextureCoordinates;

                // Only this branch applies Effects. The nine-grid and custom-segment branches
                // write the coordinates as stored in the frame.
                ApplySpriteEffects(ref textureCoordinates);

                SetVertexTextureCoordinates(ref _vertices[startVertexIndex],
                    textureCoordinates.X, textureCoordinates.Y);
                SetVertexTextureCoordinates(ref _vertices[startVertexIndex + 1],
                    textureCoordinates.Z, textureCoordinates.Y);
                SetVertexTextureCoordinates(ref _vertices[startVertexIndex + 2],
                    textureCoordinates.Z, textureCoordinates.W);
                SetVertexTextureCoordinates(ref _vertices[startVertexIndex + 3],
                    textureCoordinates.X, textureCoordinates.W);
            }
            else if (_frameMode == SpriteFrameMode.NineGrid)
            {
                // Each set holds four values, and consecutive pairs bound the three columns and
                // the three rows. srt holds the corners of the cells being written: X and Z are u
                // values, Y and W are v values. The quads are stored column by column: 0 to 2 down
                // the left column, 3 to 5 down the middle, 6 to 8 down the right. Where cells
                // meet, one coordinate is written to two or four vertices at once.
                Quaternion horizontalTextureCoordinates = _currentFrame.HorizontalNGridTextureCoordinates;
                Quaternion verticalTextureCoordinates = _currentFrame.VerticalNGridTextureCoordinates;
                Quaternion srt;

                srt = new Quaternion();
                srt.X = horizontalTextureCoordinates.X;
                srt.Z = horizontalTextureCoordinates.Y;
                srt.Y = verticalTextureCoordinates.X;
                srt.W = verticalTextureCoordinates.Y;
                SetVertexTextureCoordinates(ref _vertices[startVertexIndex],
                    srt.X, srt.Y);
                SetVerticesTextureCoordinates(ref _vertices[startVertexIndex + 1],
                    ref _vertices[startVertexIndex + 12],
                    srt.Z, srt.Y);
                SetVerticesTextureCoordinates(ref _vertices[startVertexIndex + 2],
                    ref _vertices[startVertexIndex + 5], ref _vertices[startVertexIndex + 15],
                    ref _vertices[startVertexIndex + 16],
                    srt.Z, srt.W);
                SetVerticesTextureCoordinates(ref _vertices[startVertexIndex + 3],
                    ref _vertices[startVertexIndex + 4],
                    srt.X, srt.W);

                // The v values move to the third and fourth vertical values for the corners along
                // the lower rows of the left and middle columns.
                srt.Y = verticalTextureCoordinates.Z;
                srt.W = verticalTextureCoordinates.W;
                SetVerticesTextureCoordinates(ref _vertices[startVertexIndex + 7],
                    ref _vertices[startVertexIndex + 8],
                    srt.X, srt.Y);
                SetVerticesTextureCoordinates(ref _vertices[startVertexIndex + 6],
                    ref _vertices[startVertexIndex + 9], ref _vertices[startVertexIndex + 19],
                    ref _vertices[startVertexIndex + 20],
                    srt.Z, srt.Y);
                SetVerticesTextureCoordinates(ref _vertices[startVertexIndex + 10],
                    ref _vertices[startVertexIndex + 23],
                    srt.Z, srt.W);
                SetVertexTextureCoordinates(ref _vertices[startVertexIndex + 11],
                    srt.X, srt.W);

                // The u values move to the third and fourth horizontal values for the right
                // column, starting again from the top rows.
                srt.X = horizontalTextureCoordinates.Z;
                srt.Z = horizontalTextureCoordinates.W;
                srt.Y = verticalTextureCoordinates.X;
                srt.W = verticalTextureCoordinates.Y;
                SetVerticesTextureCoordinates(ref _vertices[startVertexIndex + 13],
                    ref _vertices[startVertexIndex + 24],
                    srt.X, srt.Y);
                SetVertexTextureCoordinates(ref _vertices[startVertexIndex + 25],
                    srt.Z, srt.Y);
                SetVerticesTextureCoordinates(ref _vertices[startVertexIndex + 26],
                    ref _vertices[startVertexIndex + 29],
                    srt.Z, srt.W);
                SetVerticesTextureCoordinates(ref _vertices[startVertexIndex + 14],
                    ref _vertices[startVertexIndex + 17],
                    ref _vertices[startVertexIndex + 27],
                    ref _vertices[startVertexIndex + 28],
                    srt.X, srt.W);

                // The last group covers the lower corners of the right column.
                srt.Y = verticalTextureCoordinates.Z;
                srt.W = verticalTextureCoordinates.W;
                SetVerticesTextureCoordinates(ref _vertices[startVertexIndex + 18],
                    ref _vertices[startVertexIndex + 21],
                    ref _vertices[startVertexIndex + 31],
                    ref _vertices[startVertexIndex + 32],
                    srt.X, srt.Y);
                SetVerticesTextureCoordinates(ref _vertices[startVertexIndex + 30],
                    ref _vertices[startVertexIndex + 33],
                    srt.Z, srt.Y);
                SetVertexTextureCoordinates(ref _vertices[startVertexIndex + 34],
                    srt.Z, srt.W);
                SetVerticesTextureCoordinates(ref _vertices[startVertexIndex + 22],
                    ref _vertices[startVertexIndex + 35],
                    srt.X, srt.W);
            }
            else
            {
                // Each segment carries its own four texture coordinates and fills the quad at four
                // times its index. Segments match fragments one to one, because FragmentsCount
                // equals the segment count in this mode.
                for (int i = 0; i < _currentFrame.CustomSpriteSegments.Count; i++)
                {
                    CustomSpriteSegment segment = _currentFrame.CustomSpriteSegments[i];
                    int j = i * 4;
                    SetCustomSpriteSegmentTextureCoordinates(
                        ref _vertices[j],
                        ref _vertices[j + 1],
                        ref _vertices[j + 2],
                        ref _vertices[j + 3],
                        ref segment);
                }
            }
        }

        /// <summary>
        ///   Updates the state output vertex buffer. This one could be variable length from one state to another.
        /// </summary>
        /// <returns>An array of <see cref="VertexPositionColorTexture" /> to return to the caller, maintained by self.</returns>
        [NotNull]
        protected virtual VertexPositionColorTexture[] UpdateVertexBuffer()
        {
            // The buffer only grows. Array.Resize keeps the existing elements, and a smaller need
            // leaves the array untouched. So after a nine-grid frame is followed by a default
            // frame, all 36 elements remain and only the first four are rebuilt.
            UpdateFragmentsCount();
            int requiredSize = FragmentsCount*4;
            if (_vertices.Length < requiredSize)
            {
                Array.Resize(ref _vertices, requiredSize);
            }
            return _vertices;
        }

        /// <summary>
        ///   Updates the vertices color.
        /// </summary>
        protected virtual void UpdateVertexColor()
        {
            // GetVertexColor is computed once and written to every quad. The loop walks the whole
            // array in steps of four, spare tail included; every length it can have is a multiple
            // of four.
            Color effectiveColor = GetVertexColor();
            for (int i = 0, lenv = _vertices.Count();
                i < lenv;
                i = i + 4)
            {
                UpdateQuadVerticesColor(
                    ref _vertices[i],
                    ref _vertices[i + 1],
                    ref _vertices[i + 2],
                    ref _vertices[i + 3],
                    effectiveColor);
            }
        }

        /// <summary>
        ///   Updates the output vertices.
        /// </summary>
        protected virtual void UpdateVertices()
        {
            // Combine the state origin and the sprite origin.
            float originX = -(_currentState.Origin.X + _origin.X);
            float originY = -(_currentState.Origin.Y + _origin.Y);
            Vector2 scale = _scale*_effectiveVertexScale;
            float rotation = _rotation + _effectiveVertexRotation;

            // Complete vs Sliced.
            if (_frameMode == SpriteFrameMode.Default)
            {
                // This branch matches TransformQuadVertices at index 0, except that the
                // translate-only path returns early.
                Quaternion vertexPositions = _currentFrame.VertexPositions;

                // Translate-only path: each edge gets the position plus the combined origin, with
                // no multiplication.
                if (scale.X == 1.0f && scale.Y == 1.0f && rotation == 0.0f)
                {
                    // Translate only.
                    float positionX = _position.X + originX;
                    float positionY = _position.Y + originY;

                    vertexPositions.X = vertexPositions.X + positionX;
                    vertexPositions.Z = vertexPositions.Z + positionX;

                    vertexPositions.Y = vertexPositions.Y + positionY;
                    vertexPositions.W = vertexPositions.W + positionY;

                    SetQuadVertexPositions(
                        ref _vertices[0],
                        ref _vertices[1],
                        ref _vertices[2],
                        ref _vertices[3],
                        vertexPositions.X, vertexPositions.Y,
                        vertexPositions.Z, vertexPositions.W);
                    return;
                }

                // Scale, translate and rotate.
                double sx;
                double cx;
                double ex;
                double sy;
                double cy;
                double ey;
                if (rotation != 0.0f)
                {
                    double cosR = Math.Cos(rotation);
                    double sinR = Math.Sin(rotation);
                    cx = scale.X*cosR;
                    sx = scale.X*sinR;
                    sy = scale.Y*-sinR;
                    cy = scale.Y*cosR;
                    ex = originX*cx + originY*sy + _position.X;
                    ey = originX*sx + originY*cy + _position.Y;
                }
                else
                {
                    cx = scale.X;
                    sx = 0.0f;
                    sy = 0.0f;
                    cy = scale.Y;
                    ex = originX*cx + _position.X;
                    ey = originY*cy + _position.Y;
                }

                SetQuadVertexPositions(
                    ref _vertices[0],
                    ref _vertices[1],
                    ref _vertices[2],
                    ref _vertices[3],
                    vertexPositions.X, vertexPositions.Y,
                    vertexPositions.Z, vertexPositions.W,
                    cx, sx, sy, cy,
                    ex, ey);
            }
            else if (_frameMode == SpriteFrameMode.NineGrid)
            {
                // The nine-grid builder takes scale separately from rotation and writes all 36
                // vertices starting at index 0.
                DoUpdateVerticesNGrid(originX, originY, scale.X, scale.Y, rotation, _position.X, _position.Y, 0);
            }
            else
            {
                // Custom segments use the same two paths. Each segment's own four corner points
                // get either the position and combined origin added, or the full map.
                if (scale.X == 1 && scale.Y == 1 && rotation == 0.0f)
                {
                    // Translate only.
                    float positionX = _position.X + originX;
                    float positionY = _position.Y + originY;

                    for (int i = 0; i < _currentFrame.CustomSpriteSegments.Count; i++)
                    {
                        CustomSpriteSegment segment = _currentFrame.CustomSpriteSegments[i];

                        segment.BottomLeftVertexX = segment.BottomLeftVertexX + positionX;
                        segment.BottomRightVertexX = segment.BottomRightVertexX + positionX;
                        segment.TopLeftVertexX = segment.TopLeftVertexX + positionX;
                        segment.TopRightVertexX = segment.TopRightVertexX + positionX;

                        segment.BottomLeftVertexY = segment.BottomLeftVertexY + positionY;
                        segment.BottomRightVertexY = segment.BottomRightVertexY + positionY;
                        segment.TopLeftVertexY = segment.TopLeftVertexY + positionY;
                        segment.TopRightVertexY = segment.TopRightVertexY + positionY;

                        // Segment i owns buffer elements 4i to 4i + 3; for example, the third
                        // segment fills 8 to 11.
                        int j = i * 4;
                        SetCustomSpriteSegmentVertexPositions(
                            ref _vertices[j],
                            ref _vertices[j + 1],
                            ref _vertices[j + 2],
                            ref _vertices[j + 3],
                            ref segment);
                    }
                    return;
                }

                // Scale, translate and rotate.
                double sx;
                double cx;
                double ex;
                double sy;
                double cy;
                double ey;
                if (rotation != 0.0f)
                {
                    double cosR = Math.Cos(rotation);
                    double sinR = Math.Sin(rotation);
                    cx = scale.X*cosR;
                    sx = scale.X*sinR;
                    sy = scale.Y*-sinR;
                    cy = scale.Y*cosR;
                    ex = originX*cx + originY*sy + _position.X;
                    ey = originX*sx + originY*cy + _position.Y;
                }
                else
                {
                    cx = scale.X;
                    sx = 0.0f;
                    sy = 0.0f;
                    cy = scale.Y;
                    ex = originX*cx + _position.X;
                    ey = originY*cy + _position.Y;
                }

                // Full-transform path: every segment's corners go through the same map built
                // above.
                for (int i = 0; i < _currentFrame.CustomSpriteSegments.Count; i++)
                {
                    CustomSpriteSegment segment = _currentFrame.CustomSpriteSegments[i];

                    int j = i * 4;
                    SetCustomSpriteSegmentVertexPositions(
                        ref _vertices[j],
                        ref _vertices[j + 1],
                        ref _vertices[j + 2],
                        ref _vertices[j + 3],
                        ref segment,
                        cx, sx, sy, cy,
                        ex, ey);
                }
            }
        }

        /// <summary>
        /// Full-transform counterpart of the protected overload. Each corner is mapped in double
        /// precision and then narrowed to float. Under rotation the quad is no longer axis-aligned,
        /// which ClipVertices detects and skips.
        /// </summary>
        private static void SetQuadVertexPositions(ref VertexPositionColorTexture topLeftVertex, ref VertexPositionColorTexture topRightVertex,
            ref VertexPositionColorTexture bottomRightVertex, ref VertexPositionColorTexture bottomLeftVertex, float topLeftPositionX,
            float topLeftPositionY, float bottomRightPositionX, float bottomRightPositionY, double cx, double sx, double sy, double cy,
            double ex, double ey)
        {
            topLeftVertex.Position.X = (float)(topLeftPositionX*cx + topLeftPositionY*sy + ex);
            topLeftVertex.Position.Y = (float)(topLeftPositionX*sx + topLeftPositionY*cy + ey);

            topRightVertex.Position.X = (float)(bottomRightPositionX*cx + topLeftPositionY*sy + ex);
            topRightVertex.Position.Y = (float)(bottomRightPositionX*sx + topLeftPositionY*cy + ey);

            bottomLeftVertex.Position.X = (float)(topLeftPositionX*cx + bottomRightPositionY*sy + ex);
            bottomLeftVertex.Position.Y = (float)(topLeftPositionX*sx + bottomRightPositionY*cy + ey);

            bottomRightVertex.Position.X = (float)(bottomRightPositionX*cx + bottomRightPositionY*sy + ex);
            bottomRightVertex.Position.Y = (float)(bottomRightPositionX*sx + bottomRightPositionY*cy + ey);
        }

        /// <summary>
        /// Maps each of the segment's four corners on its own, so a segment need not be a
        /// rectangle.
        /// </summary>
        private static void SetCustomSpriteSegmentVertexPositions(ref VertexPositionColorTexture topLeftVertex,
            ref VertexPositionColorTexture topRightVertex, ref VertexPositionColorTexture bottomRightVertex,
            ref VertexPositionColorTexture bottomLeftVertex, ref CustomSpriteSegment segment,
            double cx, double sx, double sy, double cy, double ex, double ey)
        {
            topLeftVertex.Position.X = (float)(segment.TopLeftVertexX*cx + segment.TopLeftVertexY*sy + ex);
            topLeftVertex.Position.Y = (float)(segment.TopLeftVertexX*sx + segment.TopLeftVertexY*cy + ey);

            topRightVertex.Position.X = (float)(segment.TopRightVertexX*cx + segment.TopRightVertexY*sy + ex);
            topRightVertex.Position.Y = (float)(segment.TopRightVertexX*sx + segment.TopRightVertexY*cy + ey);

            bottomLeftVertex.Position.X = (float)(segment.BottomLeftVertexX*cx + segment.BottomLeftVertexY*sy + ex);
            bottomLeftVertex.Position.Y = (float)(segment.BottomLeftVertexX*sx + segment.BottomLeftVertexY*cy + ey);

            bottomRightVertex.Position.X = (float)(segment.BottomRightVertexX*cx + segment.BottomRightVertexY*sy + ex);
            bottomRightVertex.Position.Y = (float)(segment.BottomRightVertexX*sx + segment.BottomRightVertexY*cy + ey);
        }

        /// <summary>
        /// Copies the segment corners as they are. Callers add any offset to the segment first.
        /// </summary>
        private static void SetCustomSpriteSegmentVertexPositions(ref VertexPositionColorTexture topLeftVertex,
            ref VertexPositionColorTexture topRightVertex, ref VertexPositionColorTexture bottomRightVertex,
            ref VertexPositionColorTexture bottomLeftVertex, ref CustomSpriteSegment segment)
        {
            topLeftVertex.Position.X = segment.TopLeftVertexX;
            topLeftVertex.Position.Y = segment.TopLeftVertexY;

            topRightVertex.Position.X = segment.TopRightVertexX;
            topRightVertex.Position.Y = segment.TopRightVertexY;

            bottomLeftVertex.Position.X = segment.BottomLeftVertexX;
            bottomLeftVertex.Position.Y = segment.BottomLeftVertexY;

            bottomRightVertex.Position.X = segment.BottomRightVertexX;
            bottomRightVertex.Position.Y = segment.BottomRightVertexY;
        }

        /// <summary>
        /// Single-point form of the same map. The nine-grid builder uses it for corners that belong
        /// to only one quad.
        /// </summary>
        private static void SetVertexPosition(ref VertexPositionColorTexture vertex, float x, float y,
            double cx, double sx, double sy, double cy, double ex, double ey)
        {
            vertex.Position.X = (float)(x*cx + y*sy + ex);
            vertex.Position.Y = (float)(x*sx + y*cy + ey);
        }

        /// <summary>
        /// Computes one point and writes it to every vertex that meets there, so neighbouring
        /// nine-grid quads get identical corner values.
        /// </summary>
        private static void SetVerticesPosition(ref VertexPositionColorTexture firstVertex,
            ref VertexPositionColorTexture secondVertex, float x, float y,
            double cx, double sx, double sy, double cy, double ex, double ey)
        {
            float newX = (float)(x*cx + y*sy + ex);
            float newY = (float)(x*sx + y*cy + ey);

            firstVertex.Position.X = newX;
            firstVertex.Position.Y = newY;
            secondVertex.Position.X = newX;
            secondVertex.Position.Y = newY;
        }

        private static void SetVerticesPosition(ref VertexPositionColorTexture firstVertex,
            ref VertexPositionColorTexture secondVertex, ref VertexPositionColorTexture thirdVertex,
            ref VertexPositionColorTexture fourthVertex, float x, float y,
            double cx, double sx, double sy, double cy, double ex, double ey)
        {
            float newX = (float)(x*cx + y*sy + ex);
            float newY = (float)(x*sx + y*cy + ey);

            firstVertex.Position.X = newX;
            firstVertex.Position.Y = newY;
            secondVertex.Position.X = newX;
            secondVertex.Position.Y = newY;
            thirdVertex.Position.X = newX;
            thirdVertex.Position.Y = newY;
            fourthVertex.Position.X = newX;
            fourthVertex.Position.Y = newY;
        }

        /// <summary>
        /// Adds the offset to X and Y only; Z is untouched.
        /// </summary>
        private static void TranslateVertex(ref VertexPositionColorTexture vertex, float translationX, float translationY)
        {
            float newX = vertex.Position.X + translationX;
            float newY = vertex.Position.Y + translationY;

            vertex.Position.X = newX;
            vertex.Position.Y = newY;
        }

        private static void SetVertexTextureCoordinates(ref VertexPositionColorTexture vertex, float u, float v)
        {
            vertex.TextureCoordinate.X = u;
            vertex.TextureCoordinate.Y = v;
        }

        /// <summary>
        /// Writes one texture coordinate to two or four vertices that share a nine-grid corner,
        /// mirroring SetVerticesPosition.
        /// </summary>
        private static void SetVerticesTextureCoordinates(ref VertexPositionColorTexture firstVertex, ref VertexPositionColorTexture secondVertex,
            float u1, float v1)
        {
            firstVertex.TextureCoordinate.X = u1;
            firstVertex.TextureCoordinate.Y = v1;
            secondVertex.TextureCoordinate.X = u1;
            secondVertex.TextureCoordinate.Y = v1;
        }

        private static void SetVerticesTextureCoordinates(ref VertexPositionColorTexture firstVertex, ref VertexPositionColorTexture secondVertex,
            ref VertexPositionColorTexture thirdVertex, ref VertexPositionColorTexture fourthVertex, float u1, float v1)
        {
            firstVertex.TextureCoordinate.X = u1;
            firstVertex.TextureCoordinate.Y = v1;
            secondVertex.TextureCoordinate.X = u1;
            secondVertex.TextureCoordinate.Y = v1;
            thirdVertex.TextureCoordinate.X = u1;
            thirdVertex.TextureCoordinate.Y = v1;
            fourthVertex.TextureCoordinate.X = u1;
            fourthVertex.TextureCoordinate.Y = v1;
        }

        private static void SetCustomSpriteSegmentTextureCoordinates(ref VertexPositionColorTexture topLeftVertex,
            ref VertexPositionColorTexture topRightVertex, ref VertexPositionColorTexture bottomRightVertex,
            ref VertexPositionColorTexture bottomLeftVertex, ref CustomSpriteSegment segment)
        {
            // Copies the segment's four texture coordinates as stored, with no sprite effects
            // applied.
            topLeftVertex.TextureCoordinate.X = segment.TopLeftTextureX;
            topLeftVertex.TextureCoordinate.Y = segment.TopLeftTextureY;

            topRightVertex.TextureCoordinate.X = segment.TopRightTextureX;
            topRightVertex.TextureCoordinate.Y = segment.TopRightTextureY;

            bottomRightVertex.TextureCoordinate.X = segment.BottomRightTextureX;
            bottomRightVertex.TextureCoordinate.Y = segment.BottomRightTextureY;

            bottomLeftVertex.TextureCoordinate.X = segment.BottomLeftTextureX;
            bottomLeftVertex.TextureCoordinate.Y = segment.BottomLeftTextureY;
        }

        /// <summary>
        ///   Raises the <see cref="PropertiesChanged"/> event.
        /// </summary>
        private void UpdateVisual()
        {
            // PropertiesChanged is raised at most once per cycle; later changes only set their
            // flags until ResetChanges clears _hasVisualUpdated. A handler added after that first
            // notification hears nothing more until the next cycle.
            if (_hasVisualUpdated)
            {
                return;
            }

            _hasVisualUpdated = true;

            if (PropertiesChanged != null)
            {
                PropertiesChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        ///   Updates the output vertices and related.
        /// </summary>
        private void UpdateCurrentFrame()
        {
            // The frame comes from GetState, so _currentState must be set. A non-empty nine-grid
            // rectangle takes precedence over custom segments, and a null or empty segment list
            // falls back to a single quad. The mode must be settled before the buffer is sized,
            // because the fragment count depends on it.
            _currentFrame = GetState().GetFrame(_currentFrameIndex);
            if (!_currentFrame.NineGridRectangle.IsEmpty)
            {
                _frameMode = SpriteFrameMode.NineGrid;
            }
            else if (_currentFrame.CustomSpriteSegments != null && _currentFrame.CustomSpriteSegments.Count > 0)
            {
                _frameMode = SpriteFrameMode.CustomSpriteSegments;
            }
            else
            {
                _frameMode = SpriteFrameMode.Default;
            }

            // Update the vertex buffer.
            if (_vertices == null)
            {
                // For a fresh buffer, the FragmentsCount setter has just recorded the old count (0
                // on a new instance), so that record is dropped, since nothing was applied before.
                // SetState flags the colors of a fresh buffer right after this call.
                _vertices = CreateVertexBuffer();
                _appliedFragmentsCount = null;
            }
            else
            {
                int previousLength = _vertices.Length;
                _vertices = UpdateVertexBuffer();
                // New elements from growth start with a zero color, so colors are rewritten. The
                // length only ever changes by growing.
                if (_vertices.Length != previousLength)
                {
                    _hasVertexColorChanged = true;
                }
            }

            // Any frame change rewrites positions and texture coordinates in full. Colors are
            // flagged only when the buffer grew.
            _hasVerticesChanged = true;
            // Any frame change rewrites positions and texture coordinates in full; colors are
            // flagged only when the buffer grew.
            _hasVertexTextureCoordinatesChanged = true;

            // The state has changed, raise the appropriate event.
            UpdateVisual();
        }

        private void Clear()
        {
            // Restores the values the field initializers give, resets the animation controller,
            // and drops the sprite, the states, the frame and every event subscriber. _vertices,
            // _currentFrameIndex, _frameMode, _fragmentsCount and the effective values are kept.
            // The next Initialize therefore reuses the buffer, growing it only if needed, and
            // SetState overwrites the rest.
            _instanceVertexColor = Color.White;
            _spriteEffects = SpriteEffects.None;

            _isVisible = true;
            _layerDepth = 0.0f;

            _position = Vector2.Zero;
            _origin = Vector2.Zero;

            _hasVisualUpdated = false;

            _rotation = 0.0f;
            _scale = Vector2.One;

            _opacity = 1.0f;
            _clipRectangle = null;

            _animationController.Reset();
            _sprite = null;
            _currentState = null;
            _previousState = null;
            _currentFrame = null;
            PropertiesChanged = null;
            ResetChanges();
            CurrentStateChanged = null;
        }

        /// <summary>
        /// Builds the 36 positions of a nine-grid frame in four passes. Each pass places a group of
        /// corners from local corner values, each with its own translation ex, ey: the base one,
        /// one moved down along the sprite's local y axis, one moved right along its local x axis,
        /// and one moved both ways. Unlike the other modes, scale is not part of cx to cy here. It
        /// enters only through the stretched width and height, which set how far the later passes
        /// are moved.
        /// </summary>
        private void DoUpdateVerticesNGrid(double originX, double originY, double scaleX, double scaleY, double rotation,
            double positionX, double positionY, int startIndex)
        {
            double sx;
            double cx;
            double ex;
            double sy;
            double cy;
            double ey;
            // Without rotation, the map is a plain translation by the origin plus the position.
            if (rotation != 0.0)
            {
                double cosR = Math.Cos(rotation);
                double sinR = Math.Sin(rotation);
                cx = cosR;
                sx = sinR;
                sy = -sinR;
                cy = cosR;
                ex = originX*cx + originY*sy + positionX;
                ey = originX*sx + originY*cy + positionY;
            }
            else
            {
                cx = 1.0;
                sx = 0.0;
                sy = 0.0;
                cy = 1.0;
                ex = originX + positionX;
                ey = originY + positionY;
            }

            ValueBlock nineGrid = _currentFrame.GetNineGridData();
            // Three values are summed and scaled, then two of them are subtracted unscaled, so
            // only the remaining one carries the scale. Example: values 10, 4 and 6 with scale 2
            // give (10 + 4 + 6) * 2 - 4 - 6 = 30. The height follows the same pattern with its
            // three values and scaleY.
            double stretchedWidth = (nineGrid.Value2 + nineGrid.Value4 + nineGrid.Value7)*scaleX - nineGrid.Value4 -
                                    nineGrid.Value7;
            double stretchedHeight = (nineGrid.Value3 + nineGrid.Value8 + nineGrid.Value1)*scaleY - nineGrid.Value8 -
                                     nineGrid.Value1;
            // corners holds the local left, top, right and bottom values of the cells being
            // written. Later passes reuse it and change only the fields that differ.
            Quaternion corners = new Quaternion
            {
                X = nineGrid.Value5,
                Y = nineGrid.Value6,
                Z = nineGrid.Value4,
                W = nineGrid.Value8
            };

            // First pass, with the base translation: the top-left cell's corners, shared where
            // needed with the adjacent cells' corners.
            SetVertexPosition(ref _vertices[startIndex], corners.X, corners.Y, cx, sx, sy, cy, ex, ey);
            SetVerticesPosition(ref _vertices[startIndex + 1], ref _vertices[startIndex + 12],
                corners.Z, corners.Y, cx, sx, sy, cy, ex, ey);
            SetVerticesPosition(ref _vertices[startIndex + 2], ref _vertices[startIndex + 5],
                ref _vertices[startIndex + 15], ref _vertices[startIndex + 16],
                corners.Z, corners.W, cx, sx, sy, cy, ex, ey);
            SetVerticesPosition(ref _vertices[startIndex + 3], ref _vertices[startIndex + 4],
                corners.X, corners.W, cx, sx, sy, cy, ex, ey);

            // Second pass: the translation moves down by stretchedHeight plus a nine-grid value.
            // The move goes through the same rotation, so it turns with the sprite. A different
            // bottom value is used for the lower corners.
            corners.W = nineGrid.Value1;
            double shiftedY = originY + stretchedHeight + nineGrid.Value8;
            ex = originX*cx + shiftedY*sy + positionX;
            ey = originX*sx + shiftedY*cy + positionY;

            SetVerticesPosition(ref _vertices[startIndex + 7], ref _vertices[startIndex + 8],
                corners.X, corners.Y, cx, sx, sy, cy, ex, ey);
            SetVerticesPosition(ref _vertices[startIndex + 6], ref _vertices[startIndex + 9],
                ref _vertices[startIndex + 19], ref _vertices[startIndex + 20],
                corners.Z, corners.Y, cx, sx, sy, cy, ex, ey);
            SetVerticesPosition(ref _vertices[startIndex + 10], ref _vertices[startIndex + 23],
                corners.Z, corners.W, cx, sx, sy, cy, ex, ey);
            SetVertexPosition(ref _vertices[startIndex + 11], corners.X, corners.W, cx, sx, sy, cy, ex, ey);

            // Third pass: the translation moves right by stretchedWidth plus a nine-grid value
            // instead, with new right and bottom values.
            corners.Z = nineGrid.Value7;
            corners.W = nineGrid.Value8;
            double shiftedX = originX + stretchedWidth + nineGrid.Value4;
            ex = shiftedX*cx + originY*sy + positionX;
            ey = shiftedX*sx + originY*cy + positionY;

            SetVerticesPosition(ref _vertices[startIndex + 13], ref _vertices[startIndex + 24],
                corners.X, corners.Y, cx, sx, sy, cy, ex, ey);
            SetVertexPosition(ref _vertices[startIndex + 25], corners.Z, corners.Y, cx, sx, sy, cy, ex, ey);
            SetVerticesPosition(ref _vertices[startIndex + 29], ref _vertices[startIndex + 26],
                corners.Z, corners.W, cx, sx, sy, cy, ex, ey);
            SetVerticesPosition(ref _vertices[startIndex + 14], ref _vertices[startIndex + 17],
                ref _vertices[startIndex + 27], ref _vertices[startIndex + 28],
                corners.X, corners.W, cx, sx, sy, cy, ex, ey);

            // Last pass: both moves combine, pairing the new right value with the lower bottom
            // value.
            corners.W = nineGrid.Value1;
            ex = shiftedX*cx + shiftedY*sy + positionX;
            ey = shiftedX*sx + shiftedY*cy + positionY;

            SetVerticesPosition(ref _vertices[startIndex + 18], ref _vertices[startIndex + 21],
                ref _vertices[startIndex + 31], ref _vertices[startIndex + 32],
                corners.X, corners.Y, cx, sx, sy, cy, ex, ey);
            SetVerticesPosition(ref _vertices[startIndex + 30], ref _vertices[startIndex + 33],
                corners.Z, corners.Y, cx, sx, sy, cy, ex, ey);
            SetVertexPosition(ref _vertices[startIndex + 34], corners.Z, corners.W, cx, sx, sy, cy, ex, ey);
            SetVerticesPosition(ref _vertices[startIndex + 22], ref _vertices[startIndex + 35],
                corners.X, corners.W, cx, sx, sy, cy, ex, ey);
        }

        /// <summary>
        /// Called only at the end of ApplyPendingUpdates and from Clear. Setting _originalPosition
        /// to the current position makes the next Position change translate from here. Clearing
        /// _previousState and _appliedFragmentsCount ends the pending-change reports of
        /// GetCurrentTexture and ResolveFragmentCount.
        /// </summary>
        private void ResetChanges()
        {
            _hasLayerDepthChanged = false;
            _hasVisibilityChanged = false;
            _hasPositionChanged = false;
            _originalPosition = _position;
            _previousState = null;
            _appliedFragmentsCount = null;
            _hasVerticesChanged = false;
            _hasVertexColorChanged = false;
            _hasVertexTextureCoordinatesChanged = false;
            _hasClipRectangleChanged = false;
            _hasVisualUpdated = false;
        }

        /// <summary>
        /// Cuts each axis-aligned quad of the current frame down to the clip rectangle and moves its texture
        /// coordinates with its edges, so the part inside keeps its texels. A quad wholly outside shrinks to nothing.
        /// Rotated quads are left whole.
        /// </summary>
        private void ClipVertices(Rectangle clip)
        {
            // Works one quad of the current fragments at a time. The clip has integer edges, with
            // Right equal to X + Width and Bottom equal to Y + Height.
            for (int i = 0; i < FragmentsCount * 4; i += 4)
            {
                Vector3 topLeft = _vertices[i].Position;
                Vector3 bottomRight = _vertices[i + 2].Position;
                // A quad is skipped when its top or left edge is not axis-aligned, as after a
                // rotation. It is also skipped when it has zero width or height, which would
                // divide by zero below.
                if (_vertices[i + 1].Position.Y != topLeft.Y || _vertices[i + 3].Position.X != topLeft.X ||
                    topLeft.X == bottomRight.X || topLeft.Y == bottomRight.Y)
                {
                    continue;
                }

                Vector2 textureTopLeft = _vertices[i].TextureCoordinate;
                Vector2 textureBottomRight = _vertices[i + 2].TextureCoordinate;
                // Each edge is clamped into the clip, and each texture coordinate is interpolated
                // by how far its edge moved. Example: a quad from x 0 to 100 with u 0 to 1,
                // clipped at left 25 and right 200, gives left 25, right 100, u0 0.25 and u1 1. A
                // quad wholly left of the clip gets left and right both equal to clip.Left, so it
                // has no width.
                float left = MathHelper.Clamp(topLeft.X, clip.Left, clip.Right);
                float right = MathHelper.Clamp(bottomRight.X, clip.Left, clip.Right);
                float top = MathHelper.Clamp(topLeft.Y, clip.Top, clip.Bottom);
                float bottom = MathHelper.Clamp(bottomRight.Y, clip.Top, clip.Bottom);
                float u0 = MathHelper.Lerp(textureTopLeft.X, textureBottomRight.X, (left - topLeft.X) / (bottomRight.X - topLeft.X));
                float u1 = MathHelper.Lerp(textureTopLeft.X, textureBottomRight.X, (right - topLeft.X) / (bottomRight.X - topLeft.X));
                float v0 = MathHelper.Lerp(textureTopLeft.Y, textureBottomRight.Y, (top - topLeft.Y) / (bottomRight.Y - topLeft.Y));
                float v1 = MathHelper.Lerp(textureTopLeft.Y, textureBottomRight.Y, (bottom - topLeft.Y) / (bottomRight.Y - topLeft.Y));

                // Positions and texture coordinates are written back as an axis-aligned quad in
                // the buffer order top-left, top-right, bottom-right, bottom-left.
                SetQuadVertexPositions(ref _vertices[i], ref _vertices[i + 1], ref _vertices[i + 2], ref _vertices[i + 3],
                    left, top, right, bottom);
                SetVertexTextureCoordinates(ref _vertices[i], u0, v0);
                SetVertexTextureCoordinates(ref _vertices[i + 1], u1, v0);
                SetVertexTextureCoordinates(ref _vertices[i + 2], u1, v1);
                SetVertexTextureCoordinates(ref _vertices[i + 3], u0, v1);
            }
        }

        private void UpdateFragmentsCount()
        {
            // Relies on _frameMode being current. The setter records the previous count for
            // ResolveFragmentCount before overwriting it.
            switch (_frameMode)
            {
                case SpriteFrameMode.Default:
                    FragmentsCount = 1;
                    break;
                case SpriteFrameMode.NineGrid:
                    FragmentsCount = 9;
                    break;
                case SpriteFrameMode.CustomSpriteSegments:
                    FragmentsCount = _currentFrame.CustomSpriteSegments.Count;
                    break;
            }
        }

        #region Factory Class

        /// <summary>
        /// Supplies new instances to the static factory through the protected constructor.
        /// </summary>
        private sealed class SpriteRenderStateFactory : ReusableObjectFactory<SpriteRenderState>
        {
            protected override SpriteRenderState CreateNewInstance()
            {
                return new SpriteRenderState();
            }
        }

        #endregion

        #endregion
    }
}
