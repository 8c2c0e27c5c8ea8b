/*
 * Loads the game's sound effects, songs and images and keeps their handles, keyed by content name.
 * LoadAssets opens the XACT set and fills the sound and music dictionaries in one pass. LoadImages
 * fills the image dictionary over several calls, single images first and then sprite sheets,
 * resuming each time from a shared counter until the total is reached. The Retrieve methods look
 * names up in these dictionaries and return 0 for a name that is not there. The dictionaries and
 * the counter are static, so every Assets instance reads and advances the same loaded data.
 */
using System.Collections.Generic;
using GarveNo;

namespace Platypus
{
    /// <summary>
    /// The cross-platform assets management class, the list of assets we need to load and ownership of the data we load.
    /// </summary>
    public class Assets
    {
        // XACT set of the sound effects (Content/Platypus.xgs, .xwb, .xsb).
        const string ksAudioEngine = "Platypus.xgs";
        /// <summary>
        /// Opened together with ksAudioEngine and ksSoundBank by the single Sound.Init call in
        /// LoadAssets.
        /// </summary>
        const string ksWaveBank = "Platypus.xwb";
        const string ksSoundBank = "Platypus.xsb";

        // Sound effect cues: sfx_sd[1..39], soundClick, s_lightning.
        static string[] sounds =
        {
            "sfx/small_exp", "sfx/med_exp", "sfx/big_exp", "sfx/shot1", "sfx/shot2", "sfx/shot3", "sfx/shot4", "sfx/shot5", "sfx/pop",
            "sfx/fruit", "sfx/star1", "sfx/star2", "sfx/star3", "sfx/star4", "sfx/star5", "sfx/dink", "sfx/chest", "sfx/bonus",
            "sfx/laser", "sfx/laser2", "sfx/points_doubler", "sfx/pod", "sfx/bonus_life1", "sfx/bonus_life2", "sfx/special_bonus",
            "sfx/eruption", "sfx/woosh", "sfx/little_splash", "sfx/enemy_kazap", "sfx/kersplash", "sfx/kersplash2", "sfx/kersplash3",
            "sfx/kersplash4", "sfx/click", "sfx/lightning",
        };

        // Songs: music_titleTune, music_baddieTune(2), music_highScore, music_levelSelect, music_level1..4.
        static string[] music =
        {
            "music/title_tune", "music/baddie_tune", "music/baddie_tune2", "music/high_score", "music/level_select",
            "music/level1", "music/level2", "music/level3", "music/level4",
        };

