using TalriTia.Net.Annotations;
using Microsoft.Xna.Framework.Graphics;

namespace CYVEREX.Framework.Render {
    [UsedImplicitly(ImplicitUseKindFlags.Default, ImplicitUseTargetFlags.WithMembers)]
    public abstract class RenderTarget {
        #region Variables

        [NotNull] private readonly IGraphicsDeviceService _graphicsDeviceService;

        #endregion
        #region Constructors

        protected RenderTarget([NotNull] IGraphicsDeviceService graphicsDeviceService) {
            _graphicsDeviceService = graphicsDeviceService;
        }

        #endregion
        #region Properties

        public abstract int Height { get; }

        public abstract int Width { get; }

        [NotNull]
        protected IGraphicsDeviceService GraphicsDeviceService {
            get { return _graphicsDeviceService; }
        }

        /// <summary>
        /// Null means there is no off-screen binding, so the target is treated as the screen.
        /// </summary>
        [CanBeNull]
        protected internal abstract RenderTargetBinding? Binding { get; }

        #endregion
    }
}
