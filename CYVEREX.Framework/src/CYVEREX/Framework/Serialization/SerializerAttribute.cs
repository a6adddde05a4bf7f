namespace CYVEREX.Framework.Serialization
{
    #region Using Directives

    using System;

    using TalriTia.Net.Annotations;

    #endregion

    /// <summary>
    /// Names a type that serializes the marked field or property (one attribute per type the value may hold).
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = true)]
    public sealed class SerializerAttribute : Attribute
    {
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SerializerAttribute"/> class.
        /// </summary>
        /// <param name="serializerType">The serializer type.</param>
        public SerializerAttribute([NotNull] Type serializerType)
        {
            this.SerializerType = serializerType;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the serializer type.
        /// </summary>
        [NotNull]
        public Type SerializerType { get; }

        #endregion
    }
}
