// Stand-in for the Xbox 360 controller, a device these machines lack: it attaches an SDL
// virtual game controller, which MonoGame's GamePad reads as player one, and sets only what
// the game reads (left stick Y, A, Back and the right trigger).
using System;
using System.Runtime.InteropServices;

namespace BlockDefense.Stubs
{
    public class VirtualGamePad
    {
        // MonoGame's own copy of SDL, found by name.
        private const string SDL = "libSDL2-2.0.so.0";

        // SDL's numbers for a game controller's axes and buttons.
        private const int LeftStickY = 1;
        private const int RightTrigger = 5;
        private const int ButtonA = 0;
        private const int ButtonBack = 4;

        [DllImport(SDL)]
        private static extern int SDL_JoystickAttachVirtual(int type, int naxes, int nbuttons, int nhats);
        [DllImport(SDL)]
        private static extern IntPtr SDL_JoystickOpen(int index);
        [DllImport(SDL)]
        private static extern int SDL_JoystickSetVirtualAxis(IntPtr joystick, int axis, short value);
        [DllImport(SDL)]
        private static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte value);
        [DllImport(SDL)]
        private static extern void SDL_JoystickUpdate();

        private IntPtr Joystick;

        /// <summary>
        /// Create it after the game: the game's constructor starts SDL.
        /// </summary>
        public VirtualGamePad()
        {
            // Type 1 is a game controller: 6 axes, 15 buttons, no hats.
            Joystick = SDL_JoystickOpen(SDL_JoystickAttachVirtual(1, 6, 15, 0));
            // A trigger axis at 0 reads as half pulled.
            SetTrigger(false);
        }

        /// <summary>
        /// As XNA's ThumbSticks.Left.Y: 1 is full up, -1 full down. SDL's axis is the other way round.
        /// </summary>
        public void SetStickY(float y)
        {
            SetAxis(LeftStickY, (short)Math.Clamp(-y * 32768, -32768, 32767));
        }

        public void SetTrigger(bool pulled)
        {
            SetAxis(RightTrigger, pulled ? short.MaxValue : short.MinValue);
        }

        public void SetA(bool pressed)
        {
            SetButton(ButtonA, pressed);
        }

        public void SetBack(bool pressed)
        {
            SetButton(ButtonBack, pressed);
        }

        // SDL applies a virtual controller's values when its joysticks update, which MonoGame
        // does once a loop, not once an update: update them at once, so that no press is lost.
        private void SetAxis(int axis, short value)
        {
            SDL_JoystickSetVirtualAxis(Joystick, axis, value);
            SDL_JoystickUpdate();
        }

        private void SetButton(int button, bool pressed)
        {
            SDL_JoystickSetVirtualButton(Joystick, button, (byte)(pressed ? 1 : 0));
            SDL_JoystickUpdate();
        }
    }
}
