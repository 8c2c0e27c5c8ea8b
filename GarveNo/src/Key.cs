using System;
using Microsoft.Xna.Framework.Input;
using System.Reflection;
using Microsoft.Xna.Framework;

// Wrapper for Xna keyboard input.
namespace GarveNo
{
    public class Key
    {
        private static bool gmKeyInputEnabled = true;
        private static KeyboardState gmKeyState, gmKeyStateCache;
        /// <summary>
        /// Indexed by DirectInput scan code 0-221. Codes with no entry in the tables below keep
        /// Keys.None. A scan code outside 0-221 throws IndexOutOfRangeException in the int
        /// overloads.
        /// </summary>
        private static Keys[] maScanCodes = new Keys[222];
 
        // Empty method needed, so other engine methods can initialize key class.
        public static void Init()
        {
            // static constructor is called here.
        }

        // DirectInput scan codes (DIK_*) to Xna keys.
        static Key()
        {
            // Position in this array is the scan code: 0 is unmapped, 1 is Escape, 28 is Enter and
            // 88 is F12. The two Keys.None entries leave codes 84 and 85 unmapped.
            Keys[] main = { Keys.None, Keys.Escape, Keys.D1, Keys.D2, Keys.D3, Keys.D4, Keys.D5, Keys.D6, Keys.D7, Keys.D8, Keys.D9, Keys.D0, Keys.OemMinus, Keys.OemPlus, Keys.Back, Keys.Tab,
                Keys.Q, Keys.W, Keys.E, Keys.R, Keys.T, Keys.Y, Keys.U, Keys.I, Keys.O, Keys.P, Keys.OemOpenBrackets, Keys.OemCloseBrackets, Keys.Enter, Keys.LeftControl,
                Keys.A, Keys.S, Keys.D, Keys.F, Keys.G, Keys.H, Keys.J, Keys.K, Keys.L, Keys.OemSemicolon, Keys.OemQuotes, Keys.OemTilde, Keys.LeftShift, Keys.OemPipe,
                Keys.Z, Keys.X, Keys.C, Keys.V, Keys.B, Keys.N, Keys.M, Keys.OemComma, Keys.OemPeriod, Keys.OemQuestion, Keys.RightShift, Keys.Multiply, Keys.LeftAlt, Keys.Space, Keys.CapsLock,
                Keys.F1, Keys.F2, Keys.F3, Keys.F4, Keys.F5, Keys.F6, Keys.F7, Keys.F8, Keys.F9, Keys.F10, Keys.NumLock, Keys.Scroll, Keys.NumPad7, Keys.NumPad8, Keys.NumPad9, Keys.Subtract,
                Keys.NumPad4, Keys.NumPad5, Keys.NumPad6, Keys.Add, Keys.NumPad1, Keys.NumPad2, Keys.NumPad3, Keys.NumPad0, Keys.Decimal, Keys.None, Keys.None, Keys.OemBackslash, Keys.F11, Keys.F12 };
            main.CopyTo(maScanCodes, 0);
            // These codes pair by position with extendedKeys, so both arrays must stay the same
            // length and every code must stay below 222. Code 156 maps to Keys.Enter like code 28,
            // so the two cannot be told apart.
            int[] extended = { 156, 157, 181, 183, 184, 197, 199, 200, 201, 203, 205, 207, 208, 209, 210, 211, 219, 220, 221 };
            Keys[] extendedKeys = { Keys.Enter, Keys.RightControl, Keys.Divide, Keys.PrintScreen, Keys.RightAlt, Keys.Pause, Keys.Home, Keys.Up, Keys.PageUp, Keys.Left, Keys.Right,
                Keys.End, Keys.Down, Keys.PageDown, Keys.Insert, Keys.Delete, Keys.LeftWindows, Keys.RightWindows, Keys.Apps };
            for (int i = 0; i < extended.Length; i++)
                maScanCodes[extended[i]] = extendedKeys[i];
        }

