/*
 * Lays out a string as one sprite per visible glyph of a sprite font, giving every glyph the
 * renderer's Position and storing its offset from that point, negated, as its Origin. Changes to
 * text, alignment, wrap mode, maximum size or scale all lead to UpdateLayout, which walks the
 * characters once, reuses or creates sprites, wraps and aligns lines through WrapLine, BreakLine
 * and the alignment helpers, then trims leftover sprites and publishes DesiredSize and Size.
 * Layout starts disabled; while disabled, changes only set a pending flag, and ResumeLayout or
 * ForceLayout runs the deferred pass. Appearance changes are copied onto every glyph sprite, and
 * _isAddedToLayer records whether those sprites are registered with the font source's layer.
 */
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
    public sealed class TextRenderer : SpriteRendererBase
    {
        /// <summary>
        /// Defaults to Min, which leaves each line where the pen put it; Max and Center shift lines
        /// within the MaxSize width.
        /// </summary>
        public static readonly DependencyProperty<Alignment> HorizontalAlignmentProperty
            = DependencyProperty.Register<Alignment>(nameof(HorizontalAlignment), typeof(TextRenderer),
                new PropertyMetadata<Alignment>(
                    () => Alignment.Min,
                    (a, b) => a == b));

        public static readonly DependencyProperty<bool> IsWordWrapProperty =
            DependencyProperty.Register<bool>(nameof(IsWordWrap), typeof(TextRenderer), () => false);

        /// <summary>
        /// NaN in a component means no bound: a NaN X turns off wrapping and makes the alignment
        /// width 0, and a NaN Y makes the vertical box height 0.
        /// </summary>
        public static readonly DependencyProperty<Vector2> MaxSizeProperty =
            DependencyProperty.Register<Vector2>(nameof(MaxSize), typeof(TextRenderer),
                () => new Vector2(float.NaN));

        /// <summary>
        /// Written by UpdateLayout as DesiredSize with its width clamped to MaxSize.X; layout never
        /// reads it back.
        /// </summary>
        public static readonly DependencyProperty<Vector2> SizeProperty =
            DependencyProperty.Register<Vector2>(nameof(Size), typeof(TextRenderer), () => Vector2.Zero);

        /// <summary>
        /// The default builder is created here and counts as owned, so it is disposed with the
        /// renderer unless Text is replaced.
        /// </summary>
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
        /// Cleared by the first Text replacement and never set again, so only the default builder
        /// is ever disposed in OnDisposed.
        /// </summary>
        private bool _ownsText = true;
        /// <summary>
        /// True while every sprite in _sprites is registered with the font source under LayerId;
        /// UpdateLayout checks it to register new glyph sprites and unregister trimmed ones.
        /// </summary>
        private bool _isAddedToLayer;
        /// <summary>
        /// Set when layout was requested while disabled or when a position change involving NaN
        /// left placement stale; cleared at the end of UpdateLayout.
        /// </summary>
        private bool _isLayoutPending;
        /// <summary>
        /// False until ResumeLayout or ForceLayout; while false, UpdateLayout only marks the layout
        /// pending.
        /// </summary>
        private bool _isLayoutEnabled;
        private Vector2 _desiredSize;
        private SpriteFont _font;
        /// <summary>
        /// One sprite per non-whitespace character, in text order; TextSpan and LineStart values
        /// index this list, not the text.
        /// </summary>
        private readonly List<SpriteRenderState> _sprites = new List<SpriteRenderState>();

        public TextRenderer([NotNull] SpriteFont font) : base(null)
        {
            _size = GetDependencyPropertyValue<Vector2>(SizeProperty);
            _text = GetDependencyPropertyValue<ObservableStringBuilder>(TextProperty);
            _text.AddValueChangedCallback(OnTextChanged);
            // Both replacing the builder and editing its content trigger layout; OnTextChanged
            // moves this subscription when the builder is replaced.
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
        /// Runs a pending layout even while suspended, then restores the previous enabled state, so
        /// a suspended renderer stays suspended.
        /// </summary>
        public void ForceLayout()
        {
            var wasLayoutEnabled = _isLayoutEnabled;
            _isLayoutEnabled = true;
            if (_isLayoutPending)
                UpdateLayout();
            _isLayoutEnabled = wasLayoutEnabled;
        }

        /// <summary>
        /// Does nothing when already enabled; otherwise enables layout and runs any pass deferred
        /// while suspended.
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

        protected override void AddToLayer(object layerId)
        {
            // Layout is resumed first so a deferred pass creates or trims sprites before they are
            // registered with the layer.
            ResumeLayout();
            AddSpritesToLayer(layerId);
        }

        /// <summary>
        /// Appearance changes go to every existing glyph sprite here; sprites created later by
        /// UpdateLayout copy the current values when created.
        /// </summary>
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
                // A builder supplied through Text is left to its owner; only the default one is
                // disposed.
                if (_ownsText)
                    _text.Value.Dispose();
            }
            if (IsInGame)
                RemoveSpritesFromLayer(LayerId);
            DisposeSprites();
            // The font given to the constructor is disposed along with the renderer.
            Font.Dispose();
        }

        protected override void OnIsVisibleChanged(bool oldValue, bool newValue)
        {
            for (var i = 0; i < _sprites.Count; i++) _sprites[i].IsVisible = newValue;
        }

        protected override void OnLayerDepthChanged(float oldValue, float newValue)
        {
            for (var i = 0; i < _sprites.Count; i++) _sprites[i].LayerDepth = newValue;
        }

        protected override void OnOpacityChanged(float oldValue, float newValue)
        {
            for (var i = 0; i < _sprites.Count; i++) _sprites[i].Opacity = newValue;
        }

        protected override void OnPositionChanged(Vector2 oldValue, Vector2 newValue)
        {
            var delta = newValue - oldValue;
            // A NaN in either position makes the delta unusable, so glyphs take the new position
            // outright instead of being shifted.
            if (float.IsNaN(delta.X) || float.IsNaN(delta.Y))
            {
                for (var i = 0; i < _sprites.Count; i++) _sprites[i].Position = newValue;
                if (_isLayoutEnabled && !_isLayoutPending)
                {
                    // Moving from a NaN position to one with at least one real component reapplies
                    // vertical alignment, using the stored desired height converted back to
                    // unscaled units; every other NaN case defers a full layout.
                    if (float.IsNaN(oldValue.X) || float.IsNaN(oldValue.Y))
                        if (!float.IsNaN(newValue.X) || !float.IsNaN(newValue.Y))
                        {
                            var textHeight = DesiredSize.Y / Scale.Y;
                            ApplyVerticalAlignment(textHeight);
                            return;
                        }
                }
                _isLayoutPending = true;
                return;
            }
            // Finite moves keep each glyph's origin and shift its position by the delta, e.g.
            // moving from (10,10) to (15,12) adds (5,2) to every glyph.
            for (var i = 0; i < _sprites.Count; i++) _sprites[i].Position += delta;
        }

        protected override void OnRemovedFromGame()
        {
            // Suspending before the base removal defers any layout requested while out of the
            // game.
            SuspendLayout();
            base.OnRemovedFromGame();
        }

        protected override void OnRenderCommandExecuted(GameTime gameTime)
        {
        }

        protected override void OnRotationChanged(float oldValue, float newValue)
        {
            for (var i = 0; i < _sprites.Count; i++) _sprites[i].Rotation = newValue;
        }

        protected override void OnScaleChanged(Vector2 oldValue, Vector2 newValue)
        {
            for (var i = 0; i < _sprites.Count; i++) _sprites[i].Scale = newValue;
            // DesiredSize and Size are scaled, and wrapping and alignment against MaxSize divide
            // the box by Scale, so every layout is measured again.
            UpdateLayout();
        }

        protected override void RemoveFromLayer(object layerId)
        {
            // Suspended here and resumed in AddToLayer, so changes made while detached are laid
            // out once on re-adding.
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

        private void AddSpritesToLayer([CanBeNull]object layerId)
        {
            // Skipped when already registered, so sprites are never added twice, and skipped
            // outside the game or without a layer.
            if (!IsInGame || layerId == null || _isAddedToLayer)
                return;
            for (var i = 0; i < _sprites.Count; i++) Font.GetSource().AddRenderer(_sprites[i], layerId);
            _isAddedToLayer = true;
        }

        private void OnAlignmentChanged(Alignment oldValue, Alignment newValue)
        {
            UpdateLayout();
        }

        private void OnWordWrapChanged(bool oldValue, bool newValue)
        {
            UpdateLayout();
        }

        private void OnMaxSizeChanged(Vector2 oldValue, Vector2 newValue)
        {
            UpdateLayout();
        }

        private void OnTextChanged([NotNull]ObservableStringBuilder oldValue, [NotNull]ObservableStringBuilder newValue)
        {
            // Once Text is replaced, the renderer stops disposing the builder, even if the
            // original builder is later set back.
            _ownsText = false;
            oldValue.Changed -= OnTextContentChanged;
            newValue.Changed += OnTextContentChanged;
            UpdateLayout();
        }

        private void OnTextContentChanged([NotNull]object sender, [NotNull]EventArgs e)
        {
            UpdateLayout();
        }

        /// <summary>
        /// Lays out glyphs in unscaled font units: MaxSize is divided by Scale on the way in and
        /// the measured size multiplied by Scale on the way out.
        /// </summary>
        private void UpdateLayout()
        {
            if (!_isLayoutEnabled)
            {
                _isLayoutPending = true;
                return;
            }
            var characterSpacing = Font.CharacterSpacing;
            var spaceWidth = Font.SpaceCharacterSize;
            var lineSpacing = Font.LineSpacing;
            // Wrapping happens only with IsWordWrap on and a finite MaxSize.X; otherwise the limit
            // can never be exceeded.
            var wrapLimit = IsWordWrap && !float.IsNaN(MaxSize.X) ? MaxSize.X / Scale.X : float.MaxValue;
            var text = _text.Value;
            var existingSpriteCount = _sprites.Count;
            var glyphCount = 0;
            // CurrentLineWidth starts at minus the character spacing so the first glyph's added
            // spacing puts it at x = 0; WrapWidth is used for horizontal alignment even when
            // wrapping is off.
            var reference = new LayoutState
            {
                Span = default(TextSpan),
                LineStart = 0,
                LineCount = 0,
                WidthAtLastBreak = 0f,
                MaxLineWidth = 0f,
                CurrentLineWidth = -characterSpacing,
                LineAdvance = Font.LineHeight + Font.LineSpacing,
                YOffset = 0f,
                WrapWidth = float.IsNaN(MaxSize.X) ? 0f : MaxSize.X / Scale.X
            };
            var charWidths = Font.Content.GetCharWidths();
            var charStates = Font.Content.GetCharStates();
            var spriteContent = Font.GetSpriteContent();
            for (var i = 0; i < text.Length; i++)
            {
                var character = text[i];
                if (char.IsWhiteSpace(character))
                {
                    // Any whitespace ends a word, so overflow is checked here, before
                    // WidthAtLastBreak records the width up to the end of that word.
                    if (reference.CurrentLineWidth > wrapLimit)
                        WrapLine(ref reference);
                    reference.WidthAtLastBreak = reference.CurrentLineWidth;
                    if (character == '\n')
                        BreakLine(ref reference);
                    if (character == ' ')
                    {
                        // An empty span means the previous character was whitespace or no glyph
                        // has come yet, so leading and repeated spaces add no width.
                        if (reference.Span.EndIndex == reference.Span.StartIndex)
                            continue;
                        reference.CurrentLineWidth += spaceWidth;
                    }
                    reference.Span = new TextSpan
                    {
                        StartIndex = reference.Span.EndIndex,
                        EndIndex = reference.Span.EndIndex
                    };
                    // This cancels the spacing the next glyph adds, so words are separated by
                    // exactly spaceWidth; whitespace other than a space adds no width at all.
                    reference.CurrentLineWidth -= characterSpacing;
                }
                else
                {
                    reference.CurrentLineWidth += characterSpacing;
                    if (!charStates.TryGetValue(character, out var spriteState))
                        spriteState = spriteContent.DefaultState;
                    SpriteRenderState state;
                    // Sprites from the previous layout are reused in order and only retargeted;
                    // extra ones get the renderer's current appearance and are registered if the
                    // others already are.
                    if (existingSpriteCount > glyphCount)
                    {
                        state = _sprites[glyphCount];
                        state.SetState(spriteState);
                    }
                    else
                    {
                        state = SpriteRenderState.Create();
                        state.Initialize(spriteContent, spriteState);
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
                    // The glyph's offset is stored negated: a pen at x = 42 on the second line
                    // with LineAdvance 24 gives an origin of (-42, -24).
                    var origin = new Vector2
                    {
                        X = -reference.CurrentLineWidth,
                        Y = -reference.YOffset
                    };
                    state.Origin = origin;
                    state.Position = Position;
                    if (!charWidths.TryGetValue(character, out var charWidth))
                        charWidth = Font.Content.GetDefaultCharacterWidth();
                    // Growing the span after each glyph keeps Span covering the current word's
                    // sprites.
                    reference.Span.EndIndex++;
                    reference.CurrentLineWidth += charWidth;
                    glyphCount++;
                }
            }
            // The last word gets the same overflow check, and the last line is always closed, so
            // LineCount is at least 1 even for empty text.
            if (reference.CurrentLineWidth > wrapLimit)
                WrapLine(ref reference);
            BreakLine(ref reference);
            _isLayoutPending = false;
            // Sprites beyond this layout's glyph count are unregistered if needed, disposed and
            // dropped.
            if (_sprites.Count > glyphCount)
            {
                var isInLayer = LayerId != null && IsInGame && _isAddedToLayer;
                for (var i = glyphCount; i < _sprites.Count; i++)
                {
                    var sprite = _sprites[i];
                    if (isInLayer)
                        Font.GetSource().RemoveRenderer(sprite, LayerId);
                    sprite.Dispose();
                }
                _sprites.RemoveRange(glyphCount, _sprites.Count - glyphCount);
            }
            // Line spacing counts only between lines: three lines with LineHeight 20 and
            // LineSpacing 4 give 3*20 + 4*2 = 68.
            var textSize = new Vector2(reference.MaxLineWidth, Font.LineHeight * reference.LineCount + lineSpacing * (reference.LineCount - 1));
            // Vertical alignment needs the total height, so it runs after every line is placed,
            // while horizontal alignment is applied line by line.
            ApplyVerticalAlignment(textSize.Y);
            SetDesiredSize(textSize * Scale);
            var width = DesiredSize.X;
            if (!float.IsNaN(MaxSize.X))
                width = width > MaxSize.X ? MaxSize.X : width;
            Size = new Vector2(width, DesiredSize.Y);
        }

        /// <summary>
        /// Shifts every glyph by the gap between the box height and the text height: with a
        /// 100-unit box and 68-unit text, Center shifts by 16 and Max by 32; a NaN MaxSize.Y gives
        /// a box of 0, so Max makes the text end at Position. Min or a zero gap changes nothing.
        /// </summary>
        private void ApplyVerticalAlignment(float textHeight)
        {
            var boxHeight = float.IsNaN(MaxSize.Y) ? 0f : MaxSize.Y / Scale.Y;
            var offset = 0f;
            if (_verticalAlignment.Value == Alignment.Max)
                offset = boxHeight - textHeight;
            else if (_verticalAlignment.Value == Alignment.Center)
                offset = (boxHeight - textHeight) / 2f;
            if (offset == 0f)
                return;
            for (var i = 0; i < _sprites.Count; i++)
            {
                var sprite = _sprites[i];
                var origin = sprite.Origin;
                origin.Y -= offset;
                sprite.Origin = origin;
            }
        }

        /// <summary>
        /// Closes the line at Span.EndIndex: records the widest line, aligns the line's sprites by
        /// the full current width, moves the pen to the next line and starts that line after the
        /// last glyph.
        /// </summary>
        private void BreakLine(ref LayoutState state)
        {
            if (state.CurrentLineWidth > state.MaxLineWidth)
                state.MaxLineWidth = state.CurrentLineWidth;
            ApplyHorizontalAlignment(state.WrapWidth, state.CurrentLineWidth, state.LineStart, state.Span.EndIndex);
            state.YOffset += state.LineAdvance;
            state.CurrentLineWidth = 0;
            state.LineCount++;
            state.LineStart = state.Span.EndIndex;
        }

        /// <summary>
        /// Moves the current word, the sprites in Span, onto a new line, so the previous line ends
        /// at the last whitespace; that line is measured by WidthAtLastBreak and aligned over
        /// [LineStart, Span.StartIndex). With an empty span there is no word to move, so only that
        /// alignment happens and no new line starts.
        /// </summary>
        private void WrapLine(ref LayoutState state)
        {
            if (state.WidthAtLastBreak > state.MaxLineWidth) state.MaxLineWidth = state.WidthAtLastBreak;
            ApplyHorizontalAlignment(state.WrapWidth, state.WidthAtLastBreak, state.LineStart, state.Span.StartIndex);
            if (state.Span.StartIndex == state.Span.EndIndex) return;
            state.YOffset += state.LineAdvance;
            state.LineCount++;
            state.LineStart = state.Span.StartIndex;
            var spriteRenderState = _sprites[state.Span.StartIndex];
            var firstOrigin = spriteRenderState.Origin;
            var origin = new Vector2
            {
                X = 0f,
                Y = -state.YOffset
            };
            spriteRenderState.Origin = origin;
            // Each later glyph keeps its distance from the word's first glyph: a glyph at x = 150
            // after a first glyph at 120 moves to x = 30.
            for (var i = state.Span.StartIndex + 1; i < state.Span.EndIndex; i++)
            {
                spriteRenderState = _sprites[i];
                origin.X = spriteRenderState.Origin.X - firstOrigin.X;
                spriteRenderState.Origin = origin;
            }
            // firstOrigin.X is minus the first glyph's old x, so the pen ends at the word's width
            // on the new line, e.g. 170 becomes 50.
            state.CurrentLineWidth += firstOrigin.X;
        }

        /// <summary>
        /// Shifts sprites [start, end) right by the free space maxWidth - width for Max, or half of
        /// it for Center; Min leaves them. With width 200 and a 150-wide line, Center shifts by 25;
        /// with 0 from a NaN MaxSize.X, Max makes the line end at Position.
        /// </summary>
        private void ApplyHorizontalAlignment(float maxWidth, float width, int start, int end)
        {
            if (_horizontalAlignment.Value == Alignment.Max)
            {
                var offset = maxWidth - width;
                for (var i = start; i < end; i++)
                {
                    var spriteRenderState = _sprites[i];
                    var origin = spriteRenderState.Origin;
                    origin.X -= offset;
                    spriteRenderState.Origin = origin;
                }
                return;
            }
            if (_horizontalAlignment.Value == Alignment.Center)
            {
                var offset = (maxWidth - width) / 2f;
                for (var i = start; i < end; i++)
                {
                    var spriteRenderState = _sprites[i];
                    var origin = spriteRenderState.Origin;
                    origin.X -= offset;
                    spriteRenderState.Origin = origin;
                }
            }
        }

        /// <summary>
        /// Called only from OnDisposed, which unregisters the sprites from the layer first.
        /// </summary>
        private void DisposeSprites()
        {
            foreach (var spriteRenderState in _sprites)
                spriteRenderState.Dispose();
            _sprites.Clear();
        }

        private void RemoveSpritesFromLayer([CanBeNull]object layerId)
        {
            if (layerId == null || !_isAddedToLayer)
                return;
            // Clearing the flag afterwards lets AddSpritesToLayer register the same sprites again.
            for (var i = 0; i < _sprites.Count; i++) Font.GetSource().RemoveRenderer(_sprites[i], layerId);
            _isAddedToLayer = false;
        }

        /// <summary>
        /// A half-open range [StartIndex, EndIndex) of sprite indexes covering the current word.
        /// </summary>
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

            /// <summary>
            /// LineStart is the sprite index of the current line's first glyph.
            /// </summary>
            public int LineStart, LineCount;

            /// <summary>
            /// WidthAtLastBreak is the pen position at the last whitespace and becomes the width of
            /// a line ended by wrapping.
            /// </summary>
            public float WidthAtLastBreak, MaxLineWidth;

            /// <summary>
            /// LineAdvance is LineHeight plus LineSpacing; YOffset is the top of the current line.
            /// </summary>
            public float CurrentLineWidth, LineAdvance, YOffset;

            /// <summary>
            /// Alignment width in unscaled units, 0 when MaxSize.X is NaN.
            /// </summary>
            public float WrapWidth;
        }
    }
}
