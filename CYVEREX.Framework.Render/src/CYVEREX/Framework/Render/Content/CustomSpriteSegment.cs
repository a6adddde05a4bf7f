/*
 * Holds one quad as sixteen public floats: an X and Y vertex position and an X and Y texture
 * coordinate for each of the four corners. The Vector2 properties only pack and unpack pairs of
 * those fields and are marked SerializerIgnore, while CustomSpriteSegmentSerializer reads and
 * writes the raw fields directly. Equality compares all sixteen floats exactly, and the operators,
 * the object override and GetHashCode all use that same field set, so equal segments also hash
 * alike. As a mutable struct it is copied on assignment, so edits only affect the variable they
 * are made on.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using TalriTia.Net.Annotations;
using Microsoft.Xna.Framework;
using CYVEREX.Framework.Serialization;
using NotNullAttribute = TalriTia.Net.Annotations.NotNullAttribute;

namespace CYVEREX.Framework.Render.Content
{
    /// <summary>Represents custom sprite.</summary>
    public struct CustomSpriteSegment
    {
        #region Public Fields

        /// <summary>
        /// Corner fields are declared bottom-left, bottom-right, top-left, top-right, texture
        /// before vertex. Equals, GetHashCode and the serializer all use this same order, so adding
        /// or reordering a field means updating each of them.
        /// </summary>
        [SuppressMessage(
            "Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields",
            Justification = "As designed.")]
        public float BottomLeftTextureX;

        [SuppressMessage(
            "Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields",
            Justification = "As designed.")]
        public float BottomLeftTextureY;

        [SuppressMessage(
            "Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields",
            Justification = "As designed.")]
        public float BottomLeftVertexX;

        [SuppressMessage(
            "Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields",
            Justification = "As designed.")]
        public float BottomLeftVertexY;

        [SuppressMessage(
            "Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields",
            Justification = "As designed.")]
        public float BottomRightTextureX;

        [SuppressMessage(
            "Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields",
            Justification = "As designed.")]
        public float BottomRightTextureY;

        [SuppressMessage(
            "Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields",
            Justification = "As designed.")]
        public float BottomRightVertexX;

        [SuppressMessage(
            "Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields",
            Justification = "As designed.")]
        public float BottomRightVertexY;

        /// <summary>
        /// These sixteen fields are the whole state of a segment; nothing is derived or cached from
        /// them.
        /// </summary>
        [SuppressMessage(
            "Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields",
            Justification = "As designed.")]
        public float TopLeftTextureX;

        [SuppressMessage(
            "Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields",
            Justification = "As designed.")]
        public float TopLeftTextureY;

        [SuppressMessage(
            "Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields",
            Justification = "As designed.")]
        public float TopLeftVertexX;

        [SuppressMessage(
            "Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields",
            Justification = "As designed.")]
        public float TopLeftVertexY;

        [SuppressMessage(
            "Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields",
            Justification = "As designed.")]
        public float TopRightTextureX;

        [SuppressMessage(
            "Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields",
            Justification = "As designed.")]
        public float TopRightTextureY;

        [SuppressMessage(
            "Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields",
            Justification = "As designed.")]
        public float TopRightVertexX;

        [SuppressMessage(
            "Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields",
            Justification = "As designed.")]
        public float TopRightVertexY;

        #endregion

        #region Public Properties

        /// <summary>Gets or sets bottom left texture coordinates.</summary>
        [SerializerIgnore]
        public Vector2 BottomLeftTextureCoordinates
        {
            // Builds a fresh Vector2 on each call, so changing the returned vector's X or Y leaves
            // the fields untouched; assign the whole property instead.
            get { return new Vector2(BottomLeftTextureX, BottomLeftTextureY); }
            set
            {
                // Both components are written. If this is set on a local copy of the struct, the
                // original segment keeps its old values.
                BottomLeftTextureX = value.X;
                BottomLeftTextureY = value.Y;
            }
        }

        /// <summary>Gets or sets bottom left vertex.</summary>
        [SerializerIgnore]
        public Vector2 BottomLeftVertex
        {
            get { return new Vector2(BottomLeftVertexX, BottomLeftVertexY); }
            set
            {
                BottomLeftVertexX = value.X;
                BottomLeftVertexY = value.Y;
            }
        }

        /// <summary>Gets or sets bottom right texture coordinates.</summary>
        [SerializerIgnore]
        public Vector2 BottomRightTextureCoordinates
        {
            get { return new Vector2(BottomRightTextureX, BottomRightTextureY); }
            set
            {
                BottomRightTextureX = value.X;
                BottomRightTextureY = value.Y;
            }
        }

        /// <summary>Gets or sets bottom right vertex.</summary>
        [SerializerIgnore]
        public Vector2 BottomRightVertex
        {
            get { return new Vector2(BottomRightVertexX, BottomRightVertexY); }
            set
            {
                BottomRightVertexX = value.X;
                BottomRightVertexY = value.Y;
            }
        }

        /// <summary>Gets or sets top left texture coordinates.</summary>
        [SerializerIgnore]
        public Vector2 TopLeftTextureCoordinates
        {
            get { return new Vector2(TopLeftTextureX, TopLeftTextureY); }
            set
            {
                TopLeftTextureX = value.X;
                TopLeftTextureY = value.Y;
            }
        }

        /// <summary>Gets or sets top left vertex.</summary>
        [SerializerIgnore]
        public Vector2 TopLeftVertex
        {
            get { return new Vector2(TopLeftVertexX, TopLeftVertexY); }
            set
            {
                TopLeftVertexX = value.X;
                TopLeftVertexY = value.Y;
            }
        }

        /// <summary>Gets or sets top right texture coordinates.</summary>
        [SerializerIgnore]
        public Vector2 TopRightTextureCoordinates
        {
            get { return new Vector2(TopRightTextureX, TopRightTextureY); }
            set
            {
                TopRightTextureX = value.X;
                TopRightTextureY = value.Y;
            }
        }

        /// <summary>Gets or sets top right vertex.</summary>
        [SerializerIgnore]
        public Vector2 TopRightVertex
        {
            get { return new Vector2(TopRightVertexX, TopRightVertexY); }
            set
            {
                TopRightVertexX = value.X;
                TopRightVertexY = value.Y;
            }
        }

        #endregion

        #region Operators

        /// <summary>
        /// Delegates to the typed Equals, so == compares field by field with no tolerance: two
        /// segments whose values differ only by floating-point rounding compare unequal.
        /// </summary>
        public static bool operator ==(CustomSpriteSegment left, CustomSpriteSegment right)
        {
            return left.Equals(right);
        }

        /// <summary>
        /// Defined as the exact negation of Equals, so == and != never both hold for the same pair.
        /// </summary>
        public static bool operator !=(CustomSpriteSegment left, CustomSpriteSegment right)
        {
            return !left.Equals(right);
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Uses float.Equals rather than ==, so a NaN field matches a NaN in the other segment. A
        /// segment holding NaN therefore still equals itself and can be found in hashed
        /// collections.
        /// </summary>
        public bool Equals(CustomSpriteSegment other)
        {
            // The && chain stops at the first differing field; the order affects only speed, not
            // the result.
            return
                other.BottomLeftTextureX.Equals(BottomLeftTextureX) &&
                other.BottomLeftTextureY.Equals(BottomLeftTextureY) &&
                other.BottomLeftVertexX.Equals(BottomLeftVertexX) &&
                other.BottomLeftVertexY.Equals(BottomLeftVertexY) &&
                other.BottomRightTextureX.Equals(BottomRightTextureX) &&
                other.BottomRightTextureY.Equals(BottomRightTextureY) &&
                other.BottomRightVertexX.Equals(BottomRightVertexX) &&
                other.BottomRightVertexY.Equals(BottomRightVertexY) &&
                other.TopLeftTextureX.Equals(TopLeftTextureX) &&
                other.TopLeftTextureY.Equals(TopLeftTextureY) &&
                other.TopLeftVertexX.Equals(TopLeftVertexX) &&
                other.TopLeftVertexY.Equals(TopLeftVertexY) &&
                other.TopRightTextureX.Equals(TopRightTextureX) &&
                other.TopRightTextureY.Equals(TopRightTextureY) &&
                other.TopRightVertexX.Equals(TopRightVertexX) &&
                other.TopRightVertexY.Equals(TopRightVertexY);
        }

        /// <summary>
        /// Handles boxed segments, for example one stored as object or in a non-generic collection.
        /// </summary>
        public override bool Equals([CanBeNull] object obj)
        {
            // Null can never be a boxed segment, so it is rejected before GetType would be called
            // on it.
            if (obj == null)
            {
                return false;
            }
            // The exact type test rejects any other boxed value, such as a Vector2, before the
            // unboxing cast, which would otherwise throw InvalidCastException.
            return obj.GetType() == typeof(CustomSpriteSegment) && Equals((CustomSpriteSegment)obj);
        }

        /// <summary>
        /// Hashes the same sixteen fields that Equals compares, so segments that are equal always
        /// produce the same hash code.
        /// </summary>
        public override int GetHashCode()
        {
            // Seeds with the first field's hash. Each later step multiplies the running value by
            // 397 and then XORs in the next field's hash.
            var hashCode = BottomLeftTextureX.GetHashCode();
            // The multiply shifts earlier bits before each XOR, so the result depends on which
            // field holds which value. With hashes a and b for the first two fields, the value is
            // a*397 ^ b; swapping them gives b*397 ^ a, which usually differs.
            hashCode = (hashCode * 397) ^ BottomLeftTextureY.GetHashCode();
            hashCode = (hashCode * 397) ^ BottomLeftVertexX.GetHashCode();
            hashCode = (hashCode * 397) ^ BottomLeftVertexY.GetHashCode();
            hashCode = (hashCode * 397) ^ BottomRightTextureX.GetHashCode();
            hashCode = (hashCode * 397) ^ BottomRightTextureY.GetHashCode();
            hashCode = (hashCode * 397) ^ BottomRightVertexX.GetHashCode();
            hashCode = (hashCode * 397) ^ BottomRightVertexY.GetHashCode();
            hashCode = (hashCode * 397) ^ TopLeftTextureX.GetHashCode();
            hashCode = (hashCode * 397) ^ TopLeftTextureY.GetHashCode();
            hashCode = (hashCode * 397) ^ TopLeftVertexX.GetHashCode();
            hashCode = (hashCode * 397) ^ TopLeftVertexY.GetHashCode();
            hashCode = (hashCode * 397) ^ TopRightTextureX.GetHashCode();
            hashCode = (hashCode * 397) ^ TopRightTextureY.GetHashCode();
            hashCode = (hashCode * 397) ^ TopRightVertexX.GetHashCode();
            hashCode = (hashCode * 397) ^ TopRightVertexY.GetHashCode();
            // Overflow from the repeated multiplications wraps around in C#'s default unchecked
            // context rather than throwing.
            return hashCode;
        }

        #endregion
    }
}
