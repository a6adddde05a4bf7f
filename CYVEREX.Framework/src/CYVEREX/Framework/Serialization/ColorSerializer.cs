namespace CYVEREX.Framework.Serialization
{
    #region Using Directives

    using System.IO;

    using Microsoft.Xna.Framework;

    using TalriTia.Net.Annotations;

    #endregion

    /// <summary>
    /// Writes and reads a <see cref="Color"/> in binary form; Deserialize reads the fields in the order Serialize writes them.
    /// </summary>
    [UsedImplicitly(ImplicitUseTargetFlags.WithMembers)]
    public static class ColorSerializer
    {
        #region Public Methods and Operators

        /// <summary>
        /// Reads a value written by <see cref="Serialize"/>.
        /// </summary>
        public static Color Deserialize([NotNull] BinaryReader binaryReader)
        {
            return new Color { PackedValue = binaryReader.ReadUInt32() };
        }

        /// <summary>
        /// Writes the value.
        /// </summary>
        public static void Serialize(Color value, [NotNull] BinaryWriter binaryWriter)
        {
            binaryWriter.Write(value.PackedValue);
        }

        #endregion
    }
}
