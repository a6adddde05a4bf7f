using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using TalriTia.Net.Annotations;
using Microsoft.Xna.Framework;
using CYVEREX.Framework.Audio;
using CYVEREX.Framework.Audio.Content;
using CYVEREX.Framework.Bindings;
using CYVEREX.Framework.Content;
using CYVEREX.Framework.DependencyInjection;
using CYVEREX.Framework.Hierarchy;
using CYVEREX.Framework.Render.Sprites;
using CYVEREX.Framework.Templates;
using CYVEREX.Framework.UI.Controls;
using CYVEREX.Framework.UI.Managers;
using CYVEREX.Framework.UI.Skins;
using NotNullAttribute = TalriTia.Net.Annotations.NotNullAttribute;

namespace CYVEREX.Framework.UI.Templates
{
    /// <summary>
    /// Defines the template for a text <see cref="Button"/>.
    /// </summary>
    public class TextButtonTemplate : ControlTemplate<Button>
    {
        /// <summary>
        /// Stays null until assigned. _isClickPlaybacksSet records whether assignment happened at
        /// all.
        /// </summary>
        private IEnumerable<IPlayback> _clickPlaybacks;

        /// <summary>
        /// Separates "never assigned" from "assigned null". Build uses DefaultClickPlaybacks only
        /// when this is false. Assigning null therefore turns click playbacks off entirely rather
        /// than falling back to the default.
        /// </summary>
        private bool _isClickPlaybacksSet;

        private Color _color = Color.White;

        private bool _isAutoSized = true;

        private Alignment _textHorizontalAlignment = Alignment.Center;

        private Vector2 _textScale = Vector2.One;

        private Alignment _textVerticalAlignment = Alignment.Center;

