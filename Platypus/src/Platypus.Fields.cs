using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using GarveNo;
using static GarveNo.Joy;
using System.Threading;

namespace Platypus
{
	public partial class Platypus : Game
	{
		// ==============================
		// Public variables
		string ver = "_x.xx.xxx.x";

		string debugText = "";
		string debugText2 = "";

		int miMenuInputDelay = 0;

		//Thread allowing for loading between the package load and the game
		Thread assetLoader = null;

		//Loading icon vars
		int miLoadingIcon = 0;
		int miLoadIconRotation = 0;

		//Player select variables
		// the players high score index
		int[] highscorePlayerIndex = new int[GameSettings.gi_MAX_PLAYERS];
		//The currently selected player index
		int[] playerIndex = new int[GameSettings.gi_MAX_PLAYERS];
		//The players currently selected
		Player[] players = new Player[GameSettings.gi_MAX_PLAYERS];

		// ==============================
		// Private Variables
		//Rebuild screen bounds derived from the create screen bounds from the fevernight game
		bool wideScreenMode = true;
		bool mbGuideIsVisibleCache = false;
		bool mbTrialModeCache = false;
		/// <summary>
		/// These start in step with titleSafeX and titleSafeY. The x and y offsets equal them (10
		/// and 20), and the width and height offsets are twice them (20 = 2 × 10, 40 = 2 × 20).
		/// </summary>
		short screenXOffset = 10;
		short screenYOffset = 20;
		short screenWidthOffset = 20;
		short screenHeightOffset = 40;

		//Screen Settings
		DisplaySettings displaySetting = DisplaySettings.Unselected;

		const int titleSafeX =	10;
		const int titleSafeY =	20;

		/// <summary>
		/// Static, so a single value is shared by every Platypus instance and can be read from
		/// static code.
		/// </summary>
		public static int xRes = 10;
		public static int yRes = 20;

		int buyMeScreens = GameSettings.gi_INTERNAL_RESOLUTION_HEIGHT;

		//Rumble icon images
		int controllerRumbleIcon = 0;
		int controllerRumbleIconStrikeThrough = 0;
		bool mbRumbleOn = true;

		//Music and SoundFX globals
		bool mbMusicLoaded = false;
		bool mbMusicPlayed = false;
		const float musicVolumeMultiplier = 0.4f;

		/// <summary>
		/// Field initializers run once, when the Platypus instance is constructed, so this copies
		/// whatever GameSettings.settings holds at that moment. Later changes to the settings are
		/// not seen here unless the field is reassigned. A null settings object at construction
		/// would throw.
		/// </summary>
		int musicMasterVolume = (int)GameSettings.settings.MusicVolume;

		const float soundFXVolumeMultiplier = 0.85f;
		/// <summary>
		/// Same as the music volume: the value is read once at construction and is not kept in step
		/// with the settings afterwards.
		/// </summary>
		int soundFXMasterVolume = (int)GameSettings.settings.SoundFXVolume;

		bool mbSettingsMenu = false;
		bool mbQuitMenu = false;

		//Starting/paused player index
		int miStartingPlayerIndex = -1;
		/// <summary>
		/// -1 is never a valid array index, so it cannot be mistaken for one of the per-player
		/// slots 0 to gi_MAX_PLAYERS - 1.
		/// </summary>
		int miPausedPlayerIndex = -1;

		//flag for first time highscore initialization
		bool highScoreInitFlag = false;

		//If the name has been prefilled, there is no need to input with the keypad
		bool mbNamePrefilled = false;

		//Game state enum
		gameStates gameState = gameStates.beldarixLogo;


		/// <summary>
		/// The cross-platform assets management class, the list of assets we need to load and ownership of the data we load.
		/// </summary>
		public Assets gmAsset = new Assets();

		/// <summary>
		/// Storage device to interact with, this gets set by the titleScreen and a device
		/// is then selected for the platform.  This control is not displayed on the xbox 
		/// since it has persistant storage.
		/// </summary>
		StorageDevice gmStorageDevice = null;

