/*
 * Moves a ValueBlock to and from binary streams as eight consecutive values. WriteQuad emits
 * Value1 to Value8 in the same order that ReadQuad consumes them, so the two calls must stay in
 * step for a block to read back.
 */
using System.IO;
using TalriTia.Net.Annotations;

internal static class SpriteVertexSerializer
{
  /// <summary>
  /// Consumes 32 bytes as eight 4-byte floats in field order, throwing EndOfStreamException if
  /// fewer remain.
  /// </summary>
  public static ValueBlock ReadQuad([NotNull] BinaryReader reader)
  {
    return new ValueBlock
    {
      Value1 = reader.ReadSingle(),
      Value2 = reader.ReadSingle(),
      Value3 = reader.ReadSingle(),
      Value4 = reader.ReadSingle(),
      Value5 = reader.ReadSingle(),
      Value6 = reader.ReadSingle(),
      Value7 = reader.ReadSingle(),
      Value8 = reader.ReadSingle()
    };
  }

  public static void WriteQuad(ValueBlock block, [NotNull] BinaryWriter writer)
  {
    writer.Write(block.Value1);
    writer.Write(block.Value2);
    writer.Write(block.Value3);
    writer.Write(block.Value4);
    writer.Write(block.Value5);
    writer.Write(block.Value6);
    writer.Write(block.Value7);
    writer.Write(block.Value8);
  }
}
