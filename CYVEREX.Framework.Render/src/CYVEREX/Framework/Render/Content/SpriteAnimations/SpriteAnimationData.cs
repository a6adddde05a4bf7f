using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.IO;
using System.Xml.Serialization;
using TalriTia.Net.Annotations;
using CYVEREX.Framework.Serialization;

namespace CYVEREX.Framework.Render.Content.SpriteAnimations
{
    /// <summary>Represents sprite animation data.</summary>
    public abstract class SpriteAnimationData : ISerializable
    {
        #region Fields

        private AnimationDirection _direction;

        private float _duration;

        private int _frameCount;

        private bool _isLooped;

        #endregion

        #region Public Properties

        /// <summary>Gets or sets animation direction.</summary>
        [XmlAttribute]
        public AnimationDirection Direction
        {
            get { return _direction; }
            set { _direction = value; }
        }

        /// <summary>Gets or sets duration.</summary>
        [XmlAttribute]
        public float Duration
        {
            get { return _duration; }
            set { _duration = value; }
        }

        /// <summary>Gets or sets frame count.</summary>
        public virtual int FramesCount
        {
            get { return _frameCount; }
            set { _frameCount = value; }
        }

        /// <summary>Gets or sets flag, specified that animation is looped.</summary>
        [XmlAttribute]
        public bool IsLooped
        {
            get { return _isLooped; }
            set { _isLooped = value; }
        }

        #endregion

        #region Public Methods and Operators

        [GeneratedCode("CYVEREX.Framework.Tools.VisualStudioExtensions.SerializerCodeGenerator", "1.0.0.0"), DebuggerNonUserCode]
        public virtual void Deserialize([NotNull] BinaryReader binaryReader)
        {
            Direction = (AnimationDirection)binaryReader.ReadInt32();
            Duration = binaryReader.ReadSingle();
            FramesCount = binaryReader.ReadInt32();
            IsLooped = binaryReader.ReadBoolean();
        }

        [GeneratedCode("CYVEREX.Framework.Tools.VisualStudioExtensions.SerializerCodeGenerator", "1.0.0.0"), DebuggerNonUserCode]
        public virtual void Serialize([NotNull] BinaryWriter binaryWriter)
        {
            binaryWriter.Write((int)Direction);
            binaryWriter.Write(Duration);
            binaryWriter.Write(FramesCount);
            binaryWriter.Write(IsLooped);
        }

        #endregion

        #region Methods

        public virtual void Validate([NotNull] SpriteStateData stateData)
        {
            if (Duration <= 0.0f)
            {
                throw new InvalidOperationException("Duration <= 0!");
            }
            if (FramesCount <= 1)
            {
                throw new InvalidOperationException("FramesCount <= 1");
            }
        }

        #endregion
    }
}
