/*
 * Holds the runtime form of a sprite: its states, the distinct texture file names those states
 * use, and the name of the default state. It is built either from a SpriteData through the public
 * constructor, or by SpriteContentReader. The reader deserializes the binary stream, loads each
 * named texture through the content manager, binds the textures to the states and then resolves
 * the default state. The read-only views over the internal lists are created once and stay live,
 * so callers see every later addition. DefaultState stays unset until ResolveDefaultState runs.
 */
using System;
using System.Collections.Generic;
using System.CodeDom.Compiler;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using TalriTia.Net.Annotations;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using CYVEREX.Framework.Render.Assets;
using CYVEREX.Framework.Serialization;

namespace CYVEREX.Framework.Render.Content
{
	/// <summary>
	/// 精灵内容
	/// </summary>
	public class SpriteContent : ISerializable
	{
		/// <summary>
		/// 精灵状态
		/// </summary>
		[SerializerIgnore]
		private readonly ReadOnlyCollection<SpriteState> readOnlyStates;

		/// <summary>
		/// 纹理文件名
		/// </summary>
		[SerializerIgnore]
		private readonly ReadOnlyCollection<string> readOnlyTexFileNames;

		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="spriteData">精灵数据</param>
		public SpriteContent([NotNull] SpriteData spriteData)
			: this()
		{
			// The public constructor chains to the parameterless one first, so the read-only views
			// already wrap the lists filled here.
			DefaultStateName = spriteData.DefaultStateName;
			foreach (SpriteStateData stateData in spriteData.States)
			{
				SpriteState newState = new SpriteState(stateData);
				states.Add(newState);
				// Texture names are kept once each, in first-seen order. States using a.png, b.png
				// and a.png give the list a.png, b.png, while all three states are kept.
				if (texFileNames.Contains(newState.TextureFileName))
				{
					continue;
				}
				texFileNames.Add(newState.TextureFileName);
			}
		}

		/// <summary>
		/// 状态
		/// </summary>
		private readonly List<SpriteState> states = new List<SpriteState>();

		/// <summary>
		/// 纹理文件名
		/// </summary>
		private readonly List<string> texFileNames = new List<string>();

		/// <summary>
		/// 构造函数
		/// </summary>
		internal SpriteContent()
		{
			// The views wrap the lists rather than copying them, so entries added later by the
			// constructor or by Deserialize show through States and TextureFileNames.
			readOnlyStates = new ReadOnlyCollection<SpriteState>(this.states);
			readOnlyTexFileNames = new ReadOnlyCollection<string>(this.texFileNames);
		}

		#region 序列化

		/// <summary>
		/// 序列化精灵内容
		/// </summary>
		/// <param name="binaryWriter">写入器</param>
		[DebuggerNonUserCode, GeneratedCode("CYVEREX.Framework.Tools.VisualStudioExtensions.SerializerCodeGenerator", "1.0.0.0")]
		public virtual void Serialize([NotNull] BinaryWriter binaryWriter)
		{
			// The stream layout is the state count and states, then the texture name count and
			// names, then the default state name. Deserialize reads them in the same order.
			Serialize(states, binaryWriter);
			Serialize(this.texFileNames, binaryWriter);
			binaryWriter.Write(DefaultStateName);
		}

		/// <summary>
		/// 反序列化精灵内容
		/// </summary>
		/// <param name="binaryReader">读取器</param>
		[DebuggerNonUserCode, GeneratedCode("CYVEREX.Framework.Tools.VisualStudioExtensions.SerializerCodeGenerator", "1.0.0.0")]
		public virtual void Deserialize([NotNull] BinaryReader binaryReader)
		{
			// Items are appended without clearing the lists. SpriteContentReader calls this on a
			// fresh instance whose lists are empty.
			Deserialize(this.states, binaryReader);
			Deserialize(this.texFileNames, binaryReader);
			DefaultStateName = binaryReader.ReadString();
		}

		#endregion

		#region 序列化/反序列化

