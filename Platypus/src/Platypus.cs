/*
 * Runs the game's frame loop as a state machine driven by the shared gameState field. The
 * constructor sets up the graphics library and gamer services, and Initialize builds the two
 * players and the rumble patterns. Because base.Initialize calls LoadContent, the localisation
 * chosen in Initialize is already set when LoadContent picks a logo. LoadContent loads only the
 * art the loading screen needs, then starts a thread running Assets.LoadAssets while Update stays
 * in the loading state. Each Update dispatches on gameState, and Draw renders the result. The
 * buy-me screen is entered through initBuyMeScreen, which loads its images, spawns its sprites and
 * then switches gameState so buyMeScreen runs on later frames.
 */
using System;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Content;
using GarveNo;

namespace Platypus
{
    public partial class Platypus : Microsoft.Xna.Framework.Game
    {
        
        
        public Platypus()
        {
            BliXNA gfx = new BliXNA();
            // The content root is passed here, before any LoadImage call in LoadContent resolves
            // its asset paths against it.
            gfx.InitBliXNA(this, "Content", true);
            // Gamer services must be running for the Guide.IsTrialMode and Guide.IsVisible checks
            // in Initialize and Update.
            Components.Add(new GamerServicesComponent(this));
        }

        
        
        
        protected override void Initialize()
        {
            // Two player slots are filled up front so later states can index players[0] and
            // players[1] without null checks.
            players[0] = new Player();
            players[1] = new Player();

            Key.Enable(false);

            Localisation.Init();
                        
            /* Create rumbleStyles */
            rumbleStyle_playerDeath = new Joy.RumbleStyle();
            // Each key pairs a motor with an intensity and a time offset; here the left motor goes
            // from 1.0 at the start to 0.0 at 0.6 s.
            rumbleStyle_playerDeath.AddKey(Joy.RumbleMotor.Left, 1.0f, TimeSpan.Zero);
            rumbleStyle_playerDeath.AddKey(Joy.RumbleMotor.Left, 0.0f, TimeSpan.FromSeconds(0.6));
            rumbleStyle_playerDeath.AddKey(Joy.RumbleMotor.Right, 1.0f, TimeSpan.Zero);
            rumbleStyle_playerDeath.AddKey(Joy.RumbleMotor.Right, 0.0f, TimeSpan.FromSeconds(0.5));

            rumbleStyle_volcanoErupt = new Joy.RumbleStyle();
            // Unlike the death pattern, the eruption starts at zero and rises, peaking at 0.6 on
            // the left at 0.6 s and 0.3 on the right at 0.5 s.
            rumbleStyle_volcanoErupt.AddKey(Joy.RumbleMotor.Left, 0.0f, TimeSpan.Zero);
            rumbleStyle_volcanoErupt.AddKey(Joy.RumbleMotor.Left, 0.6f, TimeSpan.FromSeconds(0.6));
            rumbleStyle_volcanoErupt.AddKey(Joy.RumbleMotor.Left, 0.0f, TimeSpan.FromSeconds(2.0));
            rumbleStyle_volcanoErupt.AddKey(Joy.RumbleMotor.Right, 0.0f, TimeSpan.Zero);
            rumbleStyle_volcanoErupt.AddKey(Joy.RumbleMotor.Right, 0.3f, TimeSpan.FromSeconds(0.5));
            rumbleStyle_volcanoErupt.AddKey(Joy.RumbleMotor.Right, 0.0f, TimeSpan.FromSeconds(3.0));
            
            rumbleStyle_medExplosion = new Joy.RumbleStyle();
            rumbleStyle_medExplosion.AddKey(Joy.RumbleMotor.Left, 0.3f, TimeSpan.Zero);
            rumbleStyle_medExplosion.AddKey(Joy.RumbleMotor.Left, 0.0f, TimeSpan.FromSeconds(0.5));
            rumbleStyle_medExplosion.AddKey(Joy.RumbleMotor.Right, 0.2f, TimeSpan.Zero);
            rumbleStyle_medExplosion.AddKey(Joy.RumbleMotor.Right, 0.0f, TimeSpan.FromSeconds(0.6));
            
            rumbleStyle_bigExplosion = new Joy.RumbleStyle();
            rumbleStyle_bigExplosion.AddKey(Joy.RumbleMotor.Left, 0.0f, TimeSpan.Zero);
            rumbleStyle_bigExplosion.AddKey(Joy.RumbleMotor.Left, 0.8f, TimeSpan.FromSeconds(0.3));
            rumbleStyle_bigExplosion.AddKey(Joy.RumbleMotor.Left, 0.0f, TimeSpan.FromSeconds(1.2));
            rumbleStyle_bigExplosion.AddKey(Joy.RumbleMotor.Right, 0.0f, TimeSpan.Zero);
            rumbleStyle_bigExplosion.AddKey(Joy.RumbleMotor.Right, 0.7f, TimeSpan.FromSeconds(0.2));
            rumbleStyle_bigExplosion.AddKey(Joy.RumbleMotor.Right, 0.0f, TimeSpan.FromSeconds(1.5));

            // Trial mode fixes the menu length at startup; Update sets it to 5 again if a purchase
            // happens while the intro is showing.
            if (Guide.IsTrialMode)
            {
                menuItemsTotal = 5; 
            }

            base.Initialize();
        }





