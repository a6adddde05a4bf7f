using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.IO;
using TalriTia.Net.Annotations;
using Microsoft.Xna.Framework;
using CYVEREX.Framework.Serialization;

namespace CYVEREX.Framework.Render.Content.SpriteAnimations
{
    /// <summary>Represents color animation.</summary>
    public sealed class SpriteColorAnimationData : SpriteAnimationData
    {
        #region Fields

        private Color _endColor = Color.Transparent;

        private Color _startColor = Color.Transparent;

        #endregion

        #region Public Properties

        /// <summary>Gets or sets the end color.</summary>
        public Color EndColor
        {
            get { return _endColor; }
            set { _endColor = value; }
        }

        /// <summary>Gets or sets the start color.</summary>
        public Color StartColor
        {
            get { return _startColor; }
            set { _startColor = value; }
        }

        #endregion

        #region Public Methods and Operators

        [GeneratedCode("CYVEREX.Framework.Tools.VisualStudioExtensions.SerializerCodeGenerator", "1.0.0.0"), DebuggerNonUserCode]
        public override void Deserialize([NotNull] BinaryReader binaryReader)
        {
            base.Deserialize(binaryReader);
            EndColor = DeserializeColor(binaryReader);
            StartColor = DeserializeColor(binaryReader);
        }

        [GeneratedCode("CYVEREX.Framework.Tools.VisualStudioExtensions.SerializerCodeGenerator", "1.0.0.0"), DebuggerNonUserCode]
        public override void Serialize([NotNull] BinaryWriter binaryWriter)
        {
            base.Serialize(binaryWriter);
            SerializeColor(EndColor, binaryWriter);
            SerializeColor(StartColor, binaryWriter);
        }

        public override void Validate(SpriteStateData stateData)
        {
            base.Validate(stateData);
            if (StartColor == EndColor)
            {
                throw new InvalidOperationException("EndColor == StartColor!");
            }
        }

        #endregion

        #region Methods

        [GeneratedCode("CYVEREX.Framework.Tools.VisualStudioExtensions.SerializerCodeGenerator", "1.0.0.0"), DebuggerNonUserCode]
        private static void SerializeColor(Color color, BinaryWriter binaryWriter)
        {
            ColorSerializer.Serialize(color, binaryWriter);
        }

        [GeneratedCode("CYVEREX.Framework.Tools.VisualStudioExtensions.SerializerCodeGenerator", "1.0.0.0"), DebuggerNonUserCode]
        private static Color DeserializeColor(BinaryReader binaryReader)
        {
            return ColorSerializer.Deserialize(binaryReader);
        }

        #endregion
    }
}
