using Microsoft.Xna.Framework;

namespace CYVEREX.Framework.Render
{
    /// <summary>
    ///     Represents camera with position and orientation.
    /// </summary>
    public class Camera : Attitude
    {
        #region Fields

        /// <summary>
        /// Values are stored as given with no range check, so keeping the near plane positive and
        /// below the far plane is up to the caller.
        /// </summary>
        private float _farClipPlane = 1000.0f;

        /// <summary>
        /// Stored in radians, and the setter expects radians too: the 45 degree default is about
        /// 0.785.
        /// </summary>
        private float _fov = MathHelper.ToRadians(45.0f);

        private float _nearClipPlane = 1.0f;

        #endregion

        #region Public Properties

        /// <summary>
        ///     Gets or sets far plane distance.
        /// </summary>
        public float FarClipPlane
        {
            get { return _farClipPlane; }
            set { _farClipPlane = value; }
        }

        /// <summary>
        ///     Gets or sets field of view.
        /// </summary>
        public float Fov
        {
            get { return _fov; }
            set { _fov = value; }
        }

        /// <summary>
        ///     Gets or sets near plane distance.
        /// </summary>
        public float NearClipPlane
        {
            get { return _nearClipPlane; }
            set { _nearClipPlane = value; }
        }

        #endregion
    }
}
