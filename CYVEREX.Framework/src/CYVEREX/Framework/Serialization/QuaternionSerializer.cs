namespace CYVEREX.Framework.Serialization
{
    #region Using Directives

    using System.IO;

    using Microsoft.Xna.Framework;

    using TalriTia.Net.Annotations;

    #endregion

    /// <summary>
    /// Writes and reads a <see cref="Quaternion"/> in binary form; Deserialize reads the fields in the order Serialize writes them.
    /// </summary>
    [UsedImplicitly(ImplicitUseTargetFlags.WithMembers)]
    public static class QuaternionSerializer
    {
        #region Public Methods and Operators

        /// <summary>
        /// Reads a value written by <see cref="Serialize"/>.
        /// </summary>
        public static Quaternion Deserialize([NotNull] BinaryReader binaryReader)
        {
            float x = binaryReader.ReadSingle();
            float y = binaryReader.ReadSingle();
            float z = binaryReader.ReadSingle();
            float w = binaryReader.ReadSingle();
            return new Quaternion(x, y, z, w);
        }

        /// <summary>
        /// Writes the value.
        /// </summary>
        public static void Serialize(Quaternion value, [NotNull] BinaryWriter binaryWriter)
        {
            binaryWriter.Write(value.X);
            binaryWriter.Write(value.Y);
            binaryWriter.Write(value.Z);
            binaryWriter.Write(value.W);
        }

        #endregion
    }
}
