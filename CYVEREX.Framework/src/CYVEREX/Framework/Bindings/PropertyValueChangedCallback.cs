/*
 * A callback given a property's old and new values, contravariant in the value type.
 */
namespace CYVEREX.Framework.Bindings
{
    public delegate void PropertyValueChangedCallback<in TValue>(TValue oldValue, TValue newValue);
}