		/// <summary>
		/// Used to ensure that the title screens tells us that the save device locatico is known
		/// </summary>
		bool saveLocationSet = false;

		/// <summary>
		/// Used to ensure that the StorageSelector is displayed the first time only
		/// </summary>
		bool mbStorageSelectorShown = false;

		/// <summary>
		/// wait after storage selector shown to ignore extra input and to spend more time displaying storage location screen
		/// </summary>
		int miStorageSelectorDelay = 0;

		/// <summary>
		/// The player settings container.  This is loaded and created as needed.
		/// There is not a valid container between the time the program starts and 
		/// the storage device is selected.
		/// </summary>
		StorageContainer gmContainer = null;

		/// <summary>
		/// The selection screen is a two stage process, the first screen after the logo and after
		/// the high score screen.  The second part is a callback method setting a boolean within
		/// Platypus.
		/// </summary>
		bool saveLocationDisplayed = false;
		bool saveLocationFirstDisplay = false;

		//Counter flag to see if highscores need resetting this is relevant because the settings
		//are not loaded until the Storage Location is selected.
		bool resetHighscores = false;

		//Critical process required to run to set up the program after the settings have been
		//loaded.  The settings are not known until the storage device is selected.
		bool configLoaded = false;

		/// <summary>
		/// Dont draw cheap way of preventing non painted regions being visible and causing a flicker on the display.
		/// </summary>
		bool mbDontDraw = true;

		/// <summary>
		/// Font Colour for the game.  Set once in Play and never changed. Hopefully.
		/// </summary>
		public int gFont = 0;

		//===============  Special values  ==================
		private const int carmax = 17;
		private const int ennumber = 71;
		private const int fontnumber = 3;
		int selected = (int)MenuSelection.NoSaveDeviceSelected;  //Select save location.
		int menuItemsTotal = 4;
		int menuItem = 0;
		int scoreCharX = 0;
		int scoreCharY = 0;

		int bonusPointsX = 552;  //x position of bonus points depends upon user name length.

		//Used to determine the direction the enemy is following
		int joyXDirCache = 0;
		int joyYDirCache = 0;

		//The Menu star field.
		//Actually is is a screen space to world space/plane convertor required to be drawn
		Vector3[] selectScreenStars = new Vector3[100];


		//Rumble effect for players deaths
		RumbleStyle rumbleStyle_playerDeath = new RumbleStyle();
		//Rumble effect for volcano eruptions, bigger than just an explosion.
		RumbleStyle rumbleStyle_volcanoErupt = new RumbleStyle();
		//Rumble effect for explosions, mainly used for Enemies exploding.
		RumbleStyle rumbleStyle_medExplosion = new RumbleStyle();

		//Big explostion effect, used for now on radar collapse.
		RumbleStyle rumbleStyle_bigExplosion = new RumbleStyle();

		int xde = 34;
		int[] highScoreEnter_player = new int[GameSettings.gi_MAX_PLAYERS];   //current player when entering highscores.
		int bonusPoints = 0;

		int deathcounter = 0;

		//The images for each button.
		int img_buttonA = 0;
		int img_buttonB = 0;
		int img_buttonX = 0;
		int img_buttonY = 0;
		int img_buttonStart = 0;
		int img_warningIcon = 0;
		int img_specialChars = 0;
		/// <summary>
		/// Unlike the other button images this one is static, so it is shared across instances and
		/// reachable from static methods.
		/// </summary>
		static int img_specialCharsSmall = 0;

		int music_titleTune = 0;  //Music ID's
		int music_baddieTune = 0;
		int music_baddieTune2 = 0;
		int music_highScore = 0;
		int music_levelSelect = 0;
		int music_level1 = 0;
		int music_level2 = 0;
		int music_level3 = 0;
		int music_level4 = 0;


		int fullScreen = 1;
		bool cheating = false;
		bool cheating_nocollide = false;
		bool cheating_Autoplay = false;

		int vendor = (int)PlatformSpecific.MAC;    //Set as default but set properly later

