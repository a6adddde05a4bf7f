namespace CYVEREX.Framework.Game
{

    using System;
    using System.CodeDom.Compiler;
    using System.Diagnostics;
    using System.IO;

    using TalriTia.Net.Annotations;

    using CYVEREX.Framework.Serialization;

    /// <summary>
    /// Holds generic game data like audio volume.
    /// </summary>
    public class GameData : ISerializable
    {

        #region Fields

        private Boolean? runUnderALockedScreen;

        private Boolean? lastIsInTrialValue;

        private Single musicVolume = Single.NaN;

        private Single soundEffectsVolume = Single.NaN;

        private Boolean showSoundOnButtonClick = true;

        #endregion

        #region Constructors and Destructors

        public GameData()
        {
        }

        #endregion

        #region Public properties

        public Single MusicVolume
        {
            get
            {
                return musicVolume;
            }

            set
            {
                musicVolume = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether games can continue to update while the phone is
        /// locked (default is false). This is useful if you have a game that does not rely on user
        /// input.
        /// </summary>
        public Boolean? RunUnderALockedScreen
        {
            get
            {
                return runUnderALockedScreen;
            }

            set
            {
                runUnderALockedScreen = value;
            }
        }

        public Single SoundEffectsVolume
        {
            get
            {
                return soundEffectsVolume;
            }

            set
            {
                soundEffectsVolume = value;
            }
        }

        public Boolean? LastIsInTrialValue
        {
            get
            {
                return lastIsInTrialValue;
            }

            set
            {
                lastIsInTrialValue = value;
            }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("CYVEREX.Framework.Tools.VisualStudioExtensions.SerializerCodeGenerator", "1.0.0.0")]
        public virtual void Serialize([NotNull]
        BinaryWriter binaryWriter)
        {
            binaryWriter.Write(this.musicVolume);
            binaryWriter.Write(this.soundEffectsVolume);
            binaryWriter.Write(this.showSoundOnButtonClick);
            binaryWriter.Write(this.MusicVolume);
            Write(this.RunUnderALockedScreen, binaryWriter);
            binaryWriter.Write(this.SoundEffectsVolume);
            Write(this.LastIsInTrialValue, binaryWriter);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("CYVEREX.Framework.Tools.VisualStudioExtensions.SerializerCodeGenerator", "1.0.0.0")]
        public virtual void Deserialize([NotNull]
        BinaryReader binaryReader)
        {
            this.musicVolume = binaryReader.ReadSingle();
            this.soundEffectsVolume = binaryReader.ReadSingle();
            this.showSoundOnButtonClick = binaryReader.ReadBoolean();
            this.MusicVolume = binaryReader.ReadSingle();
            this.RunUnderALockedScreen = Read(binaryReader);
            this.SoundEffectsVolume = binaryReader.ReadSingle();
            this.LastIsInTrialValue = Read(binaryReader);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("CYVEREX.Framework.Tools.VisualStudioExtensions.SerializerCodeGenerator", "1.0.0.0")]
        private static void Write(Boolean? value, BinaryWriter writer)
        {
            if (value == null)
            {
                writer.Write(false);
                return;
            }

            writer.Write(true);
            writer.Write(value.GetValueOrDefault());
        }

        [DebuggerNonUserCode]
        [GeneratedCode("CYVEREX.Framework.Tools.VisualStudioExtensions.SerializerCodeGenerator", "1.0.0.0")]
        private static Boolean? Read(BinaryReader reader)
        {
            if (!reader.ReadBoolean())
            {
                return null;
            }

            return reader.ReadBoolean();
        }

        #endregion
    }

}
