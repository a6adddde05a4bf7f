/*
 * Builds a progress bar's visuals from its skin. A second SpriteSkin over the same content item,
 * aimed at the "#progress_bar#" entry, is built into a fill sprite renderer at a small layer-depth
 * offset. A ProgressBarClipRegionUpdater added to the control's functionalities keeps that
 * renderer's clip region in step with the bar's position, progress, maximum and orientation
 * through bindings. The control's own skin is then built too, but only when the fill renderer
 * exposes a state named "#progress_bar#".
 */
using TalriTia.Net.Annotations;

using Microsoft.Xna.Framework;

using System;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

using CYVEREX.Framework.Bindings;
using CYVEREX.Framework.Content;
using CYVEREX.Framework.DependencyInjection;
using CYVEREX.Framework.Render;
using CYVEREX.Framework.Render.Content;
using CYVEREX.Framework.Render.Sprites;
using CYVEREX.Framework.Templates;
using CYVEREX.Framework.UI.Controls;
using CYVEREX.Framework.UI.Skins;
using NotNullAttribute = TalriTia.Net.Annotations.NotNullAttribute;

namespace CYVEREX.Framework.UI.Templates
{
    public class ProgressBarTemplate : ControlTemplate<ProgressBar>
    {
        private readonly Guid _guid = new Guid("00000000-0000-0000-0000-000000000001");

        public override Guid Guid
        {
            get
            {
                return _guid;
            }
        }

        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "Will be disposed later.")]
        protected override void Build(ProgressBar gameEntity, IInstanceResolver instanceResolver, ref IResourceDisposeManager resourceDisposeManager, ref IDataContextBinder dataContextBinder)
        {
            var sprite = Skin as SpriteSkin;
            var progressBarSkin = new SpriteSkin(sprite.ContentItem, "#progress_bar#");
            // Gives the fill sprite a layer depth 0.01 apart from the skin's, so fill and base
            // skin do not draw at the same depth.
            progressBarSkin.LayerDepthOffset = 0.01f;

            var spriteRenderer = (SpriteRenderer)progressBarSkin.BuildSkin(gameEntity, instanceResolver);

            // The updater is handed the fill renderer directly and is driven by the four bindings
            // below; adding it to Functionalities attaches it to the control.
            var progressBarClipRegionUpdater = new ProgressBarClipRegionUpdater(spriteRenderer);
            progressBarClipRegionUpdater.SetBinding(ProgressBarClipRegionUpdater.PositionProperty, gameEntity, Control.ActualPositionProperty);
            progressBarClipRegionUpdater.SetBinding(ProgressBarClipRegionUpdater.ProgressBarValueProperty, gameEntity, ProgressBar.ProgressProperty);
            progressBarClipRegionUpdater.SetBinding(ProgressBarClipRegionUpdater.MaximumProgressBarValueProperty, gameEntity, ProgressBar.MaximumProgressValueProperty);
            progressBarClipRegionUpdater.SetBinding(ProgressBarClipRegionUpdater.IsVerticalProgressBarProperty, gameEntity, ProgressBar.IsVerticalProperty);
            gameEntity.Functionalities.Add(progressBarClipRegionUpdater);

            ReadOnlyCollection<SpriteState> baseSpriteStates = spriteRenderer.States;
            // The base skin is built only when the fill renderer lists a state named
            // "#progress_bar#"; otherwise the control gets only the fill sprite.
            if (baseSpriteStates.Any(e => e.Name == "#progress_bar#"))
            {
                Skin.BuildSkin(gameEntity, instanceResolver);
            }
        }
    }
}
