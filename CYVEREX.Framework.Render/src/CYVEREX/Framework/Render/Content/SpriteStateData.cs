using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Xml.Serialization;
using TalriTia.Net.Annotations;
using TalriTia.Net.Extensions;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using CYVEREX.Framework.Render.Content.SpriteAnimations;
using CYVEREX.Framework.Serialization;
using NotNullAttribute = TalriTia.Net.Annotations.NotNullAttribute;

namespace CYVEREX.Framework.Render.Content
{
	/// <summary>The serializable sprite sheet state data.</summary>
	[PublicAPI]
	[UsedImplicitly(ImplicitUseKindFlags.Default, ImplicitUseTargetFlags.WithMembers)]
	public sealed class SpriteStateData : ISerializable
	{
		#region Constructors and Destructor

		/// <summary>Initializes a new instance of the <see cref="SpriteStateData" /> class.</summary>
		public SpriteStateData()
		{
			Effects = SpriteEffects.None;
			Scale = Vector2.One;
			Color = Color.White;
			Animations = new SpriteAnimationDataCollection();
		}

		#endregion
		#region Fields

		private SpriteAnimationDataCollection animations;
		private Color color;
		[SerializerIgnore]
		private readonly SpriteFrameDataCollection frames = new SpriteFrameDataCollection();
		private SpriteEffects effects;
		private int frameHeight;
		private int frameWidth;
		[SerializerIgnore]
		private float opacity = 1.0f;
		private string imageFileName;
		private string name;
		private Vector2 origin;
		private float rotation;
		private Vector2 scale;

		#endregion
		#region Properties

