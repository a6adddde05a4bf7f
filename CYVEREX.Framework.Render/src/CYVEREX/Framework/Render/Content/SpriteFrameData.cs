using System;
using System.Collections.Generic;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using TalriTia.Net.Annotations;
using CYVEREX.Framework.Serialization;
using NotNullAttribute = TalriTia.Net.Annotations.NotNullAttribute;

namespace CYVEREX.Framework.Render.Content
{
    using XNAQuaternion = Microsoft.Xna.Framework.Quaternion;
    using XNAVector2 = Microsoft.Xna.Framework.Vector2;
    using XNARectangle = Microsoft.Xna.Framework.Rectangle;

    /// <summary>
    /// 精灵数据结构
    /// </summary>
    public class SpriteFrameData : ISerializable
    {
        #region Fields

        [Serializer(typeof(SpriteVertexSerializer))]
        private ValueBlock boundingBox;

        //顶点坐标
        private XNAQuaternion vertexPositions;

        //纹理坐标
        private XNAQuaternion textureCoordinates;

        //纵向NGrid
        private XNAQuaternion verticalNGridTextureCoordinates;

        [SerializerIgnore]
        private Boolean verticesValidated;

        //图象自定义分块
        private List<CustomSpriteSegment> customSpriteSegments;

        private XNARectangle nineGridRectangle;

        private XNAVector2 offset;

        private XNARectangle sourceRectangle;

        #endregion

        #region Properties

