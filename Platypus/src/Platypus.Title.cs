using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;

namespace Platypus
{
	public partial class Platypus : Microsoft.Xna.Framework.Game
	{
		/// <summary>
		/// Everything on screen is cleared first. Called with hallOfFame true, the attract loop
		/// opens on title_roller entry 2 instead of entry 1.
		/// </summary>
		void initIntro(bool hallOfFame)
		{
			// set up the title / attract loop (hall of fame first when true)
			delete_all();
			roll_timer = 0;
			// All eleven text slots, 0 to 10, start at trigger value 2. This includes slots 8 and
			// 9, which the in-game counters use.
			for (int i = 0; i <= 10; i++)
			{
				trigger[i] = 2;
			}
			scroll_counter = 1;
			scroll_timer = 0;
			title_upto = hallOfFame ? 2 : 1;
			// roll_state decides what the title draws. 0 is the menu with scenery and scroller; 1,
			// 4, 5 and 99 are the sky screens.
			roll_state = title_roller[title_upto];
			menuItem = 1;
			menuItemsTotal = 5;
			if (nag_im == 0) nag_im = renvevikLoadImage("gfx/nag"); // freed only when the nag screen is left
			gameState = gameStates.introLoop;
		}

		void updateTitle()
		{
			// update the title screen
			if (roll_state == 0)
			{
				//the level-1 scenery goes on scrolling behind the title
				update_hills();
				foreach (mMoon moon in moon_List.list)
				{
					moon.x = moon.x + moon.mx;
					moon.y = moon.y + moon.my;
				}
				//credits scroller: the next letter of msScroller comes in on the right every 27 pixels
				scroll_timer++;
				if (scroll_timer == 9)
				{
					scroll_timer = 0;
					// scroll_counter counts from 1, so the character read is at index
					// scroll_counter - 1. It is upper-cased before lookup.
					int character = GarveNo.BliXNA.StringToChar(Localisation.msScroller.Substring(scroll_counter - 1, 1).ToUpper());
					// Character 32 makes no letter object, but the counter still moves on, so a
					// space shows as a 27-pixel gap.
					if (character != 32)
					{
						scroll_letter sl = new scroll_letter(scroll_letter_List, false);
						// Letters start 14 pixels past the right edge and are deleted 14 pixels
						// past the left, so none appears or vanishes on screen.
						sl.x = xRes + 14;
						Localisation.GetCharacter(character, out sl.@char, out sl.specialChar, out sl.yOffset, out sl.rotation, out sl.grow);
					}
					scroll_counter++;
					// After the last character the text starts again from the first.
					if (scroll_counter > Localisation.msScroller.Length) scroll_counter = 1;
				}
				foreach (scroll_letter sl in scroll_letter_List.list)
				{
					// 3 pixels a frame over the 9 frames between letters gives the 27-pixel
					// spacing.
					sl.x = sl.x - 3;
					if (sl.x < -14) sl.Delete(true);
				}
				scroll_letter_List.Update();
			}
			else if (roll_state == 1 || roll_state == 4 || roll_state == 5 || roll_state == 99)
			{
				updateBalloons();
				//the trial banner crosses the screen
				if (nag_x < xRes) nag_x = nag_x + 2;
			}
			updateletters();
			//any button on any pad leaves a roller screen (updateIntro)
			press_fire[1] = roll_state != 0 && Array.IndexOf(getAllButtonHits(), true) != -1;
		}

