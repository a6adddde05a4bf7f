/*
 * Delegate that receives the entered text and a caller-supplied state object.
 */
namespace CYVEREX.Framework.GamerServices
{
    public delegate void ShowKeyboardInputCallback(string enteredText, object state);
}
