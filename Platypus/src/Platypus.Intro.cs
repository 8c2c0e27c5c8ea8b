/*
 * Loads and prepares the game's sprite images, runs the rolling sequence of title, high-score,
 * info and demo screens, and resets game state before play. setgfx loads images and sets their
 * mask colours and handles. Each call to updateIntro steps roll_timer and the current roll_state;
 * it builds a screen when roll_timer is 0, and when the timer runs out or fire is pressed it frees
 * that screen's images and takes the next roll_state from title_roller. initialiseGame frees
 * whatever images the current roll_state left loaded, then resets counters, player positions and
 * weapons before calling init_level.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;

namespace Platypus
{
	public partial class Platypus : Microsoft.Xna.Framework.Game
	{
		/// <summary>
		/// AutoMidHandle is switched off for the whole method, so each image keeps its default
		/// handle unless MidHandle or HandleImage is called on it here. Several images, such as
		/// dot_im, delend_im, selector_box_im, turret_im and pod_im, are only masked or handled and
		/// never loaded here, so they must already hold loaded images before this runs.
		/// </summary>
		private void setgfx()
		{
			GarveNo.Mouse.HidePointer(); // hide the mouse
			GarveNo.Graphics.AutoMidHandle(false);
			mouse_cursor_im = renvevikLoadImage("gfx/pointer");
			GarveNo.Graphics.MaskImage(mouse_cursor_im, 248, 0, 0);
			GarveNo.Graphics.MaskImage(dot_im, 255, 244, 32);
			slow_im = renvevikLoadImage("gfx/slow");
			GarveNo.Graphics.MaskImage(slow_im, 248, 248, 248);
			scores_im[0] = renvevikLoadImage("gfx/100");
			GarveNo.Graphics.MaskImage(scores_im[0], 248, 248, 248);
			GarveNo.Graphics.MidHandle(scores_im[0]);
			scores_im[1] = renvevikLoadImage("gfx/150");
			GarveNo.Graphics.MaskImage(scores_im[1], 248, 248, 248);
			GarveNo.Graphics.MidHandle(scores_im[1]);
			scores_im[2] = renvevikLoadImage("gfx/200");
			GarveNo.Graphics.MaskImage(scores_im[2], 248, 248, 248);
			GarveNo.Graphics.MidHandle(scores_im[2]);
			scores_im[3] = renvevikLoadImage("gfx/250");
			GarveNo.Graphics.MaskImage(scores_im[3], 248, 248, 248);
			GarveNo.Graphics.MidHandle(scores_im[3]);
			scores_im[4] = renvevikLoadImage("gfx/500");
			GarveNo.Graphics.MaskImage(scores_im[4], 248, 248, 248);
			GarveNo.Graphics.MidHandle(scores_im[4]);
			scores_im[5] = renvevikLoadImage("gfx/1000");
			GarveNo.Graphics.MaskImage(scores_im[5], 248, 248, 248);
			GarveNo.Graphics.MidHandle(scores_im[5]);
			scores_im[6] = renvevikLoadImage("gfx/2500");
			GarveNo.Graphics.MaskImage(scores_im[6], 248, 248, 248);
			GarveNo.Graphics.MidHandle(scores_im[6]);
			scores_im[20] = renvevikLoadImage("gfx/x2");
			GarveNo.Graphics.MaskImage(scores_im[20], 248, 248, 248);
			GarveNo.Graphics.MidHandle(scores_im[20]);
			GarveNo.Graphics.MaskImage(delend_im, 248, 248, 248);
			stipple_im = renvevikLoadImage("gfx/stipple");
			GarveNo.Graphics.MaskImage(stipple_im, 248, 248, 248);
			GarveNo.Graphics.MidHandle(stipple_im);
			skystrip_im = renvevikLoadAnimImage("gfx/sky16", 32, 32, 0, 24);
			ground_im = renvevikLoadImage("gfx/ground 16");
			lake_im = renvevikLoadImage("gfx/lake 16");
			transition_im = renvevikLoadImage("gfx/transition 16");
			GarveNo.Graphics.MaskImage(selector_box_im, 248, 248, 248);
			back_im[0] = renvevikLoadImage("gfx/little red big un");
			GarveNo.Graphics.MidHandle(back_im[0]);
			back_im[5] = renvevikLoadImage("gfx/little green big un");
			GarveNo.Graphics.MidHandle(back_im[5]);
			bigbarrel_im = renvevikLoadImage("gfx/big barrel");
			GarveNo.Graphics.HandleImage(bigbarrel_im, 20, 15);
			enemybullet_im[1] = renvevikLoadAnimImage("gfx/enemybullet", 12, 12, 0, 20);
			GarveNo.Graphics.MidHandle(enemybullet_im[1]);
			GarveNo.Graphics.MaskImage(enemybullet_im[1], 248, 248, 248);
			enemybullet_im[2] = renvevikLoadAnimImage("gfx/laser", 32, 32, 0, 8);
			GarveNo.Graphics.MidHandle(enemybullet_im[2]);
			enemybullet_im[3] = renvevikLoadImage("gfx/big bullet");
			GarveNo.Graphics.MidHandle(enemybullet_im[3]);
			enemybullet_im[4] = renvevikLoadImage("gfx/mine shard");
			GarveNo.Graphics.MaskImage(enemybullet_im[4], 248, 248, 248);
			GarveNo.Graphics.MidHandle(enemybullet_im[4]);
			GarveNo.Graphics.MidHandle(parachute_man_im);
			GarveNo.Graphics.MaskImage(parachute_man_im, 248, 248, 248);
			GarveNo.Graphics.MidHandle(chute_im);
			GarveNo.Graphics.MaskImage(chute_im, 248, 248, 248);
			for (int j = 1; j <= 3; j++)
			{
				// Loads "gfx/little rock 1" to "gfx/little rock 3" into boulder_im[1..3], leaving
				// index 0 unused.
				string s = "gfx/little rock " + j;
				boulder_im[j] = renvevikLoadImage(s);
				GarveNo.Graphics.MidHandle(boulder_im[j]);
				GarveNo.Graphics.MaskImage(boulder_im[j], 248, 248, 248);
			}
			ship_im[1] = renvevikLoadAnimImage("gfx/ships", 60, 49, 0, 5);
			ship_im[2] = renvevikLoadAnimImage("gfx/ships2", 60, 49, 0, 5);
			GarveNo.Graphics.MaskImage(ship_im[1], 248, 248, 248);
			GarveNo.Graphics.MaskImage(ship_im[2], 248, 248, 248);
			GarveNo.Graphics.MaskImage(pod_im, 248, 0, 0);
			flash_im[0] = renvevikLoadAnimImage("gfx/flashes", 23, 19, 0, 18);
			GarveNo.Graphics.MidHandle(flash_im[0]);
			flash_im[1] = renvevikLoadAnimImage("gfx/big flashes", 69, 57, 0, 18);
			GarveNo.Graphics.MidHandle(flash_im[1]);
			for (int j = 1; j <= 4; j++)
			{
				string s = "gfx/bullet" + j;
				bullet_im[j] = renvevikLoadImage(s);
			}
			// The rocket strip goes into slot 5, right after the four single bullet images, so the
			// handle loop below can cover slots 1 to 5 together.
			bullet_im[5] = renvevikLoadAnimImage("gfx/rocket", 43, 19, 0, 5);
			GarveNo.Graphics.MaskImage(bullet_im[5], 248, 248, 248);
			for (int j = 1; j <= 5; j++)
			{
				// Integer division puts the handle at the centre, rounding down; a 43 by 19 rocket
				// frame gets its handle at (21, 9).
				GarveNo.Graphics.HandleImage(bullet_im[j], GarveNo.Graphics.ImageWidth(bullet_im[j]) / 2, GarveNo.Graphics.ImageHeight(bullet_im[j]) / 2);
			}
			for (int j = 1; j <= 10; j++)
			{
				// The ten pulse images fill bullet_im[6] to bullet_im[15]. Their handle sits two
				// thirds of the way across the width rather than at the centre; a 30-pixel-wide
				// pulse gets x = 20.
				string s = "gfx/sonic pulse " + j;
				bullet_im[j + 5] = renvevikLoadImage(s);
				GarveNo.Graphics.HandleImage(bullet_im[j + 5], (int)(GarveNo.Graphics.ImageWidth(bullet_im[j + 5]) / 1.5f), GarveNo.Graphics.ImageHeight(bullet_im[j + 5]) / 2);
			}
			shard_im[0] = renvevikLoadAnimImage("gfx/shards", 24, 24, 0, 18);
			shard_im[1] = renvevikLoadAnimImage("gfx/debris1-red", 62, 65, 0, 8);
			GarveNo.Graphics.MidHandle(shard_im[1]);
			shard_im[2] = renvevikLoadAnimImage("gfx/debris2-red", 40, 40, 0, 8);
			GarveNo.Graphics.MidHandle(shard_im[2]);
			shard_im[3] = renvevikLoadAnimImage("gfx/debris1-green", 31, 32, 0, 8);
			GarveNo.Graphics.MidHandle(shard_im[3]);
			shard_im[4] = renvevikLoadAnimImage("gfx/debris2-green", 20, 20, 0, 8);
			GarveNo.Graphics.MidHandle(shard_im[4]);
			shard_im[5] = renvevikLoadAnimImage("gfx/debris1-grey", 29, 30, 0, 8);
			GarveNo.Graphics.MidHandle(shard_im[5]);
			shard_im[6] = renvevikLoadAnimImage("gfx/debris2-grey", 30, 30, 0, 8);
			GarveNo.Graphics.MidHandle(shard_im[6]);
			shard_im[7] = renvevikLoadAnimImage("gfx/debris1-yellow", 31, 32, 0, 8);
			GarveNo.Graphics.MidHandle(shard_im[7]);
			shard_im[8] = renvevikLoadAnimImage("gfx/debris2-yellow", 20, 20, 0, 8);
			GarveNo.Graphics.MidHandle(shard_im[8]);
			shard_im[9] = renvevikLoadAnimImage("gfx/debris1-red2", 31, 32, 0, 8);
			GarveNo.Graphics.MidHandle(shard_im[9]);
			shard_im[10] = renvevikLoadAnimImage("gfx/debris2-red2", 20, 20, 0, 8);
			GarveNo.Graphics.MidHandle(shard_im[10]);
			shard_im[11] = renvevikLoadAnimImage("gfx/debris1-green2", 62, 65, 0, 8);
			GarveNo.Graphics.MidHandle(shard_im[11]);
			shard_im[12] = renvevikLoadAnimImage("gfx/debris2-green2", 40, 40, 0, 8);
			GarveNo.Graphics.MidHandle(shard_im[12]);
			shard_im[13] = renvevikLoadAnimImage("gfx/debris1-white", 31, 32, 0, 8);
			GarveNo.Graphics.MidHandle(shard_im[13]);
			shard_im[14] = renvevikLoadAnimImage("gfx/debris2-white", 20, 20, 0, 8);
			GarveNo.Graphics.MidHandle(shard_im[14]);
			shard_im[15] = renvevikLoadAnimImage("gfx/debris1-orange", 62, 65, 0, 8);
			GarveNo.Graphics.MidHandle(shard_im[15]);
			shard_im[16] = renvevikLoadAnimImage("gfx/debris2-orange", 40, 40, 0, 8);
			GarveNo.Graphics.MidHandle(shard_im[16]);
			shard_im[17] = renvevikLoadAnimImage("gfx/debris1-tan", 31, 32, 0, 8);
			GarveNo.Graphics.MidHandle(shard_im[17]);
			shard_im[18] = renvevikLoadAnimImage("gfx/debris2-tan", 20, 20, 0, 8);
			GarveNo.Graphics.MidHandle(shard_im[18]);
			shard_im[19] = renvevikLoadAnimImage("gfx/debris1-purple", 62, 65, 0, 8);
			GarveNo.Graphics.MidHandle(shard_im[19]);
			shard_im[20] = renvevikLoadAnimImage("gfx/debris2-purple", 40, 40, 0, 8);
			GarveNo.Graphics.MidHandle(shard_im[20]);
			shard_im[21] = renvevikLoadAnimImage("gfx/debris1-black", 62, 65, 0, 8);
			GarveNo.Graphics.MaskImage(shard_im[21], 248, 248, 248);
			GarveNo.Graphics.MidHandle(shard_im[21]);
			shard_im[22] = renvevikLoadAnimImage("gfx/debris2-black", 40, 40, 0, 8);
			GarveNo.Graphics.MaskImage(shard_im[22], 248, 248, 248);
			GarveNo.Graphics.MidHandle(shard_im[22]);
			GarveNo.Graphics.MidHandle(turret_im);
			GarveNo.Graphics.MidHandle(barrel_im);
			GarveNo.Graphics.MaskImage(bonus_im, 0, 0, 248);
			GarveNo.Graphics.MidHandle(bonus_im);
			GarveNo.Graphics.MidHandle(balloon_im);
			GarveNo.Graphics.MaskImage(string_im, 248, 248, 248);
			GarveNo.Graphics.MidHandle(string_im);
			GarveNo.Graphics.MaskImage(crate_im, 248, 248, 248);
			GarveNo.Graphics.MidHandle(crate_im);
			GarveNo.Graphics.MaskImage(big_squid_gun_im, 248, 248, 248);
			GarveNo.Graphics.MaskImage(laser_squid_gun_im, 248, 248, 248);
			GarveNo.Graphics.MaskImage(squid_gun_im, 248, 248, 248);
			moon_im[0] = renvevikLoadImage("gfx/moon");
			GarveNo.Graphics.MidHandle(moon_im[0]);
			moon_im[1] = renvevikLoadImage("gfx/moon2");
			GarveNo.Graphics.MidHandle(moon_im[1]);
			moon_im[2] = renvevikLoadImage("gfx/cloud");
			GarveNo.Graphics.MidHandle(moon_im[2]);
			moon_im[3] = renvevikLoadImage("gfx/cloud2");
			GarveNo.Graphics.MidHandle(moon_im[3]);
			GarveNo.Graphics.MaskImage(blimp_im, 248, 248, 248);
			GarveNo.Graphics.MidHandle(blimp_im);
			Smoke_ring_im[0] = renvevikLoadAnimImage("gfx/smoke ring 1", 31, 96, 0, 6);
			GarveNo.Graphics.MidHandle(Smoke_ring_im[0]);
			Smoke_ring_im[1] = renvevikLoadAnimImage("gfx/smoke ring 2", 16, 48, 0, 6);
			GarveNo.Graphics.MidHandle(Smoke_ring_im[1]);
			Smoke_ring_im[2] = renvevikLoadAnimImage("gfx/smoke ring 3", 11, 33, 0, 6);
			GarveNo.Graphics.MidHandle(Smoke_ring_im[2]);
			Smoke_ring_im[3] = renvevikLoadAnimImage("gfx/smoke ring 4", 6, 18, 0, 6);
			GarveNo.Graphics.MidHandle(Smoke_ring_im[3]);
			Smoke_ring_im[4] = renvevikLoadAnimImage("gfx/rocket trail", 40, 41, 0, 7);
			GarveNo.Graphics.MidHandle(Smoke_ring_im[4]);
			morph_im[0] = renvevikLoadAnimImage("gfx/morph", 32, 36, 0, 145);
			GarveNo.Graphics.MaskImage(morph_im[0], 248, 248, 248);
			GarveNo.Graphics.MidHandle(morph_im[0]);
			morph_im[1] = renvevikLoadAnimImage("gfx/morph2", 32, 36, 0, 145);
			GarveNo.Graphics.MaskImage(morph_im[1], 248, 248, 248);
			GarveNo.Graphics.MidHandle(morph_im[1]);
			GarveNo.Graphics.MaskImage(littleships_im, 248, 248, 248);
			GarveNo.Graphics.MidHandle(littleships_im);
			GarveNo.Graphics.MaskImage(collect_these_im, 248, 248, 248);
			GarveNo.Graphics.MidHandle(collect_these_im);
			// Turns automatic mid-handling back on, so images loaded after this method are centred
			// by default.
			GarveNo.Graphics.AutoMidHandle(true);
		}

		/// <summary>
		/// Starts the looping title tune only when mbMusic is set. The channel volume is the
		/// product of three scales: musicvol as a percentage, musicMasterVolume in tenths, and
		/// musicVolumeMultiplier. For example, musicvol 50, master 5 and multiplier 1 give 0.5 ×
		/// 0.5 × 1 = 0.25.
		/// </summary>
		void playTitleMusic_FirstTime()
		{
			if (mbMusic)
			{
				musicfile = renvevikLoadSound("music/title_tune", true);
				GarveNo.Sound.Loop(musicfile);
				musicchannel = GarveNo.Sound.Play(musicfile);
				GarveNo.Sound.ChannelVolume(musicchannel, musicvol / 100f * (musicMasterVolume * 0.1f) * musicVolumeMultiplier);
			}
		}

		/// <summary>
		/// Runs one step of the title sequence. It handles menu input and storage-device checks,
		/// builds the current screen when roll_timer is 0 and advances roll_timer. It moves to the
		/// next roll_state when the timer runs out, then updates and renders the title. A fire
		/// press restarts the sequence, and demo mode hands control to gameplay.
		/// </summary>
		void updateIntro()
		{
			// Handle showing storage-device-connection reminders
			if (saveLocationDisplayed)
			{
				int oldMenuItem = menuItem;

				// Reset the delay on user input
				if (miMenuInputDelay > 0) miMenuInputDelay--;

				// Input is read before menuItem is changed, so JoyYOffset reflects this update's
				// stick movement.
				MenuInput.GetMenuInput();

				if (displaySetting == 0 && roll_state == 0)
				{

					// Menu movement is only applied while displaySetting is 0 and the plain title
					// screen (roll_state 0) is up.
					menuItem += MenuInput.JoyYOffset;
				}
				// Clamps menuItem to the range 1 to menuItemsTotal, so pushing past either end
				// stays on the first or last item and makes no click.
				if (menuItem > menuItemsTotal) menuItem = menuItemsTotal;
				if (menuItem < 1) menuItem = 1;

				// Clicking sound
				if (oldMenuItem != menuItem)
				{
					int channel = GarveNo.Sound.Play(soundClick);
					// The effect volume scales soundFXMasterVolume by tenths and then by
					// soundFXVolumeMultiplier; a master of 7 with multiplier 1 gives 0.7.
					GarveNo.Sound.ChannelVolume(channel, soundFXMasterVolume * 0.1f * soundFXVolumeMultiplier);
					roll_timer = 1; // hack to make it re-select current image segment
				}

				// Check for unplugging the storage device!!!
				if (gmStorageDevice != null)
				{
					// When the chosen storage device is unplugged, its container is disposed and
					// both references are dropped. saveLocationSet is cleared, so the rest of the
					// code treats the save location as unchosen again.
					if (!gmStorageDevice.IsConnected)
					{
						if (gmContainer != null)
						{
							gmContainer.Dispose();
							gmContainer = null;
						}
						gmStorageDevice = null;
						saveLocationSet = false;
					}
				}
			}
			else
			if (!saveLocationFirstDisplay)
			{
				// Guide.BeginShowStorageDeviceSelector throws if the Guide is already showing, so
				// the first display waits until it closes. Setting saveLocationFirstDisplay before
				// the call keeps the selector from being opened again on later updates.
				if (!Microsoft.Xna.Framework.GamerServices.Guide.IsVisible)
				{
					saveLocationFirstDisplay = true;

					saveLocationDisplayed = true;

					// FindStorageDevice receives the asynchronous result when the player picks or
					// cancels a device.
					Guide.BeginShowStorageDeviceSelector(FindStorageDevice, null);
				}
			}

			counta++;
			// Builds the plain title screen on its first update: clears the hills, loads and
			// centres the title image, reseeds the random generator from the clock and resets
			// every trigger before init_title.
			if (roll_state == 0 && roll_timer == 0)
			{
				hill_List.DeleteEach();
				title_im = renvevikLoadImage("gfx/platypus title");
				GarveNo.Graphics.MidHandle(title_im);
				GarveNo.Graphics.MaskImage(title_im, 248, 248, 248);
				GarveNo.BliXNA.SeedRnd(GarveNo.BliXNA.MilliSecs());
				for (int i = 0; i <= 10; i++)
				{
					trigger[i] = 0;
				}
				Variables.Level = GarveNo.BliXNA.Rand(0, 3) * 5;
				if (Variables.Level == 15) Variables.Level = 0;
				Variables.Level = 0;
				vertscroll = -50;
				init_title();
			}
			// High-score (1), the two collect-these pages (4 and 5) and state 99 share this setup.
			// It frees any loaded target image, loads the big planet and two balloon strips, and
			// draws the page text.
			if (roll_state == 1 || roll_state == 4 || roll_state == 5 || roll_state == 99)
			{
				if (roll_timer == 0)
				{
					hill_List.DeleteEach();
					if (targloaded == 1)
					{
						mikeFreeImage(target_im);
						target_im = 0;
						targloaded = 0;
					}
					GarveNo.BliXNA.SeedRnd(GarveNo.BliXNA.MilliSecs());
					moon_im[4] = renvevikLoadImage("gfx/big planet");
					GarveNo.Graphics.MidHandle(moon_im[4]);
					title_balloon_im[1] = renvevikLoadAnimImage("gfx/title balloon yellow", 64, 150, 0, 3);
					GarveNo.Graphics.MaskImage(title_balloon_im[1], 248, 248, 248);
					GarveNo.Graphics.MidHandle(title_balloon_im[1]);
					title_balloon_im[2] = renvevikLoadAnimImage("gfx/title balloon red", 64, 150, 0, 3);
					GarveNo.Graphics.MaskImage(title_balloon_im[2], 248, 248, 248);
					GarveNo.Graphics.MidHandle(title_balloon_im[2]);

					// In trial mode nag_x starts at -250.
					if (Microsoft.Xna.Framework.GamerServices.Guide.IsTrialMode) nag_x = -2.5f * 100;

					// Starting at 2200 makes these screens last about 800 updates: this same call
					// raises it to 2201, and the screen moves on when it reaches 3000.
					roll_timer = 2200;
					for (int i = 0; i <= 10; i++)
					{
						trigger[i] = 0;
					}
					if (roll_state == 1)
					{
						int textwidth = printLineWidth(ref Localisation.msHallOfFame);
						printLine(ref Localisation.msHallOfFame, xRes / 2 - textwidth / 2, 60, 1, -1, 1, 0);
						for (int i = 1; i <= 10; i++)
						{
							// Names start 250 pixels left of centre, and the scores below start 90
							// right of centre, one 35-pixel row per rank.
							printLine(ref hiname[i], xRes / 2 - 500 / 2, 80 + i * 35, 2, -1, 1, 0);
							int x = hiscore[i];

							string s = x.ToString();
							while (s.Length < 7) s = " " + s;
							printLine(ref s, xRes / 2 + 90, 80 + i * 35, 2, -1, 1, 0);
						}
					}
					else
					if (roll_state == 4)
					{
						int width = 140;

						// For languages other than English, the weapon labels start 200 pixels
						// left of centre instead of 140.
						if (Localisation.Language != Localisation.Languages.English)
						{
							width = 200;
						}

						printLine(ref Localisation.msCollectThese, xRes / 2 - printLineWidth(ref Localisation.msCollectThese) / 2, 70, 1, -1, 1, 0);
						printLine(ref Localisation.msWideShot,		xRes / 2 - width, 150, 2, -1, 1, 0);
						printLine(ref Localisation.msAutoFire,		xRes / 2 - width, 200, 2, -1, 1, 0);
						printLine(ref Localisation.msSonicPulse,	xRes / 2 - width, 250, 2, -1, 1, 0);
						printLine(ref Localisation.msRockets,		xRes / 2 - width, 300, 2, -1, 1, 0);
						printLine(ref Localisation.msLightning,		xRes / 2 - width, 350, 2, -1, 1, 0);
						printLine(ref Localisation.msWeaponPods,	xRes / 2 - width, 400, 2, -1, 1, 0);
					}
					else
					if (roll_state == 5)
					{
						printLine(ref Localisation.msCollectThese,	xRes / 2 - printLineWidth(ref Localisation.msCollectThese) / 2, 70, 1, -1, 1, 0);
						printLine(ref Localisation.ms150Points,		xRes / 2 - 140, 150, 2, -1, 1, 0);
						printLine(ref Localisation.ms250Points,		xRes / 2 - 140, 200, 2, -1, 1, 0);
						printLine(ref Localisation.ms500Points,		xRes / 2 - 140, 250, 2, -1, 1, 0);
						printLine(ref Localisation.ms100Points,		xRes / 2 - 140, 300, 2, -1, 1, 0);
						printLine(ref Localisation.ms500Points,		xRes / 2 - 140, 350, 2, -1, 1, 0);
						printLine(ref Localisation.msPointsDoubler,	xRes / 2 - 140, 400 , 2, -1, 1, 0);
					}
					// Adds twelve slowly drifting clouds of sprite 3 at random positions to every
					// one of these screens.
					for (int i = 1; i <= 12; i++)
					{
						Platypus.title_cloud cloud = new Platypus.title_cloud(title_cloud_List,false);
						cloud.x = GarveNo.BliXNA.Rand(0, xRes);
						cloud.y = GarveNo.BliXNA.Rand(0, yRes);
						cloud.mx = GarveNo.BliXNA.Rnd(-0.2f, 0.2f);
						cloud.sprite = 3;
					}
					if (roll_state == 1 || roll_state == 99)
					{
						// The high-score and state-99 screens get 25 more clouds: 17 of sprite 2
						// (i 1 to 17), 6 of sprite 1 (i 18 to 23) and 2 of sprite 0. Dividing the
						// speed by sprite + 1 makes sprite 2 clouds move at a third of sprite 0's
						// speed. The vertical speed range is entirely negative.
						for (int i = 1; i <= 25; i++)
						{
							Platypus.title_cloud cloud = new Platypus.title_cloud(title_cloud_List,false);
							cloud.x = GarveNo.BliXNA.Rand(0, xRes);
							cloud.y = GarveNo.BliXNA.Rand(0, yRes);
							if (i < 18) cloud.sprite = 2;
							else if (i < 24) cloud.sprite = 1;
							else cloud.sprite = 0;
							cloud.mx = GarveNo.BliXNA.Rnd(-1f, 1f) / (cloud.sprite + 1);
							cloud.my = GarveNo.BliXNA.Rnd(-6f, -2f) / (cloud.sprite + 1);
						}
					}
				}
			}
			// checks
			if (roll_state == 2)
			{
				// Cycles through demo files 1 to 5: after demo 5, demoupto becomes 6 and is reset
				// to 1.
				demoupto++;
				if (demoupto == 6) demoupto = 1;
				recording = 2;
				title_cloud_List.DeleteEach();
				world_im = renvevikLoadImage("gfx/world");
				//the recording of this demo: one line a frame, player one's keys, 255 ends
				using (System.IO.StreamReader keys = new System.IO.StreamReader(TitleContainer.OpenStream("Content/demo " + demoupto + ".txt")))
				{
					string key;
					for (int i = 0; (key = keys.ReadLine()) != null; i++)
					{
						// int.Parse throws on any line that is not a whole number. Each value is
						// stored in column 1 of recorded at the row of its frame.
						recorded[i, 1] = int.Parse(key);
					}
				}
				// The demo plays with player one only, and gameState switches to playInit.
				// Returning here skips the timer, title update and rendering for this call.
				players[0].Join(PlayerIndex.One);
				players[1].Kill();
				gameState = gameStates.playInit;
				return;
			}
			if (roll_state == 3 && roll_timer == 50)
			{
				trigger[1] = 1;
			}
			roll_timer++;
			// Because && binds tighter than ||, a roll_timer of 3000 or more ends any state,
			// including the plain title. State 3 also ends as soon as the timer reaches 10.
			if ((roll_timer == 3000 && (roll_state != 3 && roll_state != 0)) ||
				 (roll_state == 3 && roll_timer == 10 || roll_timer >= 3000))
			{
				//	move on
				roll_timer = 0;
				// Each branch below frees only the images that the ending state loaded and zeroes
				// their handles, so a later state or initialiseGame does not free them twice.
				delete_all();
				if (roll_state == 0)
				{
					mikeFreeImage(title_im);
					title_im = 0;
					// Picks the image set by Level band: 0 to 4 frees set 1, 5 to 9 set 2, 10 to
					// 14 set 3, and anything higher set 4. For example, Level 7 frees set 2.
					if (Variables.Level < 5)
						free_level_images(1);
					else if (Variables.Level < 10)
						free_level_images(2);
					else if (Variables.Level < 15)
						free_level_images(3);
					else
						free_level_images(4);
				}
				if (roll_state == 2)
				{
					mikeFreeImage(world_im);
					world_im = 0;
				}
				if (roll_state == 1 || roll_state == 4 || roll_state == 5 || roll_state == 99)
				{
					mikeFreeImage(moon_im[4]);
					moon_im[4] = 0;
					mikeFreeImage(title_balloon_im[1]);
					title_balloon_im[1] = 0;
					mikeFreeImage(title_balloon_im[2]);
					title_balloon_im[2] = 0;
				}
				if (targloaded == 1)
				{
					mikeFreeImage(target_im);
					target_im = 0;
					targloaded = 0;
				}
				for (int i = 0; i <= 10; i++)
				{
					// Every trigger is set to 2 when a screen ends, unlike the 0 used when a
					// screen is built.
					trigger[i] = 2;
				}
				scroll_counter = 1;
				scroll_timer = 0;
				if (nagged_once == 1)
				{
					// Once nagged_once is 1, the sequence keeps returning to the title_roller
					// entry at s_laser instead of advancing.
					title_upto = s_laser;
				}
				else
				{
					title_upto++;
					// title_upto cycles through 1 to 10, so title_roller entries 1 to 10 decide
					// the order of screens.
					if (title_upto >= 11) title_upto = 1;
				}
				roll_state = title_roller[title_upto];
			}
			updateTitle();
			rendertitle();
			// Fire presses are ignored on the plain title screen; there the menu input above
			// handles the player.
			if (roll_state == 0) return;
			// Any fire press on the other screens frees the current screen's images and jumps back
			// to the first title_roller entry.
			if (press_fire.Contains<bool>(true))
			{
				delete_all();
				roll_timer = 0;

				if (roll_state == 2)
				{
					mikeFreeImage(world_im);
					world_im = 0;
				}
				if (roll_state == 1 || roll_state == 4 || roll_state == 5 || roll_state == 99)
				{
					mikeFreeImage(moon_im[4]);
					moon_im[4] = 0;
					mikeFreeImage(title_balloon_im[1]);
					title_balloon_im[1] = 0;
					mikeFreeImage(title_balloon_im[2]);
					title_balloon_im[2] = 0;
				}
				for (int i = 0; i <= 10; i++)
				{
					trigger[i] = 2;
				}
				scroll_counter = 1;
				scroll_timer = 0;
				title_upto = 1;
				roll_state = title_roller[title_upto];
				// Keeps reading keys until player one's fire is released and, when a save location
				// is set, player two's as well. This stops the press that ended the screen from
				// also acting on the next one.
				while (press_fire[1] || (press_fire[2] && saveLocationSet))
				{
					player = 1;
					get_keys();
					player = 2;
					get_keys();
				}
			}
		}

		/// <summary>
		/// Prepares a new game. It frees the images left by whichever intro state was active, then
		/// resets counters, both players' start positions, weapons and scores. It runs the select
		/// screen only for live play and finally builds the level with init_level.
		/// </summary>
		void initialiseGame()
		{
			GarveNo.Graphics.ClsColor(40, 59, 102);
			highscorePlayerIndex[0] = -1;
			highscorePlayerIndex[1] = -1;
			if (roll_state == 0)
			{
				mikeFreeImage(title_im);
				title_im = 0;
				if (Variables.Level < 5)
					free_level_images(1);
				else if (Variables.Level < 10)
					free_level_images(2);
				else if (Variables.Level < 15)
					free_level_images(3);
				else
					free_level_images(4);
			}
			if (roll_state == 2)
			{
				mikeFreeImage(world_im);
				world_im = 0;
			}
			// State 99 frees nag_im here instead of the planet image freed for states 1, 4 and 5.
			if (roll_state == 99)
			{
				mikeFreeImage(nag_im);
				nag_im = 0;
			}
			if (roll_state == 1 || roll_state == 4 || roll_state == 5)
			{
				mikeFreeImage(moon_im[4]);
				moon_im[4] = 0;
			}
			GarveNo.BliXNA.SeedRnd(GarveNo.BliXNA.MilliSecs());
			delete_all();
			if (targloaded == 1)
			{
				mikeFreeImage(target_im);
				target_im = 0;
				targloaded = 0;
			}
			planecounter = 0;
			killthrusters = 0;
			traincounter = 0;
			nuffz = 1;
			erupt = 0;
			mountedguns = 0;
			counta = 0;
			counter = 0;
			oldcounter = 0;
			// Both players start at x = 100, with player two 48 pixels below player one, and both
			// on frame 8.
			x[1] = 100;
			y[1] = 229;
			frame[1] = 8;
			x[2] = 100;
			y[2] = 277;
			frame[2] = 8;
			lives_off = 0;
			explod = 0;
			special = 0;
			firewait = 80;
			vertscroll = -50;
			weapon[1] = 1;
			weapon[2] = 1;
			weapon_count[1] = 0;
			weapon_count[2] = 0;
			score[1] = 0;
			credits = 2;
			deathcounter = 0;
			score[2] = 0;
			nocollect = 1;
			for (int i = 1; i <= 9; i++)
			{
				sethill[i] = 0;
			}
			pshotno = 0;
			enemyno = 0;
			explosionno = 0;
			eshotno = 0;
			shardno = 0;
			starno = 0;
			shotspeed = 3;
			shotchance = 100;
			maxshot = 8;
			shotwait = 80;
			GarveNo.BliXNA.MilliSecs();
			pt1 = 640;
			pt2 = 4000;
			mfader = 100;
			dead[1] = 0;
			dead[2] = 0;
			dataevent = 0;
			counter = 0;
			oldcounter = 0;
			prims = 0;
			secs = 0;
			prims_hit = 0;
			secs_hit = 0;
			makecounter(0, 95, 30, 0, 7, 0);
			// The second counter is placed 263 pixels in from the right edge; with xRes at 1280 it
			// lands at x = 1017.
			makecounter(1, xRes - 85 - 168 - 10, 30, 0, 7, 1);
			recordupto = 0;
			// Seeding with a fixed value while a recording is active makes the random sequence the
			// same on every run of that recording.
			if (recording != 0) GarveNo.BliXNA.SeedRnd(1);
			if (recording == 0) select_screen();
			firewait = 80;
			// init_level runs after every counter and the random seed are set, so it starts from
			// the reset values.
			init_level();
			podcounter = 1;
			spinster = 0;
			counta = 0;
			firstplane = 0;
			counter2 = 0;
			xde = 0;
		}
	}
}
