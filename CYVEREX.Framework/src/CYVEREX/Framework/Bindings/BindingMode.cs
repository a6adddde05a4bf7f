/*
 * The four direction choices for a binding, with Default as the last.
 */
namespace CYVEREX.Framework.Bindings
{
    public enum BindingMode
    {
        OneWay,

        OneWayToSource,

        TwoWay,

        Default
    }
}
