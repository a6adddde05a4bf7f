/*
 * Alignment along one axis. Aliases share values: Left, Top, Start, Near and Min are all 0, and
 * Stretch is 3.
 */
namespace CYVEREX.Framework
{
    public enum Alignment
    {
        Left = 0,
        Top = 0,
        Start = 0,
        Near = 0,
        Min = 0,
        Center = 1,
        Right = 2,
        Bottom = 2,
        Far = 2,
        Max = 2,
        Stretch = 3
    }
}