        protected override void LoadContent()
        {
            gmAsset = new Assets();
            // Set up before any image loads so the loading screen has a 1280x720 target to draw
            // into.
            Graphics.Create(1280, 720);
            
            // Images loaded between this call and AutoMidHandle(false) get a centred handle; those
            // loaded after it do not.
            Graphics.AutoMidHandle(true);

            //logos
            escapistLogo = Graphics.LoadImage("logo/escapist_logo");
            escapistLogoMan = Graphics.LoadImage("logo/escapist_man");
            escapistLogoAudio = Sound.Load("logo/escapistLogoAudio", false, true);
            miLoadingIcon = Graphics.LoadImage("gfx/LoadingIcon");
            valrania_logo = Graphics.LoadImage("logo/new valrania logo");
            musicProvidedBy = Graphics.LoadImage("logo/musicProvidedBy");
            // Localisation.Init ran earlier in Initialize, so Language is already set when this
            // choice is made.
            if (Localisation.Language == Localisation.Languages.English)
            {
                solvoFenLogo = Graphics.LoadImage("logo/Solvofen");
            }
            else
            {
                solvoFenLogo = Graphics.LoadImage("logo/Solvofen_nonEN");
            }
            syrarexLogo = Graphics.LoadImage("logo/syrarex_logo");
            syrarexCrossSell = Graphics.LoadImage("logo/syrarexCrossSell");
            platypusLoadingLogo = Graphics.LoadImage("logo/small_logo");
            
            /*
             * START***** pre-loading the 2d art we need for the loading screen render *****START
             * 
             */
            //Load a single image for the second font.
            font_im[1, 3] = GarveNo.Graphics.LoadAnimImage("logo/fontc1", 18, 20, 0, 52);

            img_buttonA = Graphics.LoadImage("gfx/button_A");
            img_buttonB = Graphics.LoadImage("gfx/button_B");
            img_buttonX = Graphics.LoadImage("gfx/button_X");
            img_buttonY = Graphics.LoadImage("gfx/button_Y");
            img_buttonStart = Graphics.LoadImage("gfx/button_start");
            img_warningIcon = Graphics.LoadImage("gfx/WarningIcon");
            Graphics.AutoMidHandle(false);

            // The font is set before the loader thread starts, so the loading screen can draw text
            // on its first frame.
            gFont = BliXNA.LoadFont("SpriteFont");
            BliXNA.SetFont(gFont);

            /* END***** pre-loading the 2d art we need for the loading screen render ***** END */

            //Launch the loader thread
            assetLoader = new Thread(Assets.LoadAssets);
            // The thread fills shared asset fields in the background while Update keeps calling
            // loading(gameTime) on the main thread.
            assetLoader.Start();
            IsFixedTimeStep = true;
            // A fixed step of 60 ms gives about 1000 / 60 ≈ 16.7 Update calls per second.
            TargetElapsedTime = TimeSpan.FromMilliseconds(60);
        }




        protected override void UnloadContent()
        {
        }

        
        
        
        
