namespace CYVEREX.Framework.Render.Sprites
{
    /// <summary>
    /// How the current frame is laid out in quads.
    /// </summary>
    internal enum SpriteFrameMode
    {
        /// <summary>One quad over the frame.</summary>
        Default,

        /// <summary>Nine quads: corners keep their size and the middle bands stretch.</summary>
        NineGrid,

        /// <summary>One quad per custom sprite segment.</summary>
        CustomSpriteSegments
    }
}
