/*
 * Converts a CustomSpriteSegment to and from a binary stream as sixteen consecutive 4-byte floats,
 * 64 bytes per segment, with no header or length prefix. Deserialize reads the fields in exactly
 * the order Serialize writes them, so the two methods must change together or stored data will
 * load into the wrong corners.
 */
using System.IO;
using TalriTia.Net.Annotations;

namespace CYVEREX.Framework.Render.Content
{
    /// <summary>Represents serializer for CustomSpriteSegment.</summary>
    [UsedImplicitly(ImplicitUseTargetFlags.WithMembers)]
    public static class CustomSpriteSegmentSerializer
    {
        #region Public Methods and Operators

        /// <summary>
        /// Object-initializer assignments run top to bottom, so each ReadSingle fills the field
        /// written at the same position by Serialize. A stream with fewer than 64 bytes left makes
        /// ReadSingle throw EndOfStreamException, and no segment is returned.
        /// </summary>
        public static CustomSpriteSegment Deserialize([NotNull] BinaryReader binaryReader)
        {
            return new CustomSpriteSegment
            {
                BottomLeftTextureX = binaryReader.ReadSingle(),
                BottomLeftTextureY = binaryReader.ReadSingle(),
                BottomLeftVertexX = binaryReader.ReadSingle(),
                BottomLeftVertexY = binaryReader.ReadSingle(),
                BottomRightTextureX = binaryReader.ReadSingle(),
                BottomRightTextureY = binaryReader.ReadSingle(),
                BottomRightVertexX = binaryReader.ReadSingle(),
                BottomRightVertexY = binaryReader.ReadSingle(),
                TopLeftTextureX = binaryReader.ReadSingle(),
                TopLeftTextureY = binaryReader.ReadSingle(),
                TopLeftVertexX = binaryReader.ReadSingle(),
                TopLeftVertexY = binaryReader.ReadSingle(),
                TopRightTextureX = binaryReader.ReadSingle(),
                TopRightTextureY = binaryReader.ReadSingle(),
                TopRightVertexX = binaryReader.ReadSingle(),
                TopRightVertexY = binaryReader.ReadSingle(),
            };
        }

        /// <summary>
        /// Receives the segment by value, so it cannot change the caller's copy. Only the raw
        /// fields are written, not the Vector2 properties.
        /// </summary>
        public static void Serialize(CustomSpriteSegment grid, [NotNull] BinaryWriter binaryWriter)
        {
            // BinaryWriter writes each float as four little-endian bytes, which
            // BinaryReader.ReadSingle reads back unchanged.
            binaryWriter.Write(grid.BottomLeftTextureX);
            binaryWriter.Write(grid.BottomLeftTextureY);
            binaryWriter.Write(grid.BottomLeftVertexX);
            binaryWriter.Write(grid.BottomLeftVertexY);
            binaryWriter.Write(grid.BottomRightTextureX);
            binaryWriter.Write(grid.BottomRightTextureY);
            binaryWriter.Write(grid.BottomRightVertexX);
            binaryWriter.Write(grid.BottomRightVertexY);
            binaryWriter.Write(grid.TopLeftTextureX);
            binaryWriter.Write(grid.TopLeftTextureY);
            binaryWriter.Write(grid.TopLeftVertexX);
            binaryWriter.Write(grid.TopLeftVertexY);
            binaryWriter.Write(grid.TopRightTextureX);
            binaryWriter.Write(grid.TopRightTextureY);
            binaryWriter.Write(grid.TopRightVertexX);
            binaryWriter.Write(grid.TopRightVertexY);
        }

        #endregion
    }
}