		int other_logo;
		int valrania_logo_splash = -1;
		int other_logo_splash = -1;
		int other_logo_splash2 = -1;

		int musicfile = 0;
		int showLink = -1;
		string iLink = "";
		string visitURL = "";
		int ghLinkX = 8;
		int ghLinkY = 8;
		string ghLoadingScreen = "";
		int showLogo = -1;
		string ghLogo = "";
		int ghLogoX = 388;
		int ghLogoY = 280;
		int logo_im = 0;

		int musicchannel = -1;

		/// <summary>
		/// This initializer can name nufzenuf before its declaration only because nufzenuf is a
		/// const. If nufzenuf were an instance field, this line would not compile. nuffz starts at
		/// 100.
		/// </summary>
		int nuffz = nufzenuf;  //define start value - no feathers in levels...

		int difficulty = 1; //default difficulty - might be changed later before playing game...
		bool mhit = false;  //used for multiple collision check...

		//===============  Player variables  ==================

		int roll_timer = 0;

		int[] lightch = new int[GameSettings.gi_MAX_PLAYERS];

		int curx = 44;              //cursor start x pos
		int cury = 279;                 //cursor start y pos

		int nag_im = 0;               //patch-up banner
		float nag_x = 1024;

		int nagged_once = -1;               //check if patch up has been offered...	
		int stippleToggle = 0;
		//game stuff
		int base_im = 0;          //all baddies uses base parameters. They are linked to baddie values at init so don't worry?
		int base_loaded = -1;
		int[] sigh = new int[GameSettings.gi_MAX_PLAYERS];
		int pausedCount = 0;
		int slow_im = 0;
		int end_bonus = -1;
		int lives_off = 54;
		string[] keydes = {"UP Cursor", "DOWN Cursor", "LEFT Cursor", "RIGHT Cursor", "CTRL Button", "B", "X", "Y", "Start button"};

		/// <summary>
		/// The initializer lists four values, and C# accepts an explicit length with an initializer
		/// only when that length is a constant equal to the count. So this line compiles only while
		/// GameSettings.gi_MAX_PLAYERS is a constant 4, and changing the player count means
		/// changing this list too.
		/// </summary>
		bool[] usejoy = new bool[GameSettings.gi_MAX_PLAYERS] { false, false, false, false };
		int mfader = 0;
		int demoupto = 0;
		int[] title_roller = new int[GameSettings.gi_MAX_PLAYERS];
		int title_upto = 0;
		int stip = 0;
		int smy = 0;
		int smx = 0;
		int uptoletter = 0;
		string nameentered = ":";
		int wait_for_no_button = 0;
		int alldone = 0;
		int rander = 0;

		//recorder stuff
		int[] rands = new int[10000];
		string[] typein = new string[GameSettings.gi_MAX_PLAYERS];
		/// <summary>
		/// The first dimension holds 1000 entries per player, so recordupto must stay below 1000
		/// whenever it is used to index this array.
		/// </summary>
		int[,] recorded = new int[1000, GameSettings.gi_MAX_PLAYERS];
		int recording = 0;  //0 = recording 1 = playback 2 = off
		int recordupto = 0;

		//explosions
		int[] explosion_loaded = new int[GameSettings.gi_MAX_PLAYERS];

		/// <summary>
		/// 360 entries, so valid indices are 0 to 359. An index has to be brought into that range
		/// first, because 360 or a negative value throws an IndexOutOfRangeException.
		/// </summary>
		float[] sint = new float[360];
		float[] cost = new float[360];

		//wind shield stuff
		int screen_splinter_im = 0;
		int screen_splinter2_im = 0;

		int img = 0;
		int spl_frm = 0;

		int[,,] matrix = new int[16, 16, GameSettings.gi_MAX_PLAYERS];

		CustomType pic_shard_List = new CustomType();

		//cloud trail for boss 2
		CustomType title_cloud_List = new CustomType();


