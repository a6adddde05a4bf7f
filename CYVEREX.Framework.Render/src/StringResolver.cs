using System.Globalization;

using TalriTia.Net.Annotations;

/// <summary>
/// Stands for the string table of the obfuscator, which is lost. Each id is returned as its own decimal text: nothing is
/// decoded and no plain text is put in its place.
/// </summary>
internal static class StringResolver
{
	/// <summary>
	/// Returns the text for the given string id: the id's own decimal text.
	/// </summary>
	/// <param name="id">The string id.</param>
	/// <returns>The id as invariant decimal text.</returns>
	[NotNull]
	public static string DecodeString(int id)
	{
		return id.ToString(CultureInfo.InvariantCulture);
	}
}