		/// <summary>
		/// 序列化
		/// </summary>
		/// <param name="obj">对象</param>
		/// <param name="binaryWriter">序列化</param>
		[DebuggerNonUserCode, GeneratedCode("CYVEREX.Framework.Tools.VisualStudioExtensions.SerializerCodeGenerator", "1.0.0.0")]
		private static void Serialize([CanBeNull] List<SpriteState> obj, [NotNull] BinaryWriter binaryWriter)
		{
			// A null list is written as count 0, so it reads back as an empty list rather than
			// null.
			if (obj == null)
			{
				binaryWriter.Write(0);
				return;
			}
			binaryWriter.Write(obj.Count);
			foreach (SpriteState curData in obj)
			{
				Serialize(curData, binaryWriter);
			}
		}

		/// <summary>
		/// 反序列化
		/// </summary>
		/// <param name="obj">对象</param>
		/// <param name="binaryReader">读取器</param>
		[DebuggerNonUserCode, GeneratedCode("CYVEREX.Framework.Tools.VisualStudioExtensions.SerializerCodeGenerator", "1.0.0.0")]
		private static void Deserialize([NotNull] List<SpriteState> obj, [NotNull] BinaryReader binaryReader)
		{
			// The count prefix drives the loop, and a count of 0 adds nothing.
			int num = binaryReader.ReadInt32();
			for (int num2 = 0; num2 < num; num2++)
			{
				SpriteState value = DeserializeState(binaryReader);
				obj.Add(value);
			}
		}

		/// <summary>
		/// 序列化
		/// </summary>
		/// <param name="val">值数据</param>
		/// <param name="binaryWriter">序列化</param>
		[DebuggerNonUserCode, GeneratedCode("CYVEREX.Framework.Tools.VisualStudioExtensions.SerializerCodeGenerator", "1.0.0.0")]
		private static void Serialize([CanBeNull] SpriteState val, [NotNull] BinaryWriter binaryWriter)
		{
			// Each state is preceded by a presence flag, so a null entry survives the round trip.
			if (val == null)
			{
				binaryWriter.Write(false);
				return;
			}
			binaryWriter.Write(true);
			val.Serialize(binaryWriter);
		}

		/// <summary>
		/// 反序列化
		/// </summary>
		/// <param name="binaryReader">读取器</param>
		/// <returns>数据</returns>
		[DebuggerNonUserCode, GeneratedCode("CYVEREX.Framework.Tools.VisualStudioExtensions.SerializerCodeGenerator", "1.0.0.0")]
		private static SpriteState DeserializeState([NotNull] BinaryReader binaryReader)
		{
			// A false flag yields a null entry in the list; true means the state's own fields
			// follow.
			if (!binaryReader.ReadBoolean())
			{
				return null;
			}
			SpriteState spriteState = new SpriteState();
			spriteState.Deserialize(binaryReader);
			return spriteState;
		}

		/// <summary>
		/// 序列化
		/// </summary>
		/// <param name="obj">对象</param>
		/// <param name="binaryWriter">序列化</param>
		[DebuggerNonUserCode, GeneratedCode("CYVEREX.Framework.Tools.VisualStudioExtensions.SerializerCodeGenerator", "1.0.0.0")]
		private static void Serialize([CanBeNull] List<string> obj, [NotNull] BinaryWriter binaryWriter)
		{
			if (obj == null)
			{
				binaryWriter.Write(0);
				return;
			}
			// Strings use BinaryWriter's length-prefixed format, which ReadString in the matching
			// Deserialize expects.
			binaryWriter.Write(obj.Count);
			foreach (string curData in obj)
			{
				binaryWriter.Write(curData);
			}
		}

		/// <summary>
		/// 反序列化
		/// </summary>
		/// <param name="obj">对象</param>
		/// <param name="binaryReader">读取器</param>
		[DebuggerNonUserCode, GeneratedCode("CYVEREX.Framework.Tools.VisualStudioExtensions.SerializerCodeGenerator", "1.0.0.0")]
		private static void Deserialize([NotNull] List<string> obj, [NotNull] BinaryReader binaryReader)
		{
			int num = binaryReader.ReadInt32();
			for (int num2 = 0; num2 < num; num2++)
			{
				string item = binaryReader.ReadString();
				obj.Add(item);
			}
		}

