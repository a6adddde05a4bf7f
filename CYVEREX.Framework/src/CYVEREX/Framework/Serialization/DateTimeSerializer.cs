namespace CYVEREX.Framework.Serialization
{
    #region Using Directives

    using System;
    using System.IO;

    using TalriTia.Net.Annotations;

    #endregion

    /// <summary>
    /// Writes and reads a <see cref="DateTime"/> in binary form; Deserialize reads the fields in the order Serialize writes them.
    /// </summary>
    [UsedImplicitly(ImplicitUseTargetFlags.WithMembers)]
    public static class DateTimeSerializer
    {
        #region Public Methods and Operators

        /// <summary>
        /// Reads a value written by <see cref="Serialize"/>.
        /// </summary>
        public static DateTime Deserialize([NotNull] BinaryReader binaryReader)
        {
            return DateTime.FromBinary(binaryReader.ReadInt64());
        }

        /// <summary>
        /// Writes the value.
        /// </summary>
        public static void Serialize(DateTime value, [NotNull] BinaryWriter binaryWriter)
        {
            binaryWriter.Write(value.ToBinary());
        }

        #endregion
    }
}
