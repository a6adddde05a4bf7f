using System.CodeDom.Compiler;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using CYVEREX.Framework.GamerServices;

/// <summary>
/// The values of <see cref="AchievementState" /> and how they are written.
/// </summary>
internal sealed partial class AchievementState
{
	/// <summary>
	/// Gets or sets the achievements.
	/// </summary>
	public Collection<AchievementInfo> Achievements
	{
		get
		{
			return _achievements;
		}
		set
		{
			_achievements = value;
		}
	}

	/// <summary>
	/// Gets or sets the keys of the achievements.
	/// </summary>
	public Collection<string> AchievementKeys
	{
		get
		{
			return _achievementKeys;
		}
		set
		{
			_achievementKeys = value;
		}
	}

	[GeneratedCode("CYVEREX.Framework.Tools.VisualStudioExtensions.SerializerCodeGenerator", "1.0.0.0")]
	[DebuggerNonUserCode]
	private static void Write(Collection<AchievementInfo> value, BinaryWriter writer)
	{
		if(value == null) {
			writer.Write(false);
			return;
		}
		writer.Write(true);
		writer.Write(value.Count);
		foreach(var item in value) {
			item.Serialize(writer);
		}
	}

	[GeneratedCode("CYVEREX.Framework.Tools.VisualStudioExtensions.SerializerCodeGenerator", "1.0.0.0")]
	[DebuggerNonUserCode]
	private static void Write(Collection<string> value, BinaryWriter writer)
	{
		if(value == null) {
			writer.Write(false);
			return;
		}
		writer.Write(true);
		writer.Write(value.Count);
		foreach(var item in value) {
			writer.Write(item);
		}
	}

	[GeneratedCode("CYVEREX.Framework.Tools.VisualStudioExtensions.SerializerCodeGenerator", "1.0.0.0")]
	[DebuggerNonUserCode]
	private static void Read(ref Collection<AchievementInfo> value, BinaryReader reader)
	{
		if(!reader.ReadBoolean()) {
			value = null;
			return;
		}
		int count = reader.ReadInt32();
		value = new Collection<AchievementInfo>();
		for(int i = 0; i < count; i++) {
			var item = new AchievementInfo();
			item.Deserialize(reader);
			value.Add(item);
		}
	}

	[GeneratedCode("CYVEREX.Framework.Tools.VisualStudioExtensions.SerializerCodeGenerator", "1.0.0.0")]
	[DebuggerNonUserCode]
	private static void Read(ref Collection<string> value, BinaryReader reader)
	{
		if(!reader.ReadBoolean()) {
			value = null;
			return;
		}
		int count = reader.ReadInt32();
		value = new Collection<string>();
		for(int i = 0; i < count; i++) {
			value.Add(reader.ReadString());
		}
	}
}
