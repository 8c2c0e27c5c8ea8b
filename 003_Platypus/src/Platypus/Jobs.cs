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

		void enemyUpdate()
		{
			// play job: move, fire, damage and kill the enemies of enemy_List
		}

		void FindStorageDevice(IAsyncResult result)
		{
			// storage job: take the chosen storage device
			gmStorageDevice = Microsoft.Xna.Framework.GamerServices.Guide.EndShowStorageDeviceSelector(result);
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
			// storage job: load settings and high scores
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
			gmContainer.Dispose();
			gmContainer = null;
			if (config == null) return;

			hiscore = config.hiscore;
			hiname = config.hiname;
			GameSettings.settings = config.settings;
			musicMasterVolume = (int)GameSettings.settings.MusicVolume;
			soundFXMasterVolume = (int)GameSettings.settings.SoundFXVolume;
			mbMusic = musicMasterVolume > 0;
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
			// storage job: save settings and high scores
			if (gmStorageDevice == null) return;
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
			using (System.IO.Stream stream = System.IO.File.Create(System.IO.Path.Combine(gmContainer.Path, "config.xml")))
				new System.Xml.Serialization.XmlSerializer(typeof(Config)).Serialize(stream, config);
			gmContainer.Dispose();
			gmContainer = null;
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
