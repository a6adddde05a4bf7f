namespace Dalvetra.TheTreasuresOfMontezuma.Gameplay.GameData
{
    /// <summary>
    /// The level of an upgrade. The game compares its values with <c>==</c> when they are
    /// dependency property values.
    /// </summary>
    public enum UpgradeLevel
    {
    }
}
