/*
 * Runs the per-frame score and HUD bookkeeping, game-over and high-score flow, and scrolling of
 * the hill and background-element layers. scorecounter_update compares the score snapshot kept in
 * countervalue with the live score to award extra lives and apply the doubler, refreshes the
 * snapshot, and then rebuilds HUD counters. It also advances a staged image load/free sequence and
 * plays up to five queued sounds. gameOver leads to endHighscores either directly or through the
 * enterHiScore state, where highScoreEntered files each qualifying player's score. update_hills
 * and update_back_elements move each object by its layer's layerxoff speed and create or delete
 * objects at the screen edges.
 */
using GarveNo;
using Microsoft.Xna.Framework.GamerServices;


namespace Platypus
{
    public partial class Platypus
    {
        /// <summary>
        /// Expects one call per frame. score, highest_score and weapon_count are indexed by player
        /// number 1 or 2, while players and countervalue are indexed from 0. countervalue[0..1]
        /// still holds last frame's scores until the snapshot is refreshed further down.
        /// </summary>
        private void scorecounter_update()
        {
            int lp, lp2;

            // Doubles only the gain since last frame: with countervalue[0] = 1000 and score[1] =
            // 1200 the result is 2400 - 1000 = 1400, so the 200 points gained count as 400.
            // Skipped while Variables.NoFire is nonzero.
            if ((doubler[1] == true) && (Variables.NoFire == 0))
                score[1] = score[1] * 2 - countervalue[0];
            if ((doubler[2] == true) && (Variables.NoFire == 0))
                score[2] = score[2] * 2 - countervalue[1];

            for (lp = 1; lp <= 2; lp++)
            {
                for (lp2 = 0; lp2 <= 19; lp2++)
                {
                    // A life is awarded for each of the 20 bonus_at thresholds that lies above
                    // last frame's score and at or below the current one. If one frame's gain
                    // passes two thresholds, two lives are added. Nothing is awarded while
                    // lives_off is nonzero. The sound index is 23 for player 1 and 24 for player
                    // 2.
                    if ((countervalue[lp - 1] < bonus_at[lp2]) && (score[lp] >= bonus_at[lp2]) && (lives_off == 0))
                    {
                        playsounds(23 + lp - 1);
                        players[lp - 1].Lives = players[lp - 1].Lives + 1;
                        if (lp == 1)
                            starburst(60, 500, 6);
                        else
                            starburst(xRes - 20, 500, 9);
                        // Slot lp + 1 (2 or 3) is that player's lives counter. Clearing it when
                        // lives reach 10 makes the code below rebuild it with the two-digit
                        // layout.
                        if (players[lp - 1].Lives == 10)
                        {
                            counteractive[lp + 1] = 0;
                            updatecounters();
                        }
                    }
                }
            }

            // The snapshot must be taken after the bonus and doubler checks. If it were taken
            // earlier, old and new scores would match and no threshold would ever be crossed.
            countervalue[0] = score[1];
            countervalue[1] = score[2];

            countervalue[2] = players[0].Lives;
            countervalue[3] = players[1].Lives;
            // Integer division, so a weapon_count of 150 shows as 2 and anything below 60 shows as
            // 0.
            countervalue[4] = weapon_count[1] / 60;
            countervalue[5] = weapon_count[2] / 60;

            if (score[1] > highest_score[1])
                highest_score[1] = score[1];
            if (score[2] > highest_score[2])
                highest_score[2] = score[2];

            // A weapon counter slot is cleared when its count reaches zero or its player is
            // inactive. The next pair of checks recreates it once the count is nonzero, the player
            // is active and the slot is clear.
            if ((weapon_count[1] == 0) || (players[0].IsActive == false))
                counteractive[4] = 0;
            if ((weapon_count[2] == 0) || (players[1].IsActive == false))
                counteractive[5] = 0;


            if ((weapon_count[1] != 0) && (players[0].IsActive == true) && (counteractive[4] == 0))
                makecounter(4, 27, 30, weapon_count[1] / 60, 2, 1);
            if ((weapon_count[2] != 0) && (players[1].IsActive == true) && (counteractive[5] == 0))
                makecounter(5, xRes - 58, 30, weapon_count[2] / 60, 2, 0);

            // Lives counters use slot 2 for player 1 and slot 3 for player 2. A counter is created
            // only when its slot is clear, so a live counter is not rebuilt every frame.
            if (players[0].IsActive == false)
                counteractive[2] = 0;
            else
                if (counteractive[2] == 0)
                {
                    if (players[0].Lives < 10)
                        makecounter(2, 75, yRes - 20 - 9, players[0].Lives, 1, 0);
                    else
                        makecounter(2, 75, yRes - 20 - 9, players[0].Lives, 2, 0);
                }
            if (players[1].IsActive == false)
                counteractive[3] = 0;
            else
                if (counteractive[3] == 0)
                {
                    // Player 2's counter sits near the right edge. The two-digit version starts 29
                    // pixels further left (xRes - 57 instead of xRes - 28), so its right edge
                    // stays roughly in place.
                    if (players[1].Lives < 10) 
                        makecounter(3, xRes - 18 - 10, yRes - 20 - 9, players[1].Lives, 1, 1);
                    else
                        makecounter(3, xRes - 47 - 10, yRes - 20 - 9, players[1].Lives, 2, 1);
                }

            // The counter, digit and letter objects are refreshed after any counters were
            // recreated above, so new counters are updated in the same frame.
            updatecounters();
            updatedigits();
            updateletters();

            // Counts how many live explosions use each frame number. Any of frames 1 to 60 that is
            // in use and not yet loaded is loaded now.
            foreach (explosion e in explosion_List.list)
                explosion_active[e.frame]++;
            for (lp = 1; lp <= 60; lp++)
                if ((explosion_active[lp] > 0) && (explosion_loaded[lp] == 0))
                    load_explosion(lp);

            // Tallies live enemies per sprite number into enemy_active.
            foreach (enemy e in enemy_List.list)
                enemy_active[e.sprite]++;

            // A step-per-frame sequence that spreads vehicle image work over several frames.
            // Starting carload at 1 loads one group per frame through step 6. Starting it at 10
            // frees the same groups through step 15. Zero does nothing.
            switch(carload)
            {
                case 1:
                    tray_im = renvevikLoadImage("gfx/tray");
                    Graphics.MidHandle(tray_im);
                    // Pixels with RGB 248,248,248 become transparent. Every image loaded here uses
                    // this same mask colour.
                    Graphics.MaskImage(tray_im, 248, 248, 248);
                    break;
                case 2:
                    cartop_im[0] = renvevikLoadAnimImage("gfx/transport top", 208, 100, 0, 4);
                    // Moves the handle to the bottom centre of each frame, so the image is drawn
                    // upward from its anchor point.
                    Graphics.HandleImage(cartop_im[0], Graphics.ImageWidth(cartop_im[0]) / 2, Graphics.ImageHeight(cartop_im[0]));
                    Graphics.MaskImage(cartop_im[0], 248, 248, 248);
                    break;
                case 3:
                    cartop_im[1] = renvevikLoadAnimImage("gfx/war top", 209, 60, 0, 4);
                    Graphics.HandleImage(cartop_im[1], Graphics.ImageWidth(cartop_im[1]) / 2, Graphics.ImageHeight(cartop_im[1]));
                    Graphics.MaskImage(cartop_im[1], 248, 248, 248);
                    break;
                case 4:
                    cartop_im[2] = renvevikLoadAnimImage("gfx/front car", 304, 121, 0, 4);
                    // This image's handle is shifted 22 pixels left of centre and 60 pixels above
                    // the bottom edge.
                    Graphics.HandleImage(cartop_im[2], Graphics.ImageWidth(cartop_im[2]) / 2 - 22, Graphics.ImageHeight(cartop_im[2]) - 60);
                    Graphics.MaskImage(cartop_im[2], 248, 248, 248);
                    break;
                case 5:
                    suspension_im = renvevikLoadAnimImage("gfx/suspension", 89, 77, 0, 4);
                    Graphics.MidHandle(suspension_im);
                    Graphics.MaskImage(suspension_im, 248, 248, 248);
                    miss_im = renvevikLoadAnimImage("gfx/missile hatch", 87, 93, 0, 5);
                    Graphics.HandleImage(miss_im, Graphics.ImageWidth(miss_im) / 2 + 1, Graphics.ImageHeight(miss_im) / 2);
                    Graphics.MaskImage(miss_im, 248, 248, 248);
                    break;
                case 6:
                    wheel_im = renvevikLoadAnimImage("gfx/wheel", 80, 81, 0, 4);
                    Graphics.MidHandle(wheel_im);
                    Graphics.MaskImage(wheel_im, 248, 248, 248);
                    big_gun_im = renvevikLoadAnimImage("gfx/big gun", 72, 37, 0, 4);
                    Graphics.HandleImage(big_gun_im, 41, 18);
                    Graphics.MaskImage(big_gun_im, 248, 248, 248);
                    break;
                case 10:
                    mikeFreeImage(tray_im);
                    // Each freed handle is reset to 0 so later code sees that the image is gone.
                    tray_im = 0;
                    break;
                case 11:
                    mikeFreeImage(cartop_im[0]);
                    cartop_im[0] = 0;
                    break;
                case 12:
                    mikeFreeImage(cartop_im[1]);
                    cartop_im[1] = 0;
                    break;
                case 13:
                    mikeFreeImage(cartop_im[2]);
                    cartop_im[2] = 0;
                    break;
                case 14:
                    mikeFreeImage(suspension_im);
                    suspension_im = 0;
                    mikeFreeImage(miss_im);
                    miss_im = 0;
                    break;
                case 15:
                    mikeFreeImage(wheel_im);
                    wheel_im = 0;
                    mikeFreeImage(big_gun_im);
                    big_gun_im = 0;
                    break;
            }
            // Advances one step per frame. Reaching 7 (end of loading) or 16 (end of freeing)
            // stops the sequence at 0.
            if (carload != 0) carload++;
            if ((carload == 7) || (carload == 16)) carload = 0;

            int i; int r;

            // Play delayed sounds
            if (this.recording == 0)
            {
                // Plays at most five queued sounds per frame. A slot set to 1 that misses the cap
                // stays at 1 and is played on a later frame. When recording is nonzero, the else
                // branch sets every slot to -20 each frame, so nothing plays.
                int count;
                count = 0;
                for (i = 1; i <= 40; i++)
                {
                    if ((Soundplaying[i] == 1) && (count < 5))
                    {
                        r = Sound.Play(this.sfx_sd[i]);
                        // Sets the base volume for every sound. Some indices below overwrite it
                        // with a scaled copy and some also get a random pitch.
                        Sound.ChannelVolume(r, this.soundFXMasterVolume * 0.1f * Platypus.soundFXVolumeMultiplier);
                        // Marks the slot as played. In this same pass, the count-up below moves -2
                        // to -1, and the next frame brings it to 0.
                        Soundplaying[i] = -2;
                        count++;

                        if (i == 4) Sound.ChannelVolume(r, this.soundFXMasterVolume * 0.1f * Platypus.soundFXVolumeMultiplier);
                        if (i == 1) { Sound.ChannelVolume(r, 0.75f * (this.soundFXMasterVolume * 0.1f) * Platypus.soundFXVolumeMultiplier); Sound.ChannelPitch(r, BliXNA.Rand(18000, 26000)); }
                        if (i == 2) Sound.ChannelVolume(r, 0.9f * (this.soundFXMasterVolume * 0.1f) * Platypus.soundFXVolumeMultiplier);
                        if (i == 3) Sound.ChannelVolume(r, 0.8f * (this.soundFXMasterVolume * 0.1f) * Platypus.soundFXVolumeMultiplier);
                        if ((i == 2) || (i == 3)) Sound.ChannelPitch(r, BliXNA.Rand(18000, 22000));
                        if (i == 8) Sound.ChannelVolume(r, 0.8f * (this.soundFXMasterVolume * 0.1f) * Platypus.soundFXVolumeMultiplier);
                        if (i == 7) Sound.ChannelVolume(r, 0.9f * (this.soundFXMasterVolume * 0.1f) * Platypus.soundFXVolumeMultiplier);
                        if (i == 6) Sound.ChannelVolume(r, 0.8f * (this.soundFXMasterVolume * 0.1f) * Platypus.soundFXVolumeMultiplier);
                        if (i == 19) Sound.ChannelVolume(r, 0.6f * (this.soundFXMasterVolume * 0.1f) * Platypus.soundFXVolumeMultiplier);
                        if (i == 20) Sound.ChannelVolume(r, 0.6f * (this.soundFXMasterVolume * 0.1f) * Platypus.soundFXVolumeMultiplier);
                        if (i == 16) { Sound.ChannelVolume(r, 0.8f * (this.soundFXMasterVolume * 0.1f) * Platypus.soundFXVolumeMultiplier); Sound.ChannelPitch(r, BliXNA.Rand(20000, 28000)); }
                        // Indices 28 and 36 to 39 get -6 instead. The count-up makes that -5 this
                        // frame, and five more frames pass before the slot is back at 0.
                        if (i == 36) { Sound.ChannelVolume(r, 0.45f * (this.soundFXMasterVolume * 0.1f) * Platypus.soundFXVolumeMultiplier); Sound.ChannelPitch(r, BliXNA.Rand(6000, 12000)); Soundplaying[i] = -6; }
                        if (i == 37) { Sound.ChannelVolume(r, 0.25f * (this.soundFXMasterVolume * 0.1f) * Platypus.soundFXVolumeMultiplier); Sound.ChannelPitch(r, BliXNA.Rand(6000, 12000)); Soundplaying[i] = -6; }
                        if (i == 38) { Sound.ChannelVolume(r, 0.15f * (this.soundFXMasterVolume * 0.1f) * Platypus.soundFXVolumeMultiplier); Sound.ChannelPitch(r, BliXNA.Rand(6000, 12000)); Soundplaying[i] = -6; }
                        if (i == 39) { Sound.ChannelVolume(r, 0.1f * (this.soundFXMasterVolume * 0.1f) * Platypus.soundFXVolumeMultiplier); Sound.ChannelPitch(r, BliXNA.Rand(6000, 12000)); Soundplaying[i] = -6; }
                        if (i == 28) { Sound.ChannelVolume(r, 0.45f * (this.soundFXMasterVolume * 0.1f) * Platypus.soundFXVolumeMultiplier); Sound.ChannelPitch(r, BliXNA.Rand(40000, 48000)); Soundplaying[i] = -6; }
                        if (i == 27) Sound.ChannelVolume(r, 0.8f * (this.soundFXMasterVolume * 0.1f) * Platypus.soundFXVolumeMultiplier);
                        if ((i == 10) || (i == 17) || (i == 29)) Sound.ChannelVolume(r, 0.6f * (this.soundFXMasterVolume * 0.1f) * Platypus.soundFXVolumeMultiplier);
                    }
                    // Negative values count up by one per frame toward 0. Positive values are left
                    // alone.
                    if (Soundplaying[i] < 0) Soundplaying[i]++;
                }
            }
            else
                for (i = 1; i <= 40; i++) Soundplaying[i] = -20;
        }

