namespace CYVEREX.Framework.Serialization
{
    #region Using Directives

    using System;

    #endregion

    /// <summary>
    /// Marks a field or property that serialization leaves out.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class SerializerIgnoreAttribute : Attribute
    {
    }
}
