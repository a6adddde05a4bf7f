using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using TalriTia.Net.Annotations;
using Microsoft.Xna.Framework.Graphics;

namespace CYVEREX.Framework.Render {
    /// <summary>
    /// One pass over a fixed set of render targets, with a layout that sets their viewports.
    /// </summary>
    public sealed class RenderPass {
        #region Variables

        [NotNull] private readonly List<RenderTarget> _renderTargets;

        private bool _isFullScreen;
        private bool _enabled;
        private ViewportLayout _viewportLayout;
        private ReadOnlyCollection<RenderTarget> _renderTargetsRO;
        private RenderTargetBinding[] _bindings;

        #endregion
        #region Constructors

        public RenderPass(
            [NotNull] IEnumerable<RenderTarget> renderTargets,
            [NotNull] ViewportLayout viewportLayout) {
            // The targets are copied once, so later changes to the caller's sequence do not affect
            // the pass.
            _renderTargets = renderTargets.ToList();
            ViewportLayout = viewportLayout;
            RenderTargets = new ReadOnlyCollection<RenderTarget>(_renderTargets);

            // A lone screen target marks the pass full screen and returns before bindings are set.
            // GetRenderTargetBindings then returns null for that pass.
            if (_renderTargets.Count == 1) {
                if (_renderTargets[0] is ScreenRenderTarget) {
                    IsFullScreen = true;
                    return;
                }
            }

            // Targets with no binding, such as screen targets, are skipped. With no bound targets
            // the result is an empty array, not null.
            SetBindings(_renderTargets
                    .Where(renderTarget => renderTarget.Binding.HasValue)
                    .Select(renderTarget => renderTarget.Binding.GetValueOrDefault())
                    .ToArray());
        }

        #endregion
        #region Properties

        [UsedImplicitly]
        public bool IsFullScreen {
            get { return _isFullScreen; }
            set { _isFullScreen = value; }
        }

        [UsedImplicitly]
        public bool Enabled {
            // Defaults to false. Nothing in the constructor enables the pass.
            get { return _enabled; }
            set { _enabled = value; }
        }

        [UsedImplicitly]
        [NotNull]
        public ReadOnlyCollection<RenderTarget> RenderTargets {
            get { return _renderTargetsRO; }
            private set { _renderTargetsRO = value; }
        }

        [NotNull]
        public ViewportLayout ViewportLayout {
            get { return _viewportLayout; }
            private set { _viewportLayout = value; }
        }

        #endregion
        #region Methods

        [NotNull]
        internal RenderTargetBinding[] GetRenderTargetBindings() {
            return _bindings;
        }

        private void SetBindings([NotNull] RenderTargetBinding[] bindings) {
            _bindings = bindings;
        }

        /// <summary>
        /// All targets are passed to the layout, including screen targets that have no binding.
        /// </summary>
        internal void ApplyLayout() {
            ViewportLayout.UpdateViewports(RenderTargets);
        }

        #endregion
    }
}