        /// <summary>
        /// Ends a game: closes menus, frees the current level's images, clears all objects and HUD
        /// counters, then picks the next screen.
        /// </summary>
        void gameOver()
        {
            this.mbSettingsMenu = false;
            this.mbQuitMenu = false;

            for (int a = 0; a < 2; a++)
            {
                // Keeps any highscorePlayerIndex already set and fills only those still at -1.
                // Every playerIndex is then cleared to -1.
                if (this.highscorePlayerIndex[a] == -1)
                {
                    this.highscorePlayerIndex[a] = this.playerIndex[a];
                }
                playerIndex[a] = -1;
            }

            // Picks the image group by level band: levels below 5 use group 1, 5 to 9 use group 2,
            // 10 to 14 use group 3, and 15 and up use group 4.
            if (Variables.Level < 5) free_level_images(1);
            else if (Variables.Level < 10) free_level_images(2);
            else if (Variables.Level < 15) free_level_images(3);
            else free_level_images(4);
            delete_all();
            // Clears counter slots 0 to 10 so new counters are created when play restarts.
            for (int lp = 0; lp <= 10; lp++) counteractive[lp] = 0;

            // A recording value of 999 skips the purchase screen in trial mode.
            if (Guide.IsTrialMode && recording != 999)
            {
                initBuyMeScreen();
            }
            else
            {
                if (recording != 999)
                {
                    // Steps the music channel volume down over 61 steps, reaching zero at lp = 60,
                    // with a 25 ms delay per step. This blocks for about 1.5 seconds.
                    for (int lp = 0; lp <= 60; lp++)
                    {
                        Sound.ChannelVolume(musicchannel, musicvol / 100 / 60 * (60 - lp) * (this.musicMasterVolume * 0.1f) * Platypus.musicVolumeMultiplier);
                        BliXNA.Delay(25);
                    }

                    // hiscore[10] is the lowest entry in the ten-place table. Entry starts only if
                    // at least one player's best score is not below it.
                    if ((highest_score[1] < hiscore[10]) && (highest_score[2] < hiscore[10])) endHighscores();
                    else
                    {
                        this.highScoreInitFlag = true;
                        // highScoreEnter_player[0] gets the player with the higher score, so that
                        // player enters first. On equal scores the else branch runs and player 2
                        // goes first. Only scores strictly above hiscore[10] are given a slot.
                        if (highest_score[1] > highest_score[2])
                        {
                            if (highest_score[1] > hiscore[10]) this.highScoreEnter_player[0] = 1;
                            if (highest_score[2] > hiscore[10]) this.highScoreEnter_player[1] = 2;
                        }
                        else
                        {
                            if (highest_score[2] > hiscore[10]) this.highScoreEnter_player[0] = 2;
                            if (highest_score[1] > hiscore[10]) this.highScoreEnter_player[1] = 1;
                        }

                        this.gameState = gameStates.enterHiScore;
                    }
                }
                else endHighscores(); // the demo is over: back to the attract loop
            }
        }

