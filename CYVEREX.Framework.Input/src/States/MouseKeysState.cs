namespace CYVEREX.Framework.Input.States
{
    using TalriTia.Net.Annotations;
    using Microsoft.Xna.Framework.Input;

    /// <summary>
    /// The representation of a specific keys state of a mouse which uses <see cref="MouseKey"/> as representation of any device keys. This is a sealed class.
    /// </summary>
    /// <seealso cref="CYVEREX.Framework.Input.IKeysState" />
    public sealed class MouseKeysState : KeysState<MouseKey>
    {
        // The mouse.
        private readonly MouseDevice mouseDevice;

        internal MouseKeysState([NotNull] MouseDevice mouseDevice)
        {
            // Holds no button copy. Each query reads the mouse's CurrentState.
            this.mouseDevice = mouseDevice;
        }

        /// <summary>
        /// Determines whether the specified key is in down state.
        /// </summary>
        /// <param name="key">The key the explicitly the state should checked for.</param>
        /// <returns><c>true</c> if the specified key is in down state, otherwise <c>false</c>.</returns>
        public override bool IsKeyDown(MouseKey key)
        {
            // Maps the key to its button and compares with Pressed against the last snapshot.
            return this.GetKeyState(key, this.mouseDevice.CurrentState) == ButtonState.Pressed;
        }

        /// <summary>
        /// Determines whether the specified key is in up state.
        /// </summary>
        /// <param name="key">The key the explicitly the state should checked for.</param>
        /// <returns><c>true</c> if the specified key is in up state, otherwise <c>false</c>.</returns>
        public override bool IsKeyUp(MouseKey key)
        {
            // Compares with Released. A key not handled by GetKeyState therefore always reports up.
            return this.GetKeyState(key, this.mouseDevice.CurrentState) == ButtonState.Released;
        }

        private ButtonState GetKeyState(MouseKey key, MouseState mouseState)
        {
            // Maps each MouseKey to the matching MouseState button property.
            switch (key)
            {
                case MouseKey.LeftButton:
                    {
                        return mouseState.LeftButton;
                    }

                case MouseKey.MiddleButton:
                    {
                        return mouseState.MiddleButton;
                    }

                case MouseKey.RightButton:
                    {
                        return mouseState.RightButton;
                    }

                case MouseKey.XButton1:
                    {
                        return mouseState.XButton1;
                    }

                case MouseKey.XButton2:
                    {
                        return mouseState.XButton2;
                    }

                // Any unlisted MouseKey value reports Released instead of throwing. IsKeyDown is then
                // false and IsKeyUp true for it.
                default:
                    {
                        return ButtonState.Released;
                    }
            }
        }
    }
}