        protected override void Update(GameTime gameTime)
        {
            /*
             * to prevent a death loop, we transfer control to game_over explicitly when things go bad
             * */
            if (recording >= 999 && (gameState == gameStates.playing || gameState == gameStates.paused))
            {
                // A recording counter of 999 or more ends play or pause; initBuyMeScreen resets
                // recording to 0.
                gameState = gameStates.game_over;
            }
            /* 
             * Read the config at load 
             * if we show the storage selector prompt
             * it will halt or load. 
             */
            if (!configLoaded && mbStorageSelectorShown)
            {
                // The delay counts down once per frame after the selector is shown, so a delay of
                // 3 ticks to 2, 1 and 0, and the config loads on the fourth frame.
                if (miStorageSelectorDelay == 0)
                {
                    loadConfig();
                    // Setting this flag makes the config load exactly once, however long the game
                    // runs.
                    configLoaded = true;
                }
                else
                {
                    miStorageSelectorDelay--;
                }
            }

            switch (gameState)
            {
                case gameStates.beldarixLogo:
                    showLogos();
                    break;
                case gameStates.loading:
                    loading(gameTime);
                    break;
                case gameStates.initialize:
                    initialize();
                    break;
                case gameStates.introLoop:
                    updateIntro();
                    break;
                case gameStates.select_screenInit:
                    select_screenInit();
                    break;
                case gameStates.select_screen:
                    select_screen();
                    break;
                case gameStates.playInit:
                    initialiseGame();
                    // Setup and the switch to playing happen in the same frame, so gameLoop first
                    // runs on the next Update.
                    gameState = gameStates.playing;
                    break;
                case gameStates.paused:
                    pausedLoop(gameTime);
                    break;
                case gameStates.playing:
                    gameLoop(gameTime);
                    break;
                case gameStates.game_over:
                    gameOver();
                    break;
                case gameStates.enterHiScore:
                    enter_name();
                    break;
                case gameStates.buyMeScreen:
                    buyMeScreen();
                    break;
                case gameStates.exit:
                    this.Exit();
                    break;
                case gameStates.start:
                    // Hills and all objects are cleared before the intro is rebuilt, so the intro
                    // never starts with sprites left over from a game.
                    kill_hills();
                    delete_all();
                    initIntro(false);
                    gameState = gameStates.introLoop;
                    break;
            }

            // Cached after the state switch, so a state reading this field sees the guide's
            // visibility from the previous frame.
            mbGuideIsVisibleCache = Guide.IsVisible;

            //Check for a change in the trial mode from active to inactive.
            if (mbTrialModeCache != Guide.IsTrialMode)
            {
                // Only the change from trial to full mode acts here; menuItem goes back to the
                // first entry so it stays inside the menu.
                if (Guide.IsTrialMode == false)
                {
                    menuItem = 1;

                    if (gameState == gameStates.introLoop)
                    {
                        menuItemsTotal = 5;
                    }
                }
            }

            // Updated after the comparison so the next frame can spot a change.
            mbTrialModeCache = Guide.IsTrialMode;


            base.Update(gameTime);
        }