        // Single images.
        static string[] images =
        {
            "dummy", "gfx/100", "gfx/1000", "gfx/150", "gfx/2 boss body 1", "gfx/2 boss body 2", "gfx/2 boss body 3", "gfx/2 boss body 4",
            "gfx/2 boss body 5", "gfx/200", "gfx/250", "gfx/2500", "gfx/500", "gfx/arm 1", "gfx/arm 2", "gfx/arrow", "gfx/back balloon 1",
            "gfx/back balloon 2", "gfx/back balloon 3", "gfx/back balloon 4", "gfx/balloon bomb", "gfx/big barrel", "gfx/big bullet",
            "gfx/big explosion 1", "gfx/big explosion 10", "gfx/big explosion 11", "gfx/big explosion 12", "gfx/big explosion 2",
            "gfx/big explosion 3", "gfx/big explosion 4", "gfx/big explosion 5", "gfx/big explosion 6", "gfx/big explosion 7",
            "gfx/big explosion 8", "gfx/big explosion 9", "gfx/big planet", "gfx/big smok 1", "gfx/big smok 2", "gfx/big smok 3",
            "gfx/big smok 4", "gfx/big smok 5", "gfx/big smok 6", "gfx/big smok 7", "gfx/blank", "gfx/blimp", "gfx/blimp back plate",
            "gfx/bomb", "gfx/bomb balloon", "gfx/bomb rope", "gfx/boss 2 background", "gfx/bottom fin 1", "gfx/bottom fin 2",
            "gfx/bottom fin 3", "gfx/bottom fin 4", "gfx/bottom fin 5", "gfx/building 1-1", "gfx/building 1-2", "gfx/building 1-3",
            "gfx/building 1-4", "gfx/building 1-5", "gfx/building 1-6", "gfx/building 1-7", "gfx/building 2-1", "gfx/building 2-2",
            "gfx/building 2-3", "gfx/building 2-4", "gfx/building 2-5", "gfx/building 2-6", "gfx/building 2-7", "gfx/building 3-1",
            "gfx/building 3-2", "gfx/building 3-3", "gfx/building 3-4", "gfx/building 3-5", "gfx/building 3-6", "gfx/building 3-7",
            "gfx/building 4-1", "gfx/building 4-2", "gfx/building 4-3", "gfx/building 4-4", "gfx/building 4-5", "gfx/building 4-6",
            "gfx/building 4-7", "gfx/building 5-1", "gfx/building 5-2", "gfx/building 5-3", "gfx/building 5-4", "gfx/building 5-5",
            "gfx/building 5-6", "gfx/building 5-7", "gfx/building 6-1", "gfx/building 6-2", "gfx/building 6-3", "gfx/building 6-4",
            "gfx/building 6-5", "gfx/building 6-6", "gfx/building 6-7", "gfx/building 7-1", "gfx/building 7-2", "gfx/building 7-3",
            "gfx/building 7-4", "gfx/building 7-5", "gfx/building 7-6", "gfx/building 7-7", "gfx/building 51-1", "gfx/buildingblock", "gfx/bullet1",
            "gfx/bullet2", "gfx/bullet3", "gfx/bullet4", "gfx/buy me screen", "gfx/cargo boat", "gfx/cloud", "gfx/cloud 1-1",
            "gfx/cloud 1-2", "gfx/cloud 1-3", "gfx/cloud 1-4", "gfx/cloud 2-1", "gfx/cloud 2-2", "gfx/cloud 2-3", "gfx/cloud 2-4",
            "gfx/cloud 3-1", "gfx/cloud 3-2", "gfx/cloud 3-3", "gfx/cloud 3-4", "gfx/cloud2", "gfx/cloud3-16", "gfx/cloud4-16",
            "gfx/cloud5-16", "gfx/collect these", "gfx/controller rumble", "gfx/controller rumble strike", "gfx/crate", "gfx/delend",
            "gfx/dirty sea cont-16", "gfx/dirty sea-16", "gfx/distant island", "gfx/dot", "gfx/drip 1", "gfx/drip 2", "gfx/drip 3",
            "gfx/drip 4", "gfx/drip 5", "gfx/drip 6", "gfx/drip 7", "gfx/end string", "gfx/enemy bullet glow", "gfx/explosion10r",
            "gfx/explosion11r", "gfx/explosion12r", "gfx/explosion1r", "gfx/explosion2r", "gfx/explosion3r", "gfx/explosion4r",
            "gfx/explosion5r", "gfx/explosion6r", "gfx/explosion7r", "gfx/explosion8r", "gfx/explosion9r", "gfx/flip plane 1",
            "gfx/flip plane 2", "gfx/flip plane 3", "gfx/flip plane 4", "gfx/frayed body", "gfx/frayed body 2", "gfx/front cloud 1",
            "gfx/front hill 1", "gfx/front hill 2", "gfx/front hill 3", "gfx/front hill 4", "gfx/front island 1", "gfx/ground 16",
            "gfx/head 1", "gfx/head 2", "gfx/head 3", "gfx/head 4", "gfx/head 5", "gfx/hill 1-1", "gfx/hill 1-2", "gfx/hill 1-3",
            "gfx/hill 1-4", "gfx/hill 1-5", "gfx/hill 1-6", "gfx/hill 1-7", "gfx/hill 2-1", "gfx/hill 2-2", "gfx/hill 2-3", "gfx/hill 2-4",
            "gfx/hill 2-5", "gfx/hill 2-6", "gfx/hill 2-7", "gfx/hill 3-1", "gfx/hill 3-2", "gfx/hill 3-3", "gfx/hill 3-4", "gfx/hill 3-5",
            "gfx/hill 3-6", "gfx/hill 3-7", "gfx/hill 4-1", "gfx/hill 4-2", "gfx/hill 4-3", "gfx/hill 4-4", "gfx/hill 4-5", "gfx/hill 4-6",
            "gfx/hill 4-7", "gfx/hill 5-1", "gfx/hill 5-2", "gfx/hill 5-3", "gfx/hill 5-4", "gfx/hill 5-5", "gfx/hill 5-6", "gfx/hill 5-7",
            "gfx/hill 6-1", "gfx/hill 6-2", "gfx/hill 6-3", "gfx/hill 6-4", "gfx/hill 6-5", "gfx/hill 6-6", "gfx/hill 6-7",
            "gfx/hill 99-1", "gfx/homer1", "gfx/homer2", "gfx/island 1-1", "gfx/island 1-2", "gfx/island 1-3", "gfx/island 1-4",
            "gfx/island 1-5", "gfx/island 1-6", "gfx/island 1-7", "gfx/island 2-7", "gfx/island 50-1", "gfx/island 50-2",
            "gfx/island 50-3", "gfx/island 50-4", "gfx/island 50-5", "gfx/island 50-6", "gfx/island 50-7", "gfx/island 51-1",
            "gfx/island 51-2", "gfx/island 51-3", "gfx/island 51-4", "gfx/island 51-5", "gfx/island 51-6", "gfx/island 51-7",
            "gfx/island 52-1", "gfx/island 52-2", "gfx/island 52-3", "gfx/island 52-4", "gfx/island 52-5", "gfx/island 52-6",
            "gfx/island 52-7", "gfx/island 53-1", "gfx/island 53-2", "gfx/island 53-3", "gfx/island 53-4", "gfx/island 53-5",
            "gfx/island 53-6", "gfx/island 53-7", "gfx/island 54-1", "gfx/island 54-2", "gfx/island 54-3", "gfx/island 54-4",
            "gfx/island 54-5", "gfx/island 54-6", "gfx/island 54-7", "gfx/island 55-1", "gfx/island 55-2", "gfx/island 55-3",
            "gfx/island 55-4", "gfx/island 55-5", "gfx/island 55-6", "gfx/island 55-7", "gfx/island 56-1", "gfx/island 56-2",
            "gfx/island 56-3", "gfx/island 56-4", "gfx/island 56-5", "gfx/island 56-6", "gfx/island 56-7", "gfx/island 57-1",
            "gfx/island 57-2", "gfx/island 57-3", "gfx/island 57-4", "gfx/island 57-5", "gfx/island 57-6", "gfx/island 57-7",
            "gfx/lake 16", "gfx/last boss 1", "gfx/last boss 2", "gfx/last boss 3", "gfx/last boss 4", "gfx/last boss 5",
            "gfx/level 3 boss 1", "gfx/level 3 boss 2", "gfx/level 3 boss 3", "gfx/level 3 boss 4", "gfx/level 3 boss back",
            "gfx/little green big un", "gfx/little red big un", "gfx/little rock 1", "gfx/little rock 2", "gfx/little rock 3",
            "gfx/mine shard", "gfx/moon", "gfx/moon2", "gfx/mountain1", "gfx/mountain2", "gfx/mountain3", "gfx/mountain4", "gfx/mountain5",
            "gfx/mountain6", "gfx/nag", "gfx/platypus title", "gfx/pointer", "gfx/pylon bit", "gfx/pylon1", "gfx/pylon2", "gfx/pylon3", "gfx/pylon4",
            "gfx/rock 1-1", "gfx/rock 1-3", "gfx/rock 1-4", "gfx/rock 1-5", "gfx/rock 1-6", "gfx/rock 1-7", "gfx/rock 2-1", "gfx/rock 2-3",
            "gfx/rock 2-4", "gfx/rock 2-5", "gfx/rock 2-6", "gfx/rock 2-7", "gfx/rock 3-1", "gfx/rock 3-3", "gfx/rock 3-4", "gfx/rock 3-5",
            "gfx/rock 3-6", "gfx/rock 3-7", "gfx/select 1", "gfx/select 2", "gfx/select 3", "gfx/select 4",
            "gfx/selector box", "gfx/skyline", "gfx/skyline2", "gfx/slow", "gfx/small explosion 1",
            "gfx/small explosion 10", "gfx/small explosion 11", "gfx/small explosion 12", "gfx/small explosion 2", "gfx/small explosion 3",
            "gfx/small explosion 4", "gfx/small explosion 5", "gfx/small explosion 6", "gfx/small explosion 7", "gfx/small explosion 8",
            "gfx/small explosion 9", "gfx/smoke 1", "gfx/smoke 2", "gfx/smoke 3", "gfx/smoke 4", "gfx/smoke 5", "gfx/sonic pulse 1",
            "gfx/sonic pulse 10", "gfx/sonic pulse 2", "gfx/sonic pulse 3", "gfx/sonic pulse 4", "gfx/sonic pulse 5", "gfx/sonic pulse 6",
            "gfx/sonic pulse 7", "gfx/sonic pulse 8", "gfx/sonic pulse 9", "gfx/stipple", "gfx/string", "gfx/sub 1", "gfx/sub 2",
            "gfx/sub 3", "gfx/sub 4", "gfx/tankblock", "gfx/thruster 1", "gfx/thruster 2", "gfx/thruster 3", "gfx/thruster 4",
            "gfx/thruster 5", "gfx/top fin 1", "gfx/top fin 2", "gfx/top fin 3", "gfx/top fin 4", "gfx/top fin 5", "gfx/transition 16",
            "gfx/tray", "gfx/water 1", "gfx/water 2", "gfx/water 3", "gfx/waterfall", "gfx/waterfall 2", "gfx/waterfall top",
            "gfx/waterfall top 2", "gfx/world", "gfx/x2",
        };