        /// <summary>
        /// Files player playah's best score in the table and clears that player's pending entry
        /// slot.
        /// </summary>
        void highScoreEntered(int playah)
        {
            this.highScoreInitFlag = true;
            for (int a = 0; a < 2; a++)
            {
                if (this.highScoreEnter_player[a] == playah)
                    this.highScoreEnter_player[a] = 0;
            }

            title_cloud_List.DeleteEach();
            // An empty name is stored as "???".
            if (nameentered == "") nameentered = "???";
            hiname[11] = nameentered;
            hiscore[11] = highest_score[playah];
            // The new entry starts in spare slot 11 and moves up by swapping while the entry above
            // is lower. Example: with hiscore[9] = 500 and hiscore[10] = 300, a score of 400 swaps
            // into slot 10 and then stops, because 500 >= 400; the 300 drops to slot 11. On equal
            // scores the older entry stays higher.
            for (int i = 10; i >= 1; i--)
            {
                if (hiscore[i] >= hiscore[i + 1]) break;
                int s = hiscore[i];
                // nameentered doubles as the swap temporary, so after any swap it no longer holds
                // the name just typed.
                nameentered = hiname[i];
                hiscore[i] = hiscore[i + 1];
                hiname[i] = hiname[i + 1];
                hiscore[i + 1] = s;
                hiname[i + 1] = nameentered;
            }
            // Frees these three title images and sets their handles to 0.
            mikeFreeImage(moon_im[4]);
            moon_im[4] = 0;
            mikeFreeImage(title_balloon_im[1]);
            title_balloon_im[1] = 0;
            mikeFreeImage(title_balloon_im[2]);
            title_balloon_im[2] = 0;
        }

