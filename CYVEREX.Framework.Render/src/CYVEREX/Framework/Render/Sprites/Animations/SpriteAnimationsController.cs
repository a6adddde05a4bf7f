/*
 * Drives the animations attached to one sprite render state. LoadAnimations clears any earlier
 * state, builds one animation object per data entry according to the entry's runtime type,
 * initializes each with the shared render state and records the longest duration. Play, Pause,
 * Stop, Restart and Rewind send the same command to every animation while keeping the controller's
 * loop override, speed and state. Update advances the animations with the game time and lowers the
 * controller state to Stopped once none of them is still playing.
 */
using System;
using System.Collections.Generic;
using TalriTia.Net.Annotations;
using Microsoft.Xna.Framework;
using CYVEREX.Framework.Render.Content.SpriteAnimations;

namespace CYVEREX.Framework.Render.Sprites.Animations
{
    public sealed class SpriteAnimationsController
    {
        private readonly List<SpriteAnimation> mSpriteAnimations = new List<SpriteAnimation>();
        private readonly SpriteRenderState mSpriteRenderState;
        /// <summary>
        /// Null means no override, so each animation keeps its own Looped value. The value is
        /// stored so that Restart can replay with the same loop and speed settings.
        /// </summary>
        private bool? mLooped;
        /// <summary>
        /// Largest Duration among the loaded animation data; it stays 0 when nothing is loaded.
        /// </summary>
        private float mMaximumDuration;
        private float mSpeed = 1;
        private AnimationState mState;

        internal SpriteAnimationsController([NotNull] SpriteRenderState spriteRenderState)
        {
            mSpriteRenderState = spriteRenderState;
        }

        public int AnimationCount => mSpriteAnimations.Count;

        public bool? IsLooped => mLooped;
        public float MaximumDuration => mMaximumDuration;
        public float Speed => mSpeed;
        public AnimationState State => mState;

        /// <summary>
        /// Returns the controller to its freshly constructed state. LoadAnimations calls this
        /// first, so reloading never mixes old animations with new ones.
        /// </summary>
        internal void Reset()
        {
            mSpriteAnimations.Clear();
            mMaximumDuration = 0;
            mLooped = null;
            mSpeed = 1;
            mState = AnimationState.Stopped;
        }

        /// <summary>
        /// Advances every animation in one step by elapsed, passed as the elapsed time with a
        /// total time of zero.
        /// </summary>
        internal void UpdateAnimators(TimeSpan elapsed)
        {
            GameTime gameTime = new GameTime(TimeSpan.Zero, elapsed);
            for (int j = 0; j < mSpriteAnimations.Count; j++)
                mSpriteAnimations[j].Update(gameTime);
        }

        internal void LoadAnimations([NotNull] SpriteAnimationDataCollection spriteAnimations)
        {
            Reset();
            for (int j = 0; j < spriteAnimations.Count; j++)
            {
                SpriteAnimationData animationData = spriteAnimations[j];
                SpriteAnimation spriteAnimation = CreateSpriteAnimation(animationData);
                spriteAnimation.Initialize(mSpriteRenderState);

                mSpriteAnimations.Add(spriteAnimation);

                // Example: durations of 0.5, 2 and 1 leave mMaximumDuration at 2.
                if (animationData.Duration > mMaximumDuration)
                    mMaximumDuration = animationData.Duration;
            }
        }

        internal void Pause()
        {
            mState = AnimationState.Paused;
            for (int j = 0; j < mSpriteAnimations.Count; j++)
                mSpriteAnimations[j].Pause();
        }

        internal void Play()
        {
            PlayWithSettings(isLooped: null, speed: 1);
        }

        internal void PlayLooped(bool isLooped)
        {
            PlayWithSettings(isLooped, speed: 1);
        }

        internal void PlayWithSettings(bool? isLooped, float speed)
        {
            mLooped = isLooped;
            mSpeed = speed;
            mState = AnimationState.Playing;
            for (int j = 0; j < mSpriteAnimations.Count; j++)
            {
                SpriteAnimation anim = mSpriteAnimations[j];
                bool looped = anim.Looped;

                // A non-null override applies to every animation. With null, an animation marked
                // Looped keeps looping and the others play once.
                if (isLooped != null)
                    looped = isLooped.Value;

                anim.Play(looped, speed);
            }
        }

        internal void Restart()
        {
            // Rewind runs first so every animation starts from the beginning, then playback
            // resumes with the last stored loop override and speed. After Stop the loop override
            // is null, so a later Restart uses each animation's own loop setting.
            Rewind();
            PlayWithSettings(mLooped, mSpeed);
        }

        internal void Rewind()
        {
            for (int j = 0; j < mSpriteAnimations.Count; j++)
                mSpriteAnimations[j].Restart();
        }

        internal void Stop()
        {
            mState = AnimationState.Stopped;
            mLooped = null;
            for (int j = 0; j < mSpriteAnimations.Count; j++)
                mSpriteAnimations[j].Stop();
        }

        internal void Update([NotNull] GameTime gameTime)
        {
            bool hasPlaying = false;
            for (int j = 0; j < mSpriteAnimations.Count; j++)
            {
                SpriteAnimation anim = mSpriteAnimations[j];
                anim.Update(gameTime);
                // The controller counts as playing while any single animation still reports
                // Playing.
                if (anim.State == AnimationState.Playing)
                    hasPlaying = true;
            }

            // This only ever lowers the state and never raises it to Playing. With no animations
            // loaded, the state becomes Stopped on the first Update.
            if (!hasPlaying)
                mState = AnimationState.Stopped;
        }

        [NotNull]
        private static SpriteAnimation CreateSpriteAnimation([NotNull] SpriteAnimationData animationData)
        {
            // Picks the runtime animation class from the data's runtime type. Any other data type
            // throws ArgumentOutOfRangeException, and LoadAnimations then keeps only the entries
            // added before it.
            switch (animationData)
            {
                case SpriteColorAnimationData colorAnimation:
                    return new SpriteColorAnimation(colorAnimation);
                case SpriteFrameAnimationData frameAnimation:
                    return new FrameAnimation(frameAnimation);
                case SpriteOpacityAnimationData opacityAnimation:
                    return new OpacityAnimation(opacityAnimation);
                case SpriteRotationAnimationData rotationAnimation:
                    return new SpriteRotationAnimation(rotationAnimation);
                case SpriteScaleAnimationData scaleAnimation:
                    return new SpriteScaleAnimation(scaleAnimation);
            }

            throw new ArgumentOutOfRangeException(nameof(animationData));
        }
    }
}
