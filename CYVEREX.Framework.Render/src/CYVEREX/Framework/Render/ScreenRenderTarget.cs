using TalriTia.Net.Annotations;
using Microsoft.Xna.Framework.Graphics;

namespace CYVEREX.Framework.Render {
    /// <summary>
    /// Draws to the back buffer, so its size follows the device's presentation parameters.
    /// </summary>
    public sealed class ScreenRenderTarget : RenderTarget {
        #region Constructors

        public ScreenRenderTarget([NotNull] IGraphicsDeviceService graphicsDeviceService)
            : base(graphicsDeviceService) {
        }

        #endregion
        #region Properties
        
        public override int Height {
            get {
                // Reports 0 while no graphics device exists, so layout code gets a 0 by 0 size
                // instead of an exception.
                if (GetPresentationParameters() == null) {
                    return 0;
                }

                return GetPresentationParameters().BackBufferHeight;
            }
        }

        public override int Width {
            get {
                if (GetPresentationParameters() == null) {
                    return 0;
                }

                return GetPresentationParameters().BackBufferWidth;
            }
        }

        protected internal override RenderTargetBinding? Binding {
            // Always null, so RenderPass marks a lone screen target as full screen and never binds
            // it.
            get { return null; }
        }

        #endregion
        #region Methods

        private PresentationParameters GetPresentationParameters() {
            if (GraphicsDeviceService.GraphicsDevice == null) {
                return null;
            }

            return GraphicsDeviceService.GraphicsDevice.PresentationParameters;
        }

        #endregion
    }
}