        /// <summary>
        /// Leaves high-score handling: clears both players' best scores and pending entry slots,
        /// saves the configuration, and returns to the intro.
        /// </summary>
        void endHighscores()
        {
            this.highest_score[1] = 0;
            this.highest_score[2] = 0;

            System.Array.Clear(this.highScoreEnter_player);

            saveConfig();

            // The title tune is restarted only when recording is 0 or 9999, and only if music is
            // enabled. The old music is stopped and freed either way.
            if (recording == 0 || recording == 9999)
            {
                title_upto = 1;
                roll_state = 0;
                Sound.StopChannel(musicchannel);
                mikeFreeSound(musicfile);
                if (mbMusic)
                {
                    musicfile = music_titleTune;
                    Sound.Loop(musicfile);
                    musicchannel = Sound.Play(musicfile);
                    // Sets the title tune's volume to musicvol/100 × musicMasterVolume × 0.1 ×
                    // musicVolumeMultiplier.
                    Sound.ChannelVolume(musicchannel, musicvol / 100 * this.musicMasterVolume * 0.1f * Platypus.musicVolumeMultiplier);
                }
            }
            // recording is reset before initIntro runs, so the intro starts out of recording mode.
            recording = 0;
            initIntro(true);
        }

        /// <summary>
        /// Empties every object list used during play, title and intro scenes.
        /// </summary>
        public void delete_all()
        {
            hill_List.DeleteEach();
            enemyshot_List.DeleteEach();
            playershot_List.DeleteEach();
            letter_List.DeleteEach();
            digit_List.DeleteEach();
            turret_List.DeleteEach();
            turret2_List.DeleteEach();
            shard_List.DeleteEach();
            enemy_List.DeleteEach();
            explosion_List.DeleteEach();
            ground_target_List.DeleteEach();
            star_List.DeleteEach();
            flash_List.DeleteEach();
            bird_List.DeleteEach();
            back_element_List.DeleteEach();
            smoke_ring_List.DeleteEach();
            bonus_List.DeleteEach();
            scores_List.DeleteEach();
            blimp_List.DeleteEach();
            moon_List.DeleteEach();
            balloon_List.DeleteEach();
            skystar_List.DeleteEach();
            waterfall_List.DeleteEach();
            waterfall2_List.DeleteEach();
            car_List.DeleteEach();
            bouncywheel_List.DeleteEach();
            parachuter_List.DeleteEach();
            title_cloud_List.DeleteEach();
            scroll_letter_List.DeleteEach();
        }