		//animation file_config for baddies begins here
		const int set_hillpop = 54;
		const int wait_hillpop = 55;
		const int load_cars = 57;
		const int unload_cars = 58;
		const int next_level = -1643831368;
		const int end_level = 597777777;
		const int say_level_over = 60;
		const int say_bonus_credit = 61;
		const int give_bonus_credit = 62;
		const int say_bonus_250000 = 85;  //say end of level bonus
		const int bonus_credits = 86;  //say additional bonus for extra prims scored only and make those credits count
		const int give_end_bonus = 87;  //additional score for secs added to bonus
		const int convert_counter = 88;  //additional secs and prims become credits
		const int say_mission_over = 89;

		const int returncounter3 = 90;
		const int destroytext = 9;
		const int kill_game = 91;
		const int the_end = 92;
		const int music_fade = 93;

		const int baddie_tune = 94;
		const int nufzenuf = 100;

		const int saylevel = 7;
		const int sayarea = 8;
		const int sayprims = 16;
		const int saysecs = 17;
		const int saytotal = 18;
		const int sayevaluation = 20;
		const int saybonus = 21;
		const int saythatsall = 31;
		const int sayenjoy = 32;

		const int givebonus = 22;
		const int countbonus = 25;
		const int returncounter1 = 26;
		const int returncounter2 = 27;

		const int block_layer = 65;
		const int unblock_layer = 66;

		const int balloon = 46;

		const int randsaucers = 1;
		const int saucer = 30;  //using red saucer for now
		const int redsaucer1 = 4;
		const int redbigun = 5;
		const int greenbigun = 6;

		const int blackfish = 10;
		const int orangefish = 11;
		const int randfish = 37;


		const int squid = 38;
		const int bigsquid = 40;
		const int gunship = 39;
		const int ray = 41;
		const int goldfish = 49;

		//*X-2 added goofy individual guns and buildings
		const int tanks_n_building = 48;
		//gun at 52 and weldpoint at 53
		const int gunmount = 52;
		const int make_mounted_guns = 53;


		const int make_train = 56;
		const int bomb = 63;
		const int set_ray = 64;

		const int homing_ship = 69;
		const int flip_plane = 71;
		const int bigplane = 72;
		const int eruption = 74;
		const int noeruption = 354354365;
		const int fast_ship = 76;      //used third boss
		const int missile_boat = 78;
		const int cannon_boat = 79;
		const int cargo_boat = 80;
		const int sub_ship = 81;
		const int sub = 82;
		const int laser_squid = 83;
		const int last_boss = 84;

		//special objects and command set limiting
		const int skipifone = 12;
		const int fall_coins = 77;  //for bonuses
		const int make_birds = 33;
		const int back_redbigun = 34;
		const int back_greenbigun = 36;
		const int blimp = 43;
		const int pylons = 35;
		const int moon = 47;
		const int distant_boat = 67;
		const int distant_island = 68;
		const int back_bomb = 70;
		const int back_boss2 = 73;
		const int parrots = 75;
		const int make_waterfall = 51;

		//*x-2 added for inactive versions of huge squids
		const int special_for_no_explode = 44;
		const int skip_if_no_special = 45;
		const int setfishfire = 42;


		//flag commands
		const int forcebackground = 13;
		const int groundtarget = 14;
		const int toggle_firing = 15;

		//control
		const int endofdata = 711975151;
		const int wait_for_no_enemies = 50;

		//make groups
		const int setbonuscounter = 2;
		const int setbonusstar = 3;
		const int sethighrand = 23;
		const int setlowrand = 24;
		const int setlowfront = 28;
		const int sethighfront = 29;

		//points and hits
		const int saucerpoints = 10;
		const int fishpoints = 15;
		const int dishpoints = 250;
		const int dish_hits = 80;
		const int bigredunpoints = 1000;
		const int biggreenunpoints = 200;
		const int squidpoints = 250;
		const int bigsquidpoints = 1000;
		const int gunshippoints = 500;
		const int big_red_un_hits = 350;
		const int big_green_un_hits = 150;
		const int invulnerable_time = 200;
		const int maxcount = 5;

