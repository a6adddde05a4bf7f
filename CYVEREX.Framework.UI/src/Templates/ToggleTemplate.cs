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
using CYVEREX.Framework.Utils;
using NotNullAttribute = TalriTia.Net.Annotations.NotNullAttribute;

namespace CYVEREX.Framework.UI.Templates
{   /// <summary>
    /// Template for <see cref="Toggle"/>.
    /// </summary>
    [UsedImplicitly]
    public sealed class ToggleTemplate : ControlTemplate<Toggle>
    {
        /// <summary>
        /// Gets or sets a value indicating the sound the button emits when it is clicked.
        /// </summary>
        [UsedImplicitly]
        public SoundContentItem ClickSound { get; set; }

        /// <inheritdoc />
        public override Guid Guid
        {
            get { return new Guid("64AE4034-5F50-40EF-A68E-B68C8BBC128C"); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether only play click sound when toggle is checked.
        /// </summary>
        [UsedImplicitly]
        public bool PlayClickSoundOnlyWhenChecked { get; set; }

        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "The created resources will be disposed later.")]
        protected override void Build(Toggle toggle, IInstanceResolver instanceResolver, ref IResourceDisposeManager resourceDisposeManager, ref IDataContextBinder dataContextBinder)
        {
            // Create sound and playback
            var contentService = instanceResolver.Resolve<IContentService>();
            SoundPlayback clickPlayback = null;
            // There is no default sound here. Without ClickSound the toggle is silent.
            if (this.ClickSound != null)
            {
                var soundEmitter = instanceResolver.Resolve<SoundEmitter>();
                toggle.Functionalities.Add(soundEmitter);

                var sound = contentService.Load(this.ClickSound);
                soundEmitter.AddSoundEffect(sound);
                clickPlayback = new SoundPlayback(soundEmitter, sound) { PlayedOnStateChangesOnly = true };
            }

            if (this.Skin != null)
            {
                // The cast throws InvalidCastException if BuildSkin returns something other than a
                // SpriteRenderer. The state manager, and with it the click sound, is set up only
                // when Skin is set.
                var skinSprite = (SpriteRenderer)this.Skin.BuildSkin(toggle, instanceResolver);
                var stateManager = CreateStateManager(skinSprite, clickPlayback, this.PlayClickSoundOnlyWhenChecked);
                // The Toggled value selects the sequence: true plays the toggled sequence, false
                // plays the untoggled one.
                stateManager.SetBinding(StateManager<bool>.StateProperty, toggle, Toggle.ToggledProperty);
                toggle.Functionalities.Add(stateManager);
            }
        }

        /// <summary>
        /// Creates the <see cref="StateManager{Boolean}"/> for this toggle template.
        /// The parameters allow a behavior injection via composition: the <see cref="StateManager{Boolean}"/>
        /// instance will merge those playbacks with the defined state sequences.
        /// </summary>
        /// <param name="skinSprite">The sprite renderer.</param>
        /// <param name="clickPlayback">The click sound playback.</param>
        /// <param name="playClickSoundOnlyWhenChecked">if set to <c>true</c> [play click sound only when checked].</param>
        /// <returns>
        /// Newly created <see cref="StateManager{Boolean}" /> instance.
        /// </returns>
        [NotNull]
        private static StateManager<bool> CreateStateManager([NotNull]SpriteRenderer skinSprite, [CanBeNull]SoundPlayback clickPlayback, bool playClickSoundOnlyWhenChecked)
        {
            var stateManager = new StateManager<bool>();

            // A missing toggled state falls back to the sprite's DefaultStateName, not to its
            // current state.
            var toggledStateName = skinSprite.States.Any(x => x.Name == ToggleVisualStates.Toggled) ? ToggleVisualStates.Toggled : skinSprite.DefaultStateName;
            var toggledPlaybacks = new List<IPlayback> { new AnimationPlayback(toggledStateName) { Sprite = skinSprite } };
            // The click sound, when there is one, is always part of the true sequence.
            if (clickPlayback != null)
            {
                toggledPlaybacks.Add(clickPlayback);
            }

            stateManager.RegisterNewStateSequence(true, toggledPlaybacks);

            var untoggledStateName = skinSprite.States.Any(x => x.Name == ToggleVisualStates.Untoggled) ? ToggleVisualStates.Untoggled : skinSprite.DefaultStateName;

            var untoggledPlaybacks = new List<IPlayback> { new AnimationPlayback(untoggledStateName) { Sprite = skinSprite } };
            // When the flag is false, the same sound also plays on switching back to false. Both
            // directions then sound the same.
            if (!playClickSoundOnlyWhenChecked && clickPlayback != null)
            {
                untoggledPlaybacks.Add(clickPlayback);
            }

            stateManager.RegisterNewStateSequence(false, untoggledPlaybacks);

            return stateManager;
        }
    }
}
