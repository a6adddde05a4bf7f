using System;
using System.Collections.Generic;
using TalriTia.Net.Annotations;
using Microsoft.Xna.Framework;
using CYVEREX.Framework.Bindings;
using CYVEREX.Framework.Collections;
using CYVEREX.Framework.Render.Assets;
using CYVEREX.Framework.Render.Content;

namespace CYVEREX.Framework.Render.Sprites
{
    /// <summary>
    /// Lays text out as one sprite per non-whitespace character. Layout starts disabled, so changes
    /// only mark it pending until ResumeLayout, AddToLayer or ForceLayout runs it.
    /// </summary>
    public sealed class TextRenderer : SpriteRendererBase
    {
        public static readonly DependencyProperty<Alignment> HorizontalAlignmentProperty
            = DependencyProperty.Register<Alignment>(nameof(HorizontalAlignment), typeof(TextRenderer),
                new PropertyMetadata<Alignment>(
                    () => Alignment.Min,
                    (a, b) => a == b));

        public static readonly DependencyProperty<bool> IsWordWrapProperty =
            DependencyProperty.Register<bool>(nameof(IsWordWrap), typeof(TextRenderer), () => false);

        /// <summary>
        /// A NaN component means no limit on that axis. Wrapping and alignment then use 0 as the
        /// box size.
        /// </summary>
        public static readonly DependencyProperty<Vector2> MaxSizeProperty =
            DependencyProperty.Register<Vector2>(nameof(MaxSize), typeof(TextRenderer),
                () => new Vector2(float.NaN));

        public static readonly DependencyProperty<Vector2> SizeProperty =
            DependencyProperty.Register<Vector2>(nameof(Size), typeof(TextRenderer), () => Vector2.Zero);

        public static readonly DependencyProperty<ObservableStringBuilder> TextProperty =
            DependencyProperty.Register<ObservableStringBuilder>(nameof(Text), typeof(TextRenderer),
                () => new ObservableStringBuilder());

        public static readonly DependencyProperty<Alignment> VerticalAlignmentProperty
            = DependencyProperty.Register<Alignment>(nameof(VerticalAlignment), typeof(TextRenderer),
                new PropertyMetadata<Alignment>(
                    () => Alignment.Min,
                    (a, b) => a == b));

        private readonly DependencyPropertyValue<Alignment> _horizontalAlignment;
        private readonly DependencyPropertyValue<bool> _isWordWrap;
        private readonly DependencyPropertyValue<ObservableStringBuilder> _text;
        private readonly DependencyPropertyValue<Vector2> _maxSize;
        private readonly DependencyPropertyValue<Vector2> _size;
        private readonly DependencyPropertyValue<Alignment> _verticalAlignment;
        /// <summary>
        /// Only the builder created as the default value is disposed with the renderer. Assigning
        /// any Text clears this flag for good.
        /// </summary>
        private bool _ownsText = true;
        private bool _isAddedToLayer;
        private bool _isLayoutPending;
        private bool _isLayoutEnabled;
        private Vector2 _desiredSize;
        private SpriteFont _font;
        private readonly List<SpriteRenderState> _sprites = new List<SpriteRenderState>();

        public TextRenderer([NotNull] SpriteFont font) : base(null)
        {
            _size = GetDependencyPropertyValue<Vector2>(SizeProperty);
            _text = GetDependencyPropertyValue<ObservableStringBuilder>(TextProperty);
            _text.AddValueChangedCallback(OnTextChanged);
            _text.Value.Changed += OnTextContentChanged;
            _maxSize = GetDependencyPropertyValue<Vector2>(MaxSizeProperty);
            _maxSize.AddValueChangedCallback(OnMaxSizeChanged);
            _verticalAlignment = GetDependencyPropertyValue<Alignment>(VerticalAlignmentProperty);
            _verticalAlignment.AddValueChangedCallback(OnAlignmentChanged);
            _horizontalAlignment = GetDependencyPropertyValue<Alignment>(HorizontalAlignmentProperty);
            _horizontalAlignment.AddValueChangedCallback(OnAlignmentChanged);
            _isWordWrap = GetDependencyPropertyValue<bool>(IsWordWrapProperty);
            _isWordWrap.AddValueChangedCallback(OnWordWrapChanged);
            SetFont(font);
        }

        public Vector2 DesiredSize => _desiredSize;

