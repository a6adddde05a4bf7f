namespace CYVEREX.Framework.Bindings
{
    /// <summary>
    /// Handles a value passed by reference, so the handler may read and replace it.
    /// </summary>
    /// <typeparam name="T">The value type.</typeparam>
    /// <param name="value">The value.</param>
    public delegate void ByRefHandler<T>(ref T value);
}
