/*
 * Delegate that receives a nullable selected-button index and a caller-supplied state object.
 */
namespace CYVEREX.Framework.GamerServices
{
    public delegate void ShowMessageBoxCallback(int? selectedButton, object state);
}