		void rendertitle()
		{
			// draw the title screen and its menu
			if (roll_state == 0)
			{
				render_bg();
				mikeDrawImage(title_im, xRes / 2, 110);
				RenderMenu();
				foreach (scroll_letter sl in scroll_letter_List.list)
				{
					// Only glyphs 0 to 51 come from the font strip. A letter with specialChar not
					// -1 also draws, or only draws, that special character.
					if (sl.@char <= 51)
					{
						GarveNo.Graphics.DrawImage(font_im[1, 2], sl.x, yRes - 24, sl.@char, new Vector2(sl.grow, 1), sl.rotation);
					}
					if (sl.specialChar != -1)
					{
						GarveNo.Graphics.DrawImage(img_specialChars, sl.x - 6, yRes - 24 + sl.yOffset * 2, sl.specialChar);
					}
				}
			}
			else if (roll_state == 1 || roll_state == 4 || roll_state == 5 || roll_state == 99)
			{
				// Rows 7 to 21 of the sky strip, 32 pixels apart, fill 15 × 32 = 480 pixels.
				// Columns run to xRes inclusive so a width not a multiple of 32 is still covered.
				for (int i = 7; i <= 21; i++)
				{
					for (int j = 0; j <= xRes; j += 32)
					{
						renvevikDrawBlock(skystrip_im, j, (i - 7) * 32, i);
					}
				}
				mikeDrawImage(moon_im[4], 400, 150);
				foreach (title_cloud cloud in title_cloud_List.list)
				{
					if (cloud.sprite == 3)
					{
						mikeDrawImage(moon_im[cloud.sprite], (int)cloud.x, (int)cloud.y);
					}
					else
					{
						mikeDrawImage(title_balloon_im[1], (int)cloud.x, (int)cloud.y, cloud.sprite);
					}
				}
				//COLLECT THESE!: the star of each weapon and the pod, the bonus of each score and the doubler, left of their names
				int x = xRes / 2 - 190;
				if (roll_state == 4)
				{
					if (Localisation.Language != Localisation.Languages.English) x = xRes / 2 - 250;
					for (int i = 0; i < 5; i++)
					{
						// A star of startype t shows frame (t - 1) × 4, so frames 0, 4, 8, 12 and
						// 16 are types 1 to 5, one row every 50 pixels.
						mikeDrawImage(star_im, x, 150 + i * 50, i * 4);
					}
					// Bonus frame 18 is the pickup that sets both pod slots in play.
					mikeDrawImage(bonus_im, x, 400, 18);
				}
				if (roll_state == 5)
				{
					// In play, frames 0, 3 and 6 score 150, 250 and 500, frame 1 the base 100,
					// frame 9 is one of the 500-point frames 9 to 16, and 17 is the points
					// doubler.
					int[] bonusFrame = { 0, 3, 6, 1, 9, 17 };
					for (int i = 0; i < 6; i++)
					{
						mikeDrawImage(bonus_im, x, 150 + i * 50, bonusFrame[i]);
					}
				}
				mikeDrawImage(nag_im, (int)nag_x, yRes - 32);
			}
			drawletters();
		}

		void select_screenInit()
		{
			// set up the player / starting level select screen
			playerIndex[0] = miStartingPlayerIndex;
			// -1 means player 2 holds no pad; a join in play refuses any pad already in
			// playerIndex.
			playerIndex[1] = -1;
			selectCounter = 0; // the starting level chosen
			wait_for_no_button = 1; // the A that chose START GAME is still hit until the next draw
			for (int i = 0; i < 4; i++)
				sel_im[i] = renvevikLoadImage("gfx/select " + (i + 1));
			// Z is both a star's leftward speed and its brightness: grey Z × 60, so Z 2 gives 120.
			for (int i = 0; i < selectScreenStars.Length; i++)
				selectScreenStars[i] = new Vector3(GarveNo.BliXNA.Rand(0, xRes), GarveNo.BliXNA.Rand(0, yRes), GarveNo.BliXNA.Rand(1, 4));
			GarveNo.Sound.StopChannel(musicchannel);
			mikeFreeSound(musicfile);
			if (mbMusic)
			{
				musicfile = music_levelSelect;
				GarveNo.Sound.Loop(musicfile);
				musicchannel = GarveNo.Sound.Play(musicfile);
				GarveNo.Sound.ChannelVolume(musicchannel, musicvol / 100 * musicMasterVolume * 0.1f * musicVolumeMultiplier);
			}
			gameState = gameStates.select_screen;
		}

