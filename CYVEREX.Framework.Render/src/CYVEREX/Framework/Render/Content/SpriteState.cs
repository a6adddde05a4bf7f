using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using TalriTia.Net.Annotations;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using CYVEREX.Framework.Render.Content.SpriteAnimations;
using CYVEREX.Framework.Serialization;

namespace CYVEREX.Framework.Render.Content
{
    /// <summary>
    /// Class SpriteState.
    /// </summary>
    public sealed class SpriteState : ISerializable
    {
        #region Fields

        readonly List<SpriteFrameData> frames = new List<SpriteFrameData>();

        Color color;

        SpriteEffects effects;

        int frameHeight;

        int frameWidth;

        string name;

        float opacity;

        Vector2 origin;

        float rotation;

        Vector2 scale;

        string textureFileName;

        SpriteAnimationDataCollection animations;

        Texture2D texture;

        #endregion

        #region Constructors and Destructors

        internal SpriteState()
        {
            SetAnimations(new SpriteAnimationDataCollection());
        }

        internal SpriteState([NotNull] SpriteStateData data)
            : this()
        {
            foreach (var animation in data.Animations)
            {
                Animations.Add(animation);
            }

            frames.AddRange(data.Frames);

            SetColor(data.Color);
            SetEffects(data.Effects);
            SetFrameHeight(data.FrameHeight);
            SetFrameWidth(data.FrameWidth);
            SetTextureFileName(data.ImageFileName);
            SetName(data.Name);
            SetOpacity(data.Opacity);
            SetOrigin(data.Origin);
            SetRotation(data.Rotation);
            SetScale(data.Scale);
        }

        #endregion

        #region Public Properties

        public Color Color
        {
            get { return color; }
        }

        public SpriteEffects Effects
        {
            get { return effects; }
        }

        public int FrameHeight
        {
            get { return frameHeight; }
        }

        public int FrameWidth
        {
            get { return frameWidth; }
        }

        public int FramesCount
        {
            get { return frames.Count; }
        }

        [NotNull]
        public string Name
        {
            get { return name; }
        }

        public float Opacity
        {
            get { return opacity; }
        }

        public Vector2 Origin
        {
            get { return origin; }
        }

        public float Rotation
        {
            get { return rotation; }
        }

        public Vector2 Scale
        {
            get { return scale; }
        }

        [NotNull]
        public string TextureFileName
        {
            get { return textureFileName; }
        }

