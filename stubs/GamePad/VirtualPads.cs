// Stands in for the Xbox 360 pads (this machine has none): SDL 2 virtual game controllers attached to the libSDL2 that
// MonoGame loaded, so MonoGame's GamePad reports them as connected pads. Loaded into the game's process as a startup hook
// (DOTNET_STARTUP_HOOKS=<this Stubs.dll>): pad 0 is plugged in once MonoGame has started SDL's game controllers, then the
// commands of the file or FIFO named by PLATYPUS_PAD are played, one a line:
//   plug 0 | unplug 0 | press 0 A | release 0 A | tap 0 A (held 200 ms) | stick 0 LeftX -1 | wait 500
// Tests call the same members; after a call returns the game's next GamePad.GetState sees it, also under RunOneFrame.
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.Xna.Framework.Input;

namespace PadStandIn
{
    public static class VirtualPads
    {
        const string SDL = "libSDL2-2.0.so.0";
        [DllImport(SDL)] static extern uint SDL_WasInit(uint flags);
        [DllImport(SDL)] static extern int SDL_JoystickAttachVirtual(int type, int naxes, int nbuttons, int nhats);
        [DllImport(SDL)] static extern int SDL_JoystickDetachVirtual(int device_index);
        [DllImport(SDL)] static extern IntPtr SDL_JoystickOpen(int device_index);
        [DllImport(SDL)] static extern void SDL_JoystickClose(IntPtr joystick);
        [DllImport(SDL)] static extern int SDL_JoystickInstanceID(IntPtr joystick);
        [DllImport(SDL)] static extern int SDL_NumJoysticks();
        [DllImport(SDL)] static extern int SDL_JoystickGetDeviceInstanceID(int device_index);
        [DllImport(SDL)] static extern int SDL_JoystickSetVirtualAxis(IntPtr joystick, int axis, short value);
        [DllImport(SDL)] static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte value);
        [DllImport(SDL)] static extern void SDL_GameControllerUpdate();
        [DllImport(SDL)] static extern void SDL_FlushEvents(uint minType, uint maxType);

        // SDL's game controller buttons and axes in SDL's order (the order of a virtual controller's buttons and axes).
        static readonly Buttons[] buttons = { Buttons.A, Buttons.B, Buttons.X, Buttons.Y, Buttons.Back, Buttons.BigButton, Buttons.Start,
            Buttons.LeftStick, Buttons.RightStick, Buttons.LeftShoulder, Buttons.RightShoulder,
            Buttons.DPadUp, Buttons.DPadDown, Buttons.DPadLeft, Buttons.DPadRight };
        static readonly string[] axes = { "LeftX", "LeftY", "RightX", "RightY", "LeftTrigger", "RightTrigger" };
        static readonly IntPtr[] pads = new IntPtr[16]; // our own handle on each plugged virtual joystick
        static readonly Type gamePad = typeof(GamePad);
        static bool runLoop; // the game's own run loop takes SDL's events (a real run); else (RunOneFrame) we tell MonoGame