		void select_screen()
		{
			// run the player / starting level select screen
			if (gameState == gameStates.playInit)
			{
				// initialiseGame: the title's level images are freed, now the chosen level is the level
				Variables.Level = selectCounter;
				for (int i = 0; i < 4; i++)
				{
					mikeFreeImage(sel_im[i]);
					sel_im[i] = 0;
				}
				return;
			}
			int oldSelectCounter = selectCounter;
			MenuInput.GetMenuInput(miStartingPlayerIndex);
			selectCounter += MenuInput.JoyXOffset;
			// Clamped to the furthest level reached, then to 19, then to 0, so a negative
			// HighestLevel still leaves 0.
			if (selectCounter > Variables.HighestLevel) selectCounter = Variables.HighestLevel;
			if (selectCounter > 19) selectCounter = 19; // 20 is the ending
			if (selectCounter < 0) selectCounter = 0;
			// The click sounds only when the level actually changed, not when pushing against
			// either end.
			if (oldSelectCounter != selectCounter)
			{
				int chan = GarveNo.Sound.Play(soundClick);
				GarveNo.Sound.ChannelVolume(chan, soundFXMasterVolume * 0.1f * soundFXVolumeMultiplier);
			}
			int buttonHit = getStartingPlayerButtonHit(1) ? 1 : 0;
			// A press counts only after a frame with no press, so a held A does not start the
			// game.
			if (buttonHit == 1 && wait_for_no_button == 0)
			{
				playMenuSelectSound();
				// The next call takes the playInit branch at the top, which commits selectCounter
				// as the level and frees the world pictures.
				gameState = gameStates.playInit;
			}
			wait_for_no_button = buttonHit;

			GarveNo.Graphics.SetColor(0, 0, 0);
			GarveNo.Graphics.Rect(0, 0, xRes, yRes, true);
			for (int i = 0; i < selectScreenStars.Length; i++)
			{
				selectScreenStars[i].X -= selectScreenStars[i].Z;
				if (selectScreenStars[i].X < 0) selectScreenStars[i].X += xRes;
				byte c = (byte)(selectScreenStars[i].Z * 60);
				GarveNo.Graphics.SetColor(c, c, c);
				GarveNo.Graphics.Rect(selectScreenStars[i].X, selectScreenStars[i].Y, 2, 2, true);
			}
			DrawText(ref Localisation.msSelectStartingLevel, xRes / 2, 60, 1);
			// Five areas per world: selectCounter 7 gives world 1, shown as level 2, area 3.
			// sel_im index 0 to 3 holds because selectCounter is at most 19.
			int world = selectCounter / 5;
			mikeDrawImage(sel_im[world], xRes / 2 - GarveNo.Graphics.ImageWidth(sel_im[world]) / 2, 110);
			string s = Localisation.msLevel + (world + 1);
			DrawText(ref s, xRes / 2, 270, 1, 1, true);
			s = Localisation.msArea + (selectCounter - world * 5 + 1);
			DrawText(ref s, xRes / 2, 305, 1, 1, true);
			drawButton(ref Localisation.msSelect, img_buttonA, xRes / 2 - 40, yRes - 66);
		}

		void FindStorageDevice(IAsyncResult result)
		{
			// take the chosen storage device
			gmStorageDevice = Microsoft.Xna.Framework.GamerServices.Guide.EndShowStorageDeviceSelector(result);
			// With a null device, loadConfig and saveConfig return at once.
			saveLocationSet = gmStorageDevice != null;
			mbStorageSelectorShown = true;
			miStorageSelectorDelay = 10;
		}

		// What loadConfig/saveConfig keep between runs: config.xml in the storage container "Platypus".
		public class Config
		{
			public int[] hiscore;
			public string[] hiname;
			public GameSettings.Settings settings;
			public bool rumbleOn;
			public short screenXOffset, screenYOffset, screenWidthOffset, screenHeightOffset;
			public int highestLevel;
		}

