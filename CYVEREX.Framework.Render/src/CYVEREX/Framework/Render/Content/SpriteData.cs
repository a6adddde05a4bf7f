/*
 * Describes a sprite as a set of named states with one default state. It can be loaded from XML
 * through the serialization attributes, or read and written in a flat binary form. The binary
 * layout is the default state name, then a state count with each state behind a presence flag,
 * then the texture sheet file name. Deserialize reads these in the same order Serialize writes
 * them. Validate checks that at least one state exists and that the default name matches one of
 * them, then passes the per-state checks to the collection.
 */
namespace CYVEREX.Framework.Render.Content
{
    using System;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Linq;
    using System.Xml.Serialization;
    using TalriTia.Net.Annotations;
    using TalriTia.Net.Extensions;
    using Serialization;

    [XmlRoot("Sprite")]
    [UsedImplicitly(ImplicitUseKindFlags.InstantiatedWithFixedConstructorSignature,
                    ImplicitUseTargetFlags.WithMembers)]
    public sealed class SpriteData : ISerializable
    {
        /// <summary>
        /// Excluded from the custom serializer; the states reach the binary stream through
        /// WriteStates and ReadStates. XML fills them through the States getter, since the property
        /// has no setter.
        /// </summary>
        [SerializerIgnore]
        private SpriteStateDataCollection states = new SpriteStateDataCollection();

        /// <summary>
        /// Cache for TextureFileNames, null until that property is first read.
        /// </summary>
        [SerializerIgnore]
        private ReadOnlyCollection<string> textureFileNames;

        private string defaultStateName;

        private string textureSheetFileName;

        public SpriteData() {}

        /// <summary>
        ///     A sprite is always drawn using its default state.
        ///     <para />
        ///     This value should never be empty.
        /// </summary>
        [NotNull]
        [XmlAttribute]
        public string DefaultStateName
        {
            get { return defaultStateName; }
            set { defaultStateName = value; }
        }

        /// <summary>
        ///     Gets the states describing this <see cref="SpriteData" />.
        /// </summary>
        [NotNull]
        [XmlArrayItem(ElementName = "State", Type = typeof(SpriteStateData))]
        [XmlArray(ElementName = "States")]
        public SpriteStateDataCollection States
        {
            get { return states; }
        }

        /// <summary>
        ///     All of the texture file names.
        /// </summary>
        [XmlIgnore]
        [NotNull]
        [SerializerIgnore]
        public ReadOnlyCollection<string> TextureFileNames
        {
            get
            {
                // Built once from the states' image file names with duplicates removed, so two
                // states that share one image file yield one entry; later reads return the same
                // list.
                if (null == textureFileNames)
                    textureFileNames =
                        new ReadOnlyCollection<string>(States.Select(data => data.ImageFileName).Distinct().ToList());

                return textureFileNames;
            }
        }

        /// <summary>
        ///     The file name of the texture that contains all of the
        ///     textures.
        /// </summary>
        [CanBeNull]
        [XmlAttribute]
        public string TextureSheetFileName
        {
            get { return textureSheetFileName; }
            set { textureSheetFileName = value; }
        }

        /// <summary>
        ///     Validates all of the <see cref="SpriteStateData" />s and
        ///     ensure that all properties are set and all data is correct.
        /// </summary>
        /// <exception cref="InvalidOperationException">
        ///     At least one <see cref="SpriteStateData" /> is not valid.
        /// </exception>
        public void Validate()
        {
            if (!States.Any())
                throw new InvalidOperationException("No states are defines for this sprite.");

            // The comparison is ordinal and case-sensitive: a default name "Idle" does not match a
            // state named "idle".
            if (DefaultStateName.IsNullOrWhiteSpace() || !States.Any(stateData => stateData.Name == DefaultStateName))
                throw new InvalidOperationException("The default state is not defined.");

            States.Validate();
        }

        public void Serialize([NotNull] BinaryWriter binaryWriter)
        {
            binaryWriter.Write(DefaultStateName);
            WriteStates(States, binaryWriter);
            // A null sheet name is written as an empty string, so after reading it back the
            // property holds "" rather than null.
            binaryWriter.Write(TextureSheetFileName ?? string.Empty);
        }

        public void Deserialize([NotNull] BinaryReader binaryReader)
        {
            DefaultStateName = binaryReader.ReadString();
            // Adds the read states to the existing collection rather than replacing its contents.
            ReadStates(States, binaryReader);
            TextureSheetFileName = binaryReader.ReadString();
        }

        private static void WriteStates(SpriteStateDataCollection collection, BinaryWriter writer)
        {
            // A null collection is written as count zero, which ReadStates reads back as no
            // states.
            if (null == collection)
            {
                writer.Write(0);
                return;
            }

            writer.Write(collection.Count);

            foreach (SpriteStateData state in collection)
                WriteState(state, writer);
        }

        private static void ReadStates(SpriteStateDataCollection collection, BinaryReader reader)
        {
            int count = reader.ReadInt32();

            for (int i = 0; i < count; i++)
            {
                SpriteStateData state = ReadState(reader);
                collection.Add(state);
            }
        }

        private static void WriteState(SpriteStateData state, BinaryWriter writer)
        {
            // Each state is preceded by a boolean flag; false marks a null entry with no further
            // bytes, and ReadState returns null for it.
            if (null == state)
            {
                writer.Write(false);
                return;
            }

            writer.Write(true);
            state.Serialize(writer);
        }

        private static SpriteStateData ReadState(BinaryReader reader)
        {
            if (!reader.ReadBoolean())
                return null;

            var state = new SpriteStateData();
            state.Deserialize(reader);
            return state;
        }
    }
}
