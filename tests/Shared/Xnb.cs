using System;
using System.IO;

namespace Tests
{
    /// <summary>Writes uncompressed desktop .xnb files, as MonoGame's content manager reads them.</summary>
    public static class Xnb
    {
        /// <summary>Writes an .xnb with the given type readers and one object, read by the first reader.</summary>
        public static void Write(string path, string[] readers, Action<BinaryWriter> writeObject)
        {
            using (var body = new MemoryStream())
            {
                using (var writer = new BinaryWriter(body))
                {
                    writer.Write((byte)readers.Length);
                    foreach (var reader in readers)
                    {
                        writer.Write(reader);
                        writer.Write(0);
                    }

                    // No shared resources; the object is read by the first reader.
                    writer.Write((byte)0);
                    writer.Write((byte)1);
                    writeObject(writer);
                    writer.Flush();

                    using (var file = new BinaryWriter(File.Create(path)))
                    {
                        file.Write(new[] { (byte)'X', (byte)'N', (byte)'B', (byte)'d', (byte)5, (byte)0 });
                        file.Write((int)body.Length + 10);
                        file.Write(body.ToArray());
                    }
                }
            }
        }

        /// <summary>Writes an .xnb of a silent 8 kHz, 16-bit mono sound effect.</summary>
        public static void WriteSoundEffect(string path, int milliseconds)
        {
            int dataSize = 8000 * 2 * milliseconds / 1000;
            Write(path, new[] { "Microsoft.Xna.Framework.Content.SoundEffectReader" }, writer =>
            {
                // WAVEFORMATEX: PCM, 1 channel, 8000 Hz, 16000 bytes/s, block 2, 16 bits, no extra bytes.
                writer.Write(18);
                writer.Write((short)1);
                writer.Write((short)1);
                writer.Write(8000);
                writer.Write(16000);
                writer.Write((short)2);
                writer.Write((short)16);
                writer.Write((short)0);
                writer.Write(dataSize);
                writer.Write(new byte[dataSize]);
                writer.Write(0);
                writer.Write(dataSize / 2);
                writer.Write(milliseconds);
            });
        }
    }
}