		void loadConfig()
		{
			// load settings and high scores
			if (gmStorageDevice == null) return;
			Config config = null;
			gmContainer = gmStorageDevice.OpenContainer("Platypus");
			string file = System.IO.Path.Combine(gmContainer.Path, "config.xml");
			if (System.IO.File.Exists(file))
			{
				try
				{
					using (System.IO.Stream stream = System.IO.File.OpenRead(file))
						config = (Config)new System.Xml.Serialization.XmlSerializer(typeof(Config)).Deserialize(stream);
				}
				catch (InvalidOperationException)
				{
					// not a settings file: the defaults of initialize stand
				}
			}
			// The container is disposed before either return below.
			gmContainer.Dispose();
			gmContainer = null;
			// With no file or an unreadable one, every score and setting keeps its current value.
			if (config == null) return;

			hiscore = config.hiscore;
			hiname = config.hiname;
			GameSettings.settings = config.settings;
			musicMasterVolume = (int)GameSettings.settings.MusicVolume;
			soundFXMasterVolume = (int)GameSettings.settings.SoundFXVolume;
			// A saved music volume of 0 turns music off and stops the playing channel.
			mbMusic = musicMasterVolume > 0;
			// musicvol / 100 × master / 10: musicvol 80 and master 5 give 0.4 before the
			// multiplier.
			if (mbMusic)
				GarveNo.Sound.ChannelVolume(musicchannel, musicvol / 100f * (musicMasterVolume * 0.1f) * musicVolumeMultiplier);
			else
				GarveNo.Sound.StopChannel(musicchannel);
			mbRumbleOn = config.rumbleOn;
			GarveNo.Joy.RumbleEnable(mbRumbleOn);
			screenXOffset = config.screenXOffset;
			screenYOffset = config.screenYOffset;
			screenWidthOffset = config.screenWidthOffset;
			screenHeightOffset = config.screenHeightOffset;
			activateScreenOffsets();
			Variables.HighestLevel = config.highestLevel;
		}

		void saveConfig()
		{
			// save settings and high scores
			if (gmStorageDevice == null) return;
			// The live volumes go into GameSettings.settings first; the config below refers to
			// that object, so it is what is written.
			GameSettings.settings.MusicVolume = musicMasterVolume;
			GameSettings.settings.SoundFXVolume = soundFXMasterVolume;
			Config config = new Config
			{
				hiscore = hiscore, hiname = hiname, settings = GameSettings.settings, rumbleOn = mbRumbleOn,
				screenXOffset = screenXOffset, screenYOffset = screenYOffset,
				screenWidthOffset = screenWidthOffset, screenHeightOffset = screenHeightOffset,
				highestLevel = Variables.HighestLevel
			};
			gmContainer = gmStorageDevice.OpenContainer("Platypus");
			// File.Create replaces any earlier config.xml.
			using (System.IO.Stream stream = System.IO.File.Create(System.IO.Path.Combine(gmContainer.Path, "config.xml")))
				new System.Xml.Serialization.XmlSerializer(typeof(Config)).Serialize(stream, config);
			gmContainer.Dispose();
			gmContainer = null;
		}

		/// <summary>
		/// Only a pad with a signed-in profile opens the marketplace; otherwise ErrorMessage shows
		/// for 300 frames.
		/// </summary>
		void attemptToPurchase(PlayerIndex player)
		{
			// offer the purchase to the pad that asked; an account that cannot buy gets the error message
			if (Gamer.SignedInGamers[player] != null)
				Guide.ShowMarketplace(player);
			else
				ErrorMessage.Create();
		}

		void activateScreenOffsets()
		{
			// apply the screen position / scale offsets
			//setScreenRes's picture, moved by the position and grown about its centre by the scale (game pixels; the title-safe values change nothing)
			int growX = screenWidthOffset - titleSafeX * 2;
			int growY = screenHeightOffset - titleSafeY * 2;
			// setScreenRes runs first; scale and then translation are applied before its
			// DrawMatrix.
			setScreenRes(wideScreenMode);
			// Example: xRes 640 and growX 10 give scale 660 / 640. The shift of -10 puts x 0 at
			// -10 and x 640 at 650, 10 pixels past each side.
			GarveNo.Graphics.DrawMatrix = Matrix.CreateScale(new Vector3((xRes + growX * 2f) / xRes, (yRes + growY * 2f) / yRes, 1))
				* Matrix.CreateTranslation(new Vector3(screenXOffset - titleSafeX - growX, screenYOffset - titleSafeY - growY, 0))
				* GarveNo.Graphics.DrawMatrix;
		}
	}
}
