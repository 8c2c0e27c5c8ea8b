using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;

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
		}

		void select_screen()
		{
			// select screen job: run the player / starting level select screen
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
			// trial job: offer the purchase to the pad that asked; an account that cannot buy gets the error message
			if (Gamer.SignedInGamers[player] != null)
				Guide.ShowMarketplace(player);
			else
				ErrorMessage.Create();
		}

		void activateScreenOffsets()
		{
			// display settings job: apply the screen position / scale offsets
		}
	}
}
