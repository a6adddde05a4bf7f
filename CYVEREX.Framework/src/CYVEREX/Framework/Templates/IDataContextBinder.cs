using System;

namespace CYVEREX.Framework.Templates
{
    /// <summary>
    ///   Defines the interface for objects, which are supposed to be used as a data context source
    ///   for data binding inside of <see cref="IPlayback"/> implementors.
    /// </summary>
    public interface IDataContextBinder
    {
        /// <summary>
        ///   Gets a value indicating whether this instance has data context.
        /// </summary>
        bool HasDataContext { get; }

        /// <summary>
        ///   Binds playback to the specified data context source instance.
        /// </summary>
        /// <typeparam name="TSourceDataContext">The type of the data context source.</typeparam>
        /// <param name="dataContext">The data context source.</param>
        /// <exception cref="InvalidOperationException">
        ///   Thrown when the playback was not bound to the data source, i.e. data context was not found.
        /// </exception>
        void Bind<TSourceDataContext>(TSourceDataContext dataContext);

        /// <summary>
        ///   Unbinds playback from the data context source instance.
        /// </summary>
        void Unbind();
    }
}