        /// <summary>
        /// Scrolls each hill left by a quarter of its layer's speed. When a hill's right edge
        /// reaches the right side of the screen, a new hill is created directly after it.
        /// </summary>
        public void update_hills()
        {
            // skyoffset moves back and forth between about 0 and 450. The step is reversed when
            // the offset passes 450 while rising or drops below 1 while falling.
            if (((skyoffset > 450) && (skyrise > 0)) ||
                ((skyoffset < 1) && (skyrise < 0)))
                skyrise = -skyrise;
            skyoffset += skyrise;

            foreach (hill h in hill_List.list)
            {
                h.x = h.x - layerxoff[h.layer] / 4;
                // On levels 10 to 14, each layer-8 hill with sprite 2 launches one boulder per
                // frame while erupt is positive. Each boulder starts at x + 285, y = 190 with a
                // random upward speed.
                if ((h.layer == 8) && (Variables.Level >= 10) && (Variables.Level < 15) && (h.sprite == 2))
                    if (erupt > 0)
                    {
                        erupt--;
                        boulder b = new boulder(boulder_List, false);
                        b.x = h.x + 285;
                        b.y = 190;
                        b.mx = BliXNA.Rnd(-3, 3);
                        b.my = BliXNA.Rnd(-7, -5);
                        b.sprite = BliXNA.Rand(1, 3);
                    }
                // The window is one scroll step wide, so a new hill is made on exactly one frame.
                // Example: an image 640 wide, xRes 800 and a layerxoff of 8 (step 2) give a spawn
                // when x falls in (158, 160]. Layer 0 never spawns new hills.
                if ((h.layer != 0) && (h.x <= xRes - Graphics.ImageWidth(hill_im[h.sprite, h.layer])) && (h.x > xRes - Graphics.ImageWidth(hill_im[h.sprite, h.layer]) - layerxoff[h.layer] / 4))
                {
                    hillpop[h.layer] = 0;
                    hill newhill = new hill(hill_List, true);

                    // With no forced sprite, layer 8 alternates between sprites 3 and 1, and other
                    // layers pick at random between lowrand and highrand.
                    if (sethill[h.layer] == 0)
                    {
                        if (h.layer == 8)
                        {
                            if (h.sprite == 3) newhill.sprite = 3;
                            else newhill.sprite = 1;
                        }
                        else
                            newhill.sprite = BliXNA.Rand(lowrand, highrand);
                    }
                    else
                    {
                        newhill.sprite = sethill[h.layer];
                        // Forced values 50 to 59, 90 and 91, and every value on levels 13 and 14,
                        // stay set for the next hill. Other forced values apply once and are then
                        // cleared.
                        if (((sethill[h.layer] >= 50) && (sethill[h.layer] < 60)) ||
                            (sethill[h.layer] == 90) || (sethill[h.layer] == 91) || (Variables.Level == 13) || (Variables.Level == 14))
                        {
                            /* no reset */
                        }
                        else
                        {
                            sethill[h.layer] = 0;
                        }

                        // Guns are mounted at the far edge of the old hill, one time, when layer 1
                        // reaches sethill 51. From level 15 on, the forced value is cleared
                        // afterward.
                        if ((h.layer == 1) && (mountedguns != 0) && (sethill[h.layer] == 51))
                        {
                            mountguns(mountedguns, h.x + Graphics.ImageWidth(hill_im[h.sprite, h.layer]));
                            mountedguns = 0;
                            if (Variables.Level > 14) sethill[h.layer] = 0;
                        }
                        if ((waterfaller[h.layer] == 1) && (sethill[h.layer] == 51))
                        {
                            waterfaller[h.layer] = 0;
                            if (h.layer == 1)
                            {
                                waterfall wf = new waterfall(waterfall_List, false);
                                wf.x = 1169;
                                wf.y = 191;
                            }
                            if (h.layer == 3)
                            {
                                waterfall2 wf2 = new waterfall2(waterfall2_List, false);
                                wf2.x = 937;
                                wf2.y = 212;
                            }
                        }

                        // Outside levels 13 and 14, entry values settle into repeating ones: 50
                        // and 54 become 51, and 91 becomes 90.
                        if ((Variables.Level < 13) || (Variables.Level > 14))
                        {
                            if (sethill[h.layer] == 50)
                                sethill[h.layer] = 51;
                            if (sethill[h.layer] == 54)
                                sethill[h.layer] = 51;
                            if (sethill[h.layer] == 91)
                                sethill[h.layer] = 90;
                        }

                        // On levels above 12, any forced value of 50 or more is re-rolled at
                        // random each time, except on layer 4, which is pinned to 50.
                        if ((Variables.Level > 12) && (sethill[h.layer] >= 50))
                        {
                            sethill[h.layer] = BliXNA.Rand(51, 57);
                            if (h.layer == 4) sethill[h.layer] = 50;
                        }

                        if ((Variables.Level < 10) && (sethill[h.layer] == 52))
                            sethill[h.layer] = 0;
                    }

                    if (newhill.sprite < 1) newhill.sprite = 1;
                    newhill.layer = h.layer;
                    load_hill(newhill.sprite, newhill.layer);
                    // Placing the new hill at the old hill's x plus its width makes the two edges
                    // meet with no gap.
                    newhill.x = h.x + Graphics.ImageWidth(hill_im[h.sprite, h.layer]);

                    // A layer-1 hill with sprite 99 also gets a ground target 208 pixels in and
                    // loads base graphics.
                    if ((newhill.sprite == 99) && (newhill.layer == 1))
                    {
                        make_ground_target((int)newhill.x + 208, 380, 1);
                        load_base(1);
                    }

                }
                // Deleted once the whole image has scrolled past the left edge.
                if (h.x < -Graphics.ImageWidth(hill_im[h.sprite, h.layer])) h.Delete(true);
            }
            hill_List.Update();
        }

