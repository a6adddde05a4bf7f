/*
 * Holds the sprites of one render layer and draws them with a single set of render states. Sprites
 * added through AddItem stay deferred until the next Draw, which subscribes to their change events
 * and counts them. Later changes queue a sprite so that Draw can re-count it, apply its pending
 * updates and mark the list for re-sorting. Draw then sorts with the visibility comparer,
 * optionally sorts by depth, binds blend, depth-stencil, rasterizer, sampler and transform, and
 * hands the counted sprites to the binder. SpriteLayerCollection keeps a lookup by layer Id in
 * step with its list and empties the layers it inserts, replaces, removes or clears.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using TalriTia.Net.Annotations;
using TalriTia.Net.Extensions;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace CYVEREX.Framework.Render.Sprites
{
    /// <summary>
    /// 	Represents a batch or group of sprites which have the same properties for the rendering process.
    /// </summary>
    public sealed class SpriteLayer : IDisposable
    {
        /// <summary>
        /// Sprites added since the last Draw. They are already in mElements but are not yet
        /// subscribed to PropertiesChanged or counted.
        /// </summary>
        private readonly List<SpriteRenderState> mDeferredElements = new List<SpriteRenderState>();
        private readonly List<SpriteRenderState> mElements = new List<SpriteRenderState>();
        /// <summary>
        /// Sprites that raised PropertiesChanged since the last Draw, each listed at most once.
        /// </summary>
        private readonly List<SpriteRenderState> mElementsToSort = new List<SpriteRenderState>();
        /// <summary>
        /// Maps each texture to the number of counted visible sprites currently using it; Draw
        /// passes on whether exactly one texture is in use. Example: two sprites on texture A and
        /// one on B give {A: 2, B: 1}, and removing one A sprite gives {A: 1, B: 1}.
        /// </summary>
        private readonly Dictionary<Texture2D, int> mTextures = new Dictionary<Texture2D, int>();
        private bool mDisposed;
        private SpriteRenderSettings mRenderSettings;
        /// <summary>
        /// True when the sort mode includes BackToFront or FrontToBack. Only then do depth changes
        /// force a re-sort and the depth sort run.
        /// </summary>
        private bool mSortElementsPositions;
        private bool mSort;
        /// <summary>
        /// mSpriteCount and mTotalFragments cover only visible, non-deferred sprites; the fragment
        /// total sums ResolveFragmentCount over those sprites.
        /// </summary>
        private int mSpriteCount;
        private int mTotalFragments;

        [UsedImplicitly]
        public SpriteLayer(
            [NotNull] object id,
            SpriteSortModes sortMode,
            [NotNull] BlendState blendState,
            [NotNull] SamplerState samplerState,
            [NotNull] DepthStencilState depthStencilState,
            [NotNull] RasterizerState rasterizerState,
            [NotNull] IGraphicsDeviceService graphicsDeviceService)
        {
            SetRenderSettings(sortMode, blendState, samplerState, depthStencilState, rasterizerState);
            SetId(id);
            // Starts dirty so that the first Draw sorts.
            mSort = true;
        }

        /// <summary>
        /// One per layer, since each layer sets its own depth order.
        /// </summary>
        private readonly SpriteLayerComparer DepthSorter = new SpriteLayerComparer();
        private static readonly SpriteVisibilityComparer VisibilitySorter = new SpriteVisibilityComparer();

        [UsedImplicitly]
        public object Id { get; private set; }

        private void SetId([NotNull] object id) => Id = id;

        /// <summary>
        /// 	Get the <see cref="SpriteRenderSettings" /> for the rendering pipeline.
        /// </summary>
        [UsedImplicitly]
        [NotNull]
        public SpriteRenderSettings RenderSettings => mRenderSettings;

        private void SetRenderSettings([NotNull] SpriteRenderSettings value)
        {
            // Settings come from SpriteRenderSettings.Acquire, so the previous value is released
            // before it is replaced. The value is null only on the first call, from the
            // constructor.
            mRenderSettings?.Release();

            mRenderSettings = value;
        }

        /// <summary>
        /// 	A rotation, scale, or translation to apply to all sprite elements; if <c>null</c>, no transformation
        ///     is applied.
        /// </summary>
        [UsedImplicitly]
        [CanBeNull]
        public Matrix? TransformationMatrix { get; set; }

        /// <inheritdoc />
        /// <summary>
        /// Release all resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        internal void AddItem([NotNull] SpriteRenderState spriteRenderState)
        {
            // Counting and event subscription wait for Draw, so a sprite added and removed before
            // the next Draw never touches the counts.
            mDeferredElements.Add(spriteRenderState);
            mElements.Add(spriteRenderState);

            spriteRenderState.ApplyPendingUpdates();
        }

        internal void RemoveAllItems()
        {
            int count = mElements.Count;

            // The count is captured first and index 0 is always taken, because each RemoveItem
            // call shrinks mElements.
            for (int i = 0; i < count; i++)
            {
                SpriteRenderState spriteRenderState = mElements[0];
                RemoveItem(spriteRenderState);
            }

            mSpriteCount = 0;
            mTotalFragments = 0;
            mTextures.Clear();
        }

        internal void RemoveItem([NotNull] SpriteRenderState spriteRenderState)
        {
            int spriteRenderStateIndex = mElements.IndexOf(spriteRenderState);

            if (spriteRenderStateIndex == -1)
                return;

            // A sprite still in the deferred list was never counted, so once it is unsubscribed
            // and removed the method stops.
            bool isDeferred = mDeferredElements.Remove(spriteRenderState);
            mElementsToSort.Remove(spriteRenderState);
            mSort = true;

            spriteRenderState.PropertiesChanged -= OnSpritePropertyChanged;
            mElements.RemoveAt(spriteRenderStateIndex);

            if (isDeferred)
                return;

            // Works out the visibility the sprite was counted with: if a visibility toggle is
            // still pending, the counted state is the opposite of the current one. Example: a
            // sprite counted as visible and then hidden has IsVisible false and a pending toggle,
            // so it is still decremented.
            bool initialVisible = spriteRenderState.IsVisible;

            if (spriteRenderState.IsVisibilityToggled())
                initialVisible = !initialVisible;

            if (initialVisible)
                DecrementSpriteCount(spriteRenderState);
        }

        internal void Draw([NotNull] ShaderParameterBinder shaderParameterBinder)
        {
            // Promotes sprites added since the last Draw: each is subscribed to changes, counted
            // if visible and has its pending updates applied.
            if (mDeferredElements.Count > 0)
            {
                for (int j = 0; j < mDeferredElements.Count; j++)
                {
                    SpriteRenderState spriteRenderState = mDeferredElements[j];
                    spriteRenderState.PropertiesChanged += OnSpritePropertyChanged;

                    if (spriteRenderState.IsVisible)
                        UpdateSpriteCount(spriteRenderState);

                    spriteRenderState.ApplyPendingUpdates();
                }

                mDeferredElements.Clear();
                mSort = true;
            }

            if (mElementsToSort.Count > 0)
            {
                for (int j = 0; j < mElementsToSort.Count; j++)
                {
                    SpriteRenderState spriteRenderState = mElementsToSort[j];

                    // A depth change matters only when depth sorting is on. A visibility flip
                    // always moves the sprite across the counted boundary, so it always forces a
                    // sort.
                    if (spriteRenderState.IsLayerDepthChanged() && mSortElementsPositions)
                        mSort = true;

                    if (spriteRenderState.IsVisibilityToggled())
                        mSort = true;

                    // A counted sprite is taken out with the texture and quad count it was counted
                    // with, before the pending state or frame change replaces them, and counted again
                    // with the new ones if it is visible now.
                    if (spriteRenderState.IsVisible != spriteRenderState.IsVisibilityToggled())
                        DecrementSpriteCount(spriteRenderState);

                    spriteRenderState.ApplyPendingUpdates();

                    if (spriteRenderState.IsVisible)
                        UpdateSpriteCount(spriteRenderState);
                }

                mElementsToSort.Clear();
            }

            // With nothing visible, sorting and all binder calls are skipped, and mSort stays set
            // for a later Draw.
            if (mSpriteCount == 0)
                return;

            if (mSort)
            {
                // The depth sort and DrawSprites use only the first mSpriteCount entries, so the
                // visibility sort must put the counted sprites at the front before depth order is
                // applied within that range.
                mElements.Sort(VisibilitySorter);
                if (mSortElementsPositions)
                    mElements.Sort(0, mSpriteCount, DepthSorter);

                mSort = false;
            }

            // Update render state properties
            Matrix? transform = TransformationMatrix;

            if (transform != null)
                shaderParameterBinder.SetTransform(TransformationMatrix.Value);

            shaderParameterBinder.SetBlendState(RenderSettings.BlendState);
            shaderParameterBinder.SetDepthStencilState(RenderSettings.DepthStencilState);
            shaderParameterBinder.SetRasterizerState(RenderSettings.RasterizerState);
            shaderParameterBinder.SetSamplerState(RenderSettings.SamplerState);
            shaderParameterBinder.SetEffect(null);
            // A null TransformationMatrix draws with the identity transform.
            shaderParameterBinder.SetTransform(TransformationMatrix ?? Matrix.Identity);

            // Draw sprites
            shaderParameterBinder.DrawSprites(mElements, mSpriteCount, mTextures.Count == 1, mTotalFragments);
        }

        private void UpdateSpriteCount([NotNull] SpriteRenderState spriteRenderState)
        {
            mSpriteCount++;
            mTotalFragments += spriteRenderState.ResolveFragmentCount();

            // Adds the texture with a count of 1 the first time it is seen; otherwise increments
            // its count.
            if (!mTextures.ContainsKey(spriteRenderState.GetCurrentTexture()))
                mTextures.Add(spriteRenderState.GetCurrentTexture(), 1);
            else
                mTextures[spriteRenderState.GetCurrentTexture()]++;
        }

        private void DecrementSpriteCount([NotNull] SpriteRenderState spriteRenderState)
        {
            // A texture's entry is removed when its count reaches zero, so mTextures.Count is the
            // number of distinct textures among the counted sprites.
            if (mTextures.ContainsKey(spriteRenderState.GetCurrentTexture()))
            {
                mTextures[spriteRenderState.GetCurrentTexture()]--;

                if (mTextures[spriteRenderState.GetCurrentTexture()] == 0)
                    mTextures.Remove(spriteRenderState.GetCurrentTexture());
            }

            mTotalFragments -= spriteRenderState.ResolveFragmentCount();
            mSpriteCount--;
        }

        private void Dispose(bool disposing)
        {
            if (!disposing)
                return;

            // Repeat calls return here, so the sprites are disposed and the settings released only
            // once.
            if (mDisposed)
                return;

            mDisposed = true;

            // Dispose image sprites
            foreach (SpriteRenderState image in mElements)
            {
                // Each held sprite is unsubscribed and then disposed, so the layer disposes every
                // sprite it still contains.
                image.PropertiesChanged -= OnSpritePropertyChanged;
                image.Dispose();
            }

            mElements.Clear();
            mRenderSettings.Release();
        }

        private void OnSpritePropertyChanged([NotNull] object sender, [NotNull] EventArgs e)
        {
            // The sprite was modified
            var elem = (SpriteRenderState) sender;

            // The Contains check keeps the queue free of duplicates, so a sprite changed several
            // times between draws is processed once.
            if (mElementsToSort.Contains(elem))
                return;

            mElementsToSort.Add(elem);
        }

        private void SetRenderSettings(
            SpriteSortModes sortMode,
            [NotNull] BlendState blendState,
            [NotNull] SamplerState samplerState,
            [NotNull] DepthStencilState depthStencilState,
            [NotNull] RasterizerState rasterizerState)
        {
            SetRenderSettings(SpriteRenderSettings.Acquire(sortMode, blendState, samplerState, depthStencilState, rasterizerState));

            // FrontToBack reverses the depth comparer's order, and either depth flag turns depth
            // sorting on.
            DepthSorter.SetReverse(EnumExtensions.HasFlag(sortMode, SpriteSortModes.FrontToBack));
            mSortElementsPositions = EnumExtensions.HasFlag(sortMode, SpriteSortModes.BackToFront) || EnumExtensions.HasFlag(sortMode, SpriteSortModes.FrontToBack);
        }
    }

    public sealed class SpriteLayerCollection : Collection<SpriteLayer>
    {
        /// <summary>
        /// Maps each layer's Id to the layer. Ids must be unique, because Dictionary.Add throws on
        /// a duplicate key.
        /// </summary>
        private readonly Dictionary<object, SpriteLayer> mLayersById = new Dictionary<object, SpriteLayer>();

        [CanBeNull]
        public SpriteLayer GetById([NotNull] object id)
        {
            // A missing id yields null, since TryGetValue leaves the default value.
            mLayersById.TryGetValue(id, out SpriteLayer layer);
            return layer;
        }

        protected override void ClearItems()
        {
            base.ClearItems();

            // Every layer is emptied of sprites before the lookup is dropped; the layers
            // themselves are not disposed.
            foreach (SpriteLayer layer in mLayersById.Values)
                layer.RemoveAllItems();

            mLayersById.Clear();
        }

        protected override void InsertItem(int index, [NotNull] SpriteLayer layer)
        {
            object id = layer.Id;
            // The layer is emptied of sprites and then registered. A duplicate Id throws from Add
            // before the list changes, but by then the sprites have already been removed.
            layer.RemoveAllItems();
            mLayersById.Add(id, layer);
            base.InsertItem(index, layer);
        }

        protected override void RemoveItem(int index)
        {
            SpriteLayer layer = this[index];
            layer.RemoveAllItems();
            mLayersById.Remove(layer.Id);
            base.RemoveItem(index);
        }

        protected override void SetItem(int index, [NotNull] SpriteLayer layer)
        {
            // The replaced layer is emptied and its Id unregistered before the new layer's Id is
            // added. Unlike InsertItem, the new layer keeps its sprites.
            SpriteLayer oldLayer = this[index];
            oldLayer.RemoveAllItems();
            object id = layer.Id;
            mLayersById.Remove(oldLayer.Id);
            mLayersById.Add(id, layer);
            base.SetItem(index, layer);
        }
    }
}