        public SpriteFont Font => _font;

        public Alignment HorizontalAlignment
        {
            get => _horizontalAlignment.Value;
            set => _horizontalAlignment.Value = value;
        }

        public bool IsWordWrap
        {
            get => _isWordWrap.Value;
            set => _isWordWrap.Value = value;
        }

        public Vector2 MaxSize
        {
            get => _maxSize.Value;
            set => _maxSize.Value = value;
        }

        public Vector2 Size
        {
            get => _size.Value;
            set => _size.Value = value;
        }

        [NotNull]
        public ObservableStringBuilder Text
        {
            get => _text.Value;
            set => _text.Value = value;
        }

        public Alignment VerticalAlignment
        {
            get => _verticalAlignment.Value;
            set => _verticalAlignment.Value = value;
        }

        /// <summary>
        /// Runs a pending layout even while layout is suspended, then restores the suspended state.
        /// </summary>
        public void ForceLayout()
        {
            var ac = _isLayoutEnabled;
            _isLayoutEnabled = true;
            if (_isLayoutPending)
                UpdateLayout();
            _isLayoutEnabled = ac;
        }

        /// <summary>
        /// Changes queued while suspended are applied here in a single layout pass.
        /// </summary>
        public void ResumeLayout()
        {
            if (_isLayoutEnabled)
                return;
            _isLayoutEnabled = true;
            if (!_isLayoutPending)
                return;
            UpdateLayout();
        }

        public void SuspendLayout()
        {
            _isLayoutEnabled = false;
        }

        /// <summary>
        /// Layout is resumed first so the sprites match the current text before they join the
        /// layer.
        /// </summary>
        protected override void AddToLayer(object layerId)
        {
            ResumeLayout();
            AddSpritesToLayer(layerId);
        }

        protected override void OnColorChanged(Color oldValue, Color newValue)
        {
            for (var i = 0; i < _sprites.Count; i++) _sprites[i].Color = newValue;
        }

        protected override void OnDisposed(bool disposing)
        {
            base.OnDisposed(disposing);
            if (!disposing)
                return;
            if (_text.Value != null)
            {
                _text.Value.Changed -= OnTextContentChanged;
                if (_ownsText)
                    _text.Value.Dispose();
            }
            if (IsInGame)
                RemoveSpritesFromLayer(LayerId);
            DisposeSprites();
            Font.Dispose();
        }

        protected override void OnIsVisibleChanged(bool oldValue, bool newValue)
        {
            for (var a = 0; a < _sprites.Count; a++) _sprites[a].IsVisible = newValue;
        }

        protected override void OnLayerDepthChanged(float oldValue, float newValue)
        {
            for (var i = 0; i < _sprites.Count; i++) _sprites[i].LayerDepth = newValue;
        }

        protected override void OnOpacityChanged(float oldValue, float newValue)
        {
            for (var a = 0; a < _sprites.Count; a++) _sprites[a].Opacity = newValue;
        }

        protected override void OnPositionChanged(Vector2 oldValue, Vector2 newValue)
        {
            var ac = newValue - oldValue;
            // The difference is NaN whenever either position has a NaN component, so sprites
            // cannot be shifted by a delta. They get the absolute position instead.
            if (float.IsNaN(ac.X) || float.IsNaN(ac.Y))
            {
                for (var ab = 0; ab < _sprites.Count; ab++) _sprites[ab].Position = newValue;
                if (_isLayoutEnabled && !_isLayoutPending)
                {
                    if (float.IsNaN(oldValue.X) || float.IsNaN(oldValue.Y))
                        if (!float.IsNaN(newValue.X) || !float.IsNaN(newValue.Y))
                        {
                            // DesiredSize is scaled, so dividing by Scale.Y gives back the
                            // layout-unit height that ApplyVerticalAlignment expects.
                            var ad = DesiredSize.Y / Scale.Y;
                            ApplyVerticalAlignment(ad);
                            return;
                        }
                }
                _isLayoutPending = true;
                return;
            }
            // Layout lives in each sprite's Origin and all sprites share Position, so a move is a
            // plain shift.
            for (var a = 0; a < _sprites.Count; a++) _sprites[a].Position += ac;
        }

        protected override void OnRemovedFromGame()
        {
            SuspendLayout();
            base.OnRemovedFromGame();
        }

