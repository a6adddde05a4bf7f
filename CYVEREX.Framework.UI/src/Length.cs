/*
 * Holds a layout length as a value paired with a unit type, fixed once constructed. Auto carries
 * NaN as its value and Star carries a weight of 1. The IsAuto, IsPixel and IsStar checks look only
 * at the unit, while equality requires both the value and the unit to match.
 */
using System;
using TalriTia.Net.Annotations;
using Microsoft.Xna.Framework;

namespace CYVEREX.Framework.UI
{
    public struct Length
    {
        private readonly UnitType unitType;

        private readonly float value;

        public Length(float value, UnitType unitType)
        {
            this.value = value;
            this.unitType = unitType;
        }

        public static Length Auto
        {
            // NaN marks the value as unset; Measurement.Fix turns every non-pixel length into 0 in
            // any case.
            get { return new Length(float.NaN, UnitType.Auto); }
        }

        public static Length Star
        {
            get { return new Length(1, UnitType.Star); }
        }

        public UnitType UnitType
        {
            get { return unitType; }
        }

        public float Value
        {
            get { return value; }
        }

        public static bool operator ==(Length point1, Length point2)
        {
            return point1.Equals(point2);
        }

        public static bool operator !=(Length point1, Length point2)
        {
            return !point1.Equals(point2);
        }

        public bool Equals(Length other)
        {
            // float.Equals counts NaN as equal to NaN, so Auto == Auto is true even though NaN ==
            // NaN is false with the plain operator.
            return other.Value.Equals(Value) && other.UnitType == UnitType;
        }

        public override bool Equals([NotNull] object obj)
        {
            if (obj.GetType() != typeof (Length))
                return false;

            var other = (Length) obj;
            return other.Value.Equals(Value) && other.UnitType == UnitType;
        }

        public override int GetHashCode()
        {
            return UnitType.GetHashCode()*197 ^ Value.GetHashCode();
        }

        public bool IsAuto()
        {
            return unitType == UnitType.Auto;
        }

        public bool IsPixel()
        {
            return unitType == UnitType.Pixel;
        }

        public bool IsStar()
        {
            return unitType == UnitType.Star;
        }
    }
}
