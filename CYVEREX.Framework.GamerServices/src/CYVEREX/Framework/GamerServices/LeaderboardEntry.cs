using TalriTia.Net.Annotations;
using CYVEREX.Framework.Bindings;

namespace CYVEREX.Framework.GamerServices
{
	/// <summary>
	/// Provides access to the information for a particular gamer on a particular leaderboard.
	/// </summary>
	[UsedImplicitly(ImplicitUseKindFlags.Default, ImplicitUseTargetFlags.WithMembers)]
	public class LeaderboardEntry : DependencyObject
	{
		/// <summary>
		/// Holder fetched once in the constructor, so GamerName reads and writes skip the property
		/// lookup.
		/// </summary>
		private readonly DependencyPropertyValue<string> gamerNameProperty;
		private int gamesPlayed;
		private int index;
		private bool isCurrentGamerEntry;
		private long score;

		/// <summary>
		/// Initializes a new instance of the LeaderboardEntry class.
		/// </summary>
		public LeaderboardEntry()
		{
			gamerNameProperty = GetDependencyPropertyValue(GamerNameProperty);
		}

		/// <summary>
		/// Identifies the <see cref="GamerName"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty<string> GamerNameProperty = DependencyProperty.Register<string>("GamerName", typeof(LeaderboardEntry));
		/// <summary>
		/// Gets or sets the gamertag.
		/// </summary>
		public string GamerName
		{
			// Returns the holder itself, which relies on its conversion to string.
			get { return gamerNameProperty; }
			set { gamerNameProperty.Value = value; }
		}

		/// <summary>
		/// Gets how many times the gamer has played this game.
		/// </summary>
		public int GamesPlayed
		{
			get { return gamesPlayed; }
		}

		/// <summary>
		/// Publicly read-only. Only code in this assembly sets the count.
		/// </summary>
		internal void SetGamesPlayed(int value)
		{
			gamesPlayed = value;
		}

		/// <summary>
		/// Gets the index of this column (score) on its <see cref="Leaderboard"/>.
		/// </summary>
		public int Index
		{
			// Unlike GamerName, Index, IsCurrentGamerEntry and Score are plain fields, not
			// dependency properties.
			get { return index; }
			set { index = value; }
		}

		/// <summary>
		/// Gets whether or not this <see cref="LeaderboardEntry"/> is the maintainer of the <see cref="LeaderboardIdentity"/>.
		/// </summary>
		public bool IsCurrentGamerEntry
		{
			get { return isCurrentGamerEntry; }
			set { isCurrentGamerEntry = value; }
		}

		/// <summary>
		/// Gets the score for the current gamer.
		/// </summary>
		public long Score
		{
			get { return score; }
			set { score = value; }
		}
	}
}