        protected override void OnRenderCommandExecuted(GameTime gameTime)
        {
        }

        protected override void OnRotationChanged(float oldValue, float newValue)
        {
            for (var a = 0; a < _sprites.Count; a++) _sprites[a].Rotation = newValue;
        }

        protected override void OnScaleChanged(Vector2 oldValue, Vector2 newValue)
        {
            for (var a = 0; a < _sprites.Count; a++) _sprites[a].Scale = newValue;
            // Only wrapping and alignment against MaxSize depend on Scale, because the box is
            // divided by Scale. Other layouts keep their unscaled origins.
            if (_isWordWrap.Value ||
                (_verticalAlignment.Value != Alignment.Min || _horizontalAlignment.Value != Alignment.Min) &&
                (!float.IsNaN(MaxSize.X) && !float.IsNaN(MaxSize.Y)))
                UpdateLayout();
        }

        protected override void RemoveFromLayer(object layerId)
        {
            // Layout stays suspended while the sprites are out of the layer. Changes are queued
            // until the next AddToLayer.
            SuspendLayout();
            RemoveSpritesFromLayer(layerId);
        }

        private void SetDesiredSize(Vector2 value)
        {
            _desiredSize = value;
        }

        private void SetFont(SpriteFont font)
        {
            _font = font;
        }

        private void AddSpritesToLayer([CanBeNull]object ka)
        {
            // _isAddedToLayer prevents adding the sprites twice. Sprites created later are added
            // individually in UpdateLayout.
            if (!IsInGame || ka == null || _isAddedToLayer)
                return;
            for (var a = 0; a < _sprites.Count; a++) Font.GetSource().AddRenderer(_sprites[a], ka);
            _isAddedToLayer = true;
        }

        private void OnAlignmentChanged(Alignment bc, Alignment bd)
        {
            UpdateLayout();
        }

        private void OnWordWrapChanged(bool bc, bool bd)
        {
            UpdateLayout();
        }

        private void OnMaxSizeChanged(Vector2 bc, Vector2 bd)
        {
            UpdateLayout();
        }

        private void OnTextChanged([NotNull]ObservableStringBuilder bc, [NotNull]ObservableStringBuilder bd)
        {
            // Once the text is replaced, it is treated as owned by the caller. The content
            // subscription moves to the new builder so its edits trigger a relayout.
            _ownsText = false;
            bc.Changed -= OnTextContentChanged;
            bd.Changed += OnTextContentChanged;
            UpdateLayout();
        }

        private void OnTextContentChanged([NotNull]object bc, [NotNull]EventArgs bd)
        {
            UpdateLayout();
        }

