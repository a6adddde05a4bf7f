/*
 * Tests flag bits on any enum by widening both values to ulong and masking.
 */
namespace TalriTia.Net.Extensions
{
	using System;
	using System.Globalization;
	using Annotations;

	[UsedImplicitly(ImplicitUseKindFlags.Assign | ImplicitUseKindFlags.Access | ImplicitUseKindFlags.InstantiatedWithFixedConstructorSignature, ImplicitUseTargetFlags.WithMembers)]
	public static class EnumExtensions
	{
		#region Methods

		public static bool HasFlag ([NotNull]
			this Enum value,
			[NotNull]
			Enum valueToCheck)
		{
			if (value.GetType () != valueToCheck.GetType ()) {
				throw new ArgumentException ("The specified enum value types do not match.");
			}

			ulong valueToCheckNumber = valueToCheck.ToUInt64 ();
			// True only when every bit of valueToCheck is set: 6 & 4 = 4 gives true, 6 & 9 = 0
			// gives false, and zero always gives true.
			return (value.ToUInt64 () & valueToCheckNumber) == valueToCheckNumber;
		}

		internal static ulong ToUInt64 ([NotNull]
			this Enum value)
		{
			switch (Convert.GetTypeCode (value)) {
				case TypeCode.Int16:
				case TypeCode.Int32:
				case TypeCode.SByte:
				case TypeCode.Int64:
					// Signed values sign-extend, so an Int32 enum holding -1 becomes
					// 0xFFFFFFFFFFFFFFFF.
					return ((ulong)Convert.ToInt64 (value, CultureInfo.InvariantCulture));
				case TypeCode.Byte:
				case TypeCode.UInt16:
				case TypeCode.UInt32:
				case TypeCode.UInt64:
					return (Convert.ToUInt64 (value, CultureInfo.InvariantCulture));
				default:
					throw new InvalidOperationException ("Unknown enum type.");
			}
		}

		#endregion
	}
}
