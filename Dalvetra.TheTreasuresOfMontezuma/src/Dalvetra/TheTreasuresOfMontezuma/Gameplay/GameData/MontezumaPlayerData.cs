namespace Dalvetra.TheTreasuresOfMontezuma.Gameplay.GameData
{
    using CYVEREX.Framework.Game;

    /// <summary>
    /// Holds the player data of the game, loaded and saved by the game data manager.
    /// </summary>
    public sealed class MontezumaPlayerData : PlayerData
    {
    }
}