		//sound effects
		const int s_small_Exp = 1;
		const int s_med_exp = 2;
		const int s_big_exp = 3;
		const int s_shot1 = 4;
		const int s_shot2 = 5;
		const int s_shot3 = 6;
		const int s_shot4 = 7;
		const int s_shot5 = 8;
		const int s_pop = 9;
		const int s_fruit = 10;
		const int s_star1 = 11;
		const int s_star2 = 12;
		const int s_star3 = 13;
		const int s_star4 = 14;
		const int s_star5 = 15;
		const int s_dink = 16;
		const int s_chest = 17;
		const int s_bonus = 18;
		const int s_laser = 19;
		const int s_laser2 = 20;
		const int s_points_doubler = 21;
		const int s_pod = 22;
		const int s_bonus_life1 = 23;
		const int s_bonus_life2 = 24;
		const int s_special_bonus = 25;
		const int s_eruption = 26;
		const int s_woosh = 27;
		const int s_little_splash = 28;
		const int s_enemy_kazap = 29;
		const int s_kersplash = 36;
		const int s_kersplash2 = 37;
		const int s_kersplash3 = 38;
		const int s_kersplash4 = 39;

		//train and cars
		int[] leg_im;
		int[] train;
		int[] trainbonus;
		int[] smok_im;
		int[] cardam;
		int[] water_im;
		float[] wateroff;
		int carload;
		int tray_im;
		int bigbarrel_im;
		int[] cartop_im;
		int suspension_im;
		int miss_im;
		int wheel_im;
		int big_gun_im;
		int[] exofx;
		int[] exofy;

		//high scores
		int[] hiscore;
		string[] hiname;
		int[] targpts;

		//keys
		int[] key_up;
		int[] key_down;
		int[] key_left;
		int[] key_right;
		int[] key_fire;
		int joy;
		int colour;
		bool mbMusic;
		float musicvol;
		int broken;
		int[,] ship_script;
		int fishfire;
		float skyoffset;
		float skyrise;
		int[] layer_block;
		int counter;
		int dataevent;
		int oldcounter;
		int[,] leveldata;
		int[] bonusscore;
		int[] bonus_at;

		//players
		int[] ship_im;
		int[] x;
		int[] y;
		int[] weapon;
		int[] frame;
		int[] is_moving;
		int[] lightning;
		int[] flames;
		int[] shooting;
		bool[] tofire;
		bool[] buttondown;
		int[] weapon_count;
		int[] score;
		int[] dead;
		int[,] pod;
		int[] press_up;
		int[] press_down;
		int[] press_left;
		int[] press_right;
		bool[] press_fire;
		int[] firedelay;
		int[] star_iris_im;
		int[] star_irisp_im;
		int[] flsh;

		//fonts and counters
		CustomType letter_List;
		int[] trigger;
		CustomType digit_List;
		CustomType scroll_letter_List;
		CustomType scores_List;
		int[] countervalue;
		int[] countercounter;
		digit[,] digid;
		int[] counteractive;
		int[] counterdigits;
		int[] oldcountervalue;
		int[] shard_im;
		int[] bullet_im;
		int lowrand;
		int highrand;
		int highfront;
		int lowfront;
		int[] sethill;
		CustomType hill_List;
		int[] layery;
		float[] layerxoff;
		float[] layeryoff;
		float bird_focus_x;
		int bird_focus_y;
		int wire_slam;