        // Sprite sheets: name, frame width, frame height, frame count.
        static object[,] animImages =
        {
            { "gfx/balloon", 32, 48, 3 }, { "gfx/barrel", 32, 32, 16 }, { "gfx/big flashes", 69, 57, 18 }, { "gfx/big gun", 72, 37, 4 },
            { "gfx/big squid bottom", 104, 60, 4 }, { "gfx/big squid gun", 32, 24, 8 }, { "gfx/big squid top", 88, 92, 6 },
            { "gfx/bird", 16, 12, 8 }, { "gfx/boat wake", 198, 13, 4 }, { "gfx/boat wake 2", 396, 13, 4 },
            { "gfx/boat wake 3", 640, 13, 4 }, { "gfx/bonus", 32, 32, 19 }, { "gfx/building", 244, 152, 4 },
            { "gfx/cannon boat", 285, 113, 4 }, { "gfx/chute", 32, 32, 6 }, { "gfx/debris1-black", 62, 65, 8 },
            { "gfx/debris1-green", 31, 32, 8 }, { "gfx/debris1-green2", 62, 65, 8 }, { "gfx/debris1-grey", 29, 30, 8 },
            { "gfx/debris1-orange", 62, 65, 8 }, { "gfx/debris1-purple", 62, 65, 8 }, { "gfx/debris1-red", 62, 65, 8 },
            { "gfx/debris1-red2", 31, 32, 8 }, { "gfx/debris1-tan", 31, 32, 8 }, { "gfx/debris1-white", 31, 32, 8 },
            { "gfx/debris1-yellow", 31, 32, 8 }, { "gfx/debris2-black", 40, 40, 8 }, { "gfx/debris2-green", 20, 20, 8 },
            { "gfx/debris2-green2", 40, 40, 8 }, { "gfx/debris2-grey", 30, 30, 8 }, { "gfx/debris2-orange", 40, 40, 8 },
            { "gfx/debris2-purple", 40, 40, 8 }, { "gfx/debris2-red", 40, 40, 8 }, { "gfx/debris2-red2", 20, 20, 8 },
            { "gfx/debris2-tan", 20, 20, 8 }, { "gfx/debris2-white", 20, 20, 8 }, { "gfx/debris2-yellow", 20, 20, 8 },
            { "gfx/dishes", 66, 76, 4 }, { "gfx/distant boat", 89, 28, 3 }, { "gfx/enemy lightning", 700, 43, 10 },
            { "gfx/enemybullet", 12, 12, 20 }, { "gfx/fast ship", 44, 32, 16 }, { "gfx/fish fighter black", 66, 76, 16 },
            { "gfx/fish fighter orange", 66, 76, 16 }, { "gfx/flashes", 23, 19, 18 }, { "gfx/flip plane 5", 128, 212, 5 },
            { "gfx/font1", 32, 36, 52 }, { "gfx/font2", 32, 36, 52 }, { "gfx/font3", 32, 36, 52 }, { "gfx/font4", 32, 36, 52 },
            { "gfx/font5", 32, 36, 52 }, { "gfx/font6", 32, 36, 52 }, { "gfx/font7", 32, 36, 52 }, { "gfx/font8", 32, 36, 52 },
            { "gfx/font9", 32, 36, 52 }, { "gfx/fontb1", 32, 36, 52 }, { "gfx/fontb2", 32, 36, 52 }, { "gfx/fontb3", 32, 36, 52 },
            { "gfx/fontb4", 32, 36, 52 }, { "gfx/fontb5", 32, 36, 52 }, { "gfx/fontb6", 32, 36, 52 }, { "gfx/fontb7", 32, 36, 52 },
            { "gfx/fontb8", 32, 36, 52 }, { "gfx/fontb9", 32, 36, 52 }, { "gfx/fontc1", 18, 20, 52 }, { "gfx/fontc2", 18, 20, 52 },
            { "gfx/fontc3", 18, 20, 52 }, { "gfx/fontc4", 18, 20, 52 }, { "gfx/fontc5", 18, 20, 52 }, { "gfx/fontc6", 18, 20, 52 },
            { "gfx/fontc7", 18, 20, 52 }, { "gfx/fontc8", 18, 20, 52 }, { "gfx/fontc9", 18, 20, 52 }, { "gfx/front car", 304, 121, 4 },
            { "gfx/goldfish", 55, 86, 3 }, { "gfx/green big uns", 100, 109, 6 }, { "gfx/gunmount", 60, 56, 2 },
            { "gfx/gunship", 106, 103, 6 }, { "gfx/homing ship", 136, 119, 6 }, { "gfx/laser", 32, 32, 8 },
            { "gfx/laser squid", 88, 112, 5 }, { "gfx/laser squid bottom", 104, 60, 4 }, { "gfx/laser squid gun", 32, 24, 8 },
            { "gfx/last boss hatch", 104, 113, 6 }, { "gfx/lightning", 854, 43, 10 }, { "gfx/little ships", 24, 16, 2 },
            { "gfx/little splash", 29, 39, 4 }, { "gfx/missile", 44, 43, 32 }, { "gfx/missile boat", 156, 51, 4 },
            { "gfx/missile hatch", 87, 93, 5 }, { "gfx/missile launcher", 37, 40, 2 }, { "gfx/morph", 32, 36, 145 },
            { "gfx/morph2", 32, 36, 145 }, { "gfx/parachute man", 24, 32, 11 }, { "gfx/parrot", 44, 37, 5 }, { "gfx/parrot2", 24, 20, 5 },
            { "gfx/pod", 24, 24, 16 }, { "gfx/ray", 72, 101, 18 }, { "gfx/red big uns", 190, 206, 6 }, { "gfx/red saucer", 60, 35, 5 },
            { "gfx/rocket", 43, 19, 5 }, { "gfx/rocket trail", 40, 41, 7 }, { "gfx/saucer", 60, 35, 5 }, { "gfx/shards", 24, 24, 18 },
            { "gfx/ships", 60, 49, 5 }, { "gfx/ships2", 60, 49, 5 }, { "gfx/sky16", 32, 32, 24 }, { "gfx/smoke ring 1", 31, 96, 6 },
            { "gfx/smoke ring 2", 16, 48, 6 }, { "gfx/smoke ring 3", 11, 33, 6 }, { "gfx/smoke ring 4", 6, 18, 6 },
            { "gfx/special chars", 32, 16, 10 }, { "gfx/special chars small", 18, 10, 10 }, { "gfx/splash 1", 148, 200, 4 },
            { "gfx/splash 3", 83, 113, 4 }, { "gfx/splash 4", 62, 84, 4 }, { "gfx/splash 5", 47, 64, 4 }, { "gfx/splash 6", 35, 48, 4 },
            { "gfx/splash 7", 26, 35, 4 }, { "gfx/squid bottom", 52, 30, 4 }, { "gfx/squid gun", 24, 16, 8 },
            { "gfx/squid top", 46, 47, 6 }, { "gfx/star", 32, 32, 32 }, { "gfx/suspension", 89, 77, 4 }, { "gfx/tank", 190, 146, 3 },
            { "gfx/title balloon red", 64, 150, 3 }, { "gfx/title balloon yellow", 64, 150, 3 }, { "gfx/top engine", 102, 130, 6 },
            { "gfx/transport top", 208, 100, 4 }, { "gfx/turret", 48, 48, 32 }, { "gfx/war top", 209, 60, 4 },
            { "gfx/water spray", 65, 20, 4 }, { "gfx/wheel", 80, 81, 4 },
        };