        private void UpdateLayout()
        {
            if (!_isLayoutEnabled)
            {
                _isLayoutPending = true;
                return;
            }
            var ac = Font.CharacterSpacing;
            var ae = Font.SpaceCharacterSize;
            var lineSpacing = Font.LineSpacing;
            // Wrap limit in unscaled units, e.g. MaxSize.X 200 at Scale.X 2 gives 100. Without
            // word wrap or a width, float.MaxValue means a line never wraps.
            var ah = IsWordWrap && !float.IsNaN(MaxSize.X) ? MaxSize.X / Scale.X : float.MaxValue;
            var ag = _text.Value;
            var ai = _sprites.Count;
            var aj = 0;
            // CurrentLineWidth starts at minus the character spacing so the first glyph's added
            // spacing cancels out and it sits at x = 0.
            var reference = new LayoutState
            {
                Span = default(TextSpan),
                LineStart = 0,
                LineCount = 0,
                WidthAtLastBreak = 0f,
                MaxLineWidth = 0f,
                CurrentLineWidth = -ac,
                LineAdvance = Font.LineHeight + Font.LineSpacing,
                YOffset = 0f,
                WrapWidth = float.IsNaN(MaxSize.X) ? 0f : MaxSize.X / Scale.X
            };
            var ay = Font.Content.GetCharWidths();
            var az = Font.Content.GetCharStates();
            var ba = Font.GetSpriteContent();
            for (var bb = 0; bb < ag.Length; bb++)
            {
                var bz = ag[bb];
                if (char.IsWhiteSpace(bz))
                {
                    // Wrapping is checked only at whitespace and at the end. A word may overrun
                    // the limit until it ends, and then the whole word moves down.
                    if (reference.CurrentLineWidth > ah)
                        WrapLine(ref reference);
                    // Recorded before the space width is added, so a wrapped line's width excludes
                    // the trailing space.
                    reference.WidthAtLastBreak = reference.CurrentLineWidth;
                    if (bz == '\n')
                        BreakLine(ref reference);
                    if (bz == ' ')
                    {
                        // A space with no glyphs since the last break adds no width. Repeated and
                        // leading spaces collapse this way.
                        if (reference.Span.EndIndex == reference.Span.StartIndex)
                            continue;
                        reference.CurrentLineWidth += ae;
                    }
                    reference.Span = new TextSpan
                    {
                        StartIndex = reference.Span.EndIndex,
                        EndIndex = reference.Span.EndIndex
                    };
                    // Cancels the spacing the next glyph adds, so the gap after a space is the
                    // space width alone.
                    reference.CurrentLineWidth -= ac;
                }
                else
                {
                    reference.CurrentLineWidth += ac;
                    if (!az.TryGetValue(bz, out var spriteState))
                        spriteState = ba.DefaultState;
                    SpriteRenderState state;
                    // Existing sprites are reused by index. New ones copy every current visual
                    // property and join the layer if the renderer is already in one.
                    if (ai > aj)
                    {
                        state = _sprites[aj];
                        state.SetState(spriteState);
                    }
                    else
                    {
                        state = SpriteRenderState.Create();
                        state.Initialize(ba, spriteState);
                        _sprites.Add(state);
                        state.Color = Color;
                        state.LayerDepth = LayerDepth;
                        state.Scale = Scale;
                        state.IsVisible = IsVisible;
                        state.Opacity = Opacity;
                        state.Rotation = Rotation;
                        if (IsInGame && LayerId != null && _isAddedToLayer)
                            Font.GetSource().AddRenderer(state, LayerId);
                    }
                    // The origin is the negated pen position, e.g. x 30 on the second line with a
                    // line advance of 20 gives (-30, -20). Position stays shared by all sprites.
                    var xna = new Vector2
                    {
                        X = -reference.CurrentLineWidth,
                        Y = -reference.YOffset
                    };
                    state.Origin = xna;
                    state.Position = Position;
                    if (!ay.TryGetValue(bz, out var num))
                        num = Font.Content.GetDefaultCharacterWidth();
                    reference.Span.EndIndex++;
                    reference.CurrentLineWidth += num;
                    aj++;
                }
            }
            // Closing the last line always counts it, so empty text still measures one line high.
            if (reference.CurrentLineWidth > ah)
                WrapLine(ref reference);
            BreakLine(ref reference);
            _isLayoutPending = false;
            // Surplus sprites from a longer previous text are removed from the layer, if added,
            // before being disposed.
            if (_sprites.Count > aj)
            {
                var isInLayer = LayerId != null && IsInGame && _isAddedToLayer;
                for (var bu = aj; bu < _sprites.Count; bu++)
                {
                    var bo = _sprites[bu];
                    if (isInLayer)
                        Font.GetSource().RemoveRenderer(bo, LayerId);
                    bo.Dispose();
                }
                _sprites.RemoveRange(aj, _sprites.Count - aj);
            }
            // Height example: 3 lines, LineHeight 16, LineSpacing 4 gives 16*3 + 4*2 = 56.
            var bv = new Vector2(reference.MaxLineWidth, Font.LineHeight * reference.LineCount + lineSpacing * (reference.LineCount - 1));
            ApplyVerticalAlignment(bv.Y);
            // DesiredSize is scaled. Size clamps only the width to MaxSize.X; the height is never
            // clamped.
            SetDesiredSize(bv * Scale);
            var bw = DesiredSize.X;
            if (!float.IsNaN(MaxSize.X))
                bw = bw > MaxSize.X ? MaxSize.X : bw;
            Size = new Vector2(bw, DesiredSize.Y);
        }

        private void ApplyVerticalAlignment(float ld)
        {
            // Example: box height 100, text height 40, Center gives 30, and every Origin.Y is
            // reduced by 30. With no MaxSize.Y, Max shifts the text by its whole height the other
            // way.
            var bc = float.IsNaN(MaxSize.Y) ? 0f : MaxSize.Y / Scale.Y;
            var bd = 0f;
            if (_verticalAlignment.Value == Alignment.Max)
                bd = bc - ld;
            else if (_verticalAlignment.Value == Alignment.Center)
                bd = (bc - ld) / 2f;
            // Min alignment, or text exactly filling the box, leaves the origins untouched.
            if (bd == 0f)
                return;
            for (var a = 0; a < _sprites.Count; a++)
            {
                var ab = _sprites[a];
                var xna = ab.Origin;
                xna.Y -= bd;
                ab.Origin = xna;
            }
        }