		#endregion

		/// <summary>
		/// 默认状态
		/// </summary>
		[NotNull, SerializerIgnore]
		public SpriteState DefaultState { get; private set; }

		/// <summary>
		/// 默认名称
		/// </summary>
		public string DefaultStateName { get; private set; }

		/// <summary>
		/// 状态集合
		/// </summary>
		[NotNull, SerializerIgnore]
		public ReadOnlyCollection<SpriteState> States
		{
			get { return readOnlyStates; }
		}

		/// <summary>
		/// <c>表示精灵的纹理.</c>
		/// </summary>
		[NotNull, SerializerIgnore]
		public ReadOnlyCollection<string> TextureFileNames
		{
			get { return readOnlyTexFileNames; }
		}

		/// <summary>
		/// 确保对象已正确创建.
		/// </summary>		
		internal void ResolveDefaultState()
		{
			// Picks the first state whose Name equals DefaultStateName. First throws
			// InvalidOperationException when no state matches.
			DefaultState = this.states.First(s => s.Name == DefaultStateName);
		}

		/// <summary>
		/// 加载资源.
		/// </summary>
		/// <param name="spriteTextures">精灵纹理</param>
		internal void BindAssetTextures(
			[NotNull] Dictionary<string, Texture2D> spriteTextures)
		{
			// Each state's TextureFileName must be a key in the dictionary, or the indexer throws
			// KeyNotFoundException.
			foreach (SpriteState state in States)
			{
				state.SetTexture(spriteTextures[state.TextureFileName]);
			}
		}

		/// <summary>
		/// 加载资源.
		/// </summary>
		/// <param name="spriteTextures">精灵纹理</param>
		internal void BindAssetTextures([NotNull] Dictionary<string, CYVEREX.Framework.Render.Assets.Texture> spriteTextures)
		{
			foreach (SpriteState state in States)
			{
				// Performs the same binding, but passes the Content of each Texture asset to the
				// state.
				state.SetTexture(spriteTextures[state.TextureFileName].Content);
			}
		}
	}

	/// <summary>
	/// 精灵内容读取器
	/// </summary>
	[UsedImplicitlyAttribute(ImplicitUseKindFlags.Default, ImplicitUseTargetFlags.WithMembers)]
	public sealed class SpriteContentReader : ContentTypeReader<SpriteContent>
	{
		#region Overrides of ContentTypeReader<SpriteContent>

		/// <summary>
		/// 从指定内容管道创建对象的泛型数据，并返回这些数据
		/// </summary>
		/// <returns>
		/// 包含数据集合的对象。
		/// </returns>
		/// <param name="input">
		/// 用于读取对象的内容读取器。
		/// </param>
		/// <param name="existingInstance">
		/// 如果不是 null，则为要读取的现有对象。这可能在类型为引用类型时出现。
		/// </param>
		[NotNull]
		protected override SpriteContent Read(
			[NotNull] ContentReader input, [CanBeNull] SpriteContent existingInstance)
		{
			// A reused instance is returned untouched, and nothing is read from the stream for it.
			if (existingInstance != null)
			{
				// 实例已经存在.
				return existingInstance;
			}
			SpriteContent spriteContent = new SpriteContent();
			// ContentReader derives from BinaryReader, so the content stream feeds the generic
			// Deserialize directly.
			spriteContent.Deserialize(input);

			// 加载使用的纹理数据
			Dictionary<string, Texture2D> textures = new Dictionary<string, Texture2D>();
			foreach (string texName in spriteContent.TextureFileNames)
			{
				// Each name is loaded once. A repeated name in TextureFileNames would make Add
				// throw.
				Texture2D texture = input.ContentManager.Load<Texture2D>(texName);
				textures.Add(texName, texture);
			}
			// Binding must follow loading, because the dictionary is keyed by the TextureFileNames
			// of the freshly read content.
			spriteContent.BindAssetTextures(textures);

			// 验证确认
			spriteContent.ResolveDefaultState();
			// ResolveDefaultState has run by this point, so a default name with no matching state
			// has already thrown instead of returning.
			return spriteContent;
		}

		#endregion
	}
}
