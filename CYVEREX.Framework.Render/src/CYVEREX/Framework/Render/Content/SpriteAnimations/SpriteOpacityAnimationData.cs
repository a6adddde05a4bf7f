/*
 * Describes a sprite animation that moves opacity from StartValue to EndValue. Both values are
 * held as XML attributes and are written to the binary stream after the base animation fields.
 * Validate rejects an unchanged value and any value outside the inclusive range 0 to 1, so 0 and 1
 * themselves pass.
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
	/// 精灵透明度动画
	/// </summary>
	public sealed class SpriteOpacityAnimationData : SpriteAnimationData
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
			// This is an exact float comparison, so 0.5 and 0.5001 count as different and pass.
			if (StartValue == EndValue)
			{
				throw new InvalidOperationException("结束值等于开始值.");
			}
			if (StartValue < 0.0f || StartValue > 1.0f)
			{
				throw new InvalidOperationException("StartValue must be between 0.0f and 1.0f.");
			}
			if (EndValue < 0.0f || EndValue > 1.0f)
			{
				throw new InvalidOperationException("EndValue must be between 0.0f and 1.0f.");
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
			// EndValue is written before StartValue, and Deserialize reads them in the same order.
			// Both methods must change together, or the two values swap on load.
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