        public void update_back_elements()
        {
            back_element a, b, c;
            int n;
            foreach (back_element h in back_element_List.list)
            {
                switch (h.@typeof)
                {
                    // Type 0 emits a smoke ring every 16 frames (var1 resets after passing 15). It
                    // is deleted 60 pixels past the right edge. Type 5 does the same with a
                    // smaller ring.
                    case 0:
                        h.x = h.x + h.mx;
                        h.var1++;
                        if (h.var1 > 15)
                        {
                            h.var1 = 0;
                            make_smoke_ring((int)h.x - 25, (int)h.y, 0.8f, 2, 6);
                        }
                        if (h.x > xRes + 60)
                            h.Delete(true);
                        break;
                    case 5:
                        h.x = h.x + h.mx;
                        h.var1++;
                        if (h.var1 > 15)
                        {
                            h.var1 = 0;
                            make_smoke_ring((int)h.x - 15, (int)h.y, 0.4f, 3, 7);
                        }
                        if (h.x > xRes + 60)
                            h.Delete(true);
                        break;
                    case 1:
                    case 2:
                    case 3:
                        // Types 1 to 3 move left at 1.2 times their layer speed. Type 4 below
                        // moves at 2.4 times.
                        h.x = h.x - layerxoff[h.layer] * 1.2f;
                        break;
                    case 4:
                        h.x = h.x - layerxoff[h.layer] * 2.4f;
                        // Deletes this element together with the next three in list order. This
                        // relies on each type-4 element being followed by its three companion
                        // elements, and on those three existing.
                        if (h.x < -30)
                        {
                            a = (back_element)h.After();
                            b = (back_element)a.After();
                            c = (back_element)b.After();
                            h.Delete(true);
                            a.Delete(true);
                            b.Delete(true);
                            c.Delete(true);
                        }
                        break;
                    case 6:
                        h.x = h.x + h.mx;
                        // Cycles frames 0, 1, 2, changing frame each time counter passes a
                        // multiple of 6.
                        h.frame = (counter / 6) % 3;
                        if (h.x < -50)
                            h.Delete(true);
                        break;
                    case 7:
                        h.x = h.x + h.mx;
                        h.y = h.y + h.my;
                        // Deleted only when leaving an edge in the direction it is moving, so an
                        // element entering from off-screen is kept.
                        if ((h.x < -150 && h.mx < 0) || (h.x > 800 && h.mx > 0) || (h.y < -150 && h.my < 0) || (h.y > 700 && h.my > 0))
                            h.Delete(true);
                        break;
                    case 8:
                        h.x = h.x + h.mx;
                        h.y = h.y + h.my;
                        // Climbs slowly after x passes 150 and levels off after 400.
                        if (h.x > 150) h.my = -0.25f;
                        if (h.x > 400) h.my = 0;
                        if (h.x > xRes + 360)
                            h.Delete(true);
                        break;
                    case 9:
                        h.y = h.y + h.my;
                        h.x = h.x + h.mx;
                        // On first reaching the layer's ground line (var1 flag), the element
                        // spawns 20 type-12 particles and one type-10 element, then plays a sound
                        // chosen by layer. It keeps falling and is deleted 150 pixels lower.
                        if ((h.y >= layery[h.layer]) && (h.var1 == 0))
                        {
                            h.var1 = 1;
                            for (n = 1; n <= 20; n++)
                            {
                                a = new back_element(back_element_List, true);
                                a.x = h.x;
                                a.y = layery[h.layer];
                                a.layer = h.layer;
                                a.sprite = 35 + h.layer;
                                a.@typeof = 12;
                                a.mx = BliXNA.Rnd(-4, 1) * layerxoff[a.layer] / 2;
                                a.my = BliXNA.Rnd(-7, -4) * layerxoff[a.layer];
                            }
                            a = new back_element(back_element_List, true);
                            a.x = h.x;
                            a.y = layery[h.layer];
                            a.layer = h.layer;
                            a.sprite = 27 + h.layer;
                            a.@typeof = 10;
                            if ((h.layer == 3) || (h.layer == 4)) playsounds(37);
                            if (h.layer == 5) playsounds(38);
                            if (h.layer == 6) playsounds(39);
                        }
                        if (h.y >= (int)(layery[h.layer] + 150)) h.Delete(true);
                        break;
                    case 10:
                        h.var1++;
                        // A layer of -1 borrows layer 1's speed. Type 12 does the same for gravity
                        // and ground line.
                        if (h.layer != -1)
                            h.x = h.x - layerxoff[h.layer];
                        else
                            h.x = h.x - layerxoff[1];
                        h.frame = 0;
                        // The frame rises and falls over var1: frame 1 for 5 to 27, frame 2 for 9
                        // to 22, frame 3 for 13 to 17, then back to 0. The element is deleted
                        // after var1 passes 32.
                        if ((h.var1 > 4) && (h.var1 < 28)) h.frame = 1;
                        if ((h.var1 > 8) && (h.var1 < 23)) h.frame = 2;
                        if ((h.var1 > 12) && (h.var1 < 18)) h.frame = 3;
                        if (h.var1 > 32) h.Delete(true);
                        break;
                    case 11:
                        h.x = h.x + h.mx;
                        h.y = h.y + h.my;
                        h.var1++;
                        h.frame = 0;
                        // Frames go up from 0 to 4 as var1 passes 3, 5, 7 and 11. var1 wraps to 0
                        // after 16, so the animation repeats.
                        if (h.var1 > 3) h.frame = 1;
                        if (h.var1 > 5) h.frame = 2;
                        if (h.var1 > 7) h.frame = 3;
                        if (h.var1 > 11) h.frame = 4;
                        if (h.var1 > 16) h.var1 = 0;
                        if (h.x < -100) h.Delete(true);
                        break;
                    case 12:
                        h.x = h.x + h.mx;
                        h.y = h.y + h.my;
                        if (h.layer != -1)
                        {
                            // Gravity scales with the layer speed. The particle is deleted when it
                            // falls back to the ground line.
                            h.my = h.my + 0.25f * layerxoff[h.layer];
                            if (h.y >= layery[h.layer]) h.Delete(true);
                        }
                        else
                        {
                            h.my = h.my + 0.25f * layerxoff[1];
                            if (h.y >= layery[1]) h.Delete(true);
                        }
                        break;
                    case 13:
                        h.x = h.x + h.mx;
                        // Type 13 only drifts by mx and is deleted 200 pixels past the left edge.
                        if (h.x < -200) h.Delete(true);
                        break;
                }
            }
            back_element_List.Update();
        }
    }
}
