namespace CYVEREX.Framework
{
    using BoundingVolumes;
    using Typing;


    /// <summary>Provides base game object types.</summary>
    public static class BaseGameObjectTypes
    {
        /// <summary>
        ///   Provides the type of intersecting game objects.
        /// </summary>
        /// <remarks>
        ///   Instances can intersect with each other. Instances have an
        ///   intersection volume.
        /// </remarks>
        public static readonly GameObjectType IntersectingObjectType = new GameObjectType( new FunctionalityExistsCondition( typeof( IntersectionVolume ) ), null );

        /// <summary>
        ///   Provides the type of movable game objects.
        /// </summary>
        /// <remarks>
        ///   Instances can change their position.
        /// </remarks>
        public static readonly GameObjectType MovableObjectType = new GameObjectType( new FunctionalityExistsCondition( typeof( Attitude ) ), null );
    }
}
