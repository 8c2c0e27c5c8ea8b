/*
 * Handles the settings menu, text drawing and asset caching for the game class. The settings
 * screen reads controller input to change music and effects volume, screen offsets and rumble,
 * then draws its labels, bars and TV icons through DrawText and the small draw helpers. DrawText
 * lays a string out one fixed-width glyph at a time, using a character lookup from Localisation.
 * The renvevik load methods cache image and sound handles by filename in two static CustomType
 * lists, which clearGfx and clearSound later free and empty. gameLoop and pausedLoop move
 * gameState between playing and paused, sharing pausedCount, miPausedPlayerIndex and the trial
 * countdown in demo_time_left, and the nested classes are plain field records kept in CustomType
 * lists.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using GarveNo;

namespace Platypus
{
    /// <summary>
    /// Helper routines for the Platypus game.
    /// </summary>
    public partial class Platypus : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// The total time allowed in trial mode.
        /// </summary>
        private static TimeSpan demoTimeTotal = new TimeSpan(0, 8, 1);
        /// <summary>
        /// Starts at the full trial allowance. pausedLoop recomputes it from total game time, and
        /// gameLoop pauses in trial mode once it reaches zero.
        /// </summary>
        private static TimeSpan demo_time_left = demoTimeTotal;

        /// <summary>
        /// Grid of image handles. DrawText draws every glyph from the element at [1,3] and uses the
        /// glyph index as the frame.
        /// </summary>
        private static int[,] font_im = new int[10,11];

        private static String ksTen = "10";
        private static string ksDot = ".";
        private static string ksDoubleZero = "00";
        private static string ks6Zeros = "000000";
        /// <summary>
        /// DrawText compares each character to this and draws nothing for a space, though the pen
        /// still advances.
        /// </summary>
        private static char ksSpace = ' ';

        /// <summary>
        /// Cache of loaded image records searched by filename. renvevikLoadImage and
        /// renvevikLoadAnimImage add to it, and clearGfx frees and empties it.
        /// </summary>
        private static CustomType LoadSprite_List = new CustomType();
        /// <summary>
        /// Cache of loaded sound records searched by filename. renvevikLoadSound adds to it, and
        /// mikeFreeSound and clearSound remove from it.
        /// </summary>
        private static CustomType SoundLoader_List = new CustomType();

        /// <summary>
        /// Runs one frame of the settings menu. It applies the stick or button input for the
        /// highlighted row (menuItem 1 music, 2 effects, 3 display, 4 rumble), handles B to back
        /// out, then draws every row. textWobble supplies a per-row scale for the draw calls,
        /// indexed 0 to 3 in row order.
        /// </summary>
        private void menuSettings(ref float[] textWobble)
        {
            // oldValue keeps the level from before input so the code can tell afterwards whether
            // anything changed.
            int oldValue = 0;
            if (menuItem == 1)
            {
                oldValue = musicMasterVolume;

                if (MenuInput.JoyXOffset < 0)
                {
                    musicMasterVolume--;
                }

                // Clamping follows each step, so holding left at 0 or right at 10 leaves the value
                // as it was. For example, 10 plus one becomes 11 and is clamped back to 10, so no
                // volume update follows.
                if (musicMasterVolume < 0)
                {
                    musicMasterVolume = 0;
                }

                if (MenuInput.JoyXOffset > 0)
                {
                    musicMasterVolume++;
                }

                if (musicMasterVolume > 10)
                {
                    musicMasterVolume = 10;
                }

                if (musicMasterVolume != oldValue)
                {
                    // The master level is in tenths: level 7 sets the channel to 0.7 times
                    // musicVolumeMultiplier.
                    Sound.ChannelVolume(musicchannel, (musicMasterVolume * 0.1f) * musicVolumeMultiplier);

                    // Dropping to 0 turns music off and stops the channel. Raising the level from
                    // 0 starts the title tune on a new channel.
                    if (musicMasterVolume == 0)
                    {
                        mbMusic = false;
                        Sound.StopChannel(musicchannel);
                    }
                    else
                    {
                        mbMusic = true;
                        //  If the music was off, restart the title tune.
                        if (oldValue == 0)
                        {
                            musicfile = music_titleTune;
                            musicchannel = Sound.Play(musicfile);
                        }
                    }
                }
            }
            else if (menuItem == 2)
            {
                oldValue = soundFXMasterVolume;

                if (MenuInput.JoyXOffset < 0)
                {
                    soundFXMasterVolume--;
                }

                if (soundFXMasterVolume < 0)
                {
                    soundFXMasterVolume = 0;
                }

                if (MenuInput.JoyXOffset > 0)
                {
                    soundFXMasterVolume++;
                }

                if (soundFXMasterVolume > 10)
                {
                    soundFXMasterVolume = 10;
                }

                // Effects volume has no channel to update here; a select sound plays on each
                // change.
                if (soundFXMasterVolume != oldValue)
                {
                    playMenuSelectSound();
                }
            }
            else if (menuItem == 3)
            {
                // Each A press steps displaySetting to the next DisplaySettings value, wrapping
                // from Scale back to Unselected.
                if (getButtonHit(Buttons.A).Contains(true))
                {
                    playMenuSelectSound();
                    if (displaySetting != DisplaySettings.Scale)
                        displaySetting = displaySetting + 1;
                    else
                        displaySetting = DisplaySettings.Unselected;
                }
                // Snapshot of all four offsets, so activateScreenOffsets runs only on frames where
                // one of them moves.
                int beforeScreenXOffset = screenXOffset;
                int beforeScreenYOffset = screenYOffset;
                int beforeWidthOffset = screenWidthOffset;
                int beforeHeightOffset = screenHeightOffset;

                switch (displaySetting)
                {
                    // Position moves the offsets by 2 pixels per frame in the stick direction; a
                    // negative joystick Y lowers screenYOffset.
                    case DisplaySettings.Position:
                        if (MenuInput.JoyXOffset > 0)
                        {
                            screenXOffset += 2;
                        }
                        if (MenuInput.JoyXOffset < 0)
                        {
                            screenXOffset -= 2;
                        }
                        if (MenuInput.JoyYOffset < 0)
                        {
                            screenYOffset -= 2;
                        }
                        if (MenuInput.JoyYOffset > 0)
                        {
                            screenYOffset += 2;
                        }
                        break;
                    // Scale changes width and height by 1 per frame. A negative joystick Y grows
                    // the height, while a positive joystick X grows the width.
                    case DisplaySettings.Scale:
                        if (MenuInput.JoyXOffset > 0)
                        {
                            screenWidthOffset++;
                        }
                        if (MenuInput.JoyXOffset < 0)
                        {
                            screenWidthOffset--;
                        }
                        if (MenuInput.JoyYOffset < 0)
                        {
                            screenHeightOffset++;
                        }
                        if (MenuInput.JoyYOffset > 0)
                        {
                            screenHeightOffset--;
                        }
                        break;
                }

                // Comparing against the snapshot skips activateScreenOffsets on frames where the
                // stick is idle or the display row is unselected.
                if (beforeWidthOffset != screenWidthOffset ||
                    beforeHeightOffset != screenHeightOffset ||
                    beforeScreenXOffset != screenXOffset ||
                    beforeScreenYOffset != screenYOffset)
                    activateScreenOffsets();
            }
            else if (menuItem == 4)
            {
                // A toggles rumble and passes the new state straight to Joy.RumbleEnable, so it
                // applies at once.
                if (getButtonHit(Buttons.A).Contains(true))
                {
                    playMenuSelectSound();
                    mbRumbleOn = !mbRumbleOn;
                    Joy.RumbleEnable(mbRumbleOn);
                }
            }

            // B works in two stages. With a display mode active it only clears that mode. With
            // none active it leaves the settings menu, sets the parent menu back to five items
            // with item 3 highlighted, and saves the configuration.
            if (getButtonHit(Buttons.B).Contains(true))
            {
                playMenuSelectSound();
                if (displaySetting == DisplaySettings.Unselected)
                {
                    menuItemsTotal = 5;
                    menuItem = 3;
                    mbSettingsMenu = false;
                    saveConfig();
                }
                else
                    displaySetting = DisplaySettings.Unselected;
            }

            // Fixed row baselines 35 pixels apart; labels draw 11 pixels lower and bars 6 pixels
            // lower than these.
            int musicVerticalYOffset = 234;
            int fxVerticalYOffset = 269;
            int settingsVerticalYOffset = 304;
            int buttonsVerticalYOffset = 339;

            string loMusicString;
            string loSoundFXString;

            // A level of 0 swaps in the Off label for that row.
            if (musicMasterVolume != 0)
            {
                loMusicString = Localisation.msMusic;
            }
            else
            {
                loMusicString = Localisation.msMusicOff;
            }

            if (soundFXMasterVolume != 0)
            {
                loSoundFXString = Localisation.msSoundFX;
            }
            else
            {
                loSoundFXString = Localisation.msSoundFXOff;
            }

            // Each label plus a 64-pixel gap is centred as one block, with the label centred in
            // its own part and the bar starting at its right edge. With xRes 854 and a 5-character
            // label: width 75 + 24 = 99, total 163, musicX = 427 - 81 + 49 = 395 in integer maths,
            // and the bar starts at 395 + 49 = 444.
            int gap = 64;
            int musicWidth = DrawTextWidth(ref loMusicString) + 24;

            int musicTotal = musicWidth + gap;
            int musicX = (xRes / 2) - (musicTotal / 2) + (musicWidth / 2);
            DrawText(ref loMusicString, musicX, musicVerticalYOffset + 11, 1, textWobble[0], menuItem == 1);

            int soundFXWidth = DrawTextWidth(ref loSoundFXString) + 24;
            int soundFXTotal = soundFXWidth + gap;
            int soundFXX = (xRes / 2) - (soundFXTotal / 2) + (soundFXWidth / 2);
            DrawText(ref loSoundFXString, soundFXX, fxVerticalYOffset + 11, 1, textWobble[1], menuItem == 2);

            int displayWidth = DrawTextWidth(ref Localisation.msDisplay) + 24;
            // The display row uses an 80-pixel gap, which leaves room for the two TV icons drawn
            // 20 and 60 pixels past the label's right edge.
            int displayGap = 80;
            int displayTotal = displayWidth + displayGap;
            int displayX = (xRes / 2) - (displayTotal / 2) + (displayWidth / 2);
            DrawText(ref Localisation.msDisplay, displayX, settingsVerticalYOffset + 11, 1, textWobble[2], menuItem == 3);

            // The rumble icon is not centred like the rows; it sits 10 pixels right of the screen
            // centre.
            drawControllerRumble((xRes / 2) + 10, buttonsVerticalYOffset + (int)(20 * 1.0f), textWobble[3], menuItem == 4);

            // The first TV (filled centre) stands for position and the second (stretch outline)
            // for scale. The one matching displaySetting is highlighted, and neither is
            // highlighted when the row is unselected.
            if (displaySetting == DisplaySettings.Position)
            {
                drawTV(displayX + displayWidth / 2 + 20, settingsVerticalYOffset + 10, true, true);
                drawTV(displayX + displayWidth / 2 + 60, settingsVerticalYOffset + 10, false, false);
            }
            else if (displaySetting == DisplaySettings.Scale)
            {
                drawTV(displayX + displayWidth / 2 + 20, settingsVerticalYOffset + 10, false, true);
                drawTV(displayX + displayWidth / 2 + 60, settingsVerticalYOffset + 10, true, false);
            }
            else
            {
                drawTV(displayX + displayWidth / 2 + 20, settingsVerticalYOffset + 10, false, true);
                drawTV(displayX + displayWidth / 2 + 60, settingsVerticalYOffset + 10, false, false);
            }

            // Levels 0 to 10 become fill fractions 0.0 to 1.0, drawn only while the row is
            // highlighted in orange.
            drawBar(musicX + (musicWidth / 2), musicVerticalYOffset + 6, musicMasterVolume / 10f, menuItem == 1);
            drawBar(soundFXX + (soundFXWidth / 2), fxVerticalYOffset + 6, soundFXMasterVolume / 10f, menuItem == 2);
            //  Display the button labels centred at the bottom of the screen.
            int x = 30;
            // Both button blocks are centred together, each sized as its label width at the 0.66
            // draw scale plus 30. A 6-character Select and a 4-character Back give 89 and 69, so
            // nudge = 427 - 79 = 348 and the B button starts at 348 + 89 + 30 = 467.
            int buttonBaseWidth = DrawTextWidth(ref Localisation.msSelect);
            int buttonASize = (int)(buttonBaseWidth * 0.66f) + x;
            int buttonBSize = (int)(DrawTextWidth(ref Localisation.msBack) * 0.66f) + x;
            int nudge = (xRes / 2) - ((buttonASize + buttonBSize) / 2);

            drawButton(ref Localisation.msSelect, img_buttonA, nudge, yRes - 66);
            drawButton(ref Localisation.msBack, img_buttonB, nudge + buttonASize + 30, yRes - 66);
        }

        /// <summary>
        /// Draw the controller rumble toggle icon. If selected then draw it in a highlighted colour.
        /// </summary>
        /// <param name="x">x screen co-ordinata.</param>
        /// <param name="y">y screen co-ordinate.</param>
        /// <param name="scale">The scale of the object to be drawn.</param>
        /// <param name="selected">Is the object selected? If true then draw it in the selected colour.</param>
        private void drawControllerRumble(int x, int y, float scale, bool selected)
        {
            //  Set the colour.
            if (selected)
            {
                // The same orange is used for every selected menu item in this file.
                Graphics.SetColor(255, 180, 0);
            }
            else
            {
                Graphics.SetColor(Microsoft.Xna.Framework.Color.White);
            }
            //  Draw the basc controller icon.
            Graphics.DrawImage(controllerRumbleIcon, (float)x, (float)y, 0, new Vector2(scale, scale), 0f);

            // The colour goes back to white before the strike-through, so the strike-through is
            // never tinted with the highlight.
            Graphics.SetColor(Microsoft.Xna.Framework.Color.White);
            //  If rumble is not on, draw the strike through image.
            if (!mbRumbleOn)
            {
                // The strike-through is drawn over the icon at the same position and scale.
                Graphics.DrawImage(controllerRumbleIconStrikeThrough, (float)x, (float)y, 0, new Vector2(scale, scale), 0f);
            }
        }

        /// <summary>
        /// Draw the Television symbol. If selected then draw it in a different colour.
        /// </summary>
        /// <param name="tvX">x screen co-ordinate. The centre of the TV screen.</param>
        /// <param name="tvY">y screen co-ordinate. The centre of the TV screen.</param>
        /// <param name="selected">If true then then draw the image in the selected colour.</param>
        /// <param name="position">If true then draw a filled centre, otherwise draw the stretch outline.</param>
        private void drawTV(int tvX, int tvY, bool selected, bool position)
        {
            // A 12 by 8 box centred on tvX, tvY; the integer halves place it from tvX-6 to tvX+6
            // and from tvY-4 to tvY+4.
            int x = 12;
            int y = 8;
            //  Set colour to black to erase behind the text
            //  so nothing will overlap it.
            Graphics.SetColor(Microsoft.Xna.Framework.Color.Black);
            //  Draw the filled in block again to blank out whats behind it.
            Graphics.Rect(tvX - (x / 2), tvY - (y / 2), x, y, true);

            //  Set the colour.
            if (selected)
            {
                Graphics.SetColor(255, 180, 0);
            }
            else
            {
                Graphics.SetColor(Microsoft.Xna.Framework.Color.White);
            }
            //  Draw the base TV.
            Graphics.Rect(tvX - (x / 2), tvY - (y / 2), x, y, false);
            // The filled centre is x/3 by y/3, which is 4 by 2 pixels. The stretch outline is 6
            // wide and 12 tall, reaching 2 pixels above and below the box.
            if (position)
            {
                //  Draw the filled in centre bit.
                Graphics.Rect(tvX - (x / 6), tvY - (y / 6), x / 3, y / 3, true);
            }
            else
            {
                //  Draw the stretch outline.
                Graphics.Rect(tvX - (x / 4), tvY - (y / 2) - 2, x / 2, y + 4, false);
            }
            //  Draw the arrows.
            Graphics.SetScale(0.4f, 0.4f);
            // Four arrows at 0.4 scale sit 12 pixels to the left and right and 11 pixels above and
            // below the centre, each rotated a further 90 degrees.
            Graphics.DrawImage(arrowImage, tvX - 12, tvY);
            Graphics.SetRotation(90);
            Graphics.DrawImage(arrowImage, tvX, tvY - 11);
            Graphics.SetRotation(180);
            Graphics.DrawImage(arrowImage, tvX + 12, tvY);
            Graphics.SetRotation(270);
            Graphics.DrawImage(arrowImage, tvX, tvY + 11);
            // Rotation and scale are shared Graphics state, so both are reset here; otherwise
            // every later draw would inherit them.
            Graphics.SetRotation(0);
            Graphics.SetScale(1f,1f);
        }

        /// <summary>
        /// Draw a bar used to display a value consisting of a border and a bar.
        /// </summary>
        /// <param name="x">x ccordinate at the left end of the bar.</param>
        /// <param name="y">y screen coordinate.</param>
        /// <param name="mu">The value to display. Range from 0.0 to 1.0.</param>
        /// <param name="selected">If set then use the highlighted colour.</param>
        private void drawBar(int x, int y, float mu, bool selected)
        {
            // A 64 by 8 bar. The black fill covers one pixel beyond it on each side, and the white
            // frame sits one pixel further out, at x-2.
            int width = 64;
            int height = 8;
            //  Set colour to black to erase behind the text
            //  so nothing will overlap it.
            Graphics.SetColor(Microsoft.Xna.Framework.Color.Black);
            //  Draw the filled in block again to blank out whats behind it.
            Graphics.Rect(x - 1, y - 1, width + 2, height + 2);

            Graphics.SetColor(Microsoft.Xna.Framework.Color.White);
            Graphics.Rect(x - 2, y - 2, width + 4, height + 4, false);
            //  Set the colour.
            if (selected)
            {
                Graphics.SetColor(255, 180, 0);
            }
            else
            {
                Graphics.SetColor(Microsoft.Xna.Framework.Color.White);
            }
            // With mu 0.7, from a volume of 7, the fill is 44.8 pixels wide.
            float filledWidth = mu * (float)width;
            Graphics.Rect(x, y, filledWidth, height);
        }

        /// <summary>
        /// The shorter overloads all feed the eight-argument DrawText, defaulting to white, scale
        /// 1, no compression and full alpha.
        /// </summary>
        public static void DrawText(ref string say, int x, int y, int centered)
        {
            DrawText(ref say, x, y, centered, 1f, Color.White, false, 1f);
        }

        public static void DrawText(ref string say, int x, int y, int centered, float scale)
        {
            DrawText(ref say, x, y, centered, scale, Color.White, false, 1f);
        }

        /// <summary>
        /// highlighted picks the same orange used by the menu highlights; otherwise white.
        /// </summary>
        public static void DrawText(ref string say, int x, int y, int centered, float scale, bool highlighted)
        {
            Color colour;
            if (highlighted)
            {
                colour = new Color((byte)255, (byte)180, (byte)0);
            }
            else
            {
                colour = Color.White;
            }
            DrawText(ref say, x, y, centered, scale, colour, false, 1f);
        }

        public static void DrawText(ref string say, int x, int y, int centered, float scale, Color color, bool compressed)
        {
            DrawText(ref say, x, y, centered, scale, color, compressed, 1f);
        }

        /// <summary>
        /// Draws say glyph by glyph at a fixed advance of 15 pixels times scale, less 1 per glyph
        /// when compressed. Colour and alpha are set on Graphics and stay set after return.
        /// </summary>
        public static void DrawText(ref string say, int x, int y, int centered, float scale, Color color, bool compressed, float alpha)
        {
            Graphics.SetColor(color);
            Graphics.SetAlpha(alpha);

            int sayLength = say.Length;
            float pos_x = 0;
            char character;
            int fontFrame = 0;
            int specialChar = 0;
            int yOffset = 0;
            float xScale = 0;     // width of char
            float rot = 0;
            int compression = 0;
            if (compressed)
            {
                compression = 1;
            }
            else
            {
                compression = 0;
            }
            // Centring uses the fixed advance. For 5 characters at scale 1, (5*15)/2 is 37 in
            // integer maths, so the first glyph sits at x - 37 + 8 = x - 29. Only centered == 1
            // centres; any other value draws from x.
            if (centered == 1)
            {
                pos_x = x - (sayLength * (16 - 1)) / 2 * scale + 8;
            }
            else
            {
                pos_x = x;
            }
            for (int i = 0; i < sayLength; i++)
            {
                character = say[i];
                if (character != ksSpace)
                {
                    // Localisation maps each character to a font frame, an optional
                    // special-character frame with its y offset, a rotation and a horizontal
                    // scale.
                    Localisation.GetCharacter(character, out fontFrame, out specialChar, out yOffset, out rot, out xScale);
                    // Frames above 51 are treated as having no glyph, the same as -1 from the
                    // lookup.
                    if (fontFrame > (4 + 7 + 40))
                    {
                        fontFrame = -1;
                    }
                    if (fontFrame != -1)
                    {
                        Graphics.DrawImage(font_im[1, 3],
                            (int)pos_x, y, fontFrame, new Vector2(xScale * scale, scale), rot);
                    }
                    // A special-character overlay is drawn at the same x, moved down by yOffset
                    // scaled with the text, and never rotated.
                    if (specialChar > -1)
                    {
                        Graphics.DrawImage(img_specialCharsSmall,
                            (int)pos_x, y + yOffset * scale, specialChar, new Vector2(xScale * scale, scale), 0);
                    }
                }
                else
                {
                    fontFrame = -1;
                }
                // The pen advances for every character, including spaces and characters with no
                // glyph.
                pos_x = pos_x + (16 - 1) * scale - compression;
            }
        }

        /// <summary>
        /// Width estimate at scale 1 with no compression: 15 pixels per character, so a 5-character
        /// string gives 75.
        /// </summary>
        public static int DrawTextWidth(ref string text)
        {
            return text.Length * (16 - 1);
        }

        public void DoNagStuff()
        {
        }

        /// <summary>
        /// Linear search of the image cache by exact filename; returns null when nothing matches.
        /// </summary>
        public static LoadSprite renvevikSearchImage(string filename)
        {
            foreach (LoadSprite ls in LoadSprite_List.list)
            {
                if (ls.filename == filename)
                    return ls;
            }
            return null;
        }

        /// <summary>
        /// Returns test_im if a cached record holds that handle, otherwise 0.
        /// </summary>
        public int renvevikIsImage(int test_im)
        {
            foreach (LoadSprite ls in LoadSprite_List.list)
            {
                if (ls.sprite_im == test_im)
                    return ls.sprite_im;
            }
            return 0;
        }

        /// <summary>
        /// Returns the cached sound handle for filename, or 0 when nothing matches.
        /// </summary>
        public int renvevikSearchSound(string filename)
        {
            foreach (SoundLoader sl in SoundLoader_List.list)
            {
                if (sl.filename == filename)
                    return sl.sound_im;
            }
            return 0;
        }

        /// <summary>
        /// Loads an image once per filename and counts each further request in numLoaded. When
        /// RetrieveImage returns 0, the ksDummyImage handle is cached under the requested filename,
        /// so later lookups for that name get it too.
        /// </summary>
        public int renvevikLoadImage(string filename)
        {
            LoadSprite ls = renvevikSearchImage(filename);

            if (ls == null)
            {
                ls = new LoadSprite(LoadSprite_List, false);
                ls.sprite_im = gmAsset.RetrieveImage(filename);
                if (ls.sprite_im == 0)
                {
                    ls.sprite_im = gmAsset.RetrieveImage(ksDummyImage);
                }
                ls.filename = filename;
            }
            ls.numLoaded += 1;
            return ls.sprite_im;
        }

        /// <summary>
        /// Uses the same caching as renvevikLoadImage for animated images. On first load, the
        /// handle is set to the middle or to the top-left corner depending on
        /// Graphics.GetAutoMidHandle.
        /// </summary>
        public int renvevikLoadAnimImage(string filename, int parm1, int parm2, int parm3, int parm4)
        {
            LoadSprite ls = renvevikSearchImage(filename);

            if (ls == null)
            {
                ls = new LoadSprite(LoadSprite_List, false);
                ls.sprite_im = gmAsset.RetrieveAnimImage(filename);
                if (Graphics.GetAutoMidHandle)
                {
                    Graphics.MidHandle(ls.sprite_im);
                }
                else
                {
                    Graphics.HandleImage(ls.sprite_im, 0, 0);
                }
                ls.filename = filename;
            }
            ls.numLoaded += 1;
            return ls.sprite_im;
        }

        public int renvevikLoadSound(string filename)
        {
            return renvevikLoadSound(filename, false);
        }

        /// <summary>
        /// Returns the cached handle when the filename was seen before. Otherwise it loads the
        /// sound, passing music to RetrieveSound, and records it; sounds keep no load count.
        /// </summary>
        public int renvevikLoadSound(string filename, bool music)
        {
            int sound_im = renvevikSearchSound(filename);

            if (sound_im != 0)
                return sound_im;

            SoundLoader sl = new SoundLoader(SoundLoader_List, false);
            sl.sound_im = gmAsset.RetrieveSound(filename, music);
            sl.filename = filename;
            return sl.sound_im;
        }

        public void mikeFreeImage(int sprite_im)
        {
        }

        /// <summary>
        /// Removes the first cache record holding sound_im and returns at once.
        /// </summary>
        public void mikeFreeSound(int sound_im)
        {
            foreach (SoundLoader sl in SoundLoader_List.list)
            {
                if (sound_im == sl.sound_im)
                {
                    sl.Delete(true);
                    return;
                }
            }
            SoundLoader_List.Update();
        }

        /// <summary>
        /// Frees every cached image handle, then empties the cache so later loads fetch new
        /// handles.
        /// </summary>
        public void clearGfx()
        {
            foreach (LoadSprite ls in LoadSprite_List.list)
            {
                Graphics.FreeImage(ls.sprite_im);
            }
            LoadSprite_List.DeleteEach();
        }

        /// <summary>
        /// Frees every cached sound handle, then empties the cache so later loads fetch new
        /// handles.
        /// </summary>
        public void clearSound()
        {
            foreach (SoundLoader sl in SoundLoader_List.list)
            {
                Sound.Free(sl.sound_im);
            }
            SoundLoader_List.DeleteEach();
        }

        public void renvevikDrawBlock(int image, int x, int y)
        {
            renvevikDrawBlock(image, x, y, 0);
        }

        /// <summary>
        /// Handle 0 means no image and is skipped. The current Graphics colour is kept, so any
        /// earlier tint applies.
        /// </summary>
        public void renvevikDrawBlock(int image, int x, int y, int frame)
        {
            if (image == 0)
            {
                return;
            }
            Graphics.DrawImage(image, x, y, frame);
        }

        public void mikeDrawImage(int image, int x, int y)
        {
            mikeDrawImage(image, x, y, 0);
        }

        /// <summary>
        /// Same as renvevikDrawBlock, except that it resets the colour to white first.
        /// </summary>
        public void mikeDrawImage(int image, int x, int y, int frame)
        {
            if (image == 0)
            {
                return;
            }
            //  Set here so the images don't keep changing brightness.
            Graphics.SetColor(Microsoft.Xna.Framework.Color.White);
            Graphics.DrawImage(image, x, y, frame);
        }

        /// <summary>
        /// Runs one playing frame: it updates and renders the game, then decides whether to pause.
        /// A pause is raised when the Guide has just appeared, a player controller is unplugged, an
        /// active player presses Start, or trial time has run out. Start needs pausedCount and
        /// deathcounter at 0, and trial expiry needs pausedCount at 0.
        /// </summary>
        public void gameLoop(GameTime gameTime)
        {
            bool guideScreenUp = false;
            bool pauseGame = false;
            //  Check whether the Guide UI has just become visible.
            if (!mbGuideIsVisibleCache && Guide.IsVisible)
            {
                //  Pause the game.
                pauseGame = true;
            }

            // Only player slots 0 and 1 are checked for an unplugged controller.
            for (int i = 0; i < 2; i++)
            {
                //  If a controller is unplugged then pause the game.
                if (players[i].IsUnplugged())
                {
                    //  Detect controller unplugged.
                    guideScreenUp = true;
                }
            }
            if (guideScreenUp)
            {
                pauseGame = true;
            }

            updategame(gameTime);
            // New random values each frame: rander from BliXNA.Rand(0, 3) and rands[1] to
            // rands[10] from Rand(1, 30); element 0 of rands is not written here.
            rander = BliXNA.Rand(0, 3);
            for (int i = 1; i <= 10; i++)
            {
                rands[i] = BliXNA.Rand(1, 30);
            }

            // Rendering is skipped only when recording is 2 and nuffz is non-zero.
            if (recording != 2 || nuffz == 0)
            {
                rendergame();
            }
            // Counts down from the 60 set on the last pause. Guide and unplug pauses do not wait
            // for it.
            if (pausedCount > 0)
            {
                pausedCount -= 1;
            }

            // The pausing player's controller is stored so that pausedLoop accepts Start or Back
            // only from it. If both slots press Start in the same frame, the second slot wins.
            if (pausedCount == 0 && deathcounter == 0)
            {
                if (playerIndex[0] != -1)
                {
                    if (players[0].IsActive && Joy.Hit(Buttons.Start, playerIndex[0]))
                    {
                        pauseGame = true;
                        miPausedPlayerIndex = playerIndex[0];
                    }
                }

                if (playerIndex[1] != -1)
                {
                    if (players[1].IsActive && Joy.Hit(Buttons.Start, playerIndex[1]))
                    {
                        pauseGame = true;
                        miPausedPlayerIndex = playerIndex[1];
                    }
                }
            }

            // In trial mode the game pauses once demo_time_left is zero or less.
            if (pausedCount == 0 && Guide.IsTrialMode && demo_time_left <= TimeSpan.Zero)
            {
                pauseGame = true;
            }

            if (pauseGame)
            {
                // trigger[6] is cleared here, and pausedLoop sets it back to 1 when play resumes.
                pausedCount = 60;
                trigger[6] = 0;
                // Each line is centred by subtracting half its printLineWidth from the screen
                // centre.
                int x = printLineWidth(ref Localisation.msPaused);

                printLine(ref Localisation.msPaused, xRes / 2 - x / 2, 200, 2, -1, 6, 0);

                x = printLineWidth(ref Localisation.msPressBackToQuit, 3);
                printLine(ref Localisation.msPressBackToQuit, xRes / 2 - x / 2, 230, 3, -1, 6, 0);

                x = printLineWidth(ref Localisation.msStartToContinue, 3);
                printLine(ref Localisation.msStartToContinue, xRes / 2 - x / 2, 250, 3, -1, 6, 0);

                gameState = gameStates.paused;
            }
        }

        /// <summary>
        /// Runs one paused frame: it recomputes the trial time left, accepts Start to resume or
        /// Back to end the game, and renders. With miPausedPlayerIndex at -1 (Guide, unplug or
        /// trial pause), any of the four controllers counts; otherwise only the one that paused.
        /// When recording is non-zero, input is ignored and recording is set to 999.
        /// </summary>
        private void pausedLoop(GameTime gameTime)
        {
            //  Calculate demo mode time left.
            demo_time_left = demoTimeTotal - gameTime.TotalGameTime;

            if (recording == 0)
            {
                updateletters();
                if (miPausedPlayerIndex == -1)
                {
                    // The first controller from 0 to 3 that presses Start or Back ends the scan,
                    // with Start checked before Back for each controller.
                    for (int i = 0; i < 4; i++)
                    {
                        if (Joy.Hit(Buttons.Start, i))
                        {
                            trigger[6] = 1;

                            gameState = gameStates.playing;
                            break;
                        }

                        if (Joy.Hit(Buttons.Back, i))
                        {
                            // Back quits to game over: recording, title_upto and mbDontDraw are
                            // set, then delete_all runs.
                            recording = 9999;
                            title_upto = 2;
                            mbDontDraw = true;

                            gameState = gameStates.game_over;

                            delete_all();

                            break;
                        }
                    }
                }
                else
                {
                    if (Joy.Hit(Buttons.Start, miPausedPlayerIndex))
                    {
                        // miPausedPlayerIndex is cleared on resume or quit, so the next Guide,
                        // unplug or trial pause accepts any controller.
                        miPausedPlayerIndex = -1;
                        trigger[6] = 1;

                        gameState = gameStates.playing;
                    }
                    else if (Joy.Hit(Buttons.Back, miPausedPlayerIndex))
                    {
                        miPausedPlayerIndex = -1;
                        recording = 9999;
                        title_upto = 2;
                        mbDontDraw = true;

                        gameState = gameStates.game_over;

                        delete_all();
                    }
                }
            }
            else
            {
                recording = 999;
            }

            rendergame();
        }

        /// <summary>
        /// Set the screen resolution, the draw matrix and the viewport.
        /// </summary>
        private void setScreenRes(bool wideScreenMode)
        {
            // The screen is 854 by 480. The draw matrix scales and then translates, so a drawn
            // point (x, y) lands at (1.33x + 70, 1.4y + 25); for example, (100, 100) maps to (203,
            // 165).
            xRes = 854;
            Graphics.DrawMatrix = Matrix.CreateScale(new Vector3(1.33f, 1.4f, 1));
            Graphics.DrawMatrix *= Matrix.CreateTranslation(new Vector3(70, 25, 0));
            yRes = 480;
            Graphics.Viewport(0, 0, xRes, yRes);
        }

        /// <summary>
        /// Check to see if the Wide Screen flag is set and return a value 
        /// to compensate for the horizontal screen area being larger.
        /// </summary>
        /// <returns>
        /// The horizontal offset that is needed when to compensate for a wide screen.
        /// If the device isn't wide screen then return 0.
        /// </returns>
        private int wideScreenOffset()
        {
            // Reads the wideScreenMode field: 214 when set, 0 otherwise.
            int offset = 0;
            if (wideScreenMode)
            {
                offset = 214;
            }
            return offset;
        }

        //  Check buttons 1 to 4 for all four controllers and return an array corresponding to whether any of
        //  these buttons have been pressed or not for each controller.
        private bool[] getAllButtonHits()
        {
            // Index 0 is unused; controller p (0 to 3) reports in element p + 1. The inner break
            // stops checking buttons for that controller only, so several controllers can be
            // marked in one frame.
            bool[] buttonsPressed = new bool[5];

            for (int loPlayer = 0; loPlayer < 4; loPlayer++)
            {
                for (int buttonId = 1; buttonId < 5; buttonId++)
                {
                    if (Joy.Hit(buttonId, loPlayer))
                    {
                        buttonsPressed[loPlayer + 1] = true;
                        break;
                    }
                }
            }
            return buttonsPressed;
        }

        /// <summary>
        /// Check the controllers to see if the specified button has been hit.
        /// </summary>
        /// <param name="button"></param>
        /// <returns>
        /// A bool array where the first element is unused and the first controller found to have hit 
        /// the button has its element set.
        /// </returns>
        private bool[] getButtonHit(Buttons button)
        {
            // The break stops at the first controller that hit the button, so at most one element
            // is true; menuSettings only tests Contains(true).
            bool[] buttonsPressed = new bool[5];

            for (int loPlayer = 0; loPlayer < 4; loPlayer++)
            {
                if (Joy.Hit(button, loPlayer))
                {
                    buttonsPressed[loPlayer + 1] = true;
                    break;
                }
            }
            return buttonsPressed;
        }

        /// <summary>
        /// Check to see if the specified button has been pressed for the player that started the game.
        /// </summary>
        /// <param name="button"></param>
        /// <returns>
        /// True if the specified button has been pressed by the player that started the game.
        /// </returns>
        private bool getStartingPlayerButtonHit(int button)
        {
            bool buttonPressed = false;
            // Only the controller in miStartingPlayerIndex is checked.
            if (Joy.Hit(button, miStartingPlayerIndex))
            {
                buttonPressed = true;
            }
            return buttonPressed;
        }

        /// <summary>
        /// Draw a button image along with the button descriptor plain text.
        /// </summary>
        /// <param name="text"></param>
        /// <param name="button_img"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        private void drawButton(ref string text, int button_img, int x, int y)
        {
            // The text is drawn uncentred, 24 pixels right of x, at 0.66 scale, and the button
            // image at 0.6 scale. The scale is then restored to 1 so later draws are unaffected.
            DrawText(ref text, x + 24, y, 0, 0.66f);
            Graphics.SetScale(0.6f, 0.6f);
            Graphics.DrawImage(button_img, x, y);
            Graphics.SetScale(1f, 1f);
        }

        /// <summary>
        /// Return the width in pixels of displaying a button by finding out the length of the buttons text description and add 
        /// the button image.
        /// </summary>
        /// <param name="text"></param>
        /// <returns>Return the width in pixels of displaying a button.</returns>
        private int ButtonTextWidth(ref string text)
        {
            // Uses a 0.6 factor plus 24 pixels for the image; a 6-character label gives (int)(90 *
            // 0.6) + 24 = 78.
            return (int)(DrawTextWidth(ref text) * 0.6f) + 24;
        }

        /// <summary>
        /// Rumble all device/s that have been set up to do so while in the game environment.
        /// </summary>
        /// <param name="rumbleStyle"></param>
        private void rumbleFromEnvironment(Joy.RumbleStyle rumbleStyle)
        {
            // playerIndex maps each player slot to its controller, and only active slots rumble.
            if (players[0].IsActive)
            {
                Joy.Rumble(rumbleStyle, playerIndex[0]);
            }
            if (players[1].IsActive)
            {
                Joy.Rumble(rumbleStyle, playerIndex[1]);
            }
        }

        /// <summary>
        /// Each record below derives from CustomObject and passes its owning CustomType list and
        /// deferred flag to the base constructor. Each one declares only public fields and that
        /// constructor.
        /// </summary>
        public class pic_shard : CustomObject
        {
        	public int x;
        	public float y;
          public float mx;
          public float my;
          public int im;
          public pic_shard(CustomType list, bool deferred) : base(list, deferred) { }
        }
        public class title_cloud : CustomObject
        {
          public float x;
          public float y;
          public float mx;
          public float my;
          public int sprite;
          public title_cloud(CustomType list, bool deferred) : base(list, deferred) { }
        }
        public class letter : CustomObject
        {
          public int x;
          public float y;
          public float yvel;
          public int @char;
          public int specialChar;
          public int yOffset;
          public float rotation;
          public int col;
          public int decay;
          public int value;
          public int count;
          public int triggerno;
          public int delayer;
          public letter(CustomType list, bool deferred) : base(list, deferred) { }
        }
        public class digit : CustomObject
        {
          public int x;
          public int y;
          public int oldno;
          public int newno;
          public int count;
          public int frame;
          public int targetframe;
          public int colour;
          public digit(CustomType list, bool deferred) : base(list, deferred) { }
        }
        public class scroll_letter : CustomObject
        {
          public int x;
          public int @char;
          public int specialChar;
          public int yOffset;
          public float rotation;
          public float grow;
          public scroll_letter(CustomType list, bool deferred) : base(list, deferred) { }
        }
        public class scores : CustomObject
        {
          public float x;
          public int y;
          public int life;
          public int sprite;
          public scores(CustomType list, bool deferred) : base(list, deferred) { }
        }
        public class hill : CustomObject
        {
        	public float x;
              public int layer;
              public int sprite;
              public hill(CustomType list, bool deferred) : base(list, deferred) { }
        }
        public class bird : CustomObject
        {
          public float x;
          public float y;
          public float xdir;
          public float ydir;
          public int frame;
          public bird(CustomType list, bool deferred) : base(list, deferred) { }
        }
        public class smoke_ring : CustomObject
        {
          public float x;
          public int y;
          public int layer;
          public int sprite;
          public int frame;
          public float xoff;
          public int cnt;
          public smoke_ring(CustomType list, bool deferred) : base(list, deferred) { }
        }
        public class star : CustomObject
        {
          public int x;
          public int y;
          public int startype;
          public int state;
          public int frame;
          public int invultime;
          public star(CustomType list, bool deferred) : base(list, deferred) { }
        }
        public class bonus : CustomObject
        {
        	public float x;
        	public float y;
        	public float mx;
        	public float my;
          public int frame;
          public int invultime;
          public int waittime;
          public int waitcount;
          public int fall;
          public int splash;
          public bonus(CustomType list, bool deferred) : base(list, deferred) { }
        }
        public class mBalloon : CustomObject
        {
          public float x;
          public float y;
          public float mx;
          public float my;
          public int bframe;
          public int boxtype;
          public int hits;
          public int invultime;
          public int splash;
          public mBalloon(CustomType list, bool deferred) : base(list, deferred) { }
        }
        public class skystar : CustomObject
        {
        	public int x;
        	public int y;
        	public skystar(CustomType list, bool deferred) : base(list, deferred) { }
        }
        public class parachuter : CustomObject
        {
          public float x;
          public float y;
          public float mx;
          public float my;
          public int count;
          public int frame;
          public int chute;
          public int splash;
          public parachuter(CustomType list, bool deferred) : base(list, deferred) { }
        }
        public class flash : CustomObject
        {
          public float x;
          public float xmove;
          public int y;
          public int frame;
          public int sprite;
          public flash(CustomType list, bool deferred) : base(list, deferred) { }
        }
        public class boulder : CustomObject
        {
          public float x;
          public float y;
          public float mx;
          public float my;
          public int sprite;
          public boulder(CustomType list, bool deferred) : base(list, deferred) { }
        }
        public class mBlimp : CustomObject
        {
        	public int x;
        	public int y;
        	/// <summary>
        	/// posInMsg starts at 1; the other fields start at their type defaults.
        	/// </summary>
        	public int posInMsg = 1;
        	public int mess;
        	public int messx;
        	public mBlimp(CustomType list, bool deferred) : base(list, deferred) { }
        }
        public class mMoon : CustomObject
        {
        	public float x;
        	public float y;
        	public float mx;
		public float my;
        	public int sprite;
          public int infront;
          public int trigger;
          public mMoon(CustomType list, bool deferred) : base(list, deferred) { }
        }

        public class playershot : CustomObject
        {
          public int x;
          public int y;
          public int mx;
          public int my;
          public int shottype;
          public int age;
          public int fromplayer;
          public int frame;
          public int disabled;
          public playershot(CustomType list, bool deferred) : base(list, deferred) { }
        }
        public class enemyshot : CustomObject
        {
        	public float x;
        	public float y;
        	public float mx;
        	public float my;
          public int shottype;
          public int frame;
          public enemyshot(CustomType list, bool deferred) : base(list, deferred) { }
        }
        public class ground_target : CustomObject
        {
        	public float x;
        	public float xspeed;
        	public float y;
          public int sprite;
          public int frame;
          public int damage;
          public int enemytype;
          public int flash;
          public ground_target(CustomType list, bool deferred) : base(list, deferred) { }
        }
        public class shard : CustomObject
        {
          public int x;
          public int y;
          public int mx;
          public int my;
          public int frame;
          public int sprite;
          public int @typeof;
          public int counter;
          public int speed;
          public int splash;
          public shard(CustomType list, bool deferred) : base(list, deferred) { }
        }
        public class bouncywheel : CustomObject
        {
          public float x;
          public float y;
          public float mx;
          public float my;
          public float sprite;
          public float msprite;
          public bouncywheel(CustomType list, bool deferred) : base(list, deferred) { }
        }
        public class waterfall : CustomObject
        {
          public float x;
          public int y;
          public int offs;
          public waterfall(CustomType list, bool deferred) : base(list, deferred) { }
        }
        public class waterfall2 : CustomObject
        {
        	//  Override the int so that moving x value can be used to make waterfall move with screen.
        	public float x;
          public int y;
          public int offs;
          public waterfall2(CustomType list, bool deferred) : base(list, deferred) { }
        }
        public class back_element : CustomObject
        {
          public int @typeof;
          public int layer;
          public float x;
          public float y;
          public int sprite;
          public int frame;
          public float mx;
          public float my;
          public int off;
          public int var1;
          public back_element(CustomType list, bool deferred) : base(list, deferred) { }
        }
        public class enemy_zap : CustomObject
        {
        	public int x;
          public int y;
          public int frame;
          public int old;
          public enemy_zap(CustomType list, bool deferred) : base(list, deferred) { }
        }
        /// <summary>
        /// Holds eight general int slots and two float slots alongside type, frame and sprite;
        /// DelayedDelete and hasTurrets are its only bool fields.
        /// </summary>
        public class enemy : CustomObject
        {
          
          public float x;
          public float y;
          public int enemytype;
          public int frame;
          public int sprite;
          public int var1;
          public int var2;
          public int var3;
          public int var4;
          public int var5;
          public int var6;
          public int var7;
          public int var8;
          public float rvar1;
          public float rvar2;
          public int oktofire;
          public int drawatback;
          public bool DelayedDelete;
          public bool hasTurrets;
          public enemy(CustomType list, bool deferred) : base(list, deferred) { }

        }
    }
}
