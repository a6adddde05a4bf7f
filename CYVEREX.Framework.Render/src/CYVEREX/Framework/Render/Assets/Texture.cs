using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using CYVEREX.Framework.Content;

namespace CYVEREX.Framework.Render.Assets
{
    /// <summary>Represents texture asset.</summary>
    public sealed class Texture : Asset<Texture2D>
    {
        #region Constructors

        internal Texture(IContentManager contentManager) : base(contentManager)
        {
        }

        #endregion

        #region Public Properties

        /// <summary>Gets the surface format of the texture.</summary>
        public SurfaceFormat Format
        {
            get { return Content.Format; }
        }

        /// <summary>Gets the height, in pixels, of the texture.</summary>
        public int Height
        {
            get { return Content.Height; }
        }

        /// <summary>Gets the number of mipmap levels in the texture.</summary>
        public int LevelCount
        {
            get { return Content.LevelCount; }
        }

        /// <summary>Gets the name of the texture.</summary>
        public string Name
        {
            get { return Content.Name; }
        }

        /// <summary>Gets the bounding rectangle of the texture.</summary>
        public Rectangle Rectangle
        {
            // Always anchored at the origin and covering the whole texture, e.g. a 256x128 texture
            // gives (0, 0, 256, 128).
            get { return new Rectangle(0, 0, Width, Height); }
        }

        /// <summary>Gets the width, in pixels, of the texture.</summary>
        public int Width
        {
            get { return Content.Width; }
        }

        #endregion
    }
}
