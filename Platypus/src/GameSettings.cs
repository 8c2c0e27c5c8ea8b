namespace Platypus
{
	// Sizes and start-up settings used by the field declarations in Platypus.Fields.cs.
	public static class GameSettings
	{
		public const int gi_MAX_PLAYERS = 4;
		public const int gi_INTERNAL_RESOLUTION_HEIGHT = 720;	// Graphics.Create(1280, 720)
		public const int gi_MAX_BACK_IM = 46;			// back_im[0..45]
		public const int gi_MAX_BOMBS = 2;			// flash_im[0..1]
		public const int gi_MAX_CARS = 17;			// train[]/trainbonus[] wrap at 17
		public const int gi_MAX_BACKGROUND_HILLS = 100;	// bghill_active[0..99, ]
		public const int gi_MAX_ACTIVE = 9;			// bghill_active[ , 0..8]

		// Music and sound FX volumes, 0-10 as in the options menu; kept by loadConfig/saveConfig.
		public static Settings settings = new Settings();

		/// <summary>
		/// Both volumes start at 10, the top of the 0-10 range, until a stored config replaces
		/// them.
		/// </summary>
		public class Settings
		{
			public float MusicVolume = 10;
			public float SoundFXVolume = 10;
		}
	}

	public enum MenuSelection
	{
		NoSaveDeviceSelected
	}

	public enum PlatformSpecific
	{
		MAC
	}
}