        [SuppressMessage(
            "Microsoft.Usage",
            "CA2227:CollectionPropertiesShouldBeReadOnly",
            Justification="As designed.")]
        [XmlArray("CustomSpriteSegments")]
        [Serializer(typeof(CustomSpriteSegmentSerializer))]
        [XmlArrayItem("Segment")]
        [CanBeNull]
        [SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists", Justification = "As designed.")]
        public List<CustomSpriteSegment> CustomSpriteSegments
        {
            get { return customSpriteSegments; }
            set { customSpriteSegments = value; }
        }

        /// <summary>
        /// Gets the horizontal 9grid texture coordinates.
        /// </summary>
        public XNAQuaternion HorizontalNGridTextureCoordinates
        {
            get { return textureCoordinates; }
        }

        [XmlElement]
        public XNARectangle NineGridRectangle
        {
            get { return nineGridRectangle; }
            set { nineGridRectangle = value; }
        }

        [XmlElement]
        public XNAVector2 Offset
        {
            get { return offset; }
            set { offset = value; }
        }

        [XmlElement]
        public XNARectangle SourceRectangle
        {
            get { return sourceRectangle; }
            set { sourceRectangle = value; }
        }

        /// <summary>
        /// Gets the texture coordinates.
        /// </summary>
        public XNAQuaternion TextureCoordinates
        {
            get { return textureCoordinates; }
        }

        /// <summary>
        /// Gets the vertex positions.
        /// </summary>
        public XNAQuaternion VertexPositions
        {
            get { return vertexPositions; }
        }

        /// <summary>
        /// Gets the vertical 9grid texture coordinates.
        /// </summary>
        public XNAQuaternion VerticalNGridTextureCoordinates
        {
            get { return verticalNGridTextureCoordinates; }
        }
        #endregion // Properties
        #region Methods
        /// <summary>
        /// Gets the nine grid data.
        /// </summary>
        internal ValueBlock GetNineGridData()
        {
            return boundingBox;
        }

        /// <summary>
        /// Calculates the vertex positions and texture coordinates.
        /// </summary>
        /// <param name="textureRectangle">The texture rectangle.</param>
        public void CalculateVertices(XNARectangle textureRectangle)
        {
            if (verticesValidated)
            {
                return;
            }

            if ((CustomSpriteSegments != null) && (CustomSpriteSegments.Count != 0))
            {
                // Custom sprite segments
                CalculateVertexForCustomSpriteSegment(textureRectangle);
            }
            else if (!NineGridRectangle.IsEmpty)
            {
                //NGrid
                CalculateVertexForNineGridRect(textureRectangle);
            }
            else
            {
                // Everything else.
                CalculateVertex(textureRectangle, SourceRectangle, out vertexPositions, out textureCoordinates);
            }

            verticesValidated = true;
        }

        /// <summary>
        /// Validates this instance.
        /// </summary>
        /// <param name="sourceImageRectangle">The source image rectangle.</param>
        public void Validate(XNARectangle sourceImageRectangle)
        {
            XNARectangle rectangle = SourceRectangle;
            if ((Offset.X < 0) || (Offset.Y < 0))
            {
                throw new InvalidOperationException("Sprite frame offset must not be less than zero.");
            }

            if (rectangle.IsEmpty)
            {
                throw new InvalidOperationException("Sprite frame source rectangle must not be empty.");
            }

            if (!sourceImageRectangle.Contains(rectangle))
            {
                throw new InvalidOperationException("Sprite frame source rectangle must be within source image.");
            }
        }

        /// <summary>
        /// Calculates the vertices for custom sprite segments.
        /// </summary>
        /// <param name="textureRectangle">The texture rectangle.</param>
        private void CalculateVertexForCustomSpriteSegment(XNARectangle textureRectangle)
        {
            float invW = 1.0f / textureRectangle.Width;
            float invH = 1.0f / textureRectangle.Height;
            for (int i = 0; i < CustomSpriteSegments.Count; i++)
            {
                CustomSpriteSegment segment = CustomSpriteSegments[i];

                // Vertices
                segment.TopLeftVertex += Offset;
                segment.TopRightVertex += Offset;
                segment.BottomLeftVertex += Offset;
                segment.BottomRightVertex += Offset;

                // Texture Coords
                segment.TopLeftTextureX = (SourceRectangle.X + segment.TopLeftTextureX) * invW;
                segment.TopRightTextureX = (SourceRectangle.X + segment.TopRightTextureX) * invW;
                segment.BottomLeftTextureX = (SourceRectangle.X + segment.BottomLeftTextureX) * invW;
                segment.BottomRightTextureX = (SourceRectangle.X + segment.BottomRightTextureX) * invW;

                segment.TopLeftTextureY = (SourceRectangle.Y + segment.TopLeftTextureY) * invH;
                segment.TopRightTextureY = (SourceRectangle.Y + segment.TopRightTextureY) * invH;
                segment.BottomLeftTextureY = (SourceRectangle.Y + segment.BottomLeftTextureY) * invH;
                segment.BottomRightTextureY = (SourceRectangle.Y + segment.BottomRightTextureY) * invH;

                CustomSpriteSegments[i] = segment;
            }
        }

        /// <summary>
        /// Calculates the vertex for nine grid rect.
        /// </summary>
        /// <param name="textureRectangle">The texture rectangle.</param>
        private void CalculateVertexForNineGridRect(XNARectangle textureRectangle)
        {
            // Top part
            XNAQuaternion vertexPositionsTop;
            XNAQuaternion textureCoordinatesTop;
            XNARectangle sourceRectangle = SourceRectangle;
            sourceRectangle.Width = NineGridRectangle.X;
            sourceRectangle.Height = NineGridRectangle.Y;
            CalculateVertex(
                textureRectangle,
                sourceRectangle,
                out vertexPositionsTop,
                out textureCoordinatesTop);

            // Bottom part
            XNAQuaternion vertexPositionsBottom;
            XNAQuaternion textureCoordinatesBottom;
            sourceRectangle.X = sourceRectangle.X + NineGridRectangle.Right;
            sourceRectangle.Y = sourceRectangle.Y + NineGridRectangle.Bottom;
            sourceRectangle.Width = SourceRectangle.Width - NineGridRectangle.Right;
            sourceRectangle.Height = SourceRectangle.Height - NineGridRectangle.Bottom;
            CalculateVertex(
                textureRectangle,
                sourceRectangle,
                out vertexPositionsBottom,
                out textureCoordinatesBottom);

            // Vertex coords
            this.boundingBox.Value5 = vertexPositionsTop.X;
            this.boundingBox.Value6 = vertexPositionsTop.Y;
            this.boundingBox.Value4 = vertexPositionsTop.Z;
            this.boundingBox.Value2 = NineGridRectangle.Width;
            this.boundingBox.Value7 = vertexPositionsBottom.Z;
            this.boundingBox.Value8 = vertexPositionsTop.W;
            this.boundingBox.Value3 = NineGridRectangle.Height;
            this.boundingBox.Value1 = vertexPositionsBottom.W;

            textureCoordinates = new XNAQuaternion(
                textureCoordinatesTop.X,
                textureCoordinatesTop.Z,
                textureCoordinatesBottom.X,
                textureCoordinatesBottom.Z);

            verticalNGridTextureCoordinates = new XNAQuaternion(
                textureCoordinatesTop.Y,
                textureCoordinatesTop.W,
                textureCoordinatesBottom.Y,
                textureCoordinatesBottom.W);
        }

        /// <summary>
        /// Calculates the vertex.
        /// </summary>
        /// <param name="textureRectangle">The texture rectangle.</param>
        /// <param name="sourceRectangle">The source rectangle.</param>
        /// <param name="vertexPositions">The vertex positions.</param>
        /// <param name="textureCoordinates">The texture coordinates.</param>
        private void CalculateVertex(
            XNARectangle textureRectangle, 
            XNARectangle sourceRectangle, 
            out XNAQuaternion vertexPositions, 
            out XNAQuaternion textureCoordinates)
        {
            // Vertex positions
            vertexPositions = new XNAQuaternion(
                Offset.X,
                Offset.Y,
                Offset.X + sourceRectangle.Width,
                Offset.Y + sourceRectangle.Height);

            float invW = 1.0f / textureRectangle.Width;
            float invH = 1.0f / textureRectangle.Height;
            textureCoordinates = new XNAQuaternion(
                sourceRectangle.X * invW,
                sourceRectangle.Y * invH,
                (sourceRectangle.X + sourceRectangle.Width) * invW,
                (sourceRectangle.Y + sourceRectangle.Height) * invH);
        }
        #endregion // Methods

        #region Serialization

        [GeneratedCode("CYVEREX.Framework.Tools.VisualStudioExtensions.SerializerCodeGenerator", "1.0.0.0")]
        [DebuggerNonUserCode]
        public virtual void Serialize([NotNull] BinaryWriter binaryWriter)
        {
            WriteNineGridData(boundingBox, binaryWriter);
            WriteQuaternion(textureCoordinates, binaryWriter);
            WriteQuaternion(vertexPositions, binaryWriter);
            WriteQuaternion(verticalNGridTextureCoordinates, binaryWriter);
            WriteCustomSpriteSegments(CustomSpriteSegments, binaryWriter);
            WriteRectangle(NineGridRectangle, binaryWriter);
            WriteVector2(Offset, binaryWriter);
            WriteRectangle(SourceRectangle, binaryWriter);
        }

        [GeneratedCode("CYVEREX.Framework.Tools.VisualStudioExtensions.SerializerCodeGenerator", "1.0.0.0")]
        [DebuggerNonUserCode]
        public virtual void Deserialize([NotNull] BinaryReader binaryReader)
        {
            boundingBox = ReadNineGridData(binaryReader);
            textureCoordinates = ReadQuaternion(binaryReader);
            vertexPositions = ReadQuaternion(binaryReader);
            verticalNGridTextureCoordinates = ReadQuaternion(binaryReader);
            List<CustomSpriteSegment> segments = CustomSpriteSegments;
            ReadCustomSpriteSegments(ref segments, binaryReader);
            CustomSpriteSegments = segments;
            NineGridRectangle = ReadRectangle(binaryReader);
            Offset = ReadVector2(binaryReader);
            SourceRectangle = ReadRectangle(binaryReader);
        }

        [GeneratedCode("CYVEREX.Framework.Tools.VisualStudioExtensions.SerializerCodeGenerator", "1.0.0.0")]
        [DebuggerNonUserCode]
        private static void WriteNineGridData(ValueBlock value, BinaryWriter writer)
        {
            SpriteVertexSerializer.WriteQuad(value, writer);
        }

        [GeneratedCode("CYVEREX.Framework.Tools.VisualStudioExtensions.SerializerCodeGenerator", "1.0.0.0")]
        [DebuggerNonUserCode]
        private static ValueBlock ReadNineGridData(BinaryReader reader)
        {
            return SpriteVertexSerializer.ReadQuad(reader);
        }

        [GeneratedCode("CYVEREX.Framework.Tools.VisualStudioExtensions.SerializerCodeGenerator", "1.0.0.0")]
        [DebuggerNonUserCode]
        private static void WriteQuaternion(XNAQuaternion value, BinaryWriter writer)
        {
            QuaternionSerializer.Serialize(value, writer);
        }

        [GeneratedCode("CYVEREX.Framework.Tools.VisualStudioExtensions.SerializerCodeGenerator", "1.0.0.0")]
        [DebuggerNonUserCode]
        private static XNAQuaternion ReadQuaternion(BinaryReader reader)
        {
            return QuaternionSerializer.Deserialize(reader);
        }

        [GeneratedCode("CYVEREX.Framework.Tools.VisualStudioExtensions.SerializerCodeGenerator", "1.0.0.0")]
        [DebuggerNonUserCode]
        private static void WriteCustomSpriteSegments(List<CustomSpriteSegment> segments, BinaryWriter writer)
        {
            if (segments == null)
            {
                writer.Write(0);
                return;
            }

            writer.Write(segments.Count);
            foreach (CustomSpriteSegment segment in segments)
            {
                WriteCustomSpriteSegment(segment, writer);
            }
        }

        [GeneratedCode("CYVEREX.Framework.Tools.VisualStudioExtensions.SerializerCodeGenerator", "1.0.0.0")]
        [DebuggerNonUserCode]
        private static void ReadCustomSpriteSegments(ref List<CustomSpriteSegment> segments, BinaryReader reader)
        {
            int count = reader.ReadInt32();
            if (count == 0)
            {
                return;
            }

            if (segments == null)
            {
                segments = new List<CustomSpriteSegment>();
            }

            for (int i = 0; i < count; i++)
            {
                CustomSpriteSegment segment = ReadCustomSpriteSegment(reader);
                segments.Add(segment);
            }
        }

        [GeneratedCode("CYVEREX.Framework.Tools.VisualStudioExtensions.SerializerCodeGenerator", "1.0.0.0")]
        [DebuggerNonUserCode]
        private static void WriteCustomSpriteSegment(CustomSpriteSegment segment, BinaryWriter writer)
        {
            CustomSpriteSegmentSerializer.Serialize(segment, writer);
        }

        [GeneratedCode("CYVEREX.Framework.Tools.VisualStudioExtensions.SerializerCodeGenerator", "1.0.0.0")]
        [DebuggerNonUserCode]
        private static CustomSpriteSegment ReadCustomSpriteSegment(BinaryReader reader)
        {
            return CustomSpriteSegmentSerializer.Deserialize(reader);
        }

        [GeneratedCode("CYVEREX.Framework.Tools.VisualStudioExtensions.SerializerCodeGenerator", "1.0.0.0")]
        [DebuggerNonUserCode]
        private static void WriteRectangle(XNARectangle value, BinaryWriter writer)
        {
            RectangleSerializer.Serialize(value, writer);
        }

        [GeneratedCode("CYVEREX.Framework.Tools.VisualStudioExtensions.SerializerCodeGenerator", "1.0.0.0")]
        [DebuggerNonUserCode]
        private static XNARectangle ReadRectangle(BinaryReader reader)
        {
            return RectangleSerializer.Deserialize(reader);
        }

        [GeneratedCode("CYVEREX.Framework.Tools.VisualStudioExtensions.SerializerCodeGenerator", "1.0.0.0")]
        [DebuggerNonUserCode]
        private static void WriteVector2(XNAVector2 value, BinaryWriter writer)
        {
            Vector2Serializer.Serialize(value, writer);
        }

        [GeneratedCode("CYVEREX.Framework.Tools.VisualStudioExtensions.SerializerCodeGenerator", "1.0.0.0")]
        [DebuggerNonUserCode]
        private static XNAVector2 ReadVector2(BinaryReader reader)
        {
            return Vector2Serializer.Deserialize(reader);
        }

        #endregion // Serialization
    }
}
