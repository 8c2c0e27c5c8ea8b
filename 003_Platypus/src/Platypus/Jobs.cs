using System;
using Microsoft.Xna.Framework;

namespace Platypus
{
	// Members the first commit calls but never wrote: each waits for the job named on its first line.
	public partial class Platypus : Microsoft.Xna.Framework.Game
	{
		void initIntro(bool hallOfFame)
		{
			// title job: set up the title / attract loop (hall of fame first when true)
		}

		void updateTitle()
		{
			// title job: update the title screen
		}

		void rendertitle()
		{
			// title job: draw the title screen and its menu
		}

		void select_screenInit()
		{
			// select screen job: set up the player / starting level select screen
			playerIndex[0] = miStartingPlayerIndex;
			playerIndex[1] = -1;
			selectCounter = 0; // the starting level chosen
			wait_for_no_button = 1; // the A that chose START GAME is still hit until the next draw
			for (int i = 0; i < 4; i++)
				sel_im[i] = renvevikLoadImage("gfx/select " + (i + 1));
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
			// select screen job: run the player / starting level select screen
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
			if (selectCounter > Variables.HighestLevel) selectCounter = Variables.HighestLevel;
			if (selectCounter > 19) selectCounter = 19; // 20 is the ending
			if (selectCounter < 0) selectCounter = 0;
			if (oldSelectCounter != selectCounter)
			{
				int chan = GarveNo.Sound.Play(soundClick);
				GarveNo.Sound.ChannelVolume(chan, soundFXMasterVolume * 0.1f * soundFXVolumeMultiplier);
			}
			int jo = getStartingPlayerButtonHit(1) ? 1 : 0;
			if (jo == 1 && wait_for_no_button == 0)
			{
				playMenuSelectSound();
				gameState = gameStates.playInit;
			}
			wait_for_no_button = jo;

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
			int world = selectCounter / 5;
			mikeDrawImage(sel_im[world], xRes / 2 - GarveNo.Graphics.ImageWidth(sel_im[world]) / 2, 110);
			string s = Localisation.msLevel + (world + 1);
			DrawText(ref s, xRes / 2, 270, 1, 1, true);
			s = Localisation.msArea + (selectCounter - world * 5 + 1);
			DrawText(ref s, xRes / 2, 305, 1, 1, true);
			drawButton(ref Localisation.msSelect, img_buttonA, xRes / 2 - 40, yRes - 66);
		}

		void enemyUpdate()
		{
			// play job: move, fire, damage and kill the enemies of enemy_List
		}

		void FindStorageDevice(IAsyncResult result)
		{
			// storage job: take the chosen storage device
		}

		void loadConfig()
		{
			// storage job: load settings and high scores
		}

		void saveConfig()
		{
			// storage job: save settings and high scores
		}

		void attemptToPurchase(PlayerIndex player)
		{
			// trial job: offer the purchase
		}

		void activateScreenOffsets()
		{
			// display settings job: apply the screen position / scale offsets
		}
	}
}
