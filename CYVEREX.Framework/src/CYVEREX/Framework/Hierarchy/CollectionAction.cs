namespace CYVEREX.Framework.Hierarchy
{
    /// <summary>
    ///   Specifies the intended actions on the collection object.
    /// </summary>
    public enum CollectionAction
    {
        /// <summary>
        ///   Specifies, that the intended action is to add new components
        ///   to the end of the component collection.
        /// </summary>
        AddToEnd,

        /// <summary>
        ///   Specifies, that the intended action is to add new components
        ///   to the beginning of the component collection.
        /// </summary>
        AddToBeginning,

        /// <summary>
        ///   Specifies, that the intended action is to remove components
        ///   from the component collection.
        /// </summary>
        Remove
    }
}
