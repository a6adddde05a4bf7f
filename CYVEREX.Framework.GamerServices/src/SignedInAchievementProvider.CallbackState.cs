using Microsoft.Xna.Framework.GamerServices;
using CYVEREX.Framework.GamerServices;

internal sealed partial class SignedInAchievementProvider
{
	private sealed partial class CallbackState<T>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="CallbackState{T}" /> class for an achievement.
		/// </summary>
		public CallbackState(SignedInGamer gamer, string key, T callback)
			: this(gamer, callback)
		{
			Key = key;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CallbackState{T}" /> class.
		/// </summary>
		public CallbackState(SignedInGamer gamer, T callback)
		{
			SetGamer(gamer);
			SetCallback(callback);
		}
	}
}