        private void BreakLine(ref LayoutState state)
        {
            if (state.CurrentLineWidth > state.MaxLineWidth)
                state.MaxLineWidth = state.CurrentLineWidth;
            // Aligns glyphs from the line start to the end of the current word, using the full
            // current width.
            ApplyHorizontalAlignment(state.WrapWidth, state.CurrentLineWidth, state.LineStart, state.Span.EndIndex);
            state.YOffset += state.LineAdvance;
            state.CurrentLineWidth = 0;
            state.LineCount++;
            state.LineStart = state.Span.EndIndex;
        }

        private void WrapLine(ref LayoutState state)
        {
            if (state.WidthAtLastBreak > state.MaxLineWidth) state.MaxLineWidth = state.WidthAtLastBreak;
            // Aligns only up to the start of the current word. That word moves to the next line
            // unless it is empty.
            ApplyHorizontalAlignment(state.WrapWidth, state.WidthAtLastBreak, state.LineStart, state.Span.StartIndex);
            if (state.Span.StartIndex == state.Span.EndIndex) return;
            state.YOffset += state.LineAdvance;
            state.LineCount++;
            state.LineStart = state.Span.StartIndex;
            var spriteRenderState = _sprites[state.Span.StartIndex];
            var xna = spriteRenderState.Origin;
            var xna2 = new Vector2
            {
                X = 0f,
                Y = -state.YOffset
            };
            // The word's first glyph starts the new line at x 0, and the rest keep their offsets
            // from it.
            spriteRenderState.Origin = xna2;
            for (var a = state.Span.StartIndex + 1; a < state.Span.EndIndex; a++)
            {
                spriteRenderState = _sprites[a];
                xna2.X = spriteRenderState.Origin.X - xna.X;
                spriteRenderState.Origin = xna2;
            }
            // The first glyph's origin X is minus the width where the word began. Adding it leaves
            // only the word's width, e.g. 130 + (-100) = 30.
            state.CurrentLineWidth += xna.X;
        }

        /// <summary>
        /// maxWidth is WrapWidth, which is 0 without MaxSize.X. Example: WrapWidth 100, line width
        /// 60 and Center reduce each Origin.X by 20.
        /// </summary>
        private void ApplyHorizontalAlignment(float maxWidth, float width, int start, int end)
        {
            if (_horizontalAlignment.Value == Alignment.Max)
            {
                var num = maxWidth - width;
                for (var a = start; a < end; a++)
                {
                    var spriteRenderState = _sprites[a];
                    var xna = spriteRenderState.Origin;
                    xna.X -= num;
                    spriteRenderState.Origin = xna;
                }
                return;
            }
            if (_horizontalAlignment.Value == Alignment.Center)
            {
                var num2 = (maxWidth - width) / 2f;
                for (var b = start; b < end; b++)
                {
                    var spriteRenderState = _sprites[b];
                    var xna2 = spriteRenderState.Origin;
                    xna2.X -= num2;
                    spriteRenderState.Origin = xna2;
                }
            }
        }

        private void DisposeSprites()
        {
            foreach (var spriteRenderState in _sprites)
                spriteRenderState.Dispose();
            _sprites.Clear();
        }

        private void RemoveSpritesFromLayer([CanBeNull]object ke)
        {
            if (ke == null || !_isAddedToLayer)
                return;
            for (var a = 0; a < _sprites.Count; a++) Font.GetSource().RemoveRenderer(_sprites[a], ke);
            _isAddedToLayer = false;
        }

        private struct TextSpan
        {
            public int StartIndex;
            public int EndIndex;
        }

        /// <summary>
        /// Contains state for text render. Contains subobjects to reduce fields count.
        /// </summary>
        private struct LayoutState
        {
            public TextSpan Span;

            public int LineStart, LineCount;

            public float WidthAtLastBreak, MaxLineWidth;

            public float CurrentLineWidth, LineAdvance, YOffset;

            public float WrapWidth;
        }
    }
}
