/*
 * Builds a slider's visuals and click feedback from three optional parts: a click sound loaded
 * through the content service and played by a resolved SoundEmitter, a sprite renderer built from
 * the skin, and extra playbacks for the pressed state. These are combined into one
 * StateManager<CommonVisualState> bound to the slider's Control.StateProperty, so the slider's
 * state picks the sequence to play. Extra playbacks come from this instance's ClickPlaybacks once
 * it has been assigned, and otherwise from the static DefaultClickPlaybacks factory.
 */
using TalriTia.Net.Annotations;

using Microsoft.Xna.Framework;

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

using CYVEREX.Framework.Audio;
using CYVEREX.Framework.Audio.Content;
using CYVEREX.Framework.Bindings;
using CYVEREX.Framework.Content;
using CYVEREX.Framework.DependencyInjection;
using CYVEREX.Framework.Render;
using CYVEREX.Framework.Render.Content;
using CYVEREX.Framework.Render.Sprites;
using CYVEREX.Framework.Templates;
using CYVEREX.Framework.UI.Controls;
using CYVEREX.Framework.UI.Managers;
using CYVEREX.Framework.UI.Skins;
using NotNullAttribute = TalriTia.Net.Annotations.NotNullAttribute;

namespace CYVEREX.Framework.UI.Templates
{
    public class SliderTemplate : ControlTemplate<Slider>
    {
        private IEnumerable<IPlayback> _clickPlaybacks;
        /// <summary>
        /// Records that ClickPlaybacks was assigned at all, even to null, so an explicit null turns
        /// off the DefaultClickPlaybacks fallback instead of falling back to it.
        /// </summary>
        private bool _hasClickPlaybacksSet;
        private SoundContentItem _clickSound;
        private readonly Guid _guid = new Guid("00000000-0000-0000-0000-000000000002");

        /// <summary>
        /// Shared by every SliderTemplate; it is called on each Build of a template whose
        /// ClickPlaybacks was never assigned, so each slider gets what it returns at that time.
        /// </summary>
        [UsedImplicitly]
        [CanBeNull]
        [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures", Justification = "As designed.")]
        public static Func<IEnumerable<IPlayback>> DefaultClickPlaybacks { get; set; }

        public override Guid Guid
        {
            get
            {
                return _guid;
            }
        }

        [CanBeNull]
        public IEnumerable<IPlayback> ClickPlaybacks
        {
            get
            {
                return _clickPlaybacks;
            }
            set
            {
                _clickPlaybacks = value;
                _hasClickPlaybacksSet = true;
            }
        }

        public SoundContentItem ClickSound
        {
            get
            {
                return _clickSound;
            }
            [UsedImplicitly]
            set
            {
                _clickSound = value;
            }
        }

        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "The created resources will be disposed later.")]
        [SuppressMessage("Microsoft.Naming", "CA1725:ParameterNamesShouldMatchBaseDeclaration", MessageId = "0#", Justification = "As designed.")]
        protected override void Build(Slider slider, IInstanceResolver instanceResolver, ref IResourceDisposeManager resourceDisposeManager, ref IDataContextBinder dataContextBinder)
        {
            IContentService contentService = instanceResolver.Resolve<IContentService>();

            // Stays null when ClickSound is not set; in that case no SoundEmitter is resolved or
            // added to the slider.
            SoundPlayback clickSoundPlayback = null;
            if (ClickSound != null)
            {
                var soundEmitter = instanceResolver.Resolve<SoundEmitter>();

                slider.Functionalities.Add(soundEmitter);

                Sound sound = contentService.Load(ClickSound);

                // The sound is registered with the emitter before the playback that wraps both is
                // created.
                soundEmitter.AddSoundEffect(sound);
                clickSoundPlayback = new SoundPlayback(soundEmitter, sound) { PlayedOnStateChangesOnly = true };
            }
            
            // Example: with a default factory and ClickPlaybacks never set, the factory's result
            // is used; after ClickPlaybacks is set to a list, that list is used; after it is set
            // to null, this stays null.
            IEnumerable<IPlayback> downPlaybacks = null;
            if (DefaultClickPlaybacks != null && !_hasClickPlaybacksSet)
            {
                downPlaybacks = DefaultClickPlaybacks();
            }
            else if (_hasClickPlaybacksSet && _clickPlaybacks != null)
            {
                downPlaybacks = _clickPlaybacks;
            }
            
            SpriteRenderer spriteRenderer = null;
            if (Skin != null)
            {
                // The skin is expected to build a SpriteRenderer; the cast throws
                // InvalidCastException for any other non-null renderer type.
                spriteRenderer = (SpriteRenderer)Skin.BuildSkin(slider, instanceResolver);
            }
            
            // A state manager is created and bound only when there is at least one sprite, sound
            // or extra playback to drive; otherwise the slider gets none.
            if (spriteRenderer != null || clickSoundPlayback != null || downPlaybacks != null)
            {
                var manager = CreateStateManager(spriteRenderer, clickSoundPlayback, downPlaybacks);
                manager.SetBinding(StateManager<CommonVisualState>.StateProperty, slider, Control.StateProperty);
                slider.Functionalities.Add(manager);
            }
        }

        /// <summary>
        /// Fills one playback list for CommonVisualState.Normal and one for Down, and registers
        /// each only when it is non-empty, so a manager built from extra playbacks alone has no
        /// Normal sequence.
        /// </summary>
        [NotNull]
        private static StateManager<CommonVisualState> CreateStateManager([CanBeNull] SpriteRenderer spriteRenderer, [CanBeNull] SoundPlayback clickSoundPlayback, [CanBeNull] IEnumerable<IPlayback> extraPlaybacks)
        {
            var stateManager = new StateManager<CommonVisualState>();
            var normalPlaybacks = new List<IPlayback>();
            var clickedPlaybacks = new List<IPlayback>();

            if (spriteRenderer != null)
            {
                string currentStateName = spriteRenderer.CurrentStateName;
                // Falls back to the renderer's state at build time when the skin lacks a Normal or
                // "#click#" state, e.g. a skin without "#click#" reuses that current state for the
                // Down sequence.
                string normalStateName = spriteRenderer.States.Any(e => e.Name == CommonVisualStates.Normal) ? CommonVisualStates.Normal : currentStateName;
                string clickedStateName = spriteRenderer.States.Any(e => e.Name == "#click#") ? "#click#" : currentStateName;
                normalPlaybacks.Add(new AnimationPlayback(normalStateName) { Sprite = spriteRenderer });
                clickedPlaybacks.Add(new AnimationPlayback(clickedStateName) { Sprite = spriteRenderer });
            }

            if (clickSoundPlayback != null)
            {
                // The click sound goes into the Normal sequence, not Down, so it plays when the
                // slider returns to Normal, while the extra playbacks join the Down sequence.
                normalPlaybacks.Add(clickSoundPlayback);
            }

            if (extraPlaybacks != null)
            {
                clickedPlaybacks.AddRange(extraPlaybacks);
            }

            if (normalPlaybacks.Any())
            {
                stateManager.RegisterNewStateSequence(CommonVisualState.Normal, normalPlaybacks);
            }

            if (clickedPlaybacks.Any())
            {
                stateManager.RegisterNewStateSequence(CommonVisualState.Down, clickedPlaybacks);
            }

            return stateManager;
        }
    }
}
