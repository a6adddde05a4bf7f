namespace CYVEREX.Framework.Core.Extensions
{
    using Microsoft.Xna.Framework;

    /// <summary>
    /// Extension methods for <see cref="Vector2" />.
    /// </summary>
    public static class Vector2Extensions
    {
        /// <summary>
        /// Divides component by component. A component whose divisor is zero gives zero instead of
        /// an infinite or undefined value.
        /// </summary>
        /// <param name="dividend">The vector to divide.</param>
        /// <param name="divisor">The vector to divide by.</param>
        /// <returns>The component-wise quotient.</returns>
        public static Vector2 SafeDivide(this Vector2 dividend, Vector2 divisor)
        {
            return new Vector2(
                divisor.X == 0 ? 0 : dividend.X / divisor.X,
                divisor.Y == 0 ? 0 : dividend.Y / divisor.Y);
        }
    }
}
