/*
 * Describes a sprite animation that moves rotation from StartValue to EndValue, kept as XML
 * attributes and appended to the base animation's binary fields. Unlike the opacity animation,
 * Validate puts no range on either value. It only rejects an animation whose start and end are
 * equal.
 */
using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.IO;
using System.Xml.Serialization;
using TalriTia.Net.Annotations;
using CYVEREX.Framework.Render.Assets;
using CYVEREX.Framework.Serialization;

namespace CYVEREX.Framework.Render.Content.SpriteAnimations
{
	/// <summary>
	/// 精灵旋转动画
	/// </summary>
	public sealed class SpriteRotationAnimationData : SpriteAnimationData
	{
		/// <summary>
		/// 结束值
		/// </summary>
		[XmlAttribute]
		public float EndValue { get; set; }

		/// <summary>
		/// 开始值
		/// </summary>
		[XmlAttribute]
		public float StartValue { get; set; }

		/// <summary>
		/// 验证
		/// </summary>
		/// <param name="stateData">精灵状态数据</param>
		public override void Validate(SpriteStateData stateData)
		{
			base.Validate(stateData);
			// This is exact float equality, so any difference, however small, passes. Negative
			// values and values of any size are accepted.
			if (StartValue == EndValue)
			{
				throw new InvalidOperationException("结束值等于开始值.");
			}
		}

		/// <summary>
		/// 序列化
		/// </summary>
		/// <param name="binaryWriter">写入器</param>
		[DebuggerNonUserCode, GeneratedCode("CYVEREX.Framework.Tools.VisualStudioExtensions.SerializerCodeGenerator", "1.0.0.0")]
		public override void Serialize([NotNull] BinaryWriter binaryWriter)
		{
			base.Serialize(binaryWriter);
			// End precedes start in the stream, matching the read order in Deserialize.
			binaryWriter.Write(EndValue);
			binaryWriter.Write(StartValue);
		}

		/// <summary>
		/// 反序列化
		/// </summary>
		/// <param name="binaryReader">读取器</param>
		[DebuggerNonUserCode, GeneratedCode("CYVEREX.Framework.Tools.VisualStudioExtensions.SerializerCodeGenerator", "1.0.0.0")]
		public override void Deserialize([NotNull] BinaryReader binaryReader)
		{
			base.Deserialize(binaryReader);
			EndValue = binaryReader.ReadSingle();
			StartValue = binaryReader.ReadSingle();
		}
	}
}