        protected override void Draw(GameTime gameTime)
        {
            
            switch (gameState)
            {
                case gameStates.loading:
                    // While loading, the screen is cleared and redrawn by zzz every frame.
                    Graphics.Cls();
                    zzz();
                    break;
            }
            
            //show nothing if that's what we need
            if (mbDontDraw)
            {
                Graphics.Cls();
            }
            

            if (gameState != gameStates.loading)
            {
                // Draw black bars
                Graphics.SetColor(0, 0, 0);
                // Four filled rectangles frame the xRes by yRes play area: 20 px above and below,
                // 60 px to each side, and the top and bottom bars are 120 px wider to cover the
                // corners.
                Graphics.Rect(-60, -20, xRes + 120, 20, true);
                Graphics.Rect(-60, (float)yRes, xRes + 120, (yRes + 20), true);
                Graphics.Rect(-60, 0, 60, yRes, true);
                Graphics.Rect(xRes, 0, 60, yRes, true);
            }


            //draw the error message
            ErrorMessage.Update();

            //debug stuff
            if (debugText != null)
            {
                // Debug strings are drawn only when set, the second one at y = 480 so the two do
                // not overlap.
                GarveNo.Graphics.DrawText(ref debugText, 0, 0);
            }
            if (debugText2 != null)
            {
                GarveNo.Graphics.DrawText(ref debugText2, 0, 480);
            }

            // Draw calls made during the frame are rendered here; the colour is then reset to
            // white so the next frame starts from a known colour.
            Graphics.RenderWorld(gameTime);
            GarveNo.Graphics.SetColor(Microsoft.Xna.Framework.Color.White);

            base.Draw(gameTime);
            
        }
        
        
        
        
        
        
        private void initBuyMeScreen()
        {

            // The old channel is stopped and its sound freed before the high-score tune is looped
            // on a new channel.
            Sound.StopChannel(musicchannel);
            mikeFreeSound(musicfile);
            musicfile = music_highScore;
            Sound.Loop(musicfile);
            musicchannel = Sound.Play(musicfile);
            // The volume is (musicvol / 100) times (musicMasterVolume × 0.1 × multiplier); for
            // example, musicvol 50, master 8 and multiplier 1 give 0.5 × 0.8 = 0.4.
            Sound.ChannelVolume(musicchannel, (musicvol / 100.0f) * ((float)musicMasterVolume * 0.1f * musicVolumeMultiplier));

            // Initialise recordings for replay
            recording = 0;

            // moon_im[4] and both balloon images are loaded here, because buyMeScreen draws them
            // on every frame after this.
            moon_im[4] = renvevikLoadImage("gfx/big planet");
            Graphics.MidHandle(moon_im[4]);

            title_balloon_im[1] = renvevikLoadAnimImage("gfx/title balloon yellow", set_ray, big_green_un_hits, 0, 3);
            // Pixels of colour (248, 248, 248) are masked out so the balloon sheets draw without
            // their background.
            Graphics.MaskImage(title_balloon_im[1], 248, 248, 248);
            Graphics.MidHandle(title_balloon_im[1]);
            title_balloon_im[2] = renvevikLoadAnimImage("gfx/title balloon red", set_ray, big_green_un_hits, 0, 3);
            Graphics.MaskImage(title_balloon_im[2], 248, 248, 248);
            Graphics.MidHandle(title_balloon_im[2]);

            //Other variables to initialize
            stip = 0;
            // The loop is inclusive, so trigger[0] through trigger[10], eleven entries, are all
            // set to 2.
            for (int i = 0; i <= 10; i++)
                trigger[i] = 2;

            updateletters();
            selx = (xRes / 2) - 207;
            sely = 171;
            selax = 0;
            selay = 0;
            
            
            /* clouds needed for this screen */
            for (int i = 1; i <= 12; i++)
            {
                // The list is handed to the constructor, and that list is what buyMeScreen later
                // walks to draw these sprites.
                title_cloud cld = new title_cloud(title_cloud_List, false);
                cld.x = BliXNA.Rand(0, xRes);
                cld.y = BliXNA.Rand(0, yRes);
                cld.mx = BliXNA.Rnd(-0.3f, 0.3f);
                // Sprite 3 marks the twelve slow background sprites, which buyMeScreen draws from
                // moon_im rather than the balloon sheet.
                cld.sprite = 3;
            }
            for (int i = 1; i <= saucer; i++)
            {
                title_cloud cld = new title_cloud(title_cloud_List, false);
                cld.x = BliXNA.Rand(0, xRes);
                cld.y = BliXNA.Rand(0, yRes);
                // Indices 1 to 23 get sprite 2, 24 to 28 get sprite 1, and the rest get sprite 0;
                // the value is also the balloon frame drawn later.
                if (i < 24)
                    cld.sprite = 2;
                else if (i < 29)
                    cld.sprite = 1;
                else
                    cld.sprite = 0;
                // Speeds are divided by sprite + 1, so a sprite-2 balloon moves at a third of the
                // speed of a sprite-0 one; for example, my ranges from -8..-3 down to about
                // -2.67..-1.
                cld.mx = BliXNA.Rnd(-1.0f, 1.0f) / (cld.sprite + 1);
                cld.my = BliXNA.Rnd(-8.0f, -3.0f) / (cld.sprite + 1);
            }
            
            /* onto the buy me screen */
            gameState = gameStates.buyMeScreen;
        }
        
