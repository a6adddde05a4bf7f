/*
 * Holds the editable settings of a sprite font as read from XML, and each property setter checks
 * its numeric value or the sprite file name. Deserialize assigns through the same setters, so
 * values from the binary stream are checked the same way as values from XML. XML sees the default
 * character only as a one-character string through DefaultCharacterString. The binary form stores
 * it as a presence flag followed by the character. SpriteFontContent's constructor copies these
 * settings into runtime form.
 */
namespace CYVEREX.Framework.Render.Content
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Xml.Serialization;
    using TalriTia.Net.Annotations;
    using TalriTia.Net.Extensions;
    using Serialization;

    [XmlRoot("SpriteFont")]
    [UsedImplicitly(ImplicitUseKindFlags.InstantiatedWithFixedConstructorSignature,
                    ImplicitUseTargetFlags.WithMembers)]
    public class SpriteFontData : ISerializable
    {
        [SerializerIgnore]
        private int characterSpacing;

        [SerializerIgnore]
        private int lineSpacing;

        [SerializerIgnore]
        private int spaceCharacterSize;

        [SerializerIgnore]
        private string spriteFileName;

        [SerializerIgnore]
        private int tabCharacterSize;

        [XmlElement]
        public int CharacterSpacing
        {
            get { return characterSpacing; }
            set
            {
                characterSpacing = value;

                // Zero is allowed; any negative value throws ArgumentOutOfRangeException.
                if (characterSpacing < 0)
                    throw new ArgumentOutOfRangeException("value",
                                                          "The character spacing must be greater than or equal to zero.");
            }
        }

        /// <summary>
        /// Backs DefaultCharacter; null means no default character.
        /// </summary>
        private char? defaultCharacter;

        /// <summary>
        ///     The character that is drawn when drawing a character
        ///     which is not in this Font Content.
        ///     <para />
        ///     This can be set to null which will cause the process to skip the
        ///     character not defined in the content. If this is the case then the
        ///     resulting size of the drawn string might not be what is epxected and
        ///     the size of the drawn character might also increase or decrease as
        ///     well.
        /// </summary>
        [XmlIgnore]
        public char? DefaultCharacter
        {
            get { return defaultCharacter; }
            set { defaultCharacter = value; }
        }


        /// <summary>
        ///     The string representation of the <see cref="DefaultCharacter" />.
        /// </summary>
        /// <value>
        ///     If the <see cref="SpriteFontData" />'s default character is <c>null</c> then this is <c>null</c>.
        /// </value>
        [SerializerIgnore]
        [CanBeNull]
        [XmlElement("DefaultCharacter")]
        public string DefaultCharacterString
        {
            // Converted with the invariant culture, so 'A' becomes "A" whatever the current
            // culture is.
            get { return DefaultCharacter == null ? null : DefaultCharacter.Value.ToString(CultureInfo.InvariantCulture); }
            set
            {
                // Null, empty and whitespace-only strings all clear the default, so a space cannot
                // be chosen as the default character through XML.
                if (null == value || value.IsNullOrWhiteSpace())
                {
                    DefaultCharacter = null;
                    return;
                }

                // Any other length throws: for example, "ab" is rejected while "?" sets the
                // default to '?'.
                if (value.Length != 1)
                    throw new ArgumentException("The DefaultCharacterString can only be length 1.");

                DefaultCharacter = value[0];
            }
        }

        [XmlElement]
        public int LineSpacing
        {
            get { return lineSpacing; }
            set
            {
                lineSpacing = value;

                // Zero is allowed; negative values throw.
                if (lineSpacing < 0)
                    throw new ArgumentOutOfRangeException("value",
                                                          "The character spacing must be greater than or equal to zero.");
            }
        }

        [XmlElement]
        public int SpaceCharacterSize
        {
            get { return spaceCharacterSize; }
            set
            {
                spaceCharacterSize = value;

                // Unlike the two spacing values, zero is rejected here as well as negative values.
                if (spaceCharacterSize <= 0)
                    throw new ArgumentOutOfRangeException("value",
                                                          "The space character width must be greater than zero.");
            }
        }

        [XmlElement]
        [NotNull]
        public string SpriteFileName
        {
            get { return spriteFileName; }
            set
            {
                spriteFileName = value;

                // Rejected whenever IsNullOrWhiteSpace reports the name as blank, with
                // ArgumentNullException even for a non-null blank string.
                if (spriteFileName.IsNullOrWhiteSpace())
                    throw new ArgumentNullException("value", "The sprite file name cannot be null or empty.");
            }
        }

        [XmlElement]
        public int TabCharacterSize
        {
            get { return tabCharacterSize; }
            set
            {
                tabCharacterSize = value;

                // Must be at least 1; SpriteFontContent multiplies it by the space size to get the
                // tab width, so 1 makes a tab as wide as a space.
                if (tabCharacterSize <= 0)
                    throw new ArgumentOutOfRangeException("value",
                                                          "The tab character width must be greater than zero.");
            }
        }

        /// <summary>
        /// The field order here must match Deserialize exactly; the stream has no version marker or
        /// length prefix to recover from a mismatch.
        /// </summary>
        public virtual void Serialize([NotNull] BinaryWriter binaryWriter)
        {
            binaryWriter.Write(CharacterSpacing);
            WriteNullableCharacter(DefaultCharacter, binaryWriter);
            binaryWriter.Write(LineSpacing);
            binaryWriter.Write(SpaceCharacterSize);
            binaryWriter.Write(SpriteFileName);
            binaryWriter.Write(TabCharacterSize);
        }

        /// <summary>
        /// Each assignment goes through its validating setter, so out-of-range data in the stream
        /// throws partway through reading.
        /// </summary>
        public virtual void Deserialize([NotNull] BinaryReader binaryReader)
        {
            CharacterSpacing = binaryReader.ReadInt32();
            DefaultCharacter = ReadNullableCharacter(binaryReader);
            LineSpacing = binaryReader.ReadInt32();
            SpaceCharacterSize = binaryReader.ReadInt32();
            SpriteFileName = binaryReader.ReadString();
            TabCharacterSize = binaryReader.ReadInt32();
        }

        private static void WriteNullableCharacter(char? value, BinaryWriter writer)
        {
            if (value == null)
            {
                writer.Write(false);
                return;
            }

            writer.Write(true);
            writer.Write(value.GetValueOrDefault());
        }

        private static char? ReadNullableCharacter(BinaryReader reader)
        {
            // A false flag means null, and no character follows it.
            if (!reader.ReadBoolean())
                return null;

            return reader.ReadChar();
        }
    }
}
