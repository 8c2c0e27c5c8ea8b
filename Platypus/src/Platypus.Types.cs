/*
 * Declares the game's state enums and the nested object types that the partial Platypus game class
 * keeps in CustomType lists. Each object class holds only public fields and passes its list and
 * deferred flag to the CustomObject base constructor, which handles creating and registering the
 * instance. ErrorMessage is the one type with behaviour. Create starts a shared frame countdown,
 * and Update, called once per frame, draws a centred error banner until that countdown reaches
 * zero.
 */
#region Using Statements

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

using GarveNo;
using GarveNo.MenuControls;
#endregion

namespace Platypus
{
  public partial class Platypus : Game
    {
        /// <summary>
        /// The values start at -1 for the logo stage, so the enum's default value 0 is loading, not
        /// beldarixLogo.
        /// </summary>
        enum gameStates
        {
            beldarixLogo = -1,
            loading = 0,
            initialize = 1,
            introLoop = 2,
            start = 3,
            game_over = 4,
            select_screenInit = 5,
            select_screen = 6,
            playInit = 7,
            playing = 8,
            paused = 9,
            exit = 10,
            enterHiScore = 11,
            buyMeScreen = 12
        }

        /// <summary>
        /// Here too -1 marks the no-logo case, so the default value 0 is escapistHoldStart.
        /// </summary>
        enum logoState
        {
            noLogo = -1,
            escapistHoldStart = 0,
            escapistAppear = 1,
            escapistHold = 2,
            escapistFade = 3,
            valraniaAppear = 4,
            valraniaWait = 5,
            valraniaFade = 6,
            musicBy = 7,
            magicBrew = 8,
            waitForLoad = 9
        }

        enum DisplaySettings
        {
            Unselected = 0,
            Position = 1,
            Scale = 2
        }

        public class car : CustomObject
        {
            public float x;
            public int y;
            public int sus1, sus2;
            public int sprite;
            public int cartype;
            public float wheelsprite;
            public int wh1, wh2;
            /// <summary>
            /// Refers to another car instance, which lets cars be linked one after another.
            /// </summary>
            public car nextcar;
            public int barrelsp, barrely, carsp;
            public float xoff;
            public int oktofire;
            public int damage;
            public int bonus;
            public int firewait;
            public int barreloff;
            public int missp;
            public bool hasTurrets;


            public car(CustomType list, bool deferred) : base(list, deferred)
            {
            }
        }

        public class turret : CustomObject
        {
            public int extend;
            public float angle;
            public int frame;
            public int x, y;
            public int xoff, yoff;
            /// <summary>
            /// Points back to an enemy, while turret2 points to a car; the two classes otherwise
            /// have the same fields.
            /// </summary>
            public enemy parent;
            public int chosen;
            public int firetimer;
            public int firewait;

            public turret(CustomType list, bool deferred) : base(list, deferred)
            {
            }
        }
        public class turret2 : CustomObject
        {
            public int extend;
            public float angle;
            public int frame;
            public int x, y;
            public int xoff, yoff;
            public car parent;
            public int chosen;
            public int firetimer;
            public int firewait;

            public turret2(CustomType list, bool deferred)
                : base(list, deferred)
            {
            }
        }

        public class explosion : CustomObject
        {
            public int x;
            public int y;
            public int frame;
            public int counter;


            public explosion(CustomType list, bool deferred)
                : base(list, deferred)
            {
            }
        }

        public class ErrorMessage
        {
            static bool displayError = false;
            /// <summary>
            /// Sets how many Update calls the banner stays up after Create. Calling Create again
            /// while the banner is showing restarts the full count.
            /// </summary>
            const int displayDuration = 300;
            static int displayCount;

            public static void Create()
            {
                displayError = true;
                displayCount = displayDuration;
            }

            /// <summary>
            /// Update draws nothing while the count is zero, which is also the case before the
            /// first Create, because static ints start at 0.
            /// </summary>
            public static void Update()
            {
                if (displayCount == 0)
                {
                    displayError = false;
                    return;
                }

                int x = xRes / 2;
                int y = yRes / 2;
                // The box is sized from the measured text. For a text width of 200 it is 220 wide
                // and 22 high, spanning x - 110 to x + 110 and y - 12 to y + 10 around the screen
                // centre.
                int width = DrawTextWidth(ref Localisation.msErrorMessage);

                // The half-transparent black fill comes first, then a red outline on the same
                // rectangle, and the white text last so that it sits on top.
                Graphics.SetColor(0, 0, 0);
                Graphics.SetAlpha(0.5f);
                Graphics.Rect(x - width / 2 - 10, y - 12, width + 20, 22, true);

                Graphics.SetColor(Color.Red);
                Graphics.Rect(x - width / 2 - 10, y - 12, width + 20, 22, false);

                Graphics.SetColor(Color.White);
                DrawText(ref Localisation.msErrorMessage, x, y, (int)textAlignment.Centre);
                // The count drops after drawing, so a fresh Create shows the banner on exactly 300
                // calls before the zero check clears it.
                displayCount--;
            }
        }
        public class LoadSprite : CustomObject
        {
            public int sprite_im;
            public string filename;

            public int numLoaded;

            public LoadSprite(CustomType list, bool deferred) : base(list, deferred)
            {
            }
        }
        public class SoundLoader : CustomObject
        {
            public int sound_im;
            public string filename;

            public SoundLoader(CustomType list, bool deferred)
                : base(list, deferred)
            {
            }
        }
    }
}
