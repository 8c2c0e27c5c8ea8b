/*
 * Loads and frees the image sets for each level, and drives the title menu. load_level_images and
 * free_level_images pair by level: each case fills shared fields and the slots of back_im,
 * moon_im, smoke_im and water_im, and the matching free case releases the same handles and sets
 * them back to 0. RenderMenu draws the stippled panel each frame. It then hands control to the
 * settings, quit or main handler according to mbSettingsMenu and mbQuitMenu. Those handlers read
 * controller hits, change menuItem, menuItemsTotal and the flags, and draw the rows for the next
 * frame.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace Platypus
{
    public partial class Platypus : Game
    {
		/// <summary>
		/// Levels 1 to 4 each load their own back_im slots with no overlap: level 1 uses 1 to 4 and
		/// 6, level 2 uses 7 to 13, and level 3 uses 14 to 45. Any other level number loads
		/// nothing. Every handle stored here must be released by the matching case in
		/// free_level_images.
		/// </summary>
		public void load_level_images(int lev)
		{
			int i;
			string name;

			switch (lev)
			{
				case 1:
					// Each pylon gets its handle at the centre of its bottom edge, so a draw
					// position marks where the pylon stands.
					for (i = 1; i <= 4; i++)
					{
						name = "gfx/pylon"+i.ToString();
						back_im[i] = renvevikLoadImage(name);
						GarveNo.Graphics.HandleImage(back_im[i],
							GarveNo.Graphics.ImageWidth(back_im[i]) / 2,
							GarveNo.Graphics.ImageHeight(back_im[i]));
					}
					back_im[6] = renvevikLoadImage("gfx/pylon bit");
					// The pylon bit gets its handle at the centre of its top edge, the reverse of
					// the pylons above.
					GarveNo.Graphics.HandleImage(back_im[6],
						GarveNo.Graphics.ImageWidth(back_im[6]) / 2,
													 0);

					// Automatic mid-handling is switched off only around the waterfall loads, so
					// these four images keep the handle they are loaded with. It is set back to
					// true afterwards, whatever it was on entry.
					GarveNo.Graphics.AutoMidHandle(false);
					waterfall_im = renvevikLoadImage("gfx/waterfall");

					waterfall_top_im = renvevikLoadImage("gfx/waterfall top");

					waterfall2_im = renvevikLoadImage("gfx/waterfall 2");

					waterfall2_top_im = renvevikLoadImage("gfx/waterfall top 2");
					GarveNo.Graphics.AutoMidHandle(true);


					break;
				case 2:
					back_im[9] = renvevikLoadImage("gfx/back balloon 1");
					// Each of these images is masked with the colour 248,248,248 and mid-handled.
					GarveNo.Graphics.MaskImage(back_im[9], 248, 248, 248);
					GarveNo.Graphics.MidHandle(back_im[9]);
					back_im[10] = renvevikLoadImage("gfx/back balloon 2");
					GarveNo.Graphics.MaskImage(back_im[10], 248, 248, 248);
					GarveNo.Graphics.MidHandle(back_im[10]);
					back_im[11] = renvevikLoadImage("gfx/back balloon 3");
					GarveNo.Graphics.MaskImage(back_im[11], 248, 248, 248);
					GarveNo.Graphics.MidHandle(back_im[11]);
					back_im[12] = renvevikLoadImage("gfx/back balloon 4");
					GarveNo.Graphics.MaskImage(back_im[12], 248, 248, 248);
					GarveNo.Graphics.MidHandle(back_im[12]);
					back_im[8] = renvevikLoadImage("gfx/distant island");
					GarveNo.Graphics.MaskImage(back_im[8], 248, 248, 248);
					GarveNo.Graphics.MidHandle(back_im[8]);
					back_im[13] = renvevikLoadImage("gfx/boss 2 background");
					GarveNo.Graphics.MaskImage(back_im[13], 248, 248, 248);
					GarveNo.Graphics.MidHandle(back_im[13]);
					// The big planet is mid-handled but, unlike its neighbours, gets no mask.
					moon_im[4] = renvevikLoadImage("gfx/big planet");
					GarveNo.Graphics.MidHandle(moon_im[4]);
					frayed_body_im = renvevikLoadImage("gfx/frayed body");
					GarveNo.Graphics.MidHandle(frayed_body_im);
					GarveNo.Graphics.MaskImage(frayed_body_im, 248, 248, 248);

					frayed_body2_im = renvevikLoadImage("gfx/frayed body 2");
					GarveNo.Graphics.MidHandle(frayed_body2_im);
					GarveNo.Graphics.MaskImage(frayed_body2_im, 248, 248, 248);

					homer1_im = renvevikLoadImage("gfx/homer1");
					GarveNo.Graphics.MidHandle(homer1_im);

					GarveNo.Graphics.MaskImage(homer1_im, 248, 248, 248);
					homer2_im = renvevikLoadImage("gfx/homer2");
					GarveNo.Graphics.MidHandle(homer2_im);
					GarveNo.Graphics.MaskImage(homer2_im, 248, 248, 248);

					arm1_im = renvevikLoadImage("gfx/arm 1");
					GarveNo.Graphics.MaskImage(arm1_im, 248, 248, 248);
					GarveNo.Graphics.MidHandle(arm1_im);

					arm2_im = renvevikLoadImage("gfx/arm 2");
					GarveNo.Graphics.MaskImage(arm2_im, 248, 248, 248);
					GarveNo.Graphics.MidHandle(arm2_im);

					bomb_balloon_im = renvevikLoadImage("gfx/bomb balloon");
					GarveNo.Graphics.MaskImage(bomb_balloon_im, 248, 248, 248);
					GarveNo.Graphics.MidHandle(bomb_balloon_im);

					balloon_bomb_im = renvevikLoadImage("gfx/balloon bomb");
					// This is the only level 2 image masked with 0,0,248 rather than 248,248,248.
					GarveNo.Graphics.MaskImage(balloon_bomb_im, 0, 0, 248);
					GarveNo.Graphics.MidHandle(balloon_bomb_im);

					bomb_tye_im = renvevikLoadImage("gfx/end string");
					GarveNo.Graphics.MaskImage(bomb_tye_im, 248, 248, 248);
					GarveNo.Graphics.MidHandle(bomb_tye_im);

					bomb_rope_im = renvevikLoadImage("gfx/bomb rope");
					GarveNo.Graphics.MaskImage(bomb_rope_im, 248, 248, 248);
					GarveNo.Graphics.MidHandle(bomb_rope_im);

					back_im[7] = renvevikLoadAnimImage("gfx/distant boat", 89, 28, 0, 3);
					GarveNo.Graphics.MaskImage(back_im[7], 248, 248, 248);
					GarveNo.Graphics.MidHandle(back_im[7]);
					break;
				case 3:
					for (i = 1; i <= 5; i++)
					{
						name = "gfx/smoke " + i.ToString();
						smoke_im[i] = renvevikLoadImage(name);
						// The fifth smoke image has its handle set 2 pixels left of centre; the
						// other four use a plain mid handle.
						if (i == 5)
						{
							GarveNo.Graphics.HandleImage(smoke_im[i],
								GarveNo.Graphics.ImageWidth(smoke_im[i]) / 2 - 2,
								GarveNo.Graphics.ImageHeight(smoke_im[i]) / 2);
						}
						else
						{
							GarveNo.Graphics.MidHandle(smoke_im[i]);
						}
						GarveNo.Graphics.MaskImage(smoke_im[i], 248, 248, 248);
					}

					for (i = 1; i <= 3; i++)
					{
						for (int j = 3; j <= 7; j++)
						{
							name = ("gfx/rock " + i.ToString()+ "-" + j.ToString());
							// This maps rock i-j to a slot from 14 to 28. For example, i=1, j=3
							// gives 14, i=2, j=5 gives 13+6+2=21, and i=3, j=7 gives 28.
							// free_level_images uses the same formula to find each slot again.
							int k = 13 + (j - 3) * 3 + i;
							back_im[k] = renvevikLoadImage(name);
							GarveNo.Graphics.MidHandle(back_im[k]);
							GarveNo.Graphics.MaskImage(back_im[k], 248, 248, 248);
						}
					}

					back_im[29] = renvevikLoadAnimImage("gfx/splash 1", 148, 200, 0, 4);
					// Each splash handle sits at half the width argument and at the full height
					// argument, which is the centre of the bottom edge. For example, 148 by 200
					// gives 74,200, and 83 gives 41 after integer halving.
					GarveNo.Graphics.HandleImage(back_im[29], 74, 200);

					back_im[30] = renvevikLoadAnimImage("gfx/splash 3",83, 113, 0, 4);
					GarveNo.Graphics.HandleImage(back_im[30], 41, 113);

					back_im[31] = renvevikLoadAnimImage("gfx/splash 4", 62, 84, 0, 4);
					GarveNo.Graphics.HandleImage(back_im[31], 31, 84);

					back_im[32] = renvevikLoadAnimImage("gfx/splash 5",47, 64, 0, 4);
					GarveNo.Graphics.HandleImage(back_im[32], 23, 64);

					back_im[33] = renvevikLoadAnimImage("gfx/splash 6",35, 48, 0, 4);
					GarveNo.Graphics.HandleImage(back_im[33], 17, 48);

					back_im[34] = renvevikLoadAnimImage("gfx/splash 7",26, 35, 0, 4);
					GarveNo.Graphics.HandleImage(back_im[34], 13, 35);

					back_im[35] = renvevikLoadAnimImage("gfx/parrot", 44, 37, 0, 5);
					GarveNo.Graphics.MidHandle(back_im[35]);

					back_im[36] = renvevikLoadAnimImage("gfx/parrot2", 24, 20, 0, 5);
					GarveNo.Graphics.MidHandle(back_im[36]);

					for (i = 1; i <= 7; i++)
					{
						name = "gfx/drip " + i.ToString();
						// The seven drips fill slots 37 to 43, between the parrots at 36 and the
						// little splash at 44.
						back_im[36 + i] = renvevikLoadImage(name);
						GarveNo.Graphics.MidHandle(back_im[36 + i]);
					}

					back_im[44] = renvevikLoadAnimImage("gfx/little splash", 29, 39, 0, 4);
					GarveNo.Graphics.MidHandle(back_im[44]);

					back_im[45] = renvevikLoadImage("gfx/cargo boat");
					GarveNo.Graphics.MaskImage(back_im[45], 248, 248, 248);
					GarveNo.Graphics.MidHandle(back_im[45]);

					wake_im = renvevikLoadAnimImage("gfx/boat wake", 198, 13, 0, 4);
					GarveNo.Graphics.MidHandle(wake_im);

					big_wake_im = renvevikLoadAnimImage("gfx/boat wake 2", 396, 13, 0, 4);
					GarveNo.Graphics.MidHandle(big_wake_im);

					bigger_wake_im = renvevikLoadAnimImage("gfx/boat wake 3", 640, 13, 0, 4);
					GarveNo.Graphics.MidHandle(bigger_wake_im);

					launcher_im = renvevikLoadAnimImage("gfx/missile launcher", 37, 40, 0, 2);
					GarveNo.Graphics.MaskImage(launcher_im, 248, 248, 248);
					GarveNo.Graphics.MidHandle(launcher_im);

					moon_im[5] = renvevikLoadImage("gfx/cloud3-16");
					GarveNo.Graphics.MidHandle(moon_im[5]);
					moon_im[6] = renvevikLoadImage("gfx/cloud4-16");
					GarveNo.Graphics.MidHandle(moon_im[6]);
					moon_im[7] = renvevikLoadImage("gfx/cloud5-16");
					GarveNo.Graphics.MidHandle(moon_im[7]);
					moon_im[8] = renvevikLoadImage("gfx/dirty sea-16");
					GarveNo.Graphics.MidHandle(moon_im[8]);
					moon_im[9] = renvevikLoadImage("gfx/dirty sea cont-16");
					GarveNo.Graphics.MidHandle(moon_im[9]);

					for (i = 1; i <= 3; i++)
					{
						name = "gfx/water " + i.ToString();
						water_im[i] = renvevikLoadImage(name);
						// Each water strip gets its handle at its bottom-left corner.
						GarveNo.Graphics.HandleImage(water_im[i],
							0,
							GarveNo.Graphics.ImageHeight(water_im[i]));
					}

					water_spray_im = renvevikLoadAnimImage("gfx/water spray", 65, 20, 0, 4);
					GarveNo.Graphics.MidHandle(water_spray_im);

					// The level 3 boss back is loaded without automatic mid-handling and is then
					// only masked.
					GarveNo.Graphics.AutoMidHandle(false);
					sub_back_im = renvevikLoadImage("gfx/level 3 boss back");
					GarveNo.Graphics.MaskImage(sub_back_im, 248, 248, 248);
					GarveNo.Graphics.AutoMidHandle(true);
					break;
				case 4:
					// All three level 4 images are loaded with mid-handling off. Only the hatch is
					// masked.
					GarveNo.Graphics.AutoMidHandle(false);
					last_boss_hatch_im = renvevikLoadAnimImage("gfx/last boss hatch", 104, 113, 0, 6);
					GarveNo.Graphics.MaskImage(last_boss_hatch_im, 248, 248, 248);
					lightning_im = renvevikLoadAnimImage("gfx/lightning", 854, 43, 0, 10);
					enemy_lightning_im = renvevikLoadAnimImage("gfx/enemy lightning", 700, 43, 0, 10);
					GarveNo.Graphics.AutoMidHandle(true);
					break;
			}
		}

		/// <summary>
		/// Releases what load_level_images stored for the same level and writes 0 back into each
		/// field or slot. A lev outside 1 to 4 does nothing.
		/// </summary>
		public void free_level_images(int lev)
		{
			int i, j;

			switch (lev)
			{
				case 1:
					for (i = 1; i <= 4; i++)
					{
						mikeFreeImage(back_im[i]);
						back_im[i] = 0;
					}
					mikeFreeImage(back_im[6]);
					back_im[6] = 0;
					mikeFreeImage(waterfall_im);
					waterfall_im = 0;
					mikeFreeImage(waterfall_top_im);
					waterfall_top_im = 0;
					mikeFreeImage(waterfall2_im);
					waterfall2_im = 0;
					mikeFreeImage(waterfall2_top_im);
					waterfall2_top_im = 0;
					break;
				case 2:
					mikeFreeImage(back_im[9]);
					back_im[9] = 0;
					mikeFreeImage(back_im[10]);
					back_im[10] = 0;
					mikeFreeImage(back_im[11]);
					back_im[11] = 0;
					mikeFreeImage(back_im[12]);
					back_im[12] = 0;
					mikeFreeImage(back_im[8]);
					back_im[8] = 0;
					mikeFreeImage(back_im[13]);
					back_im[13] = 0;
					mikeFreeImage(moon_im[4]);
					moon_im[4] = 0;
					mikeFreeImage(frayed_body_im);
					frayed_body_im = 0;
					mikeFreeImage(frayed_body2_im);
					frayed_body2_im = 0;
					mikeFreeImage(homer1_im);
					homer1_im = 0;
					mikeFreeImage(homer2_im);
					homer2_im = 0;
					mikeFreeImage(arm1_im);
					arm1_im = 0;
					mikeFreeImage(arm2_im);
					arm2_im = 0;
					mikeFreeImage(bomb_balloon_im);
					bomb_balloon_im = 0;
					mikeFreeImage(balloon_bomb_im);
					balloon_bomb_im = 0;
					mikeFreeImage(bomb_tye_im);
					bomb_tye_im = 0;
					mikeFreeImage(bomb_rope_im);
					bomb_rope_im = 0;
					mikeFreeImage(back_im[7]);
					back_im[7] = 0;
					break;
				case 3:
					for (i = 1; i <= 5; i++)
					{
						mikeFreeImage(smoke_im[i]);
						smoke_im[i] = 0;
					}
					for (i = 1; i <= 3; i++)
					{
						for (j = 3; j <= 7; j++)
						{
							// This is the same slot formula as in loading, so slots 14 to 28 are
							// freed.
							int k = 13 + (j - 3) * 3 + i;
							mikeFreeImage(back_im[k]);
							back_im[k] = 0;
						}
					}
					mikeFreeImage(back_im[29]);
					back_im[29] = 0;
					mikeFreeImage(back_im[30]);
					back_im[30] = 0;
					mikeFreeImage(back_im[31]);
					back_im[31] = 0;
					mikeFreeImage(back_im[32]);
					back_im[32] = 0;
					mikeFreeImage(back_im[33]);
					back_im[33] = 0;
					mikeFreeImage(back_im[34]);
					back_im[34] = 0;
					mikeFreeImage(back_im[35]);
					back_im[35] = 0;
					mikeFreeImage(back_im[36]);
					back_im[36] = 0;
					for (i = 1; i <= 7; i++)
					{
						mikeFreeImage(back_im[36 + i]);
						back_im[36 + i] = 0;
					}
					mikeFreeImage(back_im[44]);
					back_im[44] = 0;
					mikeFreeImage(back_im[45]);
					back_im[45] = 0;
					mikeFreeImage(wake_im);
					wake_im = 0;
					mikeFreeImage(big_wake_im);
					big_wake_im = 0;
					mikeFreeImage(bigger_wake_im);
					bigger_wake_im = 0;
					mikeFreeImage(launcher_im);
					launcher_im = 0;
					mikeFreeImage(sub_back_im);
					sub_back_im = 0;
					mikeFreeImage(moon_im[5]);
					moon_im[5] = 0;
					mikeFreeImage(moon_im[6]);
					moon_im[6] = 0;
					mikeFreeImage(moon_im[7]);
					moon_im[7] = 0;
					mikeFreeImage(moon_im[8]);
					moon_im[8] = 0;
					mikeFreeImage(moon_im[9]);
					moon_im[9] = 0;
					for (i = 1; i <= 3; i++)
					{
						mikeFreeImage(water_im[i]);
						water_im[i] = 0;
					}
					mikeFreeImage(water_spray_im);
					water_spray_im = 0;
					break;
				case 4:
					mikeFreeImage(last_boss_hatch_im);
					last_boss_hatch_im = 0;
					mikeFreeImage(enemy_lightning_im);
					enemy_lightning_im = 0;
					mikeFreeImage(lightning_im);
					lightning_im = 0;
					break;
			}
		}
		public void zzz() { }


	/// <summary>
	/// Called each frame while the menu is up. Only the selected row's scale moves: it becomes 1
	/// plus 0.1 times the sine value, while the other five stay at 1. menuItem must be 1 to 6 here,
	/// or the textWobble index goes out of range.
	/// </summary>
	public void RenderMenu()
	{
		float[] textWobble = { 1f, 1f, 1f, 1f, 1f, 1f };
		textWobble[(menuItem - 1)] = 1 + GarveNo.BliXNA.Sin(GarveNo.BliXNA.MilliSecs())*0.1f;

		// Any button hit resets roll_timer to 100.
		if (getAllButtonHits().Contains(true))
		{
			roll_timer = 100;
		}
		// Nothing is drawn or handled until this font slot holds a non-zero handle.
		if (font_im[1, 3] != 0)
		{
			int imageWidth = GarveNo.Graphics.ImageWidth(stipple_im);
			int imageHeight = GarveNo.Graphics.ImageHeight(stipple_im);
			// The panel starts imageHeight above y 254. The row loop runs from 0 to 5 steps
			// inclusive, so six rows of stipple are drawn.
			int topMenuOffset = 254 - imageHeight;
			int menuSizeOffset = 0; //will be set to non-zero if german font is larger

			if (Localisation.Language == Localisation.Languages.German)
			{
				// For German the panel widens by 64 pixels on each side, in both the stipple loop
				// and the widescreen outline.
				menuSizeOffset = 64;
			}
			for (int stippleY = topMenuOffset; stippleY <= topMenuOffset + (imageHeight * 5); stippleY = stippleY + imageHeight)
			{
				// The tiles step 64 pixels across, not imageWidth. For example, with a 64-wide
				// stipple, xRes 1280 and no German offset, x runs 479, 543 and so on to 799,
				// giving six tiles.
				for (int stippleX = ((xRes / 2) - ((imageWidth * 2) + (imageWidth / 2) + 1 + menuSizeOffset)); stippleX <= (xRes / 2) + ((imageWidth * 2) + (imageWidth / 2) + menuSizeOffset); stippleX = stippleX + 64)
				{
					mikeDrawImage(stipple_im, stippleX, stippleY);
				}
			}
			GarveNo.Graphics.SetColor(0, 0, 0);
			if (wideScreenMode)
			{
				// In widescreen the box is centred by shifting left by menuSizeOffset and widening
				// by twice that. It is six rows tall.
				GarveNo.Graphics.Rect((234-menuSizeOffset), 206, (384 + menuSizeOffset*2), imageHeight * 6, false);
			}
			else
			{
				// The non-widescreen box keeps a fixed left edge and width and is only five rows
				// tall.
				GarveNo.Graphics.Rect(127, 206, 384, imageHeight * 5, false);
			}

			// The settings flag is checked before the quit flag, so settings wins if both are set.
			if(mbSettingsMenu) 
				menuSettings(ref textWobble);
			else if(mbQuitMenu)
                menuQuit(ref textWobble);
            else
                menuMain(ref textWobble);
		}
	}
	/// <summary>
	/// Handles input for the selected row first, then draws every row, so a change made this frame
	/// shows at once. Rows sit 35 pixels apart from 218, and each label is drawn 11 pixels below
	/// its row position.
	/// </summary>
	void menuMain(ref float[] textWobble)
	{
		bool exit = false;
		bool continuesWhileCloud = true;

		GarveNo.Graphics.SetColor(255, 0, 0);
		int menuPosition = 218;
		int menuPositionSetHighScores = menuPosition + 35;
        int menuPositionHighScores = menuPosition + 70;
		int menuPositionPromo = menuPosition + 105;
		int menuPositionExit = menuPosition + 140;


		if (menuItem == 1)
		{
			//MENU OPTION: START GAME
			if(miMenuInputDelay==0)
			{
				// All four pads are checked. If several press A in the same frame, each one runs
				// the block, and the highest index ends up as player 0's pad and
				// miStartingPlayerIndex.
				for (int playerIndex = 0; playerIndex < 4; playerIndex++)
				{
					PlayerIndex pi = (PlayerIndex)playerIndex;

					if (GarveNo.Joy.Hit(Buttons.A, pi))
					{
						playMenuSelectSound();
						players[0].Join(pi);
						players[1].Kill();
						// Before the select screen starts, player 0 is bound to the pressing pad,
						// player 1 is removed and NoFire is set to 1.
						Variables.NoFire=1;
						recording = 0;
						player=1;
						title_cloud_List.DeleteEach();

						miStartingPlayerIndex = playerIndex;

						gameState = gameStates.select_screenInit;
					}
				}
			}			
		}
		else if (menuItem == 2)
		{
			//MENU OPTION: DIFFICULTY
			if (getButtonHit(Buttons.A).Contains(true))
			{
				playMenuSelectSound();
				// Difficulty cycles downward and wraps. Read with the text mapping below, Normal
				// (2) goes to Hard (1), then to Easy (3), then back to Normal.
				difficulty--;
				if(difficulty<1)
				{
					difficulty=3;
				}
			}
		}
		else if (menuItem == 3)
		{
			//MENU OPTION: SETTINGS
			if (getButtonHit(Buttons.A).Contains(true))
			{
				playMenuSelectSound();
				// The settings menu opens on its first row, with four rows.
				menuItemsTotal = 4;
				mbSettingsMenu = true;
				menuItem = 1;
			}
		}
		else if (menuItem == 4)
		{
			int iPlayerIndex = -1;
			// This records only the first pad, in index order, that pressed A. That pad is used
			// for the purchase prompt.
			for (int playerIndex = 0; playerIndex < 4; playerIndex++)
			{
				if (GarveNo.Joy.Hit(Buttons.A, playerIndex))
				{
					iPlayerIndex = playerIndex;
					playMenuSelectSound();
					break;
				}
			}
			if (iPlayerIndex != -1)
			{
				if (Guide.IsTrialMode)
				{
					attemptToPurchase((PlayerIndex)iPlayerIndex);
				}
				else if (continuesWhileCloud)
				{
					//Show high score screen
					if (getButtonHit(Buttons.A).Contains(true))
					{
						// The return skips the rest of this frame's drawing once the intro is
						// started with true.
						initIntro(true);
						return;
					}
				}
				else
				{
					exit = true;
				}
			}
		}
		else if (menuItem == 5)
		{
			//MENU OPTION: EXIT
			if (getButtonHit(Buttons.A).Contains(true))
			{
				playMenuSelectSound();
                exit = true;
			}
		}

		if (exit == true)
		{
			// The quit prompt opens with row 2 selected, which menuQuit treats as "no", so a
			// second A press backs out rather than quitting.
			mbQuitMenu = true;
			menuItem = 2;
			menuItemsTotal = 2;
		}

		//RENDER MENU TEXT
		string menuDifficultyText = "";
		// Higher difficulty values are easier: 3 shows Easy, 2 Normal and 1 Hard.
		if(difficulty==3) 
		{
			menuDifficultyText = Localisation.msDifficultyEasy;
		}
		else if(difficulty==2) 
		{
			menuDifficultyText = Localisation.msDifficultyNormal;
		}
		else if(difficulty==1)
		{
			menuDifficultyText = Localisation.msDifficultyHard;
		}
		DrawText(ref Localisation.msStartGame, xRes / 2, menuPosition + 8 + 3, 1, textWobble[0], (menuItem == 1));
		DrawText(ref menuDifficultyText, xRes / 2, menuPositionSetHighScores + 8 + 3, 1, textWobble[1], (menuItem == 2));
		DrawText(ref Localisation.msOptions, xRes / 2, menuPositionHighScores + 8 + 3, 1, textWobble[2], (menuItem == 3));
        // Trial mode puts Buy Now in row 4, where the full version shows the hall of fame, and
        // Exit stays in row 5.
        if (Guide.IsTrialMode)
        {
            DrawText(ref Localisation.msBuyNow, xRes / 2, menuPositionPromo + 8 + 3, 1, textWobble[3], (menuItem == 4));
            DrawText(ref Localisation.msExit, xRes / 2, menuPositionExit + 8 + 3, 1, textWobble[4], (menuItem == 5));
        }
        else
		{
            if (continuesWhileCloud)
            {
                DrawText(ref Localisation.msHallOfFame, xRes / 2, menuPositionPromo + 8 + 3, 1, textWobble[3], (menuItem == 4));
                DrawText(ref Localisation.msExit, xRes / 2, menuPositionExit + 8 + 3, 1, textWobble[4], (menuItem == 5));
            }
            else
            {
                DrawText(ref Localisation.msExit, xRes / 2, menuPositionPromo + 8 + 3, 1, textWobble[3], (menuItem == 4));
            }
		}

		int width = ButtonTextWidth(ref Localisation.msSelect);
		int offset = 0;
		if(!saveLocationSet && saveLocationDisplayed==true)
		{
			//move select to left if saveLocationSet=False
			offset = -width - 60;
			int width2 = ButtonTextWidth(ref Localisation.msSelectStorageDevice);
			GarveNo.Graphics.SetScale(0.75f, 0.75f);
			GarveNo.Graphics.DrawImage(img_warningIcon, (xRes / 2) + width + (width2 / 2) + 32, yRes - 66);
			// The scale is reset to 1 so that later draws are not shrunk.
			GarveNo.Graphics.SetScale(1, 1);
			drawButton(ref Localisation.msSelectStorageDevice, img_buttonY, (xRes / 2) + width - (width2 / 2), yRes - 66);
			for(int playerIndex=0; playerIndex<4; playerIndex++)
			{
				// Any pad's Y opens the storage device selector. The Guide check keeps it from
				// being requested while the Guide is already on screen.
				if (GarveNo.Joy.Hit(Buttons.Y, playerIndex) && Guide.IsVisible == false )
				{
					Guide.BeginShowStorageDeviceSelector(FindStorageDevice, null);
				}
			}
		}
		drawButton(ref Localisation.msSelect, img_buttonA, (xRes / 2) + offset - (width / 2), yRes - 66);
	}


	/// <summary>
	/// Plays the select sound. Its channel volume is the master volume times 0.1 times the
	/// multiplier, so a master of 1 and a multiplier of 1 give 0.1.
	/// </summary>
	void playMenuSelectSound()
    {
		int chan = GarveNo.Sound.Play(sfx_sd[10]);
        GarveNo.Sound.ChannelVolume(chan, soundFXMasterVolume * 0.1f * soundFXVolumeMultiplier);
	}
	/// <summary>
	/// Shows a yes/no prompt. Row 1 is yes and row 2 is no. Both no and B return to the main menu
	/// on row 1 with its five rows.
	/// </summary>
	void menuQuit(ref float[] textWobble)
	{
		//MENU OPTION: YESNO QUIT
		if (getButtonHit(Buttons.A).Contains(true)){
			playMenuSelectSound();
				if (menuItem == 2){ //"NO"
					mbQuitMenu=false;
					menuItem=1;
					menuItemsTotal=5;
				}else{ //"YES"
					// Yes sets the exit state. The full version saves the config, and trial mode
					// shows the buy screen instead.
					gameState = gameStates.exit;
                    if (!Guide.IsTrialMode)
                    {
                        saveConfig();
                    }
                    else
                    {
                        initBuyMeScreen();
                    }
				}
			}
			// B backs out the same way as choosing no, whichever row is selected.
			if (getButtonHit(Buttons.B).Contains(true))
			{
				playMenuSelectSound();
				mbQuitMenu=false;
				menuItem=1;
				menuItemsTotal=5;
			}

			//RENDER MENU TEXT
			int menuPosition = 218;
			// These rows keep the main menu's spacing: 218, 253 and 288 are 35 pixels apart.
			int menuPositionYes = 253;
			int menuPositionNo = 288;
			// The exit title is drawn at a fixed scale of 1 and is never highlighted.
			DrawText(ref Localisation.msExit, xRes / 2, menuPosition + 8 + 3, 1, 1, false);
			DrawText(ref Localisation.msExitYes, xRes / 2, menuPositionYes + 8 + 3, 1, textWobble[0], (menuItem == 1));
			DrawText(ref Localisation.msExitNo, xRes / 2, menuPositionNo + 8 + 3, 1, textWobble[1], (menuItem == 2));
			drawButton(ref Localisation.msSelect, img_buttonA, (xRes / 2) - 80, yRes - 66);
			drawButton(ref Localisation.msBack, img_buttonB, (xRes / 2) + 20, yRes - 66);
	}
}
}
