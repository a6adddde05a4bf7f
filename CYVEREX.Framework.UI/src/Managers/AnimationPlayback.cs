/*
 * Plays a named state animation on a sprite renderer as an IPlayback: Play switches the renderer
 * to that state and starts it, and Stop halts it unless the renderer is already disposed. Sprite
 * must be assigned before either call. There is no per-frame work here, so NeedsUpdate is false
 * and Update is empty.
 */
using TalriTia.Net.Annotations;
using Microsoft.Xna.Framework;
using CYVEREX.Framework.Render.Sprites;
using CYVEREX.Framework.Templates;

namespace CYVEREX.Framework.UI.Managers
{
    [UsedImplicitly(ImplicitUseKindFlags.Default, ImplicitUseTargetFlags.WithMembers)]
    public class AnimationPlayback : IPlayback
    {
        [NotNull]
        private readonly string animationName;

        /// <summary>
        /// Only stored; nothing in this class reads it.
        /// </summary>
        private bool playedOnStateChangesOnly;

        public AnimationPlayback([NotNull] string animationName)
        {
            this.animationName = animationName;
        }

        public bool NeedsUpdate
        {
            get { return false; }
        }

        public bool PlayedOnStateChangesOnly
        {
            get { return playedOnStateChangesOnly; }
            set { playedOnStateChangesOnly = value; }
        }

        [NotNull]
        public virtual SpriteRenderer Sprite { get; set; }

        public void Play()
        {
            Sprite.CurrentStateName = animationName;
            Sprite.PlayStateAnimation();
        }

        public void Stop()
        {
            if (Sprite.IsDisposed)
                return;

            Sprite.StopStateAnimation();
        }

        public void Update(GameTime gameTime)
        {
        }
    }
}