		//object lists
		CustomType bird_List;
		CustomType smoke_ring_List;
		CustomType star_List;
		CustomType bonus_List;
		CustomType balloon_List;
		CustomType skystar_List;
		CustomType parachuter_List;
		CustomType flash_List;
		CustomType boulder_List;
		CustomType blimp_List;
		CustomType moon_List;
		CustomType playershot_List;
		CustomType enemyshot_List;
		CustomType ground_target_List;
		CustomType shard_List;
		CustomType bouncywheel_List;
		CustomType waterfall_List;
		CustomType waterfall2_List;
		CustomType back_element_List;
		CustomType enemy_zap_List;
		CustomType enemy_List;
		CustomType car_List;
		CustomType turret_List;
		CustomType turret2_List;
		CustomType explosion_List;
		int[] enemy_im;
		int canvas_im;
		int pshotno;
		int enemyno;
		int eshotno;
		int shardno;
		int starno;
		int light_on_off;
		int vertscroll;
		int player;
		int explosionno;
		float shotspeed;
		int shotchance;
		int maxshot;
		int shotwait;
		int hitfirst;
		float podcounter;
		int podoffset;
		float iris;
		int[] bonuscounter;
		int[] bonustype;
		int spinster;
		int credits;
		int prims;
		int prims_hit;
		int secs;
		int secs_hit;
		int nocollect;
		int endcounter;
		int scroll_counter;
		int scroll_timer;
		int[,] hill_im;
		float[,] hillx;
		int[] Soundplaying;
		int counta;
		int target_im;
		int targloaded;
		int roll_state;
		int world_im;
		int[] enemy_active;
		int[] font_active;
		int[,] hill_active;
		int[] hillpop;
		int waterfall_im;
		int waterfall_top_im;
		int waterfall2_im;
		int waterfall2_top_im;
		int frayed_body_im;
		int frayed_body2_im;
		int homer1_im;
		int homer2_im;
		int arm1_im;
		int arm2_im;
		int bomb_balloon_im;
		int balloon_bomb_im;
		int bomb_tye_im;
		int bomb_rope_im;
		int wake_im;
		int big_wake_im;
		int bigger_wake_im;
		int launcher_im;
		int sub_back_im;
		int water_spray_im;
		int last_boss_hatch_im;
		int mouse_cursor_im;
		int[] smoke_im;
		int dot_im;

		//x,y position of mouse/screen (at time of press)
		int pyx = 0;
		int pyy = 0;


		int[] scores_im = new int[GameSettings.gi_MAX_PLAYERS];
		int delend_im = 0;

		int enemyBulletGlow_im = 0;
		int arrowImage = 0;

		int stipple_im = 0;
		int skystrip_im = 0;
		int ground_im = 0;
		int lake_im = 0;
		int transition_im = 0;

		int squidbottom_im = 0;
		int big_squidbottom_im = 0;
		int laser_squidbottom_im = 0;
		int[] title_balloon_im = new int[GameSettings.gi_MAX_PLAYERS];
		int selector_box_im = 0;



		int selx = 2;
		int sely = 0;
		int selax = 512;
		int selay = 480;
		int[] back_im = new int[GameSettings.gi_MAX_BACK_IM];
		int[] explosion_im = new int[11];
		int[] enemybullet_im = new int[12];
		int bird_im = 0;
		int parachute_man_im = 0;
		int shot = 10;

		int chute_im = 0;
		int[] boulder_im = new int[3];
		int pod_im = 0;
		int[] flash_im = new int[GameSettings.gi_MAX_BOMBS];
		int lightning_im = 0;
		int enemy_lightning_im = 0;
		int turret_im = 0;
		int barrel_im = 0;
		int star_im = 0;
		int bonus_im = 0;
		int balloon_im = 0;
		int string_im = 0;
		int crate_im = 0;
		int big_squid_gun_im = 0;
		int laser_squid_gun_im = 0;
		int squid_gun_im = 0;

		int[] moon_im = new int[2];
		int blimp_im = 0;
		int blimpBackPlate_im = 0;
		int[] Smoke_ring_im = new int[GameSettings.gi_MAX_PLAYERS];
		int[] morph_im = new int[GameSettings.gi_MAX_PLAYERS];





		int littleships_im = 0;
		int collect_these_im = 0;
		int title_im = 0;

		int[] sfx_sd = new int[GameSettings.gi_MAX_PLAYERS];
		int s_lightning = 0;
		int soundClick = 0;

		int splash_r = 126;
		int splash_g = 0;
		int splash_b = 62;