        [NotNull]
        [Serializer(typeof(SpriteFrameAnimationData))]
        [Serializer(typeof(SpriteRotationAnimationData))]
        [Serializer(typeof(SpriteColorAnimationData))]
        [Serializer(typeof(SpriteScaleAnimationData))]
        [Serializer(typeof(SpriteOpacityAnimationData))]
        public SpriteAnimationDataCollection Animations
        {
            get { return animations; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Gets the actual origin.
        /// </summary>
        /// <param name="frameIndex">Index of the frame.</param>
        /// <returns>Microsoft.Xna.Framework.Vector2.</returns>
        public Vector2 GetActualOrigin(int frameIndex)
        {
            return Origin - frames[frameIndex].Offset;
        }

        /// <summary>
        /// Gets the nine grid rectangle.
        /// </summary>
        /// <param name="frameIndex">The frame index.</param>
        /// <returns>Microsoft.Xna.Framework.Rectangle.</returns>
        public Rectangle GetNineGridRectangle(int frameIndex)
        {
            return frames[frameIndex].NineGridRectangle;
        }

        /// <summary>
        /// Gets the source rectangle.
        /// </summary>
        /// <param name="frameIndex">Index of the frame.</param>
        /// <returns>Microsoft.Xna.Framework.Rectangle.</returns>
        public Rectangle GetSourceRectangle(int frameIndex)
        {
            return frames[frameIndex].SourceRectangle;
        }

        /// <summary>
        /// Gets the frame data.
        /// </summary>
        /// <param name="frame">The frame.</param>
        [NotNull]
        internal SpriteFrameData GetFrame(int frame)
        {
            return frames[frame];
        }

        void SetColor(Color color)
        {
            this.color = color;
        }

        void SetEffects(SpriteEffects effects)
        {
            this.effects = effects;
        }

        void SetFrameHeight(int frameHeight)
        {
            this.frameHeight = frameHeight;
        }

        void SetFrameWidth(int frameWidth)
        {
            this.frameWidth = frameWidth;
        }

        void SetName(string name)
        {
            this.name = name;
        }

        void SetOpacity(float opacity)
        {
            this.opacity = opacity;
        }

        void SetOrigin(Vector2 origin)
        {
            this.origin = origin;
        }

        void SetRotation(float rotation)
        {
            this.rotation = rotation;
        }

        void SetScale(Vector2 scale)
        {
            this.scale = scale;
        }

        void SetTextureFileName(string imageFileName)
        {
            textureFileName = imageFileName;
        }

        void SetAnimations(SpriteAnimationDataCollection animations)
        {
            this.animations = animations;
        }

        #endregion

        #region GET / SET

        internal Texture2D GetTexture()
        {
            return texture;
        }

        internal void SetTexture(Texture2D value)
        {
            texture = value;
        }

        #endregion

        [DebuggerNonUserCode]
        [GeneratedCode("CYVEREX.Framework.Tools.VisualStudioExtensions.SerializerCodeGenerator", @"1.0.0.0")]
        public void Serialize([NotNull] BinaryWriter binaryWriter)
        {
            Serialize(frames, binaryWriter);
            Serialize(Color, binaryWriter);
            binaryWriter.Write((int) Effects);
            binaryWriter.Write(FrameHeight);
            binaryWriter.Write(FrameWidth);
            binaryWriter.Write(Name);
            binaryWriter.Write(Opacity);
            Serialize(Origin, binaryWriter);
            binaryWriter.Write(Rotation);
            Serialize(Scale, binaryWriter);
            binaryWriter.Write(TextureFileName);
            Serialize(Animations, binaryWriter);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("CYVEREX.Framework.Tools.VisualStudioExtensions.SerializerCodeGenerator", @"1.0.0.0")]
        public void Deserialize([NotNull] BinaryReader binaryReader)
        {
            Deserialize(frames, binaryReader);
            SetColor(DeserializeColor(binaryReader));
            SetEffects((SpriteEffects) binaryReader.ReadInt32());
            SetFrameHeight(binaryReader.ReadInt32());
            SetFrameWidth(binaryReader.ReadInt32());
            SetName(binaryReader.ReadString());
            SetOpacity(binaryReader.ReadSingle());
            SetOrigin(DeserializeVector2(binaryReader));
            SetRotation(binaryReader.ReadSingle());
            SetScale(DeserializeVector2(binaryReader));
            SetTextureFileName(binaryReader.ReadString());
            var animations = Animations;
            Deserialize(ref animations, binaryReader);
            SetAnimations(animations);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("CYVEREX.Framework.Tools.VisualStudioExtensions.SerializerCodeGenerator", @"1.0.0.0")]
        private static void Serialize(List<SpriteFrameData> value, BinaryWriter binaryWriter)
        {
            if (null == value)
            {
                binaryWriter.Write(0);
                return;
            }

            binaryWriter.Write(value.Count);
            foreach (var item in value)
            {
                Serialize(item, binaryWriter);
            }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("CYVEREX.Framework.Tools.VisualStudioExtensions.SerializerCodeGenerator", @"1.0.0.0")]
        private static void Deserialize(List<SpriteFrameData> value, BinaryReader binaryReader)
        {
            var count = binaryReader.ReadInt32();
            for (var index = 0; index < count; ++index)
            {
                var item = DeserializeSpriteFrameData(binaryReader);
                value.Add(item);
            }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("CYVEREX.Framework.Tools.VisualStudioExtensions.SerializerCodeGenerator", @"1.0.0.0")]
        private static void Serialize(SpriteFrameData value, BinaryWriter binaryWriter)
        {
            if (null == value)
            {
                binaryWriter.Write(false);
                return;
            }

            binaryWriter.Write(true);
            value.Serialize(binaryWriter);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("CYVEREX.Framework.Tools.VisualStudioExtensions.SerializerCodeGenerator", @"1.0.0.0")]
        private static SpriteFrameData DeserializeSpriteFrameData(BinaryReader binaryReader)
        {
            if (!binaryReader.ReadBoolean())
            {
                return null;
            }

            var result = new SpriteFrameData();
            result.Deserialize(binaryReader);
            return result;
        }

        [DebuggerNonUserCode]
        [GeneratedCode("CYVEREX.Framework.Tools.VisualStudioExtensions.SerializerCodeGenerator", @"1.0.0.0")]
        private static void Serialize(Color value, BinaryWriter binaryWriter)
        {
            ColorSerializer.Serialize(value, binaryWriter);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("CYVEREX.Framework.Tools.VisualStudioExtensions.SerializerCodeGenerator", @"1.0.0.0")]
        private static Color DeserializeColor(BinaryReader binaryReader)
        {
            return ColorSerializer.Deserialize(binaryReader);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("CYVEREX.Framework.Tools.VisualStudioExtensions.SerializerCodeGenerator", @"1.0.0.0")]
        private static void Serialize(Vector2 value, BinaryWriter binaryWriter)
        {
            Vector2Serializer.Serialize(value, binaryWriter);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("CYVEREX.Framework.Tools.VisualStudioExtensions.SerializerCodeGenerator", @"1.0.0.0")]
        private static Vector2 DeserializeVector2(BinaryReader binaryReader)
        {
            return Vector2Serializer.Deserialize(binaryReader);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("CYVEREX.Framework.Tools.VisualStudioExtensions.SerializerCodeGenerator", @"1.0.0.0")]
        private static void Serialize(SpriteAnimationDataCollection value, BinaryWriter binaryWriter)
        {
            if (null == value)
            {
                binaryWriter.Write(0);
                return;
            }

            binaryWriter.Write(value.Count);
            foreach (var item in value)
            {
                Serialize(item, binaryWriter);
            }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("CYVEREX.Framework.Tools.VisualStudioExtensions.SerializerCodeGenerator", @"1.0.0.0")]
        private static void Deserialize(ref SpriteAnimationDataCollection value, BinaryReader binaryReader)
        {
            var count = binaryReader.ReadInt32();
            if (0 == count)
            {
                return;
            }

            if (null == value)
            {
                value = new SpriteAnimationDataCollection();
            }

            for (var index = 0; index < count; ++index)
            {
                var item = DeserializeSpriteAnimationData(binaryReader);
                value.Add(item);
            }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("CYVEREX.Framework.Tools.VisualStudioExtensions.SerializerCodeGenerator", @"1.0.0.0")]
        private static void Serialize(SpriteAnimationData value, BinaryWriter binaryWriter)
        {
            if (null == value)
            {
                binaryWriter.Write(false);
                return;
            }

            binaryWriter.Write(true);

            if (value is SpriteColorAnimationData)
            {
                binaryWriter.Write(0);
                ((SpriteColorAnimationData) value).Serialize(binaryWriter);
            }

            if (value is SpriteFrameAnimationData)
            {
                binaryWriter.Write(1);
                ((SpriteFrameAnimationData) value).Serialize(binaryWriter);
            }

            if (value is SpriteOpacityAnimationData)
            {
                binaryWriter.Write(2);
                ((SpriteOpacityAnimationData) value).Serialize(binaryWriter);
            }

            if (value is SpriteRotationAnimationData)
            {
                binaryWriter.Write(3);
                ((SpriteRotationAnimationData) value).Serialize(binaryWriter);
            }

            if (value is SpriteScaleAnimationData)
            {
                binaryWriter.Write(4);
                ((SpriteScaleAnimationData) value).Serialize(binaryWriter);
            }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("CYVEREX.Framework.Tools.VisualStudioExtensions.SerializerCodeGenerator", @"1.0.0.0")]
        private static SpriteAnimationData DeserializeSpriteAnimationData(BinaryReader binaryReader)
        {
            if (!binaryReader.ReadBoolean())
            {
                return null;
            }

            var type = binaryReader.ReadInt32();
            switch (type)
            {
                case 0:
                    var colorAnimationData = new SpriteColorAnimationData();
                    colorAnimationData.Deserialize(binaryReader);
                    return colorAnimationData;
                case 1:
                    var frameAnimationData = new SpriteFrameAnimationData();
                    frameAnimationData.Deserialize(binaryReader);
                    return frameAnimationData;
                case 2:
                    var opacityAnimationData = new SpriteOpacityAnimationData();
                    opacityAnimationData.Deserialize(binaryReader);
                    return opacityAnimationData;
                case 3:
                    var rotationAnimationData = new SpriteRotationAnimationData();
                    rotationAnimationData.Deserialize(binaryReader);
                    return rotationAnimationData;
                case 4:
                    var scaleAnimationData = new SpriteScaleAnimationData();
                    scaleAnimationData.Deserialize(binaryReader);
                    return scaleAnimationData;
                default:
                    throw new InvalidOperationException("Wrong SpriteAnimationData type");
            }
        }
    }
}
