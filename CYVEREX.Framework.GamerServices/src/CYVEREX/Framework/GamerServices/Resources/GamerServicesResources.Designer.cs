namespace CYVEREX.Framework.GamerServices.Resources
{
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [DebuggerNonUserCode]
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    public class GamerServicesResources
    {
        private static ResourceManager resourceManager;

        private static CultureInfo resourceCulture;

        /// <summary>
        /// Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public static ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceManager, null))
                {
                    var temp = new ResourceManager("CYVEREX.Framework.GamerServices.Resources.GamerServicesResources", typeof(GamerServicesResources).Assembly);
                    resourceManager = temp;
                }

                return resourceManager;
            }
        }

        /// <summary>
        /// Overrides the current thread's CurrentUICulture property for all
        /// resource lookups using this strongly typed resource class.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public static CultureInfo Culture
        {
            get { return resourceCulture; }

            set { resourceCulture = value; }
        }

        /// <summary>
        /// Looks up a localized string similar to Learned on: [date|time].
        /// </summary>
        public static string AchievementEarnedDateTime
        {
            get { return ResourceManager.GetString("AchievementEarnedDateTime", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to Awards.
        /// </summary>
        public static string Awards
        {
            get { return ResourceManager.GetString("Awards", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to An Awards-based leaderboard is only available with the full version of this game..
        /// </summary>
        public static string AwardsButtonTrialModeMessageBoxText
        {
            get { return ResourceManager.GetString("AwardsButtonTrialModeMessageBoxText", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to Buy.
        /// </summary>
        public static string Buy
        {
            get { return ResourceManager.GetString("Buy", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to Cancel.
        /// </summary>
        public static string Cancel
        {
            get { return ResourceManager.GetString("Cancel", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to An error occured in a game service. If the problem persists please report this..
        /// </summary>
        public static string ExceptionDialogMessage
        {
            get { return ResourceManager.GetString("ExceptionDialogMessage", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to Game Services Exception.
        /// </summary>
        public static string ExceptionDialogTitle
        {
            get { return ResourceManager.GetString("ExceptionDialogTitle", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to Exit.
        /// </summary>
        public static string Exit
        {
            get { return ResourceManager.GetString("Exit", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to Gamer.
        /// </summary>
        public static string GamerName
        {
            get { return ResourceManager.GetString("GamerName", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to A game update is required. Please quit the game and follow instructions.
        /// </summary>
        public static string GameUpdateRequiredMessageBoxText
        {
            get { return ResourceManager.GetString("GameUpdateRequiredMessageBoxText", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to Game Update Required.
        /// </summary>
        public static string GameUpdateRequiredMessageBoxTitle
        {
            get { return ResourceManager.GetString("GameUpdateRequiredMessageBoxTitle", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to Leaderboard.
        /// </summary>
        public static string Leaderboard
        {
            get { return ResourceManager.GetString("Leaderboard", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to My Ranking.
        /// </summary>
        public static string LeaderMyStats
        {
            get { return ResourceManager.GetString("LeaderMyStats", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to Top 100.
        /// </summary>
        public static string LeaderTop
        {
            get { return ResourceManager.GetString("LeaderTop", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to No.
        /// </summary>
        public static string No
        {
            get { return ResourceManager.GetString("No", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to OK.
        /// </summary>
        public static string OK
        {
            get { return ResourceManager.GetString("OK", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to Score: .
        /// </summary>
        public static string ScorePrefix
        {
            get { return ResourceManager.GetString("ScorePrefix", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to Currently waiting for Xbox Live service. Please try again later. .
        /// </summary>
        public static string StatusNoConnection
        {
            get { return ResourceManager.GetString("StatusNoConnection", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to Please wait, we are currently updating the data. .
        /// </summary>
        public static string StatusWaiting
        {
            get { return ResourceManager.GetString("StatusWaiting", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to Complete the achievement [name] and earn X gamerscore points..
        /// </summary>
        public static string TrialModeAchievementAwardMessage
        {
            get { return ResourceManager.GetString("TrialModeAchievementAwardMessage", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to Purchase this game?.
        /// </summary>
        public static string TrialModeTitle
        {
            get { return ResourceManager.GetString("TrialModeTitle", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to Yes.
        /// </summary>
        public static string Yes
        {
            get { return ResourceManager.GetString("Yes", resourceCulture); }
        }
    }
}
