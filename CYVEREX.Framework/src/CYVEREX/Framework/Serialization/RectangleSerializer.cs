namespace CYVEREX.Framework.Serialization
{
    #region Using Directives

    using System.IO;

    using Microsoft.Xna.Framework;

    using TalriTia.Net.Annotations;

    #endregion

    /// <summary>
    /// Writes and reads a <see cref="Rectangle"/> in binary form; Deserialize reads the fields in the order Serialize writes them.
    /// </summary>
    [UsedImplicitly(ImplicitUseTargetFlags.WithMembers)]
    public static class RectangleSerializer
    {
        #region Public Methods and Operators

        /// <summary>
        /// Reads a value written by <see cref="Serialize"/>.
        /// </summary>
        public static Rectangle Deserialize([NotNull] BinaryReader binaryReader)
        {
            int x = binaryReader.ReadInt32();
            int y = binaryReader.ReadInt32();
            int width = binaryReader.ReadInt32();
            int height = binaryReader.ReadInt32();
            return new Rectangle(x, y, width, height);
        }

        /// <summary>
        /// Writes the value.
        /// </summary>
        public static void Serialize(Rectangle value, [NotNull] BinaryWriter binaryWriter)
        {
            binaryWriter.Write(value.X);
            binaryWriter.Write(value.Y);
            binaryWriter.Write(value.Width);
            binaryWriter.Write(value.Height);
        }

        #endregion
    }
}
