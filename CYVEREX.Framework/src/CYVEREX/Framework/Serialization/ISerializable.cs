using System.IO;
using TalriTia.Net.Annotations;

namespace CYVEREX.Framework.Serialization
{
    /// <summary>
    ///   Defines the methods for serialization and deserialization of implementing objects.
    /// </summary>
    public interface ISerializable
    {
        /// <summary>
        ///   Deserializes the GameEntity children hierarchy from stream.
        /// </summary>
        /// <param name="binaryReader">The binaryReader.</param>
        void Deserialize([NotNull] BinaryReader binaryReader);

        /// <summary>
        ///   Serializes the GameEntity children hierarchy to stream.
        /// </summary>
        /// <param name="binaryWriter">The binaryWriter.</param>
        void Serialize([NotNull] BinaryWriter binaryWriter);
    }
}
