namespace CYVEREX.Framework.UI.Templates
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using Audio;
    using Audio.Content;
    using TalriTia.Net.Annotations;
    using Controls;
    using DependencyInjection;
    using Framework.Content;
    using Framework.Templates;
    using Managers;
    using Render.Sprites;
    using NotNullAttribute = TalriTia.Net.Annotations.NotNullAttribute;

    /// <summary>
    ///   Represents a <see cref="ControlTemplate{TControl}" /> that will be used to
    ///   build standard <see cref="Button" />s.
    /// </summary>
    public partial class ButtonTemplate : ControlTemplate<Button>
    {
        /// <summary>
        /// The identifier is a constant, so every ButtonTemplate instance reports the same Guid.
        /// </summary>
        private readonly Guid _id = new Guid("{6B833307-3C91-4FDF-ACDD-D7ACEBE95140}");
        private IEnumerable<IPlayback> _clickPlaybacks;
        /// <summary>
        /// Records whether ClickPlaybacks was ever assigned, even to null, so Build can tell an
        /// explicit null apart from an untouched property.
        /// </summary>
        private bool _isClickPlaybacksSet;

        /// <summary>
        ///   Gets or sets a factory that will be called to create default
        ///   <see cref="IPlayback" />s for the <see cref="ClickPlaybacks" />. Take a look
        ///   at <see cref="ClickPlaybacks" /> for details about the default execution behaviour of
        ///   the <see cref="ButtonTemplate" />.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures",
            Justification = "As designed.")]
        [CanBeNull, UsedImplicitly]
        public static Func<IEnumerable<IPlayback>> DefaultClickPlaybacks { get; set; }

        private SoundContentItem _clickSound;

        /// <summary>
        ///   Gets the unique identifier of this <see cref="ButtonTemplate" />.
        /// </summary>
        public override Guid Guid
        {
            get { return _id; }
        }

        /// <summary>
        ///   Gets or sets a collection of <see cref="IPlayback" />s that is executed if the
        ///   user clicked the <see cref="Button" />.
        /// </summary>
        [CanBeNull]
        public IEnumerable<IPlayback> ClickPlaybacks
        {
            get { return _clickPlaybacks; }
            set
            {
                _clickPlaybacks = value;
                _isClickPlaybacksSet = true;
            }
        }

        /// <summary>
        ///   Gets or sets the sound the <see cref="Button" /> plays when it was clicked.
        /// </summary>
        public SoundContentItem ClickSound
        {
            get { return _clickSound; }
            [UsedImplicitly]
            set { _clickSound = value; }
        }

        /// <summary>
        ///   Builds the <paramref name="button" />.
        /// </summary>
        /// <param name="button"> The <see cref="Button" /> that should be build. </param>
        /// <param name="instanceResolver"> The <see cref="IInstanceResolver" /> that can be used to resolve services. </param>
        /// <param name="resourceDisposeManager"> The <see cref="IResourceDisposeManager" /> that can be used to allow disposing resources. </param>
        /// <param name="dataContextBinder "> A <see cref="IDataContextBinder" /> that allows setting a data context. </param>
        [SuppressMessage("Microsoft.Naming", "CA1725:ParameterNamesShouldMatchBaseDeclaration",
            MessageId = "0#", Justification = "As designed.")]
        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope",
            Justification = "The created resources will be disposed later.")]
        protected override void Build(Button button, IInstanceResolver instanceResolver, ref IResourceDisposeManager resourceDisposeManager,
            ref IDataContextBinder dataContextBinder)
        {
            var contentService = instanceResolver.Resolve<IContentService>();
            SoundPlayback clickSoundPlayback = null;
            // Without a ClickSound the button gets no SoundEmitter and no sound playback.
            if (ClickSound != null)
            {
                var soundEmitter = instanceResolver.Resolve<SoundEmitter>();
                button.Functionalities.Add(soundEmitter);

                var clickSound = contentService.Load<Sound>(ClickSound);
                soundEmitter.AddSoundEffect(clickSound);

                clickSoundPlayback = new SoundPlayback(soundEmitter, clickSound) { PlayedOnStateChangesOnly = true };
            }

            IEnumerable<IPlayback> clickPlaybacks = null;
            // The factory is used only while ClickPlaybacks was never assigned, so assigning null
            // turns the default click playbacks off instead of falling back to them. The factory
            // runs once for each built button.
            if (DefaultClickPlaybacks != null && !_isClickPlaybacksSet)
                clickPlaybacks = DefaultClickPlaybacks();
            else if (_isClickPlaybacksSet && ClickPlaybacks != null)
                clickPlaybacks = ClickPlaybacks;

            // The default is copied into this template, so later builds keep that skin even if
            // DefaultSkin is changed afterwards.
            if (Skin == null && DefaultSkin != null)
                Skin = DefaultSkin;
            if (Skin != null)
                Skin.BuildSkin(button, instanceResolver);

            // A state manager is attached only when there is something to play. A button with no
            // skin, no sound and no click playbacks gets none.
            if (Skin != null || clickSoundPlayback != null || clickPlaybacks != null)
            {
                // SkinSprite is read after the skin was built and may be null. In that case no
                // animations are registered.
                var stateManager = CreateStateManager(button.SkinSprite, clickSoundPlayback, clickPlaybacks);
                // Drives the state manager's state from the button's State, so the registered
                // sequence follows the button's state.
                stateManager.SetBinding(StateManager<CommonVisualState>.StateProperty, button, Control.StateProperty);
                button.Functionalities.Add(stateManager);
            }
        }

        /// <summary>
        /// Builds one playback sequence per visual state. Only states that end up with at least one
        /// playback are registered.
        /// </summary>
        [NotNull]
        private static StateManager<CommonVisualState> CreateStateManager([CanBeNull] SpriteRenderer sprite,
            [CanBeNull] SoundPlayback clickSoundPlayback, [CanBeNull] IEnumerable<IPlayback> clickPlaybacks)
        {
            var result = new StateManager<CommonVisualState>();

            var standardPlaybacks = new List<IPlayback>();
            var hoverPlaybacks = new List<IPlayback>();
            var downPlaybacks = new List<IPlayback>();
            var disabledPlaybacks = new List<IPlayback>();
            if (sprite != null)
            {
                var currentStateName = sprite.CurrentStateName;
                // A state the sprite doesn't define falls back to the sprite's current state, so a
                // sprite with a single state shows it in all four visual states.
                var normalStateName = sprite.States.Any(s => s.Name == NormalState) ? NormalState : currentStateName;
                var hoverStateName = sprite.States.Any(s => s.Name == HoverState) ? HoverState : currentStateName;
                var downStateName = sprite.States.Any(s => s.Name == DownState) ? DownState : currentStateName;
                var disabledStateName = sprite.States.Any(s => s.Name == DisabledState) ? DisabledState : currentStateName;

                standardPlaybacks.Add(new AnimationPlayback(normalStateName) {Sprite = sprite});
                hoverPlaybacks.Add(new AnimationPlayback(hoverStateName) {Sprite = sprite});
                downPlaybacks.Add(new AnimationPlayback(downStateName) {Sprite = sprite});
                disabledPlaybacks.Add(new AnimationPlayback(disabledStateName) {Sprite = sprite});
            }

            // In the Down sequence the click sound comes after the press animation and before the
            // custom click playbacks.
            if (clickSoundPlayback != null)
                downPlaybacks.Add(clickSoundPlayback);

            if (clickPlaybacks != null)
                downPlaybacks.AddRange(clickPlaybacks);

            if (standardPlaybacks.Any())
                result.RegisterNewStateSequence(CommonVisualState.Normal, standardPlaybacks);
            if (hoverPlaybacks.Any())
                result.RegisterNewStateSequence(CommonVisualState.Hover, hoverPlaybacks);
            if (downPlaybacks.Any())
                result.RegisterNewStateSequence(CommonVisualState.Down, downPlaybacks);
            if (disabledPlaybacks.Any())
                result.RegisterNewStateSequence(CommonVisualState.Disabled, disabledPlaybacks);

            return result;
        }
    }
}