        static VirtualPads()
        {
            // The libSDL2 instance MonoGame loaded itself (its internal Sdl.NativeLibrary), never a second copy.
            IntPtr sdl = (IntPtr)gamePad.Assembly.GetType("Sdl").GetField("NativeLibrary", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            NativeLibrary.SetDllImportResolver(typeof(VirtualPads).Assembly, (name, asm, path) => name == SDL ? sdl : IntPtr.Zero);
        }

        public static void Plug(int pad)
        {
            int device = SDL_JoystickAttachVirtual(1, axes.Length, buttons.Length, 0); // 1: SDL_JOYSTICK_TYPE_GAMECONTROLLER
            pads[pad] = SDL_JoystickOpen(device);
            SDL_JoystickSetVirtualAxis(pads[pad], 4, short.MinValue); // triggers at rest
            SDL_JoystickSetVirtualAxis(pads[pad], 5, short.MinValue);
            if (!runLoop) Internal("AddDevice", device);
            Update();
        }

        public static void Unplug(int pad)
        {
            int id = SDL_JoystickInstanceID(pads[pad]);
            if (!runLoop) Internal("RemoveDevice", id);
            for (int device = 0; device < SDL_NumJoysticks(); device++)
                if (SDL_JoystickGetDeviceInstanceID(device) == id) SDL_JoystickDetachVirtual(device);
            SDL_JoystickClose(pads[pad]);
            pads[pad] = IntPtr.Zero;
            Update();
        }

        public static void Press(int pad, Buttons b) { Set(pad, b, true); }
        public static void Release(int pad, Buttons b) { Set(pad, b, false); }

        // axis: LeftX, LeftY (up is +1), RightX, RightY, LeftTrigger, RightTrigger (0 to 1): XNA's values.
        public static void Stick(int pad, string axis, float value)
        {
            int i = Array.IndexOf(axes, axis);
            if (i < 0) throw new ArgumentException("no such axis: " + axis);
            float sdl = i >= 4 ? value * 2 - 1 : i == 1 || i == 3 ? -value : value; // SDL: -1 to 1, down positive
            float raw = sdl * (sdl < 0 ? 32768 : 32767);
            SDL_JoystickSetVirtualAxis(pads[pad], i, (short)Math.Clamp(Math.Round(raw), short.MinValue, short.MaxValue));
            Update();
        }

        static void Set(int pad, Buttons b, bool down)
        {
            int i = Array.IndexOf(buttons, b);
            if (i >= 0)
            {
                SDL_JoystickSetVirtualButton(pads[pad], i, (byte)(down ? 1 : 0));
                Update();
                return;
            }
            (string axis, float value) = b switch
            {
                Buttons.LeftTrigger => ("LeftTrigger", 1f), Buttons.RightTrigger => ("RightTrigger", 1f),
                Buttons.LeftThumbstickUp => ("LeftY", 1f), Buttons.LeftThumbstickDown => ("LeftY", -1f),
                Buttons.LeftThumbstickLeft => ("LeftX", -1f), Buttons.LeftThumbstickRight => ("LeftX", 1f),
                Buttons.RightThumbstickUp => ("RightY", 1f), Buttons.RightThumbstickDown => ("RightY", -1f),
                Buttons.RightThumbstickLeft => ("RightX", -1f), Buttons.RightThumbstickRight => ("RightX", 1f),
                _ => throw new ArgumentException("no such button: " + b)
            };
            // A trigger or thumbstick direction has no SDL button here. Pressing it drives its
            // axis fully, and releasing it sets that axis to 0, which also undoes an earlier Stick
            // value on it.
            Stick(pad, axis, down ? value : 0);
        }

        // One command line: plug 0, unplug 0, press 0 A, release 0 A, tap 0 A, stick 0 LeftX -1, wait 500.
        public static void Command(string line)
        {
            string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0) return;
            int n = int.Parse(w[1]);
            switch (w[0])
            {
                case "plug": Plug(n); break;
                case "unplug": Unplug(n); break;
                case "press": Press(n, Enum.Parse<Buttons>(w[2])); break;
                case "release": Release(n, Enum.Parse<Buttons>(w[2])); break;
                case "tap": Press(n, Enum.Parse<Buttons>(w[2])); Thread.Sleep(200); Release(n, Enum.Parse<Buttons>(w[2])); break;
                case "stick": Stick(n, w[2], float.Parse(w[3], CultureInfo.InvariantCulture)); break;
                case "wait": Thread.Sleep(n); break;
                default: throw new FormatException("no such pad command: " + line);
            }
        }

        // Without the run loop nobody reads SDL's events: update the controllers' state ourselves and drop their events.
        static void Update()
        {
            if (runLoop) return;
            SDL_GameControllerUpdate();
            SDL_FlushEvents(0x600, 0x6FF); // SDL_JOYAXISMOTION .. the game controller events
        }

        static void Internal(string method, int arg)
        {
            gamePad.GetMethod(method, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { arg });
        }

        // The startup hook's thread: wait for MonoGame's SDL game controllers, plug pad 0, play PLATYPUS_PAD (a FIFO is
        // read again after each writer closes it).
        internal static void Run(string file)
        {
            runLoop = true;
            while (SDL_WasInit(0x2000) == 0) Thread.Sleep(50); // SDL_INIT_GAMECONTROLLER
            Plug(0);
            if (string.IsNullOrEmpty(file)) return;
            bool again;
            do
            {
                using (var reader = new StreamReader(file))
                {
                    again = !reader.BaseStream.CanSeek;
                    for (string line; (line = reader.ReadLine()) != null; )
                    {
                        try { Command(line); }
                        catch (Exception e) { Console.Error.WriteLine("pad: " + line + ": " + e.Message); }
                    }
                }
            } while (again);
        }
    }
}

// Started by .NET before the game's Main when DOTNET_STARTUP_HOOKS names this assembly.
internal class StartupHook
{
    public static void Initialize()
    {
        string file = Environment.GetEnvironmentVariable("PLATYPUS_PAD");
        new Thread(() => PadStandIn.VirtualPads.Run(file)) { IsBackground = true, Name = "pad stand-in" }.Start();
    }
}
