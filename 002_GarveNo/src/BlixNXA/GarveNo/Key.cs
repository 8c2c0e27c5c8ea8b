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
 
        // Empty method needed, so other engine methods can initialize key class.
        public static void Init()
        {
            // static constructor is called here.
        }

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

        // Internal - called thru BliXNA Update
        internal static void update()
        {

        }

        /// <summary>
        /// Returns whether the key passed key was hit. 
        /// Based on DirectInput ScanCodes. Be sure to setup a shortcut.
        /// </summary>
        /// <param name="scanCode">The key scancode you want to test.</param>
        /// <returns>True if the key code is hit.</returns>
        public static bool Hit(int scanCode)
        {
            bool keyHit = false;

            return keyHit;
        }

        /// <summary>
        /// Returns whether the key passed key was hit.
        /// </summary>
        /// <param name="key">The key you want to test.</param>
        /// <returns>True if the key is hit.</returns>
        public static bool Hit(Keys key)
        {
            bool keyHit = false;
            return keyHit;
        }

        /// <summary>
        /// Returns whether the key passed key was released.
        /// </summary>
        /// <param name="key">The key you want to test.</param>
        /// <returns>True if the key is released.</returns>
        public static bool Release(Keys key)
        {
            bool keyHit = false;
            return keyHit;
        }

        /// <summary>
        /// Returns whether the key passed key is 'down'.
        /// Based on DirectInput ScanCodes. Be sure to setup a shortcut.
        /// </summary>
        /// <param name="scanCode">The key scancode you want to test.</param>
        /// <returns>True if the key is currently pressed.</returns>
        public static bool Down(int scanCode)
        {
            bool retVal = false;
            return retVal;
        }

        /// <summary>
        /// Returns whether the key passed key is 'down'.
        /// </summary>
        /// <param name="key">The key you want to test.</param>
        /// <returns>True if the key is currently pressed.</returns>
        public static bool Down(Keys key)
        {
            Boolean retVal = false;
            return retVal;
        }

        /// <summary>
        /// Clears all current key input.
        /// </summary>
        public static void Flush()
        {
            
        }

        /// <summary>
        /// Enables or disables key input overall.
        /// </summary>
        public static void Enable(bool flag)
        {
            gmKeyInputEnabled = flag;
        }
    }
}
