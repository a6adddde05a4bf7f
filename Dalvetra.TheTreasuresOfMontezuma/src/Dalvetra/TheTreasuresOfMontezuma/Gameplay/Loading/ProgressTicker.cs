namespace Dalvetra.TheTreasuresOfMontezuma.Gameplay.Loading
{
    /// <summary>
    /// Marks the progress of content loading. The game registers one instance in its container, so
    /// every part that loads content shares it.
    /// </summary>
    public sealed class ProgressTicker
    {
    }
}
