/*
 * Runtime font built from a sprite: its scalar settings come from SpriteFontData or from the
 * binary stream, and BuildCharacterMaps then turns each sprite state into a glyph. Each state's
 * name supplies its character, and its first frame's source rectangle supplies the width. The
 * tallest glyph measured above its origin sets the line height. Space and tab get widths derived
 * from the spacing settings, and the default character's width is looked up and stored.
 * SetSpriteContent must be called before the maps are built, and the maps can be built only once
 * per instance.
 */
namespace CYVEREX.Framework.Render.Content
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;
    using Microsoft.Xna.Framework;
    using TalriTia.Net.Annotations;
    using Serialization;

    public sealed class SpriteFontContent : ISerializable
    {
        /// <summary>
        /// Widths keyed by character, filled only by BuildCharacterMaps; it also holds space and
        /// tab, which have no entry in the states map.
        /// </summary>
        [SerializerIgnore]
        private readonly Dictionary<char, int> charWidths = new Dictionary<char, int>();

        [SerializerIgnore]
        private Dictionary<char, SpriteState> states = new Dictionary<char, SpriteState>();

        private int characterSpacing;
        private char? defaultCharacter;
        private string defaultCharacterString;
        private float lineHeight;
        private int lineSpacing;

        private int spaceCharacterSize;
        private string spriteFileName;
        private int tabCharacterSize;
        private SpriteContent spriteContent;
        private int defaultCharacterWidth;

        /// <summary>
        /// Copies every setting except line height, which BuildCharacterMaps computes from the
        /// glyphs.
        /// </summary>
        public SpriteFontContent([NotNull] SpriteFontData data)
        {
            SetCharacterSpacing(data.CharacterSpacing);
            SetDefaultCharacter(data.DefaultCharacter);
            SetDefaultCharacterString(data.DefaultCharacterString);
            SetLineSpacing(data.LineSpacing);
            SetSpaceCharacterWidth(data.SpaceCharacterSize);
            SetSpriteFileName(data.SpriteFileName);
            SetTabCharacterWidth(data.TabCharacterSize);
        }

        /// <summary>
        /// Used by the content reader, which fills the fields through Deserialize.
        /// </summary>
        internal SpriteFontContent() {}

        public int CharacterSpacing
        {
            get { return characterSpacing; }
        }

        private void SetCharacterSpacing(int value)
        {
            characterSpacing = value;
        }

        public char? DefaultCharacter
        {
            get { return defaultCharacter; }
        }

        private void SetDefaultCharacter(char? value)
        {
            defaultCharacter = value;
        }

        public string DefaultCharacterString
        {
            get { return defaultCharacterString; }
        }

        private void SetDefaultCharacterString(string value)
        {
            defaultCharacterString = value;
        }


        /// <summary>
        /// Not serialized; it starts at zero and is raised to the tallest glyph height when the
        /// maps are built.
        /// </summary>
        [SerializerIgnore]
        public float LineHeight
        {
            get { return lineHeight; }
        }

        private void SetLineHeight(float value)
        {
            lineHeight = value;
        }


        public int LineSpacing
        {
            get { return lineSpacing; }
        }

        private void SetLineSpacing(int value)
        {
            lineSpacing = value;
        }


        public int SpaceCharacterSize
        {
            get { return spaceCharacterSize; }
        }

        private void SetSpaceCharacterWidth(int value)
        {
            spaceCharacterSize = value;
        }

        public string SpriteFileName
        {
            get { return spriteFileName; }
        }

        private void SetSpriteFileName(string value)
        {
            spriteFileName = value;
        }

        public int TabCharacterSize
        {
            get { return tabCharacterSize; }
        }

        private void SetTabCharacterWidth(int value)
        {
            tabCharacterSize = value;
        }


        internal Dictionary<char, int> GetCharWidths()
        {
            return charWidths;
        }

        internal Dictionary<char, SpriteState> GetCharStates()
        {
            return states;
        }

        internal SpriteContent GetSpriteContent()
        {
            return spriteContent;
        }

        internal void SetSpriteContent(SpriteContent value)
        {
            spriteContent = value;
        }

        internal int GetDefaultCharacterWidth()
        {
            return defaultCharacterWidth;
        }


        private void SetDefaultCharacterWidth(int value)
        {
            defaultCharacterWidth = value;
        }

        internal void BuildCharacterMaps()
        {
            ReadOnlyCollection<SpriteState> spriteStates = GetSpriteContent().States;

            for (int i = 0; i < spriteStates.Count; i++)
            {
                SpriteState state = spriteStates[i];
                // Only frame 0 of each state is measured.
                Rectangle rect = state.GetSourceRectangle(0);

                // Height of the part of the glyph above its origin: a 24-tall rectangle with
                // origin Y 4 gives 20, which becomes the line height if no earlier glyph was
                // taller.
                float characterHeight = rect.Height - state.GetActualOrigin(0).Y;

                if (characterHeight > LineHeight)
                    SetLineHeight(characterHeight);

                // Only the first character of the state name is used, so names must be non-empty
                // with distinct first characters; a repeated character makes Dictionary.Add throw.
                char character = state.Name[0];
                charWidths.Add(character, rect.Width);
                this.states.Add(character, state);
            }

            // Add also throws here if a state name begins with a space or a tab, because those
            // keys are added after the glyphs.
            charWidths.Add(' ', SpaceCharacterSize);
            // Tab width is the space width times the tab size; for example, 8 * 4 gives 32.
            charWidths.Add('\t', SpaceCharacterSize * TabCharacterSize);

            if (DefaultCharacter != null)
                SetDefaultCharacterWidth(charWidths[DefaultCharacter.Value]);
        }

        public void Serialize([NotNull] BinaryWriter binaryWriter)
        {
            binaryWriter.Write(CharacterSpacing);
            WriteNullableCharacter(DefaultCharacter, binaryWriter);
            // A null string is written as empty, so it reads back as "" rather than null.
            binaryWriter.Write(DefaultCharacterString ?? string.Empty);
            binaryWriter.Write(LineSpacing);
            binaryWriter.Write(SpaceCharacterSize);
            binaryWriter.Write(SpriteFileName);
            binaryWriter.Write(TabCharacterSize);
        }

        /// <summary>
        /// Fields are read in the order Serialize writes them; changing only one side misaligns
        /// every field after the change.
        /// </summary>
        public void Deserialize([NotNull] BinaryReader binaryReader)
        {
            SetCharacterSpacing(binaryReader.ReadInt32());
            SetDefaultCharacter(ReadNullableCharacter(binaryReader));
            SetDefaultCharacterString(binaryReader.ReadString());
            SetLineSpacing(binaryReader.ReadInt32());
            SetSpaceCharacterWidth(binaryReader.ReadInt32());
            SetSpriteFileName(binaryReader.ReadString());
            SetTabCharacterWidth(binaryReader.ReadInt32());
        }

        private static void WriteNullableCharacter(char? value, BinaryWriter writer)
        {
            // Written as a presence flag, followed by the character only when a value exists.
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
            if (!reader.ReadBoolean())
                return null;

            return reader.ReadChar();
        }
    }
}
