/*
 * The base for items that have a name and an owner type. Only code in this assembly can set the
 * owner, through the internal AssignOwnerType.
 */
namespace CYVEREX.Framework
{
    #region Using Directives

    using System;

    #endregion

    public abstract class RegistryItem
    {
        #region Public Properties

        public abstract string Name { get; }

        public abstract Type OwnerType { get; }

        #endregion

        #region Methods

        internal abstract void AssignOwnerType(Type value);

        #endregion
    }
}
