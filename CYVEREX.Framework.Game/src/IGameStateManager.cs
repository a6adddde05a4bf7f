namespace CYVEREX.Framework.Game
{

    using System;

    /// <summary>
    /// Tells whether the game runs as a trial and when that changes.
    /// </summary>
    public interface IGameStateManager
    {

        #region Public events

        /// <summary>
        /// Occurs when <see cref="IsInTrialMode" /> has been updated.
        /// </summary>
        event EventHandler IsTrialModeUpdated;

        #endregion

        #region Public properties

        /// <summary>
        /// Gets a value indicating whether the game runs as a trial (unpaid).
        /// </summary>
        Boolean IsInTrialMode { get; }

        #endregion
    }

}
