/*
 * Hands out shared, reference-counted sprite render settings, so that callers asking for the same
 * sort mode and the same four graphics state objects get one instance. Acquire hashes the five
 * inputs, reuses or creates the instance stored under that hash in a static dictionary, and counts
 * the caller. Release drops that count and removes the entry once it reaches zero. Each Acquire
 * must be matched by one Release on the returned object.
 */
using System.Collections.Generic;
using TalriTia.Net.Annotations;
using Microsoft.Xna.Framework.Graphics;

namespace CYVEREX.Framework.Render.Sprites
{
    public sealed class SpriteRenderSettings
    {
        /// <summary>
        /// Computed once by GetHash at creation. GetHashCode returns it, and Release uses it as the
        /// dictionary key, so it must equal the key Acquire stored the instance under.
        /// </summary>
        private readonly int hash;

        private BlendState blendState;

        private DepthStencilState depthStencilState;

        private RasterizerState rasterizerState;

        private SamplerState samplerState;

        /// <summary>
        /// Set only through private setters called from the constructor, because every acquirer
        /// shares the instance.
        /// </summary>
        private SpriteSortModes sortMode;

        /// <summary>
        /// Number of Acquire calls not yet matched by Release.
        /// </summary>
        private int refCount;

        /// <summary>
        /// Shared by all callers, keyed by the GetHash result, and holding only instances whose
        /// count is above zero.
        /// </summary>
        private static readonly Dictionary<int, SpriteRenderSettings> reuseDict = new Dictionary<int, SpriteRenderSettings>();

        private SpriteRenderSettings(
            int hash,
            SpriteSortModes sortMode, 
            [NotNull] BlendState blendState, 
            [NotNull] SamplerState samplerState,
            [NotNull] DepthStencilState depthStencilState,
            [NotNull] RasterizerState rasterizerState)
        {
            this.hash = hash;
            BlendState = blendState;
            SamplerState = samplerState;
            DepthStencilState = depthStencilState;
            RasterizerState = rasterizerState;
            SortMode = sortMode;
        }

        [NotNull]
        public BlendState BlendState
        {
            get { return blendState; }
            private set { blendState = value; }
        }

        [NotNull]
        public DepthStencilState DepthStencilState
        {
            get { return depthStencilState; }
            private set { depthStencilState = value; }
        }

        [NotNull]
        public RasterizerState RasterizerState
        {
            get { return rasterizerState; }
            private set { rasterizerState = value; }
        }

        [NotNull]
        public SamplerState SamplerState
        {
            get { return samplerState; }
            private set { samplerState = value; }
        }

        public SpriteSortModes SortMode
        {
            get { return sortMode; }
            private set { sortMode = value; }
        }

        private int RefCount
        {
            get { return refCount; }
            set { refCount = value; }
        }

        public override int GetHashCode()
        {
            return hash;
        }

        [NotNull]
        internal static SpriteRenderSettings Acquire(
            SpriteSortModes sortMode,
            [NotNull] BlendState blendState, 
            [NotNull] SamplerState samplerState,
            [NotNull] DepthStencilState depthStencilState,
            [NotNull] RasterizerState rasterizerState)
        {
            var hc = GetHash(sortMode, blendState, samplerState, depthStencilState, rasterizerState);
            SpriteRenderSettings obj;

            // A hit returns the stored instance, with the settings it was first built with.
            if (reuseDict.ContainsKey(hc))
            {
                obj = reuseDict[hc];
            }
            else
            {
                obj = new SpriteRenderSettings(
                    hc,
                    sortMode,
                    blendState,
                    samplerState,
                    depthStencilState,
                    rasterizerState);

                reuseDict.Add(hc, obj);
            }

            // Two Acquire calls with the same arguments give one object with count 2. One Release
            // leaves it cached at 1, and a second Release removes it, so the next Acquire builds a
            // new instance.
            obj.RefCount++;

            return obj;
        }

        internal void Release()
        {
            RefCount--;

            // Only an exact zero triggers removal.
            if (RefCount == 0)
                reuseDict.Remove(GetHashCode());
        }

        private static int GetHash(
            SpriteSortModes sortMode,
            [NotNull] BlendState blendState,
            [NotNull] SamplerState samplerState,
            [NotNull] DepthStencilState depthStencilState,
            [NotNull] RasterizerState rasterizerState)
        {
            // Multiplying by 397 before each XOR makes the result depend on argument order. For
            // example, a sort-mode hash of 1 and a blend hash of 5 give (1*397)^5 = 392.
            var hc = sortMode.GetHashCode();
            hc = (hc*397) ^ blendState.GetHashCode();
            hc = (hc*397) ^ samplerState.GetHashCode();
            hc = (hc*397) ^ depthStencilState.GetHashCode();
            hc = (hc*397) ^ rasterizerState.GetHashCode();

            return hc;
        }
    }
}
