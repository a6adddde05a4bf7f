using System.CodeDom.Compiler;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using TalriTia.Net.Annotations;
using CYVEREX.Framework.GamerServices;
using CYVEREX.Framework.Serialization;

/// <summary>
/// 表示可序列化的成就状态。
/// </summary>
internal sealed partial class AchievementState : ISerializable
{
	private Collection<AchievementInfo> _achievements;
	private Collection<string> _achievementKeys;

	[GeneratedCode("CYVEREX.Framework.Tools.VisualStudioExtensions.SerializerCodeGenerator", "1.0.0.0")]
	[DebuggerNonUserCode]
	public void Serialize([NotNull] BinaryWriter stream)
	{
		Write(Achievements, stream);
		Write(AchievementKeys, stream);
	}

	[GeneratedCode("CYVEREX.Framework.Tools.VisualStudioExtensions.SerializerCodeGenerator", "1.0.0.0")]
	[DebuggerNonUserCode]
	public void Deserialize([NotNull] BinaryReader stream)
	{
		var achievements = Achievements;
		Read(ref achievements, stream);
		Achievements = achievements;
		var achievementKeys = AchievementKeys;
		Read(ref achievementKeys, stream);
		AchievementKeys = achievementKeys;
	}
}