		/// <summary>Gets or sets the animations list for current state.</summary>
		/// <value>The animations list for current state.</value>
		[NotNull, XmlArray("Animations")]
		[Serializer(typeof(SpriteColorAnimationData))]
		[Serializer(typeof(SpriteFrameAnimationData))]
		[Serializer(typeof(SpriteOpacityAnimationData))]
		[Serializer(typeof(SpriteRotationAnimationData))]
		[Serializer(typeof(SpriteScaleAnimationData))]
		[XmlArrayItem(typeof(SpriteColorAnimationData), ElementName = "ColorAnimation")]
		[XmlArrayItem(typeof(SpriteFrameAnimationData), ElementName = "FrameAnimation")]
		[XmlArrayItem(typeof(SpriteOpacityAnimationData), ElementName = "OpacityAnimation")]
		[XmlArrayItem(typeof(SpriteRotationAnimationData), ElementName = "RotationAnimation")]
		[XmlArrayItem(typeof(SpriteScaleAnimationData), ElementName = "ScaleAnimation")]
		[SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly", Justification = "As designed. Needed for XML serialization.")]
		public SpriteAnimationDataCollection Animations
		{
			get
			{
				return animations;
			}
			set
			{
				animations = value;
			}
		}

		/// <summary>Gets or sets the sprite sheet state color.</summary>
		/// <value>The sprite sheet state color.</value>
		public Color Color
		{
			get
			{
				return color;
			}
			set
			{
				color = value;
			}
		}

		/// <summary>Gets or sets the sprite sheet state frame effects.</summary>
		/// <value>The sprite sheet state effects.</value>
		public SpriteEffects Effects
		{
			get
			{
				return effects;
			}
			set
			{
				effects = value;
			}
		}

		/// <summary>Gets or sets the height of the sprite sheet state frame.</summary>
		/// <value>The height of the sprite sheet state frame.</value>
		[XmlAttribute]
		public int FrameHeight
		{
			get
			{
				return frameHeight;
			}
			set
			{
				frameHeight = value;
			}
		}

		/// <summary>Gets or sets the width of the sprite sheet state frame.</summary>
		/// <value>The width of the sprite sheet state frame.</value>
		[XmlAttribute]
		public int FrameWidth
		{
			get
			{
				return frameWidth;
			}
			set
			{
				frameWidth = value;
			}
		}

		/// <summary>Gets the sprite sheet state frames.</summary>
		/// <value>The sprite sheet state frames.</value>
		/// <remarks>The sprite sheet state has a list of frames that are combined into an animation.</remarks>
		[NotNull]
		[XmlArray(ElementName = "Frames")]
		[XmlArrayItem(ElementName = "Frame", Type = typeof(SpriteFrameData))]
		public SpriteFrameDataCollection Frames
		{
			get
			{
				return frames;
			}
		}

		/// <summary>Gets or sets the sprite sheet state image file name.</summary>
		/// <value>The sprite sheet state image file name.</value>
		[NotNull, XmlAttribute]
		public string ImageFileName
		{
			get
			{
				return imageFileName;
			}
			set
			{
				imageFileName = value;
			}
		}

		/// <summary>Gets or sets the sprite sheet state name.</summary>
		/// <value>The sprite sheet state name.</value>
		[XmlAttribute]
		public string Name
		{
			get
			{
				return name;
			}
			set
			{
				name = value;
			}
		}

		/// <summary>Gets or sets the sprite sheet state matrix rendering opacity. The default is 1.0f.</summary>
		/// <value>The sprite sheet state opacity.</value>
		[XmlAttribute]
		public float Opacity
		{
			get
			{
				return opacity;
			}
			set
			{
				if (value < 0.0f)
					throw new ArgumentOutOfRangeException("value", @"The sprite sheet state opacity cannot be negative.");

				if (value > 1.0f)
					throw new ArgumentOutOfRangeException("value", @"The sprite sheet state opacity cannot be greater than 1.0f.");

				opacity = value;
			}
		}

		/// <summary>Gets or sets the sprite sheet state frame origin. The default is the top-left corner of the frame.</summary>
		/// <value>The sprite sheet state frame origin.</value>
		[XmlElement]
		public Vector2 Origin
		{
			get { return origin; }
			set
			{
				origin = value;
			}
		}

		/// <summary>Gets or sets the sprite sheet state rotation (in radians).</summary>
		/// <value>The sprite sheet state rotation.</value>
		[XmlAttribute]
		public float Rotation
		{
			get
			{
				return rotation;
			}
			set
			{
				rotation = value;
			}
		}

		/// <summary>Gets or sets the sprite sheet state scale.</summary>
		/// <value>The sprite sheet state scale.</value>
		public Vector2 Scale
		{
			get
			{
				return scale;
			}
			set
			{
				scale = value;
			}
		}

		#endregion
		#region Public Methods

		/// <summary>Calculates the state vertices for all frames.</summary>
		/// <param name="textureRectangle">The texture rectangle.</param>
		public void CalculateVertices(Rectangle textureRectangle)
		{
			foreach (SpriteFrameData frame in frames)
				frame.CalculateVertices(textureRectangle);
		}

		/// <summary>Validates the current sprite sheet state.</summary>
		/// <param name="sourceImageRectangle">The sprite sheet source image rectangle.</param>
		/// <exception cref="System.InvalidOperationException">
		/// The sprite sheet state 'name' cannot be empty.
		/// or
		/// The sprite sheet state 'name' contains no frames defined.
		/// or
		/// The sprite sheet state 'name' frame width is...
		/// or
		/// The sprite sheet state 'name' frame height is...
		/// </exception>
		[SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "sourceImageRectangle", Justification = "Remove when implemented.")]
		public void Validate(Rectangle sourceImageRectangle)
		{
			if (Name.IsNullOrWhiteSpace())
				throw new InvalidOperationException(@"The sprite sheet state 'name' cannot be empty.");

			foreach (SpriteFrameData frame in Frames)
				frame.Validate(sourceImageRectangle);

			if (Frames.Count == 0)
				throw new InvalidOperationException(@"The sprite sheet state 'name' contains no frames defined.");

			var maximumFrameWidth = 0f;
			var maximumFrameHeight = 0f;

			for (var i = 0; i < Frames.Count; i++)
			{
				var frame = Frames[i];

				var frameWidth = frame.SourceRectangle.Width + frame.Offset.X;
				var frameHeight = frame.SourceRectangle.Height + frame.Offset.Y;

				if (frameWidth > maximumFrameWidth)
					maximumFrameWidth = frameWidth;

				if (frameHeight > maximumFrameHeight)
					maximumFrameHeight = frameHeight;
			}

			if (FrameWidth < maximumFrameWidth)
				throw new InvalidOperationException(@"The sprite sheet state 'name' frame width is greater than the one defined in the sheet.");

			if (FrameHeight < maximumFrameHeight)
				throw new InvalidOperationException(@"The sprite sheet state 'name' frame height is greater than the one defined in the sheet.");

			if (Animations.Count > 0)
				foreach (SpriteAnimationData animation in Animations)
					animation.Validate(this);
		}

		#endregion
		#region ISerializable Members

