/*
 * The three states a binding expression can report: active, inactive or detached.
 */
namespace CYVEREX.Framework.Bindings
{
    public enum BindingStatus
    {
        Active,

        Inactive,

        Detached
    }
}
