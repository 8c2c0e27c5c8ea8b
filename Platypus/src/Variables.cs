
/*
 * Holds static progress values for the whole program. NoFire and Level store whatever is assigned
 * to them, while HighestLevel keeps only the largest value ever assigned.
 */
namespace Platypus
{
    public class Variables
    {
        static int nofire;
        public static int NoFire
        {
            set { Variables.nofire = value; }
            get { return Variables.nofire; }
        }

        static int level;
        public static int Level
        {
            set { Variables.level = value; }
            get { return Variables.level; }
        }

        static int lastHighestLevel;
        public static int HighestLevel
        {
            // Lower or equal values are ignored. After setting 5 and then 3 it still returns 5.
            set 
            {
                if (value > Variables.lastHighestLevel)
                    Variables.lastHighestLevel = value; 
            }
            get 
            { 
                return Variables.lastHighestLevel; 
            }
        }
    }
}