		/// <summary>Serializes the instance to/from the specified binary reader/writer.</summary>
		/// <param name="binaryWriter">The binary writer.</param>
		[GeneratedCode("CYVEREX.Framework.Tools.VisualStudioExtensions.SerializerCodeGenerator", "1.0.0.0")]
		[DebuggerNonUserCode]
		public void Serialize([NotNull] BinaryWriter binaryWriter)
		{
			SerializeAnimations(Animations, binaryWriter);
			SerializeColor(Color, binaryWriter);
			binaryWriter.Write((Int32)Effects);
			binaryWriter.Write(FrameHeight);
			binaryWriter.Write(FrameWidth);
			SerializeFrames(Frames, binaryWriter);
			binaryWriter.Write(ImageFileName);
			binaryWriter.Write(Name);
			binaryWriter.Write(Opacity);
			SerializeVector2(Origin, binaryWriter);
			binaryWriter.Write(Rotation);
			SerializeVector2(Scale, binaryWriter);
		}

		/// <summary>Deserializes the instance to/from the specified binary reader/writer.</summary>
		/// <param name="binaryReader">The binary reader.</param>
		[GeneratedCode("CYVEREX.Framework.Tools.VisualStudioExtensions.SerializerCodeGenerator", "1.0.0.0")]
		[DebuggerNonUserCode]
		public void Deserialize([NotNull] BinaryReader binaryReader)
		{
			DeserializeAnimations(ref animations, binaryReader);
			Color = DeserializeColor(binaryReader);
			Effects = (SpriteEffects)binaryReader.ReadInt32();
			FrameHeight = binaryReader.ReadInt32();
			FrameWidth = binaryReader.ReadInt32();
			DeserializeFrames(frames, binaryReader);
			ImageFileName = binaryReader.ReadString();
			Name = binaryReader.ReadString();
			Opacity = binaryReader.ReadSingle();
			Origin = DeserializeVector2(binaryReader);
			Rotation = binaryReader.ReadSingle();
			Scale = DeserializeVector2(binaryReader);
		}

		#endregion
		#region Private Methods

		[GeneratedCode("CYVEREX.Framework.Tools.VisualStudioExtensions.SerializerCodeGenerator", "1.0.0.0")]
		[DebuggerNonUserCode]
		private static void SerializeAnimations(SpriteAnimationDataCollection animationCollection, BinaryWriter binaryWriter)
		{
			if (animationCollection == null)
			{
				binaryWriter.Write(0);
				return;
			}

			binaryWriter.Write(animationCollection.Count);

			foreach (SpriteAnimationData animation in animationCollection)
				SerializeAnimation(animation, binaryWriter);
		}

		[GeneratedCode("CYVEREX.Framework.Tools.VisualStudioExtensions.SerializerCodeGenerator", "1.0.0.0")]
		[DebuggerNonUserCode]
		private static void DeserializeAnimations(ref SpriteAnimationDataCollection animationCollection, BinaryReader binaryReader)
		{
			int count = binaryReader.ReadInt32();

			if (count == 0)
				return;

			if (animationCollection == null)
				animationCollection = new SpriteAnimationDataCollection();

			for (int index = 0; index < count; index++)
				animationCollection.Add(DeserializeAnimation(binaryReader));
		}

		[GeneratedCode("CYVEREX.Framework.Tools.VisualStudioExtensions.SerializerCodeGenerator", "1.0.0.0")]
		[DebuggerNonUserCode]
		private static void SerializeAnimation(SpriteAnimationData animation, BinaryWriter binaryWriter)
		{
			if (animation == null)
			{
				binaryWriter.Write(false);
				return;
			}

			binaryWriter.Write(true);

			var colorAnimation = animation as SpriteColorAnimationData;
			if (colorAnimation != null)
			{
				binaryWriter.Write(0);
				colorAnimation.Serialize(binaryWriter);
			}

			var frameAnimation = animation as SpriteFrameAnimationData;
			if (frameAnimation != null)
			{
				binaryWriter.Write(1);
				frameAnimation.Serialize(binaryWriter);
			}

			var opacityAnimation = animation as SpriteOpacityAnimationData;
			if (opacityAnimation != null)
			{
				binaryWriter.Write(2);
				opacityAnimation.Serialize(binaryWriter);
			}

			var rotationAnimation = animation as SpriteRotationAnimationData;
			if (rotationAnimation != null)
			{
				binaryWriter.Write(3);
				rotationAnimation.Serialize(binaryWriter);
			}

			var scaleAnimation = animation as SpriteScaleAnimationData;
			if (scaleAnimation != null)
			{
				binaryWriter.Write(4);
				scaleAnimation.Serialize(binaryWriter);
			}
		}

