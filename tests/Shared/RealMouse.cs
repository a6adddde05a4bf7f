using System.Diagnostics;
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The left mouse button pressed and released for real: an X event sent with xdotool, which SDL reads when its events
    /// are pumped (a game run frame by frame does not pump them).
    /// </summary>
    public static class RealMouse
    {
        [DllImport("libSDL2-2.0.so.0")]
        private static extern void SDL_PumpEvents();

        /// <summary>Lets SDL read the X events that wait.</summary>
        public static void PumpEvents()
        {
            SDL_PumpEvents();
        }

        /// <summary>Presses or releases the left button and waits until SDL has seen it.</summary>
        public static void SetLeftButton(bool down)
        {
            using (Process xdotool = Process.Start("xdotool", (down ? "mousedown" : "mouseup") + " 1"))
            {
                xdotool.WaitForExit();
            }

            var watch = Stopwatch.StartNew();
            ButtonState wanted = down ? ButtonState.Pressed : ButtonState.Released;
            while (Mouse.GetState().LeftButton != wanted && watch.ElapsedMilliseconds < 2000)
            {
                SDL_PumpEvents();
            }

            Assert.Equal(wanted, Mouse.GetState().LeftButton);
        }
    }
}