		int planecounter = 0;
		int killthrusters = 0;
		int traincounter = GameSettings.gi_MAX_CARS;
		int erupt = -1;
		int mountedguns = -1;
		int[] waterfaller = new int[9];

		bool[] doubler = new bool[GameSettings.gi_MAX_PLAYERS];


		int explod = 0;
		int special = 0;
		int firewait = 0;

		int[] highest_score = new int[GameSettings.gi_MAX_PLAYERS];

		float homing_speed = 0.001f;

		float pt1 = 0;
		float pt2 = 0;
		int firstplane = -1;

		int counter2 = 0;

		//------- the valraNia TM Logo which starts us off ------
		private static int escapistLogo = 0;
		private static int escapistLogoMan = 0;
		private static int valrania_logo = 0;
		private const int CYVELIA = 1;
		private const int PELLARA = 2;
		private const int LANRONIX = 3;
		private const int VALRANIA = 0;

		private const int RACE_THROUGH = 0;
		private const int BUY_NOW = 0;
		private const int CHECK_PURCHASE = 1;
		private const int OTHER_GAMES = 2;
		private const int ALREADY_PAID = 3;

		const int kiLoadingUpdateMS = 60;
		const float kiFPSDifference = 0.27777666f;

		private static int escapistLogoAudio = 0;
		private static int platypusLoadingLogo = 0;
		private static int musicProvidedBy = -2;
		private const int kiLogoHoldStartFrames = 47; //0.75 seconds
		private const int kiLogoAppearFrames = 11; //0.167 seconds
		private const int kiLogoHoldFrames = 33; //0.5 seconds
		private const int kiLogoFadeFrames = 16;
		private const int kiBeldarixStartWait = 13; //13%60 = reach 0.2 seconds before end of time
		private const int kiBeldarixFade = 22;
		private const int kiBeldarixHold = 22;
		private const int kiMusicByStartWait = 13;
		private const int kiMusicByFade = 22;
		private const int kiMusicByHold = 22;
		private const int kiSolvoFenStartWait = 13;
		private const int kiSolvoFenFade = 22;
		private const int kiSolvoFenHold = 22;
		private static int syrarexCrossSell = -2;
		private static int syrarexLogo = -2;
		private static int solvoFenLogo = -2;
		private int playMusicCount = 0;

		const int kiCrossSellStartWait = 13; //13%60 = reach 0.2 seconds before end of time
		const int kiCrossSellFade = 16;
		const int kiCrossSellHold = 69;

		const int timerMax = 3000;

		const int kiMaxHighscoreLength = 12;

		int logolooper = 0;
		logoState LogoState = logoState.noLogo;
		float mfLogoScale = 1.0f;

		bool musicAllowedToPlay = false;
		string msAvailableNow = "AVAILABLE NOW!";
		string msSeeIfYouCan = "SEE IF YOU CAN";
		string msWebSiteURL = "SYRAREX.EXAMPLE";
		bool mbCrossSellShown = false;

		//Colour of loading text
		Color loadingTextColor = new Color(64, 200, 64, 255);


		int selectCounter = 0;
		int[] sel_im = new int[GameSettings.gi_MAX_PLAYERS];  //park pos

		/// <summary>
		/// Sized five regardless of gi_MAX_PLAYERS, so only indices 0 to 4 are valid.
		/// </summary>
		int[] ex_play = new int[5] { 0, 0, 0, 0, 0 };
		int[] bloop_play = new int[5] { 0, 0, 0, 0, 0 };


		int[] explosion_active = new int[20];
		int[] base_active = new int[10];

		int[,] bghill_active = new int[GameSettings.gi_MAX_BACKGROUND_HILLS, GameSettings.gi_MAX_ACTIVE];


		/// <summary>
		/// The alpha is 0, so this colour starts fully transparent.
		/// </summary>
		Color starColor = new Color(0, 0, 0, 0);
		string ksDummyImage = "dummy";

		float deltax = 0;
		float deltay = 0;
	}     //end of class
}     //end of namespace 
