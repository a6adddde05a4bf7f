/*
 * Layout helpers for vectors, lengths and thicknesses in which NaN means an unset value. The Fix
 * overloads replace NaN with 0, and Normalize clamps a size to its min and max per axis while
 * leaving unset axes alone. The other helpers combine sizes, map an alignment to a fraction, and
 * hit-test a point against a scaled rectangle.
 */
using System;
using Microsoft.Xna.Framework;

namespace CYVEREX.Framework.UI
{
    public static class Measurement
    {
        public static Vector2 NaNVector
        {
            get { return new Vector2(float.NaN); }
        }

        public static Vector2 Fix(this Vector2 vector2)
        {
            return new Vector2(float.IsNaN(vector2.X) ? 0 : vector2.X, float.IsNaN(vector2.Y) ? 0 : vector2.Y);
        }

        /// <summary>
        /// Only pixel lengths yield a number: a 20-pixel length gives 20, while Star (value 1) and
        /// Auto (NaN) both give 0.
        /// </summary>
        public static float Fix(this Length length)
        {
            if (!length.IsPixel())
                return 0;

            if (!float.IsNaN(length.Value))
                return length.Value;

            return 0;
        }

        public static Thickness Fix(this Thickness thickness)
        {
            return new Thickness(float.IsNaN(thickness.Left) ? 0 : thickness.Left,
                float.IsNaN(thickness.Top) ? 0 : thickness.Top, float.IsNaN(thickness.Right) ? 0 : thickness.Right,
                float.IsNaN(thickness.Bottom) ? 0 : thickness.Bottom);
        }

        public static bool IsInvalid(this Vector2 vector)
        {
            return float.IsNaN(vector.X) || float.IsNaN(vector.Y);
        }

        /// <summary>
        /// Half-open test, with the left and top edges inclusive and the right and bottom edges
        /// exclusive. Size and extension are scaled but the position is not: position X 10, size
        /// 100, Left 5, Right 0 and scale 2 accept X in [0, 210).
        /// </summary>
        public static bool IsInRectangle(Vector2 currentValue, Vector2 measuredPosition, Vector2 measuredSize,
            Thickness extensionArea, Vector2 scale)
        {
            return currentValue.X >= measuredPosition.X - extensionArea.Left*scale.X &&
                   currentValue.X < measuredPosition.X + (measuredSize.X + extensionArea.Right)*scale.X &&
                   currentValue.Y >= measuredPosition.Y - extensionArea.Top*scale.Y &&
                   currentValue.Y < measuredPosition.Y + (measuredSize.Y + extensionArea.Bottom)*scale.Y;
        }

        /// <summary>
        /// Component-wise maximum, e.g. (10, 40) joined with (30, 20) gives (30, 40).
        /// </summary>
        public static Vector2 Join(this Vector2 firstSource, Vector2 source)
        {
            return new Vector2(Math.Max(source.X, firstSource.X), Math.Max(source.Y, firstSource.Y));
        }

        public static Vector2 Extend(this Vector2 source, Thickness thickness)
        {
            return new Vector2(source.X + thickness.Left + thickness.Right, source.Y + thickness.Top + thickness.Bottom);
        }

        /// <summary>
        /// Gives the fraction of the free space placed before the element; any value other than
        /// Near, Center or Far falls back to 0.
        /// </summary>
        public static float CalculateAlign(this Alignment alignment)
        {
            float retAlignment = 0;
            switch (alignment)
            {
                case Alignment.Near:
                    retAlignment = 0;
                    break;
                case Alignment.Center:
                    retAlignment = 0.5f;
                    break;
                case Alignment.Far:
                    retAlignment = 1;
                    break;
            }
            return retAlignment;
        }

        /// <summary>
        /// Min is applied before max, so when the two conflict max wins: width 50 with min 80 and
        /// max 60 gives 60. A NaN size axis stays NaN, and a NaN bound is skipped.
        /// </summary>
        public static Vector2 Normalize(Vector2 size, Vector2 minSize, Vector2 maxSize)
        {
            float width = size.X;
            float height = size.Y;
            if (!float.IsNaN(width))
            {
                if (!float.IsNaN(minSize.X))
                    width = Math.Max(width, minSize.X);
                if (!float.IsNaN(maxSize.X))
                    width = Math.Min(width, maxSize.X);
            }
            if (!float.IsNaN(height))
            {
                if (!float.IsNaN(minSize.Y))
                    height = Math.Max(height, minSize.Y);
                if (!float.IsNaN(maxSize.Y))
                    height = Math.Min(height, maxSize.Y);
            }
            return new Vector2(width, height);
        }
    }
}