        private void buyMeScreen()
        {
            updateBalloons();

            // All four gamepad indices are polled, so any controller can press A or X.
            for (int id = 0; id < 4; id++)
            {
                if (GarveNo.Joy.Hit(Buttons.A, id))
                {
                    // With mbQuitMenu set, A exits the game; otherwise it returns to the intro.
                    if (mbQuitMenu)
                    {
                        gameState = gameStates.exit;
                    }
                    else
                    {
                        initIntro(false);
                    }
                }

                if (GarveNo.Joy.Hit(Buttons.X, id))
                {
                    // The pad index becomes the PlayerIndex, so the purchase is attempted for the
                    // controller that pressed X.
                    attemptToPurchase((PlayerIndex)id);
                }
            }


            //check if they purchased (in trial mode or not) (Xbox360 harness)
            if (Guide.IsTrialMode == false)
            {
                //init back to game
                initIntro(false);
                mbQuitMenu = false;
                menuItemsTotal = 5;
                menuItem = 1;
            }


            /* draw sky background etc */
            for (int j = 7; j <= 21; j++)
            {
                for (int i = 0; i <= xRes; i += sayenjoy)
                {
                    renvevikDrawBlock(skystrip_im, i, (j - 7) * sayenjoy, j);
                }
            }


            mikeDrawImage(moon_im[4], 400, big_green_un_hits);

            /* clouds for this screen is a bit different */
            foreach (title_cloud title_cloudCurrent in title_cloud_List.list)
            {
                // Sprite 3 sprites draw moon_im[3], and sprites 0 to 2 draw that frame of the
                // yellow balloon sheet.
                if (title_cloudCurrent.sprite == 3)
                {
                    mikeDrawImage(moon_im[title_cloudCurrent.sprite], (int)title_cloudCurrent.x, (int)title_cloudCurrent.y);
                }

                if (title_cloudCurrent.sprite < 3)
                {
                    mikeDrawImage(title_balloon_im[1], (int)title_cloudCurrent.x, (int)title_cloudCurrent.y, title_cloudCurrent.sprite);
                }
            }


            int x;
            // Stipple tiles fill the panel region, and the four lines after them outline it from
            // xRes/2 - 288 to xRes/2 + 287 and from y 18 to 465.
            for (x = (xRes / 2) - 256; x <= (xRes / 2) + 288; x += set_ray)
            {
                int y;
                for (y = back_redbigun; y <= 466; y += sayenjoy)
                {
                    mikeDrawImage(stipple_im, x, y);
                }
            }

            Graphics.Line((xRes / 2) - 288, 18, (xRes / 2) + 287, 18);
            Graphics.Line((xRes / 2) - 288, 465, (xRes / 2) + 287, 465);
            Graphics.Line((xRes / 2) - 288, 18, (xRes / 2) - 288, 465);
            Graphics.Line((xRes / 2) + 287, 18, (xRes / 2) + 287, 465);



            /* menu & background stuff loaded before main game assets so have to load these separately */
            mikeDrawImage(platypusLoadingLogo, 310, nufzenuf);

            int l1 = 170;
            int l2 = l1 + 10;
            int lead2 = l2 + 30;
            int lead3 = lead2 + 30;
            // A fourth line in the second paragraph pulls that paragraph up by 10 px and the third
            // by 20 px, so the extra line fits.
            if (Localisation.msBuyMeP2L4 != null)
            {
                lead2 -= 10;
                lead3 -= 20;
            }
            int ydist = 18;

            // n keeps counting across all paragraphs, so each line sits 18 px below the one before
            // it plus the paragraph lead; for example, with two lines in the first paragraph and
            // none optional, the second paragraph starts at 210 + 2 × 18 = 246.
            int n = 0;
            DrawText(ref Localisation.msBuyMeP1L1, l1, l2 + (ydist * n++), 0, 0.66f);
            DrawText(ref Localisation.msBuyMeP1L2, l1, l2 + (ydist * n++), 0, 0.66f);
            if (Localisation.msBuyMeP1L3 != null)
            {
                DrawText(ref Localisation.msBuyMeP1L3, l1, l2 + (ydist * n++), 0, 0.66f);
            }
            if (Localisation.msBuyMeP1L4 != null)
            {
                DrawText(ref Localisation.msBuyMeP1L4, l1, l2 + (ydist * n++), 0, 0.66f);
            }

            DrawText(ref Localisation.msBuyMeP2L1, l1, lead2 + (ydist * n++), 0, 0.66f);
            DrawText(ref Localisation.msBuyMeP2L2, l1, lead2 + (ydist * n++), 0, 0.66f);
            DrawText(ref Localisation.msBuyMeP2L3, l1, lead2 + (ydist * n++), 0, 0.66f);
            if (Localisation.msBuyMeP2L4 != null)
            {
                DrawText(ref Localisation.msBuyMeP2L4, l1, lead2 + (ydist * n++), 0, 0.66f);
            }

            // The third paragraph is placed at x = xRes / 2 with the fourth argument set to 1,
            // while the earlier paragraphs use x = 170 and 0.
            DrawText(ref Localisation.msBuyMeP3L1, xRes / 2, lead3 + (ydist * n++), 1, 0.66f);
            DrawText(ref Localisation.msBuyMeP3L2, xRes / 2, lead3 + (ydist * n++), 1, 0.66f);
            DrawText(ref Localisation.msBuyMeP3L3, xRes / 2, lead3 + (ydist * n++), 1, 0.66f);
            if (Localisation.msBuyMeP3L4 != null)
            {
                DrawText(ref Localisation.msBuyMeP3L4, xRes / 2, lead3 + (ydist * n++), 1, 0.66f);
            }
            
            
            mikeDrawImage(buyMeScreens, (xRes / 2) + big_green_un_hits, (yRes / 2) - back_bomb);


            // The button prompts match the input handling above: A for "maybe later" and X for
            // buying.
            drawButton(ref Localisation.msMaybeLater, img_buttonA, gunshippoints, yRes - wait_for_no_enemies);
            drawButton(ref Localisation.msBuyNow, img_buttonX, 260, yRes - wait_for_no_enemies);
            

        }
    }
}