        /// <summary>
        /// Returns the value of every public static field of an enum type. Any other type throws.
        /// </summary>
        internal static Enum[] GetEnumValues(Type enumType)
        {
            if (enumType.BaseType == typeof(Enum))
            {
                FieldInfo[] flds = enumType.GetFields(BindingFlags.Static | BindingFlags.Public);
                Enum[] enums = new Enum[flds.Length];
                for (int i = 0; i < enums.Length; i++)
                    enums[i] = (Enum)flds[i].GetValue(null);
                return enums;
            }
            else
                throw new Exception("Given type is not an Enum type");
        }

        // Internal - called thru BliXNA Update with the keyboard state read this frame
        internal static void update(KeyboardState state)
        {
            // The previous state must be saved before the new one is stored. Hit and Release
            // compare the two, so swapping these lines makes them always false.
            gmKeyStateCache = gmKeyState;
            // While input is disabled an empty state is stored, so every key reads as up. A key
            // held when input is disabled reports Release once. One still held when input is
            // re-enabled reports Hit once.
            gmKeyState = gmKeyInputEnabled ? state : new KeyboardState();
        }

        /// <summary>
        /// Returns whether the key passed key was hit. 
        /// Based on DirectInput ScanCodes. Be sure to setup a shortcut.
        /// </summary>
        /// <param name="scanCode">The key scancode you want to test.</param>
        /// <returns>True if the key code is hit.</returns>
        public static bool Hit(int scanCode)
        {
            return Hit(maScanCodes[scanCode]);
        }

        /// <summary>
        /// Returns whether the key passed key was hit.
        /// </summary>
        /// <param name="key">The key you want to test.</param>
        /// <returns>True if the key is hit.</returns>
        public static bool Hit(Keys key)
        {
            // True only on the first update in which the key is down. Holding the key returns
            // false from the next update on.
            return gmKeyState.IsKeyDown(key) && gmKeyStateCache.IsKeyUp(key);
        }

        /// <summary>
        /// Returns whether the key passed key was released.
        /// </summary>
        /// <param name="key">The key you want to test.</param>
        /// <returns>True if the key is released.</returns>
        public static bool Release(Keys key)
        {
            return gmKeyState.IsKeyUp(key) && gmKeyStateCache.IsKeyDown(key);
        }

        /// <summary>
        /// Returns whether the key passed key was released.
        /// Based on DirectInput ScanCodes.
        /// </summary>
        /// <param name="scanCode">The key scancode you want to test.</param>
        /// <returns>True if the key is released.</returns>
        public static bool Release(int scanCode)
        {
            return Release(maScanCodes[scanCode]);
        }

        /// <summary>
        /// Returns whether the key passed key is 'down'.
        /// Based on DirectInput ScanCodes. Be sure to setup a shortcut.
        /// </summary>
        /// <param name="scanCode">The key scancode you want to test.</param>
        /// <returns>True if the key is currently pressed.</returns>
        public static bool Down(int scanCode)
        {
            return Down(maScanCodes[scanCode]);
        }

        /// <summary>
        /// Returns whether the key passed key is 'down'.
        /// </summary>
        /// <param name="key">The key you want to test.</param>
        /// <returns>True if the key is currently pressed.</returns>
        public static bool Down(Keys key)
        {
            return gmKeyState.IsKeyDown(key);
        }

        // The first key hit this frame, Keys.None while none.
        internal static Keys hitKey()
        {
            // Only one key is returned. When several keys were hit in the same update, the order
            // of GetPressedKeys decides which one.
            foreach (Keys key in gmKeyState.GetPressedKeys())
            {
                if (Hit(key))
                    return key;
            }
            return Keys.None;
        }

        /// <summary>
        /// Clears all current key input.
        /// </summary>
        public static void Flush()
        {
            // Making the previous state equal to the current one suppresses Hit and Release until
            // the next update. Down still reports held keys.
            gmKeyStateCache = gmKeyState;
        }

        /// <summary>
        /// Enables or disables key input overall.
        /// </summary>
        public static void Enable(bool flag)
        {
            // Takes effect at the next update. The state already read stays as it is.
            gmKeyInputEnabled = flag;
        }
    }
}
