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
		}

		void select_screen()
		{
			// select screen job: run the player / starting level select screen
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