        /// <summary>
        /// This factory is called once per Build, and only for templates whose ClickPlaybacks was
        /// never assigned.
        /// </summary>
        [CanBeNull]
        [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures", Justification = "As designed.")]
        [UsedImplicitly]
        public static Func<IEnumerable<IPlayback>> DefaultClickPlaybacks { get; set; }

        /// <summary>
        /// Used whenever ClickSound is null.
        /// </summary>
        public static SoundContentItem DefaultClickSound { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the <see cref="IPlayback"/>s
        /// the button plays when it is clicked.
        /// </summary>
        [CanBeNull]
        public IEnumerable<IPlayback> ClickPlaybacks
        {
            get { return this._clickPlaybacks; }

            set
            {
                this._clickPlaybacks = value;
                this._isClickPlaybacksSet = true;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating the sound the button emits when it is clicked.
        /// </summary>
        public SoundContentItem ClickSound { get; [UsedImplicitly]set; }

        /// <summary>
        /// Gets or sets a value indicating the color of the label.
        /// </summary>
        public Color Color
        {
            get { return this._color; }
            
            [UsedImplicitly]
            set { this._color = value; }
        }

        /// <summary>
        /// Gets or sets the font skin of the label.
        /// </summary>
        public FontSkin Font { get; [UsedImplicitly]set; }

        /// <inheritdoc />
        public override Guid Guid
        {
            // Returns the same value on every call. Changing it changes the identity this template
            // reports.
            get { return new Guid("7DD97BD1-B118-4A7D-9EA4-B37BC1EE24EA"); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the text button is auto sized or not.
        /// </summary>
        public bool IsAutoSized
        {
            get { return this._isAutoSized; }
            set { this._isAutoSized = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the word wrap is enabled or not.
        /// </summary>
        public bool IsWordWrap { get; [UsedImplicitly]set; }

        /// <summary>
        /// Gets or sets the text of the button.
        /// </summary>
        public string Text { get; [UsedImplicitly]set; }

        /// <summary>
        /// Gets or sets a value indicating the horizontal alignment of the text.
        /// </summary>
        public Alignment TextHorizontalAlignment
        {
            get { return this._textHorizontalAlignment; }

            [UsedImplicitly]
            set { this._textHorizontalAlignment = value; }
        }

        /// <summary>
        /// Gets or sets the text scale.
        /// </summary>
        public Vector2 TextScale
        {
            get { return this._textScale; }
            
            [UsedImplicitly]
            set { this._textScale = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating the vertical alignment of the text.
        /// </summary>
        public Alignment TextVerticalAlignment
        {
            get { return this._textVerticalAlignment; }

            [UsedImplicitly]
            set { this._textVerticalAlignment = value; }
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "As designed.")]
        [SuppressMessage("Microsoft.Naming", "CA1725:ParameterNamesShouldMatchBaseDeclaration", MessageId = "0#", Justification = "As designed.")]
        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "The created resources will be disposed later.")]
        protected override void Build(Button button, IInstanceResolver instanceResolver, ref IResourceDisposeManager resourceDisposeManager, ref IDataContextBinder dataContextBinder)
        {
            var contentService = instanceResolver.Resolve<IContentService>();

            SoundPlayback soundPlayback = null;
            // Auto-sized buttons are centred, and their minimum size comes from the label binding
            // below. Fixed-size buttons stretch to fill the parent, and the label is limited by
            // the button instead.
            if (this.IsAutoSized)
            {
                button.HorizontalAlignment = Alignment.Center;
                button.VerticalAlignment = Alignment.Center;
            }
            else
            {
                button.HorizontalAlignment = Alignment.Stretch;
                button.VerticalAlignment = Alignment.Stretch;
            }

            // The bindings below add or take off these same four values. Change them together.
            button.Padding = new Thickness(20, 10, 20, 10);

            var label = new LabelTemplate
                {
                    Font = this.Font,
                    Color = this.Color
                }.Build(instanceResolver);
            label.TextScale = this.TextScale;
            label.IsWordWrap = this.IsWordWrap;
            label.AutoSize = this.IsAutoSized;
            // An auto-sized label always stretches inside the button. The text alignment
            // properties take effect only when IsAutoSized is false.
            label.VerticalAlignment = this.IsAutoSized ? Alignment.Stretch : this.TextVerticalAlignment;
            label.HorizontalAlignment = this.IsAutoSized ? Alignment.Stretch : this.TextHorizontalAlignment;
            // Appends to whatever text the label already holds rather than replacing it.
            label.Text.Append(this.Text);
            button.AddChildren(label);

            if (this.IsAutoSized)
            {
                // Bind button MinSize to label Size and apply its padding
                button.SetBinding(Control.MinSizeProperty, label, Control.SizeProperty, x => Measurement.Extend(x, new Thickness(20, 10, 20, 10)));
            }
            else
            {
                // Bind label MaxSize to button MaxSize and remove its padding
                label.SetBinding(Control.MaxSizeProperty, button, Control.MaxSizeProperty, x => Measurement.Extend(x, new Thickness(-20, -10, -20, -10)));
            }

            // Create sound & playback
            var soundContentItem = this.ClickSound ?? DefaultClickSound;
            if (soundContentItem != null)
            {
                // Each button gets its own emitter, added as a functionality. This happens only
                // when ClickSound or DefaultClickSound is set.
                var soundEmitter = instanceResolver.Resolve<SoundEmitter>();
                button.Functionalities.Add(soundEmitter);

                var sound = contentService.Load(soundContentItem);
                soundEmitter.AddSoundEffect(sound);
                soundPlayback = new SoundPlayback(soundEmitter, sound) { PlayedOnStateChangesOnly = true };
            }

            // Select click playbacks
            IEnumerable<IPlayback> clickPlaybacks = null;
            // Default playbacks are used only when ClickPlaybacks was never assigned. An explicit
            // null leaves clickPlaybacks null.
            if (DefaultClickPlaybacks != null && !this._isClickPlaybacksSet)
            {
                clickPlaybacks = DefaultClickPlaybacks();
            }
            else if (this._isClickPlaybacksSet && this.ClickPlaybacks != null)
            {
                clickPlaybacks = this.ClickPlaybacks;
            }

            // Writes the default into this template's own Skin. Later builds from this template
            // keep using it even if DefaultSkin changes afterwards.
            if (this.Skin == null && DefaultSkin != null)
            {
                this.Skin = DefaultSkin;
            }

            if (this.Skin != null)
            {
                this.Skin.BuildSkin(button, instanceResolver);
            }

            // A state manager is created only when there is something to play. A skin whose
            // SkinSprite is null still gets one, because CreateStateManager accepts a null sprite.
            if (this.Skin != null || soundPlayback != null || clickPlaybacks != null)
            {
                var stateManager = CreateStateManager(button.SkinSprite, soundPlayback, clickPlaybacks);
                // Playbacks follow the control's State property, so each state change selects the
                // matching registered sequence.
                stateManager.SetBinding(StateManager<CommonVisualState>.StateProperty, button, Control.StateProperty);
                button.Functionalities.Add(stateManager);
            }
        }

        /// <summary>
        /// Creates the <see cref="StateManager{CommonVisualState}"/> for this button template.
        /// The parameters allow a behavior injection via composition: the <see cref="StateManager{CommonVisualState}"/>
        /// instance will merge those playbacks with the defined state sequences.
        /// </summary>
        /// <param name="skinSprite">The button sprite.</param>
        /// <param name="soundPlayback">The button <see cref="SoundPlayback"/>.</param>
        /// <param name="clickPlaybacks">The button click playbacks.</param>
        /// <returns>Newly created <see cref="StateManager{CommonVisualState}"/> instance.</returns>
        [NotNull]
        private static StateManager<CommonVisualState> CreateStateManager([CanBeNull]SpriteRenderer skinSprite, [CanBeNull]SoundPlayback soundPlayback, [CanBeNull]IEnumerable<IPlayback> clickPlaybacks)
        {
            var stateManager = new StateManager<CommonVisualState>();

            var normalPlaybacks = new List<IPlayback>();
            var hoverPlaybacks = new List<IPlayback>();
            var downPlaybacks = new List<IPlayback>();
            var disabledPlaybacks = new List<IPlayback>();
            if (skinSprite != null)
            {
                // Any visual state the skin does not define falls back to the animation current at
                // build time. This way every state still gets an animation.
                var currentStateName = skinSprite.CurrentStateName;
                var normalStateName = skinSprite.States.Any(x => x.Name == CommonVisualStates.Normal) ? CommonVisualStates.Normal : currentStateName;
                var hoverStateName = skinSprite.States.Any(x => x.Name == CommonVisualStates.Hover) ? CommonVisualStates.Hover : currentStateName;
                var downStateName = skinSprite.States.Any(x => x.Name == CommonVisualStates.Down) ? CommonVisualStates.Down : currentStateName;
                var disabledStateName = skinSprite.States.Any(x => x.Name == CommonVisualStates.Disabled) ? CommonVisualStates.Disabled : currentStateName;
                
                normalPlaybacks.Add(new AnimationPlayback(normalStateName) { Sprite = skinSprite });
                hoverPlaybacks.Add(new AnimationPlayback(hoverStateName) { Sprite = skinSprite });
                downPlaybacks.Add(new AnimationPlayback(downStateName) { Sprite = skinSprite });
                disabledPlaybacks.Add(new AnimationPlayback(disabledStateName) { Sprite = skinSprite });
            }

            // Sound and click playbacks are attached only to Down. They come after the sprite
            // animation in that sequence.
            if (soundPlayback != null)
            {
                downPlaybacks.Add(soundPlayback);
            }

            if (clickPlaybacks != null)
            {
                downPlaybacks.AddRange(clickPlaybacks);
            }

            // A state with no playbacks is not registered. Without a sprite, only Down can be
            // registered, and only when a sound or click playbacks exist.
            if (normalPlaybacks.Any())
            {
                stateManager.RegisterNewStateSequence(CommonVisualState.Normal, normalPlaybacks);
            }

            if (hoverPlaybacks.Any())
            {
                stateManager.RegisterNewStateSequence(CommonVisualState.Hover, hoverPlaybacks);
            }

            if (downPlaybacks.Any())
            {
                stateManager.RegisterNewStateSequence(CommonVisualState.Down, downPlaybacks);
            }

            if (disabledPlaybacks.Any())
            {
                stateManager.RegisterNewStateSequence(CommonVisualState.Disabled, disabledPlaybacks);
            }

            return stateManager;
        }
    }
}
