/*
 * Describes a sprite animation that scales from one two-component factor to another. The values
 * are stored as XML elements and written through Vector2Serializer after the base animation
 * fields. Validate requires the start and end vectors to differ and every component to be zero or
 * greater.
 */
using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.IO;
using System.Xml.Serialization;
using TalriTia.Net.Annotations;
using Microsoft.Xna.Framework;
using CYVEREX.Framework.Render.Assets;
using CYVEREX.Framework.Serialization;

namespace CYVEREX.Framework.Render.Content.SpriteAnimations
{
	/// <summary>
	/// 精灵缩放动画
	/// </summary>
	public sealed class SpriteScaleAnimationData : SpriteAnimationData
	{
		/// <summary>
		/// 结束值
		/// </summary>
		[XmlElement]
		public Vector2 EndValue { get; set; }

		/// <summary>
		/// 开始值
		/// </summary>
		[XmlElement]
		public Vector2 StartValue { get; set; }

		/// <summary>
		/// 验证
		/// </summary>
		/// <param name="stateData">精灵状态数据</param>
		public override void Validate(SpriteStateData stateData)
		{
			base.Validate(stateData);
			// Vector2 equality compares both components, so (1, 1) to (1, 2) differs and passes.
			if (StartValue == EndValue)
			{
				throw new InvalidOperationException("结束值等于开始值.");
			}
			// A component of exactly 0 passes; only negative components throw.
			if (StartValue.X < 0 || StartValue.Y < 0)
			{
				throw new InvalidOperationException("x和Y斜率的StartValue必须大于0");
			}
			if (EndValue.X < 0 || EndValue.Y < 0)
			{
				throw new InvalidOperationException("X和Y斜率的EndValue必须大于0");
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
			// The end vector goes first and the start vector second, and Deserialize reads them
			// back in that order. Reordering one method without the other swaps the vectors.
			Vector2Serializer.Serialize(EndValue, binaryWriter);
			Vector2Serializer.Serialize(StartValue, binaryWriter);
		}

		/// <summary>
		/// 反序列化
		/// </summary>
		/// <param name="binaryReader">读取器</param>
		[DebuggerNonUserCode, GeneratedCode("CYVEREX.Framework.Tools.VisualStudioExtensions.SerializerCodeGenerator", "1.0.0.0")]
		public override void Deserialize([NotNull] BinaryReader binaryReader)
		{
			base.Deserialize(binaryReader);
			EndValue = Vector2Serializer.Deserialize(binaryReader);
			StartValue = Vector2Serializer.Deserialize(binaryReader);
		}
	}
}