		[GeneratedCode("CYVEREX.Framework.Tools.VisualStudioExtensions.SerializerCodeGenerator", "1.0.0.0")]
		[DebuggerNonUserCode]
		private static SpriteAnimationData DeserializeAnimation(BinaryReader binaryReader)
		{
			if (!binaryReader.ReadBoolean())
				return null;

			switch (binaryReader.ReadInt32())
			{
				case 0:
					var colorAnimation = new SpriteColorAnimationData();
					colorAnimation.Deserialize(binaryReader);
					return colorAnimation;

				case 1:
					var frameAnimation = new SpriteFrameAnimationData();
					frameAnimation.Deserialize(binaryReader);
					return frameAnimation;

				case 2:
					var opacityAnimation = new SpriteOpacityAnimationData();
					opacityAnimation.Deserialize(binaryReader);
					return opacityAnimation;

				case 3:
					var rotationAnimation = new SpriteRotationAnimationData();
					rotationAnimation.Deserialize(binaryReader);
					return rotationAnimation;

				case 4:
					var scaleAnimation = new SpriteScaleAnimationData();
					scaleAnimation.Deserialize(binaryReader);
					return scaleAnimation;
			}

			throw new InvalidOperationException(@"Unknown sprite animation type.");
		}

		[GeneratedCode("CYVEREX.Framework.Tools.VisualStudioExtensions.SerializerCodeGenerator", "1.0.0.0")]
		[DebuggerNonUserCode]
		private static void SerializeColor(Color value, BinaryWriter binaryWriter)
		{
			ColorSerializer.Serialize(value, binaryWriter);
		}

		[GeneratedCode("CYVEREX.Framework.Tools.VisualStudioExtensions.SerializerCodeGenerator", "1.0.0.0")]
		[DebuggerNonUserCode]
		private static Color DeserializeColor(BinaryReader binaryReader)
		{
			return ColorSerializer.Deserialize(binaryReader);
		}

		[GeneratedCode("CYVEREX.Framework.Tools.VisualStudioExtensions.SerializerCodeGenerator", "1.0.0.0")]
		[DebuggerNonUserCode]
		private static void SerializeFrames(SpriteFrameDataCollection frameCollection, BinaryWriter binaryWriter)
		{
			if (frameCollection == null)
			{
				binaryWriter.Write(0);
				return;
			}

			binaryWriter.Write(frameCollection.Count);

			foreach (SpriteFrameData frame in frameCollection)
				SerializeFrame(frame, binaryWriter);
		}

		[GeneratedCode("CYVEREX.Framework.Tools.VisualStudioExtensions.SerializerCodeGenerator", "1.0.0.0")]
		[DebuggerNonUserCode]
		private static void DeserializeFrames(SpriteFrameDataCollection frameCollection, BinaryReader binaryReader)
		{
			int count = binaryReader.ReadInt32();

			for (int index = 0; index < count; index++)
				frameCollection.Add(DeserializeFrame(binaryReader));
		}

		[GeneratedCode("CYVEREX.Framework.Tools.VisualStudioExtensions.SerializerCodeGenerator", "1.0.0.0")]
		[DebuggerNonUserCode]
		private static void SerializeFrame(SpriteFrameData frame, BinaryWriter binaryWriter)
		{
			if (frame == null)
			{
				binaryWriter.Write(false);
				return;
			}

			binaryWriter.Write(true);
			frame.Serialize(binaryWriter);
		}

		[GeneratedCode("CYVEREX.Framework.Tools.VisualStudioExtensions.SerializerCodeGenerator", "1.0.0.0")]
		[DebuggerNonUserCode]
		private static SpriteFrameData DeserializeFrame(BinaryReader binaryReader)
		{
			if (!binaryReader.ReadBoolean())
				return null;

			var frame = new SpriteFrameData();
			frame.Deserialize(binaryReader);
			return frame;
		}

		[GeneratedCode("CYVEREX.Framework.Tools.VisualStudioExtensions.SerializerCodeGenerator", "1.0.0.0")]
		[DebuggerNonUserCode]
		private static void SerializeVector2(Vector2 value, BinaryWriter binaryWriter)
		{
			Vector2Serializer.Serialize(value, binaryWriter);
		}

		[GeneratedCode("CYVEREX.Framework.Tools.VisualStudioExtensions.SerializerCodeGenerator", "1.0.0.0")]
		[DebuggerNonUserCode]
		private static Vector2 DeserializeVector2(BinaryReader binaryReader)
		{
			return Vector2Serializer.Deserialize(binaryReader);
		}

		#endregion
	}
}
