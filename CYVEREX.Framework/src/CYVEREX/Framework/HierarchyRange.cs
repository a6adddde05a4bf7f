/*
 * Which part of a hierarchy an operation covers, relative to the current node.
 */
namespace CYVEREX.Framework
{
    public enum HierarchyRange
    {
        Self,

        SelfAndChildren,

        SelfAndDescendants,

        Descendants,

        AfterSelf
    }
}
