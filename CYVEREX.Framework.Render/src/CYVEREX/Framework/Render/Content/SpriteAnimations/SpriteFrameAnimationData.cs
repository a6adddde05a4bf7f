/*
 * Describes a sprite animation that steps through a contiguous range of frame indices of a sprite
 * state. The range is stored as XML attributes, or in the binary stream after the base animation
 * fields. The frame count is derived from the range, and Validate checks both ends against the
 * state's frame list.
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
	/// 精灵帧动画
	/// </summary>
	public sealed class SpriteFrameAnimationData : SpriteAnimationData
	{
		/// <summary>
		/// 开始帧
		/// </summary>
		[XmlAttribute]
		public int StartFrame { get; set; }

		/// <summary>
		/// 结束帧
		/// </summary>
		[XmlAttribute]
		public int EndFrame { get; set; }

		/// <summary>
		/// 帧数
		/// </summary>
		public override int FramesCount
		{
			get
			{
				// The range is inclusive and may run backwards. StartFrame 2 with EndFrame 5 gives
				// 4 frames, and StartFrame 5 with EndFrame 2 also gives 4.
				return Math.Abs(EndFrame - StartFrame) + 1;
			}
			// Assigned values are discarded, so the count always follows StartFrame and EndFrame.
			set { }
		}

		/// <summary>
		/// 验证
		/// </summary>
		/// <param name="stateData">精灵状态数据</param>
		public override void Validate(SpriteStateData stateData)
		{
			base.Validate(stateData);
			if (EndFrame == StartFrame)
			{
				throw new InvalidOperationException("结束帧等于开始帧.");
			}
			// Both indices must lie in 0 to Frames.Count minus one. With 8 frames, index 7 passes
			// and index 8 throws.
			if (EndFrame < 0 || EndFrame >= stateData.Frames.Count)
			{
				throw new InvalidOperationException("无效的结束帧索引.");
			}
			if (StartFrame < 0 || StartFrame >= stateData.Frames.Count)
			{
				throw new InvalidOperationException("无效的开始帧索引.");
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
			// Start is written before end, and Deserialize reads them back in that same order.
			binaryWriter.Write(StartFrame);
			binaryWriter.Write(EndFrame);
		}

		/// <summary>
		/// 反序列化
		/// </summary>
		/// <param name="binaryReader">读取器</param>
		[DebuggerNonUserCode, GeneratedCode("CYVEREX.Framework.Tools.VisualStudioExtensions.SerializerCodeGenerator", "1.0.0.0")]
		public override void Deserialize([NotNull] BinaryReader binaryReader)
		{
			base.Deserialize(binaryReader);
			StartFrame = binaryReader.ReadInt32();
			EndFrame = binaryReader.ReadInt32();
		}
	}
}