        /// <summary>
        /// Image handles keyed by content name, filled from both the images array and the first
        /// column of animImages; single images and sprite sheets share this one table, so
        /// RetrieveImage and RetrieveAnimImage read the same entries.
        /// </summary>
        static Dictionary<string, int> mdImages = new Dictionary<string, int>();
        /// <summary>
        /// Sound effect handles keyed by the names in sounds; kept apart from music so the same
        /// name could map to different handles, with RetrieveSound's flag choosing which table is
        /// read.
        /// </summary>
        static Dictionary<string, int> mdSounds = new Dictionary<string, int>();
        /// <summary>
        /// Song handles keyed by the names in music, filled only by LoadAssets and read only when
        /// RetrieveSound is asked for music.
        /// </summary>
        static Dictionary<string, int> mdMusic = new Dictionary<string, int>();
        /// <summary>
        /// Progress through all images. Values below images.Length index the images array, and
        /// values from images.Length upward index animImages rows at (value - images.Length).
        /// Because it is static it survives between LoadImages calls, and it never goes back down,
        /// so the whole set loads once per process.
        /// </summary>
        static int miImagesLoaded = 0;

        /// <summary>
        /// Loader thread: the XACT set, the sound effects and the music.
        /// </summary>
        public static void LoadAssets()
        {
            // The engine, wave bank and sound bank are opened before any of the loads below that
            // name cues.
            Sound.Init(ksAudioEngine, ksWaveBank, ksSoundBank);
            // Loaded in array order; each handle is stored under its content name.
            foreach (string name in sounds)
            {
                // The indexer assignment replaces any earlier entry, so a name listed twice keeps
                // the later handle instead of throwing as Dictionary.Add would.
                mdSounds[name] = Sound.Load(name);
            }
            foreach (string name in music)
            {
                // Songs are loaded with the two extra arguments and stored in their own table.
                mdMusic[name] = Sound.Load(name, false, true);
            }
        }

