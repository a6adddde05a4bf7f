/*
 * The kinds of change a collection can report: add, remove, replace or move.
 */
namespace CYVEREX.Framework.Collections
{
    public enum NotifyCollectionChangedAction 
    {
        Add,

        Remove,

        Replace,

        Move
    }
}