        /// <summary>
        /// Load the images for up to the given milliseconds, the rest on the next call; true once all are loaded.
        /// GarveNo reads every texture back to build its frames and collision hulls, which MonoGame's OpenGL
        /// only allows on the game's own thread, so the images load here rather than on the loader thread.
        /// </summary>
        public bool LoadImages(int milliseconds)
        {
            // The budget is checked before each image and not during one, so a load that starts
            // just before the time runs out still completes. A call can therefore overrun by the
            // length of one load, and a budget of zero or less loads nothing.
            int start = BliXNA.MilliSecs();
            // The total is the number of single images plus the number of animImages rows.
            // GetLength(0) counts rows, not the four cells in each row. Example: with N single
            // images and R sheets, calls continue until the counter reaches N + R.
            while (miImagesLoaded < images.Length + animImages.GetLength(0) && BliXNA.MilliSecs() - start < milliseconds)
            {
                // Choosing by the counter makes one call able to cross from the last single image
                // into the first sheet with no special handling.
                if (miImagesLoaded < images.Length)
                {
                    string name = images[miImagesLoaded];
                    mdImages[name] = Graphics.LoadImage(name);
                }
                else
                {
                    // Turns the shared counter into a sheet row. Example: when the counter equals
                    // images.Length + 1, i is 1, which selects the gfx/barrel row with 32 by 32
                    // frames and 16 frames.
                    int i = miImagesLoaded - images.Length;
                    string name = (string)animImages[i, 0];
                    // The cells are stored as boxed ints in an object array, so each is unboxed
                    // with an (int) cast; a cell holding any other type would throw
                    // InvalidCastException. Width, height, a fixed 0 and the frame count are
                    // passed in that order.
                    mdImages[name] = Graphics.LoadAnimImage(name, (int)animImages[i, 1], (int)animImages[i, 2], 0, (int)animImages[i, 3]);
                }
                // The counter advances only after the load returns, so if a load throws, the same
                // image is tried again on the next call.
                miImagesLoaded++;
            }
            // Once the total is reached the loop body no longer runs, so later calls load nothing
            // and keep returning true.
            return miImagesLoaded == images.Length + animImages.GetLength(0);
        }

        public int RetrieveImage(string name)
        {
            int image = 0;
            // TryGetValue sets image to 0 when the name is absent, so an unknown name, or one
            // LoadImages has not reached yet, gives 0 rather than an exception.
            mdImages.TryGetValue(name, out image);
            return image;
        }

        /// <summary>
        /// Sprite sheets were stored in mdImages alongside single images, so this is the same
        /// lookup and also returns 0 for a missing name.
        /// </summary>
        public int RetrieveAnimImage(string name)
        {
            return RetrieveImage(name);
        }

        /// <summary>
        /// The flag chooses the table: true searches songs and false searches sound effects. A name
        /// found only in the other table, or in neither, gives 0, which is also the result before
        /// LoadAssets has run.
        /// </summary>
        public int RetrieveSound(string name, bool music)
        {
            int sound = 0;
            (music ? mdMusic : mdSounds).TryGetValue(name, out sound);
            return sound;
        }
    }
}
