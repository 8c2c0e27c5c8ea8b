/*
 * Runs one frame of play for the game class. It clears the screen, steps the continue and
 * game-over countdown, and reads scripted events from the leveldata table while a player is in
 * play. It then moves, collides, spawns and removes every kind of object in a fixed order: cars,
 * wheels, moons, water, parachuters, enemies, players, scrolling, shots, effects, turrets, stars,
 * pickups, balloons, birds and hills. All lasting state is held in fields shared with the rest of
 * the partial class, so later blocks read values that earlier blocks or script events set in the
 * same frame. Most loops mark items with Delete(true) during a foreach and call the list's Update
 * once the loop ends.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using GarveNo;



namespace Platypus
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public partial class Platypus : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// Takes the frame's GameTime, which is read only to compute demo_time_left. The locals
        /// declared at the top are scratch values shared by unrelated blocks, so one name such as
        /// cc, dd or ee can be a loop index in one block and a coordinate or a turn amount in
        /// another. Their values are not kept between calls. firstplane is set back to 0 on every
        /// call.
        /// </summary>
        private void updategame(GameTime gameTime)
        {
            /// BIG ROUTINE TO UPDATE EVERYTHING DURING THE GAME PLAY ///

                    Graphics.Cls();

                    int d = 0;
                    int i = 0;
                    int digits = 0;
                    firstplane = 0;
                    string s = "";
                    back_element be;
                    mMoon mo;
                    int me;
                    car car;
                    mBlimp bl;
                    int shotAngle;
                    int k;
                    string tstr;
                    int w;
                    int o;
                    int twidth;
                    string tstr2;
                    int centrex;
                    int percentage;
                    int oldxres;
                    int layer;
                    bird bi;
                    mMoon mooned;
                    bool gotone = false;
                    int chosen;
                    int p;
                    int padIndex;
                    int sprite_skip;
                    flash flash;
                    float xcalc;
                    float ycalc;
                    int angle;
                    int th;
                    enemyshot newshot;
                    int ty;
                    int damage;
                    int cc;
                    int dd;
                    int ee;
                    int ff;
                    int ggg;
                    int hh;
                    int cw;
                    int points;
                    flash f;
                    int dx;
                    int dy;
                    float layerLeftEdge;
                    float layerRightEdge;
                    hill hill;
                    waterfall waterfall;
                    waterfall2 waterfall2;
                    hill fronthill;
                    int layerwidth;
                    // Set by script events that must end event processing for this frame, either
                    // because they wait or because their code is not recognised. It is tested
                    // after the switch to leave the while loop. Nothing clears it inside the loop,
                    // so once it is set, no further event runs this frame.
                    bool stopEvents = false;





                    // make those tinsel explode once it get to the floor
                    if (deathcounter > 0)
                    {
                        // deathcounter is a frame clock for the continue and game-over sequence.
                        // It is 0 while idle, set to 1 below when both players are inactive, and
                        // increased by one at the end of this block on every frame. With no
                        // credits left, the first step jumps straight to 900, which becomes 901
                        // after the increment. This skips the continue countdown, so the next stop
                        // is the game-over text at 950 and the end of the game 500 frames after
                        // the jump.
                        if (credits == 0 && deathcounter == 1)
                        {
                            deathcounter = 900;
                        }

                        // Only the listed frame values act; on any other frame the switch does
                        // nothing and the increment below still runs. With credits the path is:
                        // frame 1 shows the continue prompt and a 10, frame 110 turns that 10 into
                        // a counter, frames 220 to 760 count it down, frames 850 and 851 show 00
                        // and release the slots, frame 950 shows game over, frame 1250 releases it
                        // and frame 1400 ends the game. A player joining between frames 113 and
                        // 849 moves deathcounter off this path.
                        switch (deathcounter)
                        {
                            default:
                                break;
                            // Each printLine into a text slot is preceded here by trigger[n] = 0,
                            // where n is the slot argument of that printLine. Slot 10 holds the
                            // centred prompt, and slot 8 holds the two-character count drawn 27
                            // left of centre.
                            case 1:
                                trigger[10] = 0;
                                printLine(ref Localisation.msContinue, xRes / 2 - printLineWidth(ref Localisation.msContinue) / 2, 220, 1, 3, 10);
                                trigger[8] = 0;
                                printLine(ref ksTen, xRes / 2 - 27, 255, 2, 3, 8, 50);
                                break;
                            case 110:
                                // Makes slot 8 a counter at the same place as the 10 printed at
                                // frame 1, starting at 10. The ten decrements further down bring
                                // it to 0.
                                makecounter(8, (xRes / 2) - 27, 255, 10, 2, 0);
                                break;
                            case 111:
                                trigger[8] = 2;
                                break;
                            case 112:
                                // Frame 112 prints a dot into slot 8 at x -500. Together with
                                // frames 110 and 111, this is the slot-8 sequence that runs before
                                // the countdown starts.
                                trigger[8] = 0;
                                // The counter hzs finished, clear it so we can make
                                // another one. Move it off-screen.
                                printLine(ref ksDot, -500, 230, 2, 5, 8);
                                break;
                            case 220:
                            case 280:
                            case 340:
                            case 400:
                            case 460:
                            case 520:
                            case 580:
                            case 640:
                            case 700:
                            case 760:
                                // These ten frames are 60 apart, from 220 to 760, so
                                // countervalue[8] drops by one every 60 frames. It holds 10 until
                                // frame 219, 9 from frame 220, and 0 from frame 760. The join code
                                // accepts players up to frame 849, ninety frames after the count
                                // reaches 0.
                                countervalue[8] = countervalue[8] - 1;
                                break;
                            case 850:
                                trigger[8] = 0;
                                // Once the count has run out, the slot-8 counter is replaced by
                                // fixed 00 text at the same place. The -1 passed here also appears
                                // in every other call below that writes fixed text over a finished
                                // counter.
                                printLine(ref ksDoubleZero, (xRes / 2) - 27, 255, 2, -1, 8);
                                break;
                            case 851:
                                // game over - free up anything left on the screen
                                counteractive[8] = 0;
                                // Setting trigger to 1 is how a text slot is released; slot 8 held
                                // the count and slot 10 held the prompt. counteractive[8] = 0
                                // stops the counter that was started at frame 110.
                                trigger[8] = 1;
                                trigger[10] = 1;
                                break;
                            case 950:
                                trigger[10] = 0;
                                // The game-over text reuses slot 10, which frame 851 released.
                                // Frame 1250 releases it again, 300 frames later.
                                printLine(ref Localisation.msGameOver, (xRes / 2) - printLineWidth(ref Localisation.msGameOver) / 2, 220, 1, 3, 10);
                                break;
                            case 1250:
                                trigger[10] = 1;
                                break;
                            case 1400:
                                // Frame 1400 hands control to the game-over state. With no credits
                                // this comes 500 frames after the jump to 900, and with credits
                                // 1399 frames after the sequence started.
                                gameState = gameStates.game_over;
                                break;
                            case 2999:
                                // The decrement cancels the increment below, so a deathcounter of
                                // 2999 stays there until something else assigns it. Frames 3000
                                // and 3001 are therefore reached only when deathcounter is
                                // assigned 3000 or more directly.
                                deathcounter--;
                                break;
                            case 3000:
                                // Rebuilds the two-character count text from countervalue[8]: 10
                                // stays 10, 0 becomes 00, and 1 to 9 get a leading 0, so 7 gives
                                // 07. The text is printed as fixed text in slot 8 at the usual
                                // count position.
                                if (countervalue[8] == 10)
                                {
                                    s = "10";
                                }
                                else if (countervalue[8] == 0)
                                {
                                    s = "00";
                                }
                                else
                                {
                                    s = "0" + countervalue[8];
                                }
                                trigger[8] = 0;
                                printLine(ref s, (xRes / 2) - 27, 255, 2, -1, 8);
                                break;
                            case 3001:
                                // service counters
                                counteractive[8] = 0;
                                trigger[8] = 1;
                                trigger[10] = 1;
                                // -1 plus the increment below leaves deathcounter at 0, the idle
                                // value, which ends the sequence and lets the test below start it
                                // again at 1 if both players are still out.
                                deathcounter = -1;
                                break;
                        }

                        // The increment runs on every frame of the sequence, whether or not a case
                        // matched.
                        deathcounter++;
                    }

                    // are all players dead?
                    if (!players[0].IsActive && !players[1].IsActive)
                    {
                        // The sequence is started only from 0, so a countdown that is already
                        // running is not restarted. Its frame values keep advancing while both
                        // players are out.
                        if (deathcounter == 0)
                        {
                            deathcounter = 1;
                        }
                    }

                    // counta advances on every call. counter below advances only while a player is
                    // active, so the script and the level-14 scenery timers pause while no one is
                    // playing.
                    counta++;

                    if (players[0].IsActive || players[1].IsActive)
                    {
                        // ie wait until the player is ready to play
                        counter++;

                        // leveldata[Level, ...] is read as a stream of slots: a delay, an event
                        // code, that event's operands, then the next delay. The loop fires when
                        // counter is delay frames past oldcounter, which is the frame of the
                        // previous event, so delays are relative. A delay of 0 fires in the same
                        // frame as the event before it, and several events can run in one call.
                        // For example, delays of 30 then 0 fire two events together, 30 frames
                        // after the previous event.
                        while (counter == leveldata[Variables.Level, dataevent] + oldcounter)
                        {
                            // Steps from the delay slot to the event code. oldcounter is then set
                            // to this frame so that the next delay is counted from here.
                            dataevent++;
                            oldcounter = counter;

                            // Each case must leave dataevent on the next delay slot, which means
                            // stepping past its code and every operand. A case that waits steps
                            // back to its own delay slot instead and sets stopEvents. A waiting
                            // event is retried only when counter again reaches that delay past the
                            // new oldcounter, so a delay of 1 before it means a retry on every
                            // frame.
                            switch (leveldata[Variables.Level, dataevent])
                            {

                                // FADE LEVEL MUSIC
                                case music_fade:
                                    // When mfader is 0, the event sets mfader to 100 and passes at
                                    // once. Otherwise the event sets the channel volume to
                                    // musicvol / 10000 times mfader, which equals the musicvol /
                                    // 100 used by baddie_tune scaled by mfader / 100, then lowers
                                    // mfader by one and waits. Starting from 100, the event is
                                    // therefore retried 100 times before mfader is 0 again and it
                                    // can pass. While recording is 2 the volume is not changed,
                                    // but the countdown still runs.
                                    if (mfader == 0)
                                    {
                                        mfader = 100;
                                        dataevent++;
                                    }
                                    else
                                    {
                                        if (recording != 2)
                                        {
                                            Sound.ChannelVolume(musicchannel, (musicvol / 10000.0f) * mfader * (musicMasterVolume * 0.1f) * musicVolumeMultiplier);
                                        }
                                        mfader--;
                                        dataevent--;
                                        // endcounter counts frames spent waiting here and in the
                                        // other waiting events. saylevel and sayarea reset it to
                                        // 0, so it measures the waiting since the last such
                                        // message.
                                        endcounter++;
                                        stopEvents = true;
                                    }
                                    break;
                                // END LEVEL MUSIC
                                case baddie_tune:
                                    // Swaps the music. The current channel is stopped and its
                                    // sound freed, then the single operand picks music_baddieTune
                                    // for 1 and music_baddieTune2 for any other value; the new
                                    // tune is set to loop before it plays, at musicvol / 100 of
                                    // the master levels. The operand is stepped over even when
                                    // recording is 2 and no sound is touched.
                                    dataevent++;
                                    if (recording != 2)
                                    {
                                        Sound.StopChannel(musicchannel);
                                        mikeFreeSound(musicfile);
                                        if (leveldata[Variables.Level, dataevent] == 1)
                                        {
                                            musicfile = music_baddieTune;
                                        }
                                        else
                                        {
                                            musicfile = music_baddieTune2;
                                        }

                                        Sound.Loop(musicfile);
                                        musicchannel = Sound.Play(musicfile);
                                        Sound.ChannelVolume(musicchannel, (musicvol / 100.0f) * (musicMasterVolume * 0.1f) * musicVolumeMultiplier);
                                    }
                                    dataevent++;
                                    break;
                                case setbonuscounter:
                                    // Two operands, an index and then a value, are stored into
                                    // bonuscounter. setbonusstar below uses the same
                                    // index-then-value layout for bonustype.
                                    dataevent++;
                                    bonuscounter[leveldata[Variables.Level, dataevent]] = leveldata[Variables.Level, dataevent + 1];
                                    dataevent = dataevent + 2;
                                    break;
                                case setbonusstar:
                                    dataevent++;
                                    bonustype[leveldata[Variables.Level, dataevent]] = leveldata[Variables.Level, dataevent + 1];
                                    dataevent = dataevent + 2;
                                    break;
                                case sethighrand:
                                    // These four events each take one operand. lowrand and
                                    // highrand bound the random sprite picked for a new hill piece
                                    // on a layer other than 0 and 8 when no sprite is forced.
                                    // lowfront and highfront bound the random sprite of the
                                    // layer-0 pieces that pop up in front.
                                    dataevent++;
                                    highrand = leveldata[Variables.Level, dataevent];
                                    dataevent++;
                                    break;
                                case setlowrand:
                                    dataevent++;
                                    lowrand = leveldata[Variables.Level, dataevent];
                                    dataevent++;
                                    break;
                                case setlowfront:
                                    dataevent++;
                                    lowfront = leveldata[Variables.Level, dataevent];
                                    dataevent++;
                                    break;
                                case sethighfront:
                                    dataevent++;
                                    highfront = leveldata[Variables.Level, dataevent];
                                    dataevent++;
                                    break;
                                // special stage flag
                                case special_for_no_explode:
                                    // special is set only when explod is 0 when the event is
                                    // reached. next_level and the level-clearing event set explod
                                    // back to 0. special is read by skip_if_no_special, which
                                    // clears it again, and by saybonus, which chooses the
                                    // special-bonus message when it is set.
                                    if (explod == 0)
                                    {
                                        special = 1;
                                    }
                                    dataevent++;
                                    break;
                                // skip so many events if not special
                                case skip_if_no_special:
                                    // The operand N after the code counts leveldata slots, not
                                    // events. With special 0, the index jumps past the code, the
                                    // operand and N more slots, so N must cover each skipped
                                    // event's delay, code and operands; skipping one saucer event
                                    // needs N = 5 (delay, code and three operands). With special
                                    // set, only the code and operand are passed and special is
                                    // cleared, so one set flag lets one such block run.
                                    if (special == 0)
                                    {
                                        dataevent = dataevent + leveldata[Variables.Level, dataevent + 1] + 2;
                                    }
                                    else
                                    {
                                        dataevent = dataevent + 2;
                                        special = 0;
                                    }
                                    break;
                                // block layer
                                case block_layer:
                                    dataevent++;
                                    // Sets layer_block to 1 for the layer given by the single
                                    // operand, and unblock_layer sets it back to 0. Neither value
                                    // is read in this method.
                                    layer_block[leveldata[Variables.Level, dataevent]] = 1;
                                    dataevent++;
                                    break;
                                // unblock layer
                                case unblock_layer:
                                    dataevent++;
                                    layer_block[leveldata[Variables.Level, dataevent]] = 0;
                                    dataevent++;
                                    break;
                                // next level
                                case next_level:
                                    // Moves to the next row of leveldata without clearing objects
                                    // or freeing images. The level-clearing event further down
                                    // does the same resets after clearing. On the next loop test,
                                    // counter 0 is compared with the new level's first delay, so a
                                    // first delay of 0 fires in this same call.
                                    dataevent = 0;
                                    counter = 0;
                                    oldcounter = 0;
                                    Variables.Level++;
                                    Variables.HighestLevel = Variables.Level;
                                    // prims and secs are the totals, and prims_hit and secs_hit
                                    // the hits, behind the percentages in sayprims, saysecs,
                                    // saytotal and saybonus. They start from 0 on each level; in
                                    // this method cars add to prims and prims_hit.
                                    prims = 0;
                                    prims_hit = 0;
                                    secs = 0;
                                    secs_hit = 0;
                                    explod = 0;
                                    break;
                                // mounted guns
                                case make_mounted_guns:
                                    dataevent++;
                                    // The operand is kept until the hill code places a new layer-1
                                    // piece while sethill for layer 1 is 51. mountguns then
                                    // receives this value at that piece's right edge, and
                                    // mountedguns goes back to 0.
                                    mountedguns = leveldata[Variables.Level, dataevent];
                                    dataevent++;
                                    break;
                                // set hill pop
                                case set_hillpop:
                                    dataevent++;
                                    // hillpop[layer] is set to 1 here. The hill code clears it the
                                    // next time a new piece is requested on that layer, which lets
                                    // wait_hillpop hold the script until that layer has scrolled
                                    // on to its next piece.
                                    hillpop[leveldata[Variables.Level, dataevent]] = 1;
                                    dataevent++;
                                    break;
                                // wait for hill pop
                                case wait_hillpop:
                                    // Reads its layer operand at dataevent + 1 without stepping
                                    // onto it. When the flag is clear, both the code and the
                                    // operand are passed; otherwise the event waits on its own
                                    // delay slot and counts endcounter.
                                    if (hillpop[leveldata[Variables.Level, dataevent + 1]] == 0)
                                    {
                                        dataevent = dataevent + 2;
                                    }
                                    else
                                    {
                                        dataevent--;
                                        endcounter++;
                                        stopEvents = true;
                                    }
                                    break;
                                case load_cars:
                                    // carload is set to 1 by load_cars and to 10 by unload_cars.
                                    // Neither event has an operand, and carload is not read in
                                    // this method.
                                    carload = 1;
                                    dataevent++;
                                    break;
                                case unload_cars:
                                    carload = 10;
                                    dataevent++;
                                    break;
                                // MAKE SPEEDER
                                case randsaucers:
                                    dataevent++;

                                    // Two operands, a count and a percentage. Each of count
                                    // enemies is type 1 when BliXNA.Rand(1, 99) is at most the
                                    // percentage, and type 5 otherwise. Each is placed right of
                                    // the screen, between xRes + 20 and 1000, at a height between
                                    // 180 and 450. A percentage of 0 never gives type 1.
                                    for (i = 1; i <= leveldata[Variables.Level, dataevent]; i++)
                                    {
                                        if (BliXNA.Rand(1, 99) <= leveldata[Variables.Level, dataevent + 1])
                                        {
                                            make_enemy(BliXNA.Rnd((float)(xRes + 20), 1000f), BliXNA.Rnd(180, 450), 1, 0, 0);
                                        }
                                        else
                                        {
                                            make_enemy(BliXNA.Rnd((float)(xRes + 20), 1000f), BliXNA.Rnd(180, 450), 5, 0, 0);
                                        }
                                    }
                                    dataevent = dataevent + 2;
                                    break;
                                // MAKE A FIXED SPEEDER
                                case saucer:
                                    dataevent++;

                                    // Three operands: x, y and a percentage. The percentage
                                    // chooses type 1 over type 5 as in randsaucers, but here it is
                                    // the third operand rather than the second. x has
                                    // wideScreenOffset() added, as does every scripted x in the
                                    // cases below.
                                    if (BliXNA.Rand(1, 99) <= leveldata[Variables.Level, dataevent + 2])
                                    {
                                        make_enemy(leveldata[Variables.Level, dataevent] + wideScreenOffset(),
                                                   leveldata[Variables.Level, dataevent + 1],
                                                   1,
                                                   0,
                                                   0);
                                    }
                                    else
                                    {
                                        make_enemy(leveldata[Variables.Level, dataevent] + wideScreenOffset(),
                                                   leveldata[Variables.Level, dataevent + 1],
                                                   5,
                                                   0, 0);
                                    }
                                    dataevent = dataevent + 3;
                                    break;
                                // STRIPE SPEEDER
                                case redsaucer1:
                                    dataevent++;
                                    // Three operands, read out of order: the first is passed as
                                    // make_enemy's last argument, the second is the y, and the
                                    // third is an extra distance added to xRes + 20 for the x. The
                                    // enemy is type 4.
                                    make_enemy((float)(xRes + 20 + leveldata[Variables.Level, dataevent + 2]),
                                           (float)leveldata[Variables.Level, dataevent + 1],
                                           4, 0, leveldata[Variables.Level, dataevent]);
                                    dataevent = dataevent + 3;
                                    break;
                                //  MAKE HUNTER
                                case redbigun:
                                    // Two operands, a y and a value passed as make_enemy's last
                                    // argument. Both redbigun and greenbigun start at x -100, left
                                    // of the screen, and differ only in enemy type, 2 or 3.
                                    dataevent++;
                                    make_enemy(-100,
                                               leveldata[Variables.Level, dataevent],
                                               2, 0,
                                               leveldata[Variables.Level, dataevent + 1]);

                                    dataevent = dataevent + 2;
                                    break;
                                // MAKE BOMBER
                                case greenbigun:
                                    dataevent++;
                                    make_enemy(-100,
                                               leveldata[Variables.Level, dataevent],
                                               3, 0,
                                               leveldata[Variables.Level, dataevent + 1]);

                                    dataevent = dataevent + 2;
                                    break;
                                // SMALL GUNPORT
                                case homing_ship:
                                    dataevent++;
                                    // One operand, the y. x is fixed at xRes + 60, just past the
                                    // right edge, with no wideScreenOffset() added.
                                    make_enemy(xRes + 60, leveldata[Variables.Level, dataevent], 19, 0, 0);
                                    dataevent++;
                                    break;
                                // MAKE BLOCKER SHIP
                                case blackfish:
                                    dataevent++;
                                    // Four operands, read out of order: the first is passed as
                                    // make_enemy's last argument, the second and third give x
                                    // (plus wideScreenOffset()) and y, and the fourth is the
                                    // fourth argument. orangefish reads the same layout for type
                                    // 7.
                                    make_enemy(leveldata[Variables.Level, dataevent + 1] + wideScreenOffset(),
                                               leveldata[Variables.Level, dataevent + 2],
                                               6,
                                               leveldata[Variables.Level, dataevent + 3],
                                               leveldata[Variables.Level, dataevent]);
                                    dataevent = dataevent + 4;
                                    break;
                                // MAKE WHIPPER SHIP
                                case orangefish:
                                    dataevent++;
                                    make_enemy(leveldata[Variables.Level, dataevent + 1] + wideScreenOffset(),
                                               leveldata[Variables.Level, dataevent + 2],
                                               7,
                                               leveldata[Variables.Level, dataevent + 3],
                                               leveldata[Variables.Level, dataevent]);
                                    dataevent = dataevent + 4;
                                    break;
                                // MAKE TANK
                                case randfish:
                                    // Unlike most spawners, this reads its percentage at dataevent
                                    // + 1 without stepping first, so its single operand sits right
                                    // after the code, and stepping by 2 passes both. The fourth
                                    // argument is 1 when BliXNA.Rand(1, 99) is within the
                                    // percentage and 0 otherwise. x is random from xRes + 10 to
                                    // xRes + 110, and y from 150 to 450.
                                    if (BliXNA.Rand(1, 99) <= leveldata[Variables.Level, dataevent + 1])
                                    {
                                        make_enemy(BliXNA.Rand(xRes + 10, xRes + 110),
                                                   BliXNA.Rand(150, 450),
                                                   8, 1, 0);
                                    }
                                    else
                                    {
                                        make_enemy(BliXNA.Rand(xRes + 10, xRes + 110),
                                                   BliXNA.Rand(150, 450),
                                                   8, 0, 0);
                                    }
                                    dataevent = dataevent + 2;
                                    break;
                                // MAKE ENEMY LORRY
                                case squid:
                                    dataevent++;
                                    // Four operands in order: x (plus wideScreenOffset()), y, and
                                    // make_enemy's fourth and fifth arguments. bigsquid reads the
                                    // same layout for type 11, and set_ray does so for type 12.
                                    make_enemy(leveldata[Variables.Level, dataevent] + wideScreenOffset(),
                                               leveldata[Variables.Level, dataevent + 1],
                                               9,
                                               leveldata[Variables.Level, dataevent + 2],
                                               leveldata[Variables.Level, dataevent + 3]);
                                    dataevent = dataevent + 4;
                                    break;
                                // MAKE ARMOURED LORRY
                                case bigsquid:
                                    dataevent++;
                                    make_enemy(leveldata[Variables.Level, dataevent] + wideScreenOffset(),
                                               leveldata[Variables.Level, dataevent + 1],
                                               11,
                                               leveldata[Variables.Level, dataevent + 2],
                                               leveldata[Variables.Level, dataevent + 3]);
                                    dataevent = dataevent + 4;
                                    break;
                                // MAKE BIG GREEN THINGUMMYJIG
                                case gunship:
                                    dataevent++;
                                    // One operand, the y. The enemy is type 10 and starts at x
                                    // -100, left of the screen.
                                    make_enemy(-100,
                                               leveldata[Variables.Level, dataevent],
                                               10, 0, 0);
                                    dataevent++;
                                    break;
                                // ENEMY LORRY
                                case ray:
                                    // No operands. A type-12 enemy starts at a random x from xRes
                                    // + 60 to xRes + 160 and a random y from 150 to 450; set_ray
                                    // below makes the same type at scripted values.
                                    make_enemy(BliXNA.Rand(xRes + 60, xRes + 160),
                                               BliXNA.Rand(150, 450),
                                               12, 0, 0);
                                    dataevent++;
                                    break;
                                // ARMOURED LORRY
                                case set_ray:
                                    dataevent++;
                                    make_enemy(leveldata[Variables.Level, dataevent] + wideScreenOffset(),
                                               leveldata[Variables.Level, dataevent + 1],
                                               12, leveldata[Variables.Level, dataevent + 2],
                                               leveldata[Variables.Level, dataevent + 3]);
                                    dataevent = dataevent + 4;
                                    break;
                                // bonus balloon
                                case balloon:
                                    dataevent++;
                                    // Three operands passed to make_balloon: x plus
                                    // wideScreenOffset(), y, and a third value. The balloon loop
                                    // further down animates and scores the balloon.
                                    make_balloon(leveldata[Variables.Level, dataevent] + wideScreenOffset(),
                                                   leveldata[Variables.Level, dataevent + 1],
                                                   leveldata[Variables.Level, dataevent + 2]);
                                    dataevent = dataevent + 3;
                                    break;
                                // gun mount
                                case tanks_n_building:
                                    dataevent++;
                                    // Two operands, passed as the fourth and fifth arguments of a
                                    // type-13 enemy made at 0, 0.
                                    make_enemy(0, 0, 13,
                                                   leveldata[Variables.Level, dataevent],
                                                   leveldata[Variables.Level, dataevent + 1]);
                                    dataevent = dataevent + 2;
                                    break;
                                // trailer boss
                                case goldfish:
                                    dataevent++;
                                    // Three operands: x (plus wideScreenOffset()), y, and
                                    // make_enemy's fourth argument for type 14.
                                    make_enemy(leveldata[Variables.Level, dataevent] + wideScreenOffset(),
                                               leveldata[Variables.Level, dataevent + 1], 14,
                                               leveldata[Variables.Level, dataevent + 2], 0);
                                    dataevent = dataevent + 3;
                                    break;
                                // completo boss
                                case gunmount:
                                    dataevent++;
                                    // Two operands, x (plus wideScreenOffset()) and y, for a
                                    // type-15 enemy.
                                    make_enemy(leveldata[Variables.Level, dataevent] + wideScreenOffset(),
                                               leveldata[Variables.Level, dataevent + 1],
                                               15, 0, 0);
                                    dataevent = dataevent + 2;
                                    break;
                                // bomber airship
                                case flip_plane:
                                    dataevent++;
                                    // One operand, the y. A type-20 enemy starts at x -100.
                                    make_enemy(-100,
                                               leveldata[Variables.Level, dataevent],
                                               20, 0, 0);
                                    dataevent++;
                                    break;
                                // Nuclear Missile
                                case bigplane:
                                    // No operands. A type-21 enemy starts 100 past the right edge
                                    // plus wideScreenOffset(), at y 0.
                                    make_enemy(xRes + 100 + wideScreenOffset(), 0, 21, 0, 0);
                                    dataevent++;
                                    break;
                                // UFO
                                case fast_ship:
                                    dataevent++;
                                    // One operand, passed as the fourth argument of a type-27
                                    // enemy made at 0, 0.
                                    make_enemy(0, 0, 27, leveldata[Variables.Level, dataevent], 0);
                                    dataevent++;
                                    break;
                                case missile_boat:
                                    // missile_boat, cannon_boat and sub take no operands. Each
                                    // makes one enemy at 0, 0, of type 28, 29 or 31.
                                    make_enemy(0, 0, 28, 0, 0);
                                    dataevent++;
                                    break;
                                // Pattern generator
                                case cannon_boat:
                                    make_enemy(0, 0, 29, 0, 0);
                                    dataevent++;
                                    break;
                                case sub_ship:
                                    // Four operands in order: x (plus wideScreenOffset()), y, and
                                    // make_enemy's fourth and fifth arguments, for type 30.
                                    dataevent++;
                                    // make ufo
                                    make_enemy(leveldata[Variables.Level, dataevent] + wideScreenOffset(),
                                               leveldata[Variables.Level, dataevent + 1],
                                               30, leveldata[Variables.Level, dataevent + 2],
                                               leveldata[Variables.Level, dataevent + 3]);
                                    dataevent = dataevent + 4;
                                    break;
                                case sub:
                                    make_enemy(0, 0, 31, 0, 0);
                                    dataevent++;
                                    break;
                                // fish
                                case laser_squid:
                                    dataevent++;
                                    // Four operands in the same order as sub_ship: x (plus
                                    // wideScreenOffset()), y, and make_enemy's fourth and fifth
                                    // arguments, for type 32.
                                    make_enemy(leveldata[Variables.Level, dataevent] + wideScreenOffset(),
                                                leveldata[Variables.Level, dataevent + 1],
                                                 32,
                                                 leveldata[Variables.Level, dataevent + 2],
                                                 leveldata[Variables.Level, dataevent + 3]);
                                    dataevent = dataevent + 4;
                                    break;

                                // firehydrant
                                case last_boss:
                                    // Only the code is stepped over, with no operand, and then a
                                    // type-33 enemy is made at 0, 0.
                                    dataevent++;
                                    make_enemy(0, 0, 33, 0, 0);
                                    break;

                                // Volcanic eruption for level 14
                                case eruption:
                                    // No operands. The event starts an environment rumble and the
                                    // eruption sound, and sets erupt to 60; the hill code spends
                                    // erupt at one boulder per matching layer-8 piece per frame on
                                    // levels 10 to 14. It also makes three type-26 enemies with
                                    // fourth arguments 0, 1 and 2, six falling bonuses, and fifty
                                    // rolling back elements.
                                    rumbleFromEnvironment(rumbleStyle_volcanoErupt);
                                    playsounds(s_eruption);
                                    erupt = 60;

                                    // stumps
                                    for (d = 0; d <= 2; d++)
                                    {
                                        make_enemy(0, 0, 26, d, 0);
                                    }

                                    // Rocks
                                    for (i = 1; i <= 6; i++)
                                    {
                                        // Each of these six starts between 1600 and 2200 above the
                                        // top edge. It drifts left at (-10 + Rnd(0, 2)) / 8, which
                                        // is between -1.25 and -1, and moves down at 7 to 9 per
                                        // frame.
                                        make_bonus(BliXNA.Rand(250, 900), BliXNA.Rand(-2200, -1600), (-10 + BliXNA.Rnd(0, 2)) / 8, 7 + BliXNA.Rnd(0, 2), BliXNA.Rand(9, 16), 1);
                                    }

                                    // rollin rocks
                                    for (me = 3; me <= 7; me++)
                                    {
                                        // Ten elements are made per layer for layers 3 to 7. The
                                        // closer the layer number is to 3, the higher an element
                                        // starts (300 more per step of 7 - me) and the faster it
                                        // moves. For me = 3, my is 6.8 to 8.8 and mx is minus an
                                        // eighth of the same sum. The sprite is one of three per
                                        // layer: 14 to 16 on layer 3, up to 26 to 28 on layer 7.
                                        for (i = 1; i <= 10; i++)
                                        {
                                            be = new back_element(back_element_List,false);

                                            be.x = BliXNA.Rand(200, 950);
                                            be.y = BliXNA.Rand(-800, -300) - (7 - me) * 300;
                                            be.mx = -(2 + (7 - me) * 1.2f + BliXNA.Rnd(0, 2)) / 8;
                                            be.my = 2 + (7 - me) * 1.2f + BliXNA.Rnd(0, 2);
                                            be.sprite = 14 + (me - 3) * 3 + BliXNA.Rand(0, 2);
                                            be.layer = me;
                                            be.@typeof = 9;
                                        }
                                    }

                                    dataevent++;
                                    break;
                                // Make a train
                                case make_train:
                                    dataevent++;
                                    // The single operand is a start index into the train and
                                    // trainbonus tables, which give each car's type and bonus.
                                    // traincounter then moves on, so the cars the car loop adds
                                    // later continue from the next entry.
                                    traincounter = leveldata[Variables.Level, dataevent];

                                    // Make the engine

                                    car = new car(car_List, false);
                                    car.sprite = 0;
                                    car.cartype = train[traincounter];
                                    car.bonus = trainbonus[traincounter];
                                    traincounter++;
                                    if (traincounter == 12)
                                    {
                                        traincounter = 0;
                                    }
                                    car.x = xRes + 120;
                                    car.y = 480;
                                    car.carsp = 1;
                                    car.xoff = 0.5f;

                                    // Every car that is not type 3 adds 5 to prims, and the car
                                    // loop adds 5 to prims_hit when such a car is destroyed; both
                                    // count toward the primary-target percentage. carsp picks the
                                    // cartop_im image used in collisions: 0 for type 0, 2 for type
                                    // 4, otherwise 1.
                                    if (car.cartype != 3)
                                    {
                                        prims = prims + 5;
                                    }
                                    if (car.cartype == 0)
                                    {
                                        car.carsp = 0;
                                    }
                                    if (car.cartype == 4)
                                    {
                                        car.carsp = 2;
                                    }
                                    // A type-2 car gets two turret2 turrets, at x offsets -42 and
                                    // 36, with make_turret2 values of firewait × 1.67 and
                                    // firewait. A type-4 car gets one turret at offset 51, with
                                    // firewait / 1.5. The car loop repeats the same setup for cars
                                    // added later.
                                    if (car.cartype == 2)
                                    {
                                        make_turret2(-42, -25, car, (int)(firewait * 1.67f));
                                        make_turret2(36, -25, car, firewait);
                                    }
                                    if (car.cartype == 4)
                                    {
                                        make_turret2(51, -20, car, (int)(firewait / 1.5f));
                                    }
                                    dataevent++;

                                    break;

                                case bomb:
                                    // Seven operands: x (plus wideScreenOffset()), y, and five
                                    // more passed straight to make_enemy for type 18.
                                    dataevent++;
                                    // 18 is fast enemy ship
                                    make_enemy(leveldata[Variables.Level, dataevent] + wideScreenOffset(),
                                               leveldata[Variables.Level, dataevent + 1], 18,
                                                leveldata[Variables.Level, dataevent + 2],
                                                leveldata[Variables.Level, dataevent + 3],
                                                leveldata[Variables.Level, dataevent + 4],
                                                leveldata[Variables.Level, dataevent + 5],
                                                leveldata[Variables.Level, dataevent + 6]);

                                    dataevent = dataevent + 7;

                                    break;

                                case make_waterfall:
                                    dataevent++;
                                    // waterfaller[layer] = 1 is consumed by the hill code when it
                                    // adds a new piece to layer 1 or 3 while that layer's sethill
                                    // is 51. Layer 1 then gets one waterfall and layer 3 one
                                    // waterfall2, and the flag is cleared.
                                    waterfaller[leveldata[Variables.Level, dataevent]] = 1;
                                    dataevent++;
                                    break;

                                // Moons
                                case moon:
                                    // Six operands: x (plus wideScreenOffset()), y, mx and my in
                                    // hundredths per frame, sprite, and infront. An mx operand of
                                    // -25 gives a speed of -0.25 per frame.
                                    dataevent++;
                                    mooned = new mMoon(moon_List, false);
                                    mooned.x = leveldata[Variables.Level, dataevent] + wideScreenOffset();
                                    // the .5f makes sure that the float is never a multiple 
                                    // of 6 (or layerxoff and any other layer rates), 
                                    // which would mean that every time it came round,
                                    // the float would have exactly the same rounding.
                                    mooned.x = (int)mooned.x + 0.51f;
                                    mooned.y = leveldata[Variables.Level, dataevent + 1];
                                    mooned.mx = leveldata[Variables.Level, dataevent + 2];
                                    mooned.my = leveldata[Variables.Level, dataevent + 3];
                                    mooned.mx = mooned.mx / 100;
                                    mooned.my = mooned.my / 100;
                                    mooned.sprite = leveldata[Variables.Level, dataevent + 4];
                                    mooned.infront = leveldata[Variables.Level, dataevent + 5];

                                    dataevent = dataevent + 6;

                                    break;

                                // Hanging Tree
                                case distant_boat:
                                    dataevent++;
                                    // One operand, the y. The element starts at xRes + 60 on layer
                                    // 8, moving left at a random 0.1 to 0.2 per frame.
                                    be = new back_element(back_element_List, false);
                                    be.x = xRes + 60;
                                    be.mx = BliXNA.Rnd(-0.2f, -0.1f);
                                    be.y = leveldata[Variables.Level, dataevent];
                                    be.sprite = 7;
                                    be.frame = 0;
                                    be.layer = 8;
                                    be.@typeof = 6;
                                    dataevent++;

                                    break;

                                // Cola machine
                                case distant_island:
                                    dataevent++;
                                    // One operand, the y. The element starts at xRes + 110 on
                                    // layer 8 with a fixed speed of -0.25, and uses sprite 8 with
                                    // @typeof 7.
                                    be = new back_element(back_element_List, false);
                                    be.x = xRes + 110;
                                    be.mx = -0.25f;
                                    be.y = leveldata[Variables.Level, dataevent];
                                    be.sprite = 8;
                                    be.frame = 0;
                                    be.layer = 8;
                                    be.@typeof = 7;
                                    dataevent++;
                                    break;

                                // Object
                                case back_bomb:
                                    // Five operands: x (plus wideScreenOffset()), y, mx and my in
                                    // tenths, and layer. The sprite follows the layer as layer +
                                    // 7, so layer 3 gives sprite 10, except that layer 0 uses 12.
                                    dataevent++;
                                    be = new back_element(back_element_List, false);
                                    be.x = leveldata[Variables.Level, dataevent] + wideScreenOffset();
                                    be.y = leveldata[Variables.Level, dataevent + 1];
                                    be.mx = leveldata[Variables.Level, dataevent + 2];
                                    be.my = leveldata[Variables.Level, dataevent + 3];
                                    be.mx = be.mx / 10;
                                    be.my = be.my / 10;
                                    be.layer = leveldata[Variables.Level, dataevent + 4];

                                    be.sprite = be.layer + 7;
                                    if (be.layer == 0)
                                    {
                                        be.sprite = 12;
                                    }
                                    be.frame = 0;
                                    be.@typeof = 7;

                                    dataevent = dataevent + 5;

                                    break;

                                // Turtle
                                case back_boss2:
                                    // Only the code is stepped over, with no operand. The element
                                    // starts at x -360 and moves right at 0.25 per frame on layer
                                    // 6.
                                    dataevent++;
                                    be = new back_element(back_element_List, false);
                                    be.x = -360;
                                    be.mx = 0.25f;
                                    be.y = 500;
                                    be.sprite = 13;
                                    be.frame = 0;
                                    be.layer = 6;
                                    be.@typeof = 8;

                                    break;

                                // Kid with popgun
                                case back_redbigun:
                                    // One operand, the y. The element starts at x -40 and moves
                                    // right at 0.45 to 0.55 per frame on layer 6. Unlike its
                                    // neighbours, this case assigns no @typeof.
                                    dataevent++;
                                    be = new back_element(back_element_List, false);
                                    be.x = -40;
                                    be.mx = BliXNA.Rnd(0.45f, 0.55f);
                                    be.y = leveldata[Variables.Level, dataevent];
                                    be.sprite = 0;
                                    be.frame = 0;
                                    be.layer = 6;

                                    dataevent++;
                                    break;


                                // Frog Fondle
                                case back_greenbigun:
                                    // One operand, the y. The element starts at x -40 and moves
                                    // right at 0.25 to 0.35 per frame on layer 7, as @typeof 5.
                                    dataevent++;
                                    be = new back_element(back_element_List, false);
                                    be.x = -40;
                                    be.mx = BliXNA.Rnd(0.25f, 0.35f);
                                    be.y = leveldata[Variables.Level, dataevent];
                                    be.sprite = 5;
                                    be.frame = 0;
                                    be.layer = 7;
                                    be.@typeof = 5;

                                    dataevent++;
                                    break;

                                // Blimp
                                case blimp:
                                    // Two operands, y and mess. The blimp starts at xRes + 60. The
                                    // blimp loop moves it left by 1 and adds 1 to messx each
                                    // frame, and deletes it at x -100.
                                    dataevent++;
                                    bl = new mBlimp(blimp_List, false);
                                    bl.x = xRes + 60;
                                    bl.y = leveldata[Variables.Level, dataevent];
                                    bl.mess = leveldata[Variables.Level, dataevent + 1];
                                    bl.messx = 0;

                                    dataevent = dataevent + 2;
                                    break;

                                // Pylons
                                case parrots:
                                    dataevent++;

                                    // One operand, the count. Each element starts 320 to 520 past
                                    // the right edge and moves left by 6 to 9 per frame on layer 2
                                    // or 3. When Rand(1, 2) gives 1, it instead uses sprite 36 on
                                    // layer 4, starts 300 further left, and moves at 0.6 times the
                                    // speed, so an mx of -8 becomes -4.8.
                                    for (i = 1; i <= leveldata[Variables.Level, dataevent]; i++)
                                    {
                                        be = new back_element(back_element_List, false);
                                        be.x = xRes + 320 + BliXNA.Rand(0, 200);
                                        be.mx = BliXNA.Rand(-9, -6);
                                        be.y = BliXNA.Rand(300, 400);
                                        be.my = BliXNA.Rnd(-2, 0);
                                        be.sprite = 35;
                                        be.frame = BliXNA.Rand(0, 4);
                                        be.var1 = BliXNA.Rand(0, 16); // to stop ganged pylons 
                                        be.layer = BliXNA.Rand(2, 3);
                                        be.@typeof = 11;

                                        if (BliXNA.Rand(1, 2) == 1)
                                        {
                                            be.sprite = 36;
                                            be.layer = 4;

                                            be.mx = be.mx * 0.6f;
                                            be.my = be.my * 0.6f;
                                            be.x = be.x - 300;
                                        }
                                    }

                                    dataevent++;
                                    break;

                                // special speeders
                                case cargo_boat:
                                    // One operand, mx in tenths, so -15 gives -1.5 per frame. The
                                    // element starts at xRes + 260 at a fixed y of 370 on layer 4.
                                    dataevent++;
                                    be = new back_element(back_element_List, false);
                                    be.mx = leveldata[Variables.Level, dataevent];
                                    be.mx = be.mx / 10;
                                    be.x = xRes + 260;
                                    be.y = 370;
                                    be.sprite = 45;
                                    be.frame = 0;
                                    be.layer = 4;
                                    be.@typeof = 13;

                                    dataevent++;
                                    break;

                                // Start backgrounds
                                case pylons:
                                    // No operands. xRes is set to 640 while these four starting
                                    // pieces are placed and restored afterwards, so their x values
                                    // are the same whatever the real screen width. Each y comes
                                    // from layery for the piece's layer plus a small offset, and
                                    // every piece has off set to 1.
                                    oldxres = xRes;
                                    xRes = 640;


                                    // cloud 1
                                    be = new back_element(back_element_List, false);
                                    be.x = xRes;
                                    be.layer = 8;
                                    be.y = layery[be.layer] - 5;
                                    be.sprite = 4;
                                    be.@typeof = 4;
                                    be.off = 1;

                                    // trees
                                    be = new back_element(back_element_List, false);
                                    be.x = xRes + 317;
                                    be.layer = 7;
                                    be.y = layery[be.layer] + 2;
                                    be.sprite = 3;
                                    be.@typeof = 3;
                                    be.off = 1;

                                    // rocks
                                    be = new back_element(back_element_List, false);
                                    be.x = xRes + 1113;
                                    be.layer = 5;
                                    be.y = layery[be.layer] + 10;
                                    be.sprite = 2;
                                    be.@typeof = 2;
                                    be.off = 1;

                                    // cloud 2
                                    be = new back_element(back_element_List, false);
                                    be.x = 7160;
                                    be.layer = 0;
                                    be.y = layery[be.layer] + 10;
                                    be.sprite = 1;
                                    be.@typeof = 1;
                                    be.off = 1;

                                    xRes = oldxres;

                                    dataevent++;

                                    break;

                                // Congratulations
                                case the_end:
                                    // No operands. The width of msTheEnd is measured so the text
                                    // is centred, and it is drawn in slot 1.
                                    trigger[1] = 0;
                                    w = printLineWidth(ref Localisation.msTheEnd);
                                    printLine(ref Localisation.msTheEnd, (xRes / 2) - w / 2, 240, 1, 3, 1);
                                    dataevent++;
                                    break;

                                // Level complete (real level now)
                                case saylevel:
                                    // Levels are grouped five to a level number. o = Level / 5
                                    // gives the shown level number o + 1, and Level - o × 5 + 1
                                    // gives the area. Level 7 therefore shows msLevel followed by
                                    // 2 and msArea followed by 3. Both lines go into slot 1, and
                                    // endcounter restarts at 0.
                                    o = Variables.Level / 5;
                                    s = Localisation.msLevel + (o + 1);
                                    w = printLineWidth(ref s);


                                    trigger[1] = 0;
                                    printLine(ref s, (xRes / 2) - w / 2, 200, 1, 3, 1);

                                    s = Localisation.msArea + (Variables.Level - o * 5 + 1);
                                    w = printLineWidth(ref s);

                                    printLine(ref s, (xRes / 2) - w / 2, 233, 1, 3, 1);
                                    endcounter = 0;
                                    dataevent++;
                                    break;

                                // Area complete
                                case sayarea:
                                    // Shows only the area line, worked out as in saylevel, in slot
                                    // 1, and restarts endcounter.
                                    o = Variables.Level / 5;
                                    s = Localisation.msArea + (Variables.Level - o * 5 + 1);
                                    w = printLineWidth(ref s);

                                    trigger[1] = 0;
                                    printLine(ref s, (xRes / 2) - w / 2, 233, 1, 3, 1);
                                    endcounter = 0;
                                    dataevent++;
                                    break;

                                // Wait for all enemy ships to finish
                                case wait_for_no_enemies:
                                    // Holds the script until enemy_List.First() returns null.
                                    // Until then the event waits on its own delay slot and counts
                                    // endcounter.
                                    if (enemy_List.First() == null)
                                    {
                                        dataevent++;
                                    }
                                    else
                                    {
                                        dataevent--;
                                        endcounter++;
                                        stopEvents = true;
                                    }
                                    break;

                                // Evaluation time
                                case sayevaluation:
                                    // Waits until the bonus, enemy shot, ground target, enemy and
                                    // car lists all return null from First(). It then also waits
                                    // for at least one active player with dead below 200, the
                                    // range in which the player code accepts control. Only then is
                                    // msEvaluation shown in slot 1 and the script moved on.
                                    if (bonus_List.First() == null &&
                                       enemyshot_List.First() == null &&
                                       ground_target_List.First() == null &&
                                       enemy_List.First() == null &&
                                       car_List.First() == null)
                                    {
                                        if ((players[0].IsActive && dead[1] < 200) ||
                                           (players[1].IsActive && dead[2] < 200))
                                        {
                                            trigger[1] = 0;
                                            w = printLineWidth(ref Localisation.msEvaluation);
                                            printLine(ref Localisation.msEvaluation, (xRes / 2) - w / 2, 150, 1, 3, 1);
                                            dataevent++;
                                        }
                                        else
                                        {
                                            // wait till he's finished
                                            dataevent--;
                                            endcounter++;
                                            stopEvents = true;

                                        }
                                    }
                                    else
                                    {
                                        // wait till he's finished

                                        dataevent--;
                                        endcounter++;
                                        stopEvents = true;
                                    }

                                    break;

                                // Prim targets
                                case sayprims:
                                    // k is the whole percentage of primary targets hit, rounded
                                    // down by integer division, so 7 of 10 gives 70. One or two
                                    // spaces are added so the number fills three characters: 100
                                    // gets no space, 70 gets one and 7 gets two.
                                    k = (prims_hit * 100) / prims;
                                    tstr = Localisation.msPrimaryTargets;
                                    if (k < 100)
                                    {
                                        tstr += " ";
                                    }
                                    if (k < 10)
                                    {
                                        tstr += " ";
                                    }
                                    tstr = tstr + k + "%";

                                    trigger[1] = 0;

                                    w = printLineWidth(ref tstr);
                                    printLine(ref tstr, (xRes / 2) - w / 2, 200, 2, 3, 1);
                                    dataevent++;
                                    break;

                                // Secondary ships
                                case saysecs:
                                    // Same three-character layout as sayprims, from secs and
                                    // secs_hit, drawn at y 230 below the primary line.
                                    k = (secs_hit * 100) / secs;
                                    tstr = Localisation.msSecondaryCraft;
                                    if (k < 100)
                                    {
                                        tstr = tstr + " ";
                                    }
                                    if (k < 10)
                                    {
                                        tstr = tstr + " ";
                                    }
                                    tstr = tstr + k + "%";

                                    trigger[1] = 0;
                                    w = printLineWidth(ref tstr);
                                    printLine(ref tstr, (xRes / 2) - w / 2, 230, 2, 3, 1);
                                    dataevent++;
                                    break;

                                // Overall success
                                case saytotal:
                                    // The average of the two percentages, each rounded down first:
                                    // 70 and 45 give (70 + 45) / 2 = 57, and that result is padded
                                    // like the lines above.
                                    k = (prims_hit * 100 / prims + secs_hit * 100 / secs) / 2;
                                    tstr = Localisation.msOverallSuccess;
                                    if (k < 100)
                                    {
                                        tstr = tstr + " ";
                                    }
                                    if (k < 10)
                                    {
                                        tstr = tstr + " ";
                                    }
                                    tstr = tstr + k + "%";

                                    trigger[1] = 0;
                                    w = printLineWidth(ref tstr);
                                    printLine(ref tstr, (xRes / 2) - w / 2, 280, 2, 3, 1);
                                    dataevent++;
                                    break;

                                case saybonus:
                                    // This k differs from the saytotal figure: the secondary
                                    // percentage is scaled by the primary one before averaging.
                                    // The integer steps run left to right. With 8 of 10 primaries
                                    // and 10 of 20 secondaries, 50 × 800 / 10 / 100 = 40, so k =
                                    // (80 + 40) / 2 = 60.
                                    k = (prims_hit * 100 / prims + secs_hit * 100 / secs
                                    * (prims_hit * 100) / prims / 100) / 2;
                                    // 20 - k / 5 turns k into an index from 20 down to 0, so k 60
                                    // gives 8 and k 100 gives 0. The clamps keep the index inside
                                    // 0 to 20 before bonusscore turns it into points.
                                    bonusPoints = 20 - k / 5;
                                    if (bonusPoints < 0)
                                    {
                                        bonusPoints = 0;
                                    }
                                    if (bonusPoints > 20)
                                    {
                                        bonusPoints = 20;
                                    }
                                    bonusPoints = bonusscore[bonusPoints];

                                    // A table entry of 0 becomes -9999. givebonus and
                                    // returncounter1 test for -9999 to skip making or clearing the
                                    // bonus counter.
                                    if (bonusPoints == 0)
                                    {
                                        bonusPoints = -9999;
                                    }
                                    // A k from 97 to 99 adds 2000, and a k of exactly 99 adds a
                                    // further 3000, 5000 in all; a k of 100 gets neither. With
                                    // both players active the total is then halved.
                                    if (k < 100 && k >= 97)
                                    {
                                        bonusPoints += 2000;
                                    }
                                    if (k == 99)
                                    {
                                        bonusPoints = bonusPoints + 3000;
                                    }
                                    if (players[0].IsActive && players[1].IsActive)
                                    {
                                        bonusPoints = bonusPoints / 2;
                                    }
                                    if (bonusPoints == -9999)
                                    {
                                        s = Localisation.msNoBonus1;
                                    }

                                    trigger[1] = 0;
                                    // When special is 0, a positive bonus is shown as a label in
                                    // slot 1 with the number in slot 9 right after it, the two
                                    // centred together. bonusPointsX and xde keep the number's x
                                    // for givebonus, and a k of 100 uses msPerfectBonus instead of
                                    // msBonus. A bonus that is not positive shows msNoBonus2. When
                                    // special is set, msSpecialBonus is shown with a sound
                                    // instead.
                                    if (special == 0)
                                    {
                                        if (bonusPoints > 0)
                                        {

                                            if (k < 100)
                                            {
                                                twidth = printLineWidth(ref Localisation.msBonus);
                                                tstr2 = bonusPoints.ToString();
                                                // w is the width of the label plus the number, so
                                                // centrex = xRes / 2 - w / 2 centres both. For
                                                // example, widths 120 and 60 on a 640-wide screen
                                                // give centrex 230 and put the number at 350.
                                                w = twidth + printLineWidth(ref tstr2); 
                                                centrex = (xRes / 2) - w / 2;
                                                bonusPointsX = centrex + twidth;
                                                xde = bonusPointsX;
                                                printLine(ref Localisation.msBonus, centrex, 330, 1, 3, 1);
                                                trigger[9] = 0;
                                                printLine(ref tstr2, bonusPointsX, 330, 1, 3, 9, 30);
                                            }
                                            else
                                            {
                                                twidth = printLineWidth(ref Localisation.msPerfectBonus);

                                                tstr2 = bonusPoints.ToString();
                                                w = twidth + printLineWidth(ref tstr2);
                                                centrex = (xRes / 2) - w / 2;
                                                bonusPointsX = centrex + twidth;
                                                xde = bonusPointsX;
                                                printLine(ref Localisation.msPerfectBonus, centrex, 330, 1, 3, 1);
                                                trigger[9] = 0;
                                                printLine(ref tstr2, bonusPointsX, 330, 1, 3, 9, 80);
                                            }
                                        }
                                        else
                                        {
                                            printLine(ref Localisation.msNoBonus2, (xRes / 2) - printLineWidth(ref Localisation.msNoBonus2) / 2, 330, 1, 3, 1);
                                        }
                                    }
                                    else
                                    {
                                        printLine(ref Localisation.msSpecialBonus, (xRes / 2) - printLineWidth(ref Localisation.msSpecialBonus) / 2, 330, 1, 3, 1);
                                        playsounds(s_special_bonus);
                                    }
                                    dataevent++;
                                    break;

                                case say_bonus_250000:
                                    // end_bonus starts at 250000, or 125000 with two players. The
                                    // label is drawn 170 left of centre, and the figure is drawn
                                    // in slot 9, 5 pixels after the label's measured width.
                                    end_bonus = 250000;
                                    if (players[0].IsActive && players[1].IsActive)
                                    {
                                        end_bonus = end_bonus / 2;
                                    }

                                    k = printLineWidth(ref Localisation.msBonus);

                                    printLine(ref Localisation.msBonus, (xRes / 2) - 170, 260, 1, 3, 1);
                                    trigger[9] = 0;

                                    tstr = end_bonus.ToString();
                                    printLine(ref tstr, (xRes / 2) - 170 + k + 5, 260, 1, 3, 9, 30);

                                    dataevent++;
                                    break;

                                case convert_counter:
                                    // Slot 9 becomes a six-digit counter of end_bonus at xRes / 2
                                    // + 5. bonus_credits and give_end_bonus later change
                                    // countervalue[9] to keep it in step.
                                    trigger[9] = 2;
                                    makecounter(9, (xRes / 2) + 5, 260, end_bonus, 6, 1);
                                    dataevent++;
                                    break;

                                case bonus_credits:
                                    // While any credit remains, each visit spends one and adds
                                    // 100000 to end_bonus, or 50000 with two players. The event
                                    // steps back to its delay slot and also sets counter back 30,
                                    // so the next visit comes delay + 30 frames later, or 31
                                    // frames for a delay of 1. With no credits left the event
                                    // passes.
                                    if (credits > 0)
                                    {
                                        if (players[0].IsActive && players[1].IsActive)
                                        {
                                            end_bonus = end_bonus + 50000;
                                        }
                                        else
                                        {
                                            end_bonus = end_bonus + 100000;
                                        }

                                        countervalue[9] = end_bonus;
                                        dataevent--;
                                        counter = counter - 30;
                                        credits--;
                                    }
                                    else
                                    {
                                        dataevent++;

                                    }
                                    break;

                                case givebonus:
                                    // Clears the held and buffered fire flags for both players, so
                                    // a press made during the bonus display is not kept as a
                                    // buffered shot.
                                    press_fire[1] = false;
                                    press_fire[2] = false;
                                    tofire[1] = false;
                                    tofire[2] = false;
                                    if (bonusPoints != (-9999))
                                    {
                                        trigger[9] = 2;
                                        // digits sizes the counter: 3 below 1000, 5 from 10000,
                                        // otherwise 4, so 750 gives 3 and 12500 gives 5. When
                                        // every primary and secondary target was hit, xde is set
                                        // back to bonusPointsX. No counter is made while special
                                        // is 1.
                                        digits = 4;
                                        if (bonusPoints == 25000 || bonusPoints == 12500)
                                        {
                                            digits = 5;
                                        }
                                        if (bonusPoints >= 10000)
                                        {
                                            digits = 5;
                                        }
                                        if (prims == prims_hit && secs == secs_hit)
                                        {
                                            xde = bonusPointsX;
                                        }
                                        if (bonusPoints < 1000)
                                        {
                                            digits = 3;
                                        }
                                        if (special != 1)
                                        {
                                            makecounter(9, xde, 330, bonusPoints, digits, 1);
                                        }
                                    }
                                    dataevent++;
                                    break;

                                case give_end_bonus:
                                    // Sets lives_off to 1. Each visit moves a random 500 to 530
                                    // points, or whatever remains if less, from end_bonus to the
                                    // score of every active player, so with two players each gets
                                    // the full amount. The event then waits on its delay slot.
                                    // With 515 drawn each time, 1200 goes to 685, then 170, then
                                    // 0, and the event passes.
                                    lives_off = 1;
                                    if (end_bonus > 0)
                                    {
                                        percentage = BliXNA.Rand(500, 530);
                                        if (percentage > end_bonus)
                                        {
                                            percentage = end_bonus;
                                        }
                                        end_bonus = end_bonus - percentage;

                                        countervalue[9] = end_bonus;
                                        if (players[0].IsActive)
                                        {
                                            score[1] = score[1] + percentage;
                                        }
                                        if (players[1].IsActive)
                                        {
                                            score[2] = score[2] + percentage;
                                        }
                                        dataevent--;
                                        stopEvents = true;
                                    }
                                    else
                                    {
                                        dataevent++;
                                    }
                                    break;

                                case countbonus:
                                    // The same tally as give_end_bonus, applied to bonusPoints at
                                    // 25 to 30 points per visit. A bonusPoints of -9999, or any
                                    // other value that is not positive, passes at once.
                                    if (bonusPoints > 0)
                                    {
                                        percentage = BliXNA.Rand(25, 30);
                                        if (percentage > bonusPoints)
                                        {
                                            percentage = bonusPoints;
                                        }
                                        bonusPoints = bonusPoints - percentage;

                                        countervalue[9] = bonusPoints;
                                        if (players[0].IsActive)
                                        {
                                            score[1] = score[1] + percentage;
                                        }
                                        if (players[1].IsActive)
                                        {
                                            score[2] = score[2] + percentage;
                                        }
                                        dataevent--;
                                        stopEvents = true;
                                    }
                                    else
                                    {
                                        dataevent++;
                                    }
                                    break;

                                // Change last 6 counters into 0's for level 15 bonus
                                case returncounter3:
                                    // Prints ks6Zeros into slot 1 at xRes / 2 + 5, the x used for
                                    // the six-digit counter in convert_counter.
                                    printLine(ref ks6Zeros, (xRes / 2) + 5, 260, 1, -1, 1);
                                    dataevent++;
                                    break;


                                // Change round counter into a single 0
                                case returncounter1:
                                    // Unless no bonus was given, zeros are printed into slot 1 at
                                    // xde, where givebonus placed its counter. There are three,
                                    // four or five zeros, chosen by digits.
                                    if (bonusPoints != (-9999))
                                    {
                                        s = "0000";
                                        if (digits == 5)
                                        {
                                            s = "00000";
                                        }
                                        if (digits == 3)
                                        {
                                            s = "000";
                                        }
                                        printLine(ref s, xde, 330, 1, -1, 1);
                                    }
                                    dataevent++;
                                    break;

                                // Level complete
                                case say_level_over:

                                    trigger[1] = 0;
                                    // Guide.IsTrialMode picks between the trial wording and
                                    // msLevelComplete. Either message is centred in slot 1.
                                    if (Guide.IsTrialMode)
                                    {
                                        printLine(ref Localisation.msDemoCompleted, xRes / 2 - printLineWidth(ref Localisation.msDemoCompleted) / 2, 210, 1, 3, 1);
                                    }
                                    else
                                    {
                                        printLine(ref Localisation.msLevelComplete, xRes / 2 - printLineWidth(ref Localisation.msLevelComplete) / 2, 210, 1, 3, 1);
                                    }
                                    dataevent++;
                                    break;

                                case say_mission_over:

                                    trigger[1] = 0;
                                    printLine(ref Localisation.msMissionComplete, xRes / 2 - printLineWidth(ref Localisation.msMissionComplete) / 2, 210, 1, 3, 1);
                                    dataevent++;
                                    break;

                                // EXTRA CREDIT
                                case 61:
                                    // This case is matched by the literal value 61. The message is
                                    // printed only outside trial mode, but the event passes either
                                    // way.
                                    trigger[1] = 0;
                                    if (!Guide.IsTrialMode)
                                        printLine(ref Localisation.msBonus1Credit, xRes / 2 - printLineWidth(ref Localisation.msBonus1Credit) / 2, 250, 1, 3, 1);
                                    dataevent++;
                                    break;

                                case give_bonus_credit:
                                    // Adds one credit, plays the special-bonus sound, and makes a
                                    // starburst at xRes / 2 + 35, 500.
                                    credits++;
                                    playsounds(s_special_bonus);
                                    starburst((xRes / 2) + 35, 500, 9);
                                    dataevent++;
                                    break;

                                case kill_game:
                                    // Sets recording to 9999. In this method recording is only
                                    // compared with 2, in the music events.
                                    recording = 9999;
                                    dataevent++;
                                    break;

                                // turn off the counter for bonus credit display
                                case returncounter2:
                                    // Stops the counter in slot 9. destroytext releases text slot
                                    // 1 in the same way that trigger = 1 releases the other slots.
                                    counteractive[9] = 0;
                                    dataevent++;
                                    break;

                                case destroytext:
                                    trigger[1] = 1;// remove counter for bonus credit display
                                    dataevent++;
                                    break;

                                case nufzenuf:
                                    // No operands. nuffz is set to 0 and the event passes.
                                    nuffz = 0;
                                    dataevent++;
                                    break;

                                // skip so many events if only one player
                                case skipifone:
                                    // Exactly one active player causes the skip; none or two do
                                    // not. The operand counts leveldata slots as in
                                    // skip_if_no_special.
                                    if (players[0].IsActive && !players[1].IsActive ||
                                        players[1].IsActive && !players[0].IsActive)
                                    {
                                        dataevent = dataevent + leveldata[Variables.Level, dataevent + 1] + 2;
                                    }
                                    else
                                    {
                                        dataevent = dataevent + 2;
                                    }
                                    break;

                                // Set hill sprite
                                case forcebackground:
                                    dataevent++;
                                    // Two operands, a layer and a sprite. A non-zero
                                    // sethill[layer] forces the sprite of the next piece the hill
                                    // code adds to that layer. The hill code then uses that value
                                    // to decide whether the force is kept, changed or cleared.
                                    sethill[leveldata[Variables.Level, dataevent]] = leveldata[Variables.Level, dataevent + 1];
                                    dataevent = dataevent + 2;
                                    break;

                                // no fire
                                case toggle_firing:
                                    dataevent++;
                                    // A Variables.NoFire other than 0 stops new shots and freezes
                                    // weapon_count in the player code.
                                    Variables.NoFire = leveldata[Variables.Level, dataevent];
                                    dataevent++;
                                    break;

                                // add fish shooting biter
                                case setfishfire:
                                    dataevent++;
                                    // One operand, stored in fishfire, which this method does not
                                    // read.
                                    fishfire = leveldata[Variables.Level, dataevent];
                                    dataevent++;
                                    break;

                                // Bird Flockz
                                case make_birds:
                                    dataevent++;
                                    // One operand, the flock size. The flock centre is reset to
                                    // 740 + wideScreenOffset(), 240. Each bird starts within 100
                                    // of it with a random heading and frame, and the bird loop
                                    // keeps birds near the centre as it drifts left 0.5 per frame.
                                    bird_focus_x = 740 + wideScreenOffset(); bird_focus_y = 240;
                                    for (i = 1; i <= leveldata[Variables.Level, dataevent]; i++)
                                    {
                                        bi = new bird(bird_List, false);

                                        bi.x = BliXNA.Rand((int)bird_focus_x - 100, (int)bird_focus_x + 100);
                                        bi.y = BliXNA.Rand((int)bird_focus_y - 100, (int)bird_focus_y + 100);

                                        bi.xdir = BliXNA.Rnd(-1, 1);
                                        bi.ydir = BliXNA.Rnd(-0.5f, 0.5f);

                                        bi.frame = BliXNA.Rand(0, 23);
                                    }
                                    dataevent++;
                                    break;

                                // Matched by a literal value; passes with no other effect.
                                case 354354365:
                                    dataevent++;
                                    break;

                                // Clear the level down and move on to the next one
                                case 597777777:
                                    // Zeroes hill_im and hill_active for sprites 1 to 99 on layers
                                    // 0 to 8, then empties the object lists with DeleteEach.
                                    for (i = 1; i <= 99; i++)
                                    {
                                        for (layer = 0; layer <= 8; layer++)
                                        {
                                            hill_im[i, layer] = 0;
                                            hill_active[i, layer] = 0;
                                        }
                                    }

                                    hill_List.DeleteEach();
                                    enemyshot_List.DeleteEach();
                                    playershot_List.DeleteEach();
                                    letter_List.DeleteEach();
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

                                    // x, y and frame are reset for both players: x 100, y 229 and
                                    // 277, and frame 8, which the ship images show as frame 1
                                    // through frame / 8.
                                    x[1] = 100;
                                    y[1] = 229;
                                    frame[1] = 8;
                                    x[2] = 100;
                                    y[2] = 277;
                                    frame[2] = 8;

                                    // The group of five that the level being left belongs to
                                    // decides which image set is freed: levels 0 to 4 free set 1,
                                    // 5 to 9 set 2, 10 to 14 set 3, and later levels set 4.
                                    if (Variables.Level < 5)
                                    {
                                        free_level_images(1);
                                    }
                                    else if (Variables.Level < 10)
                                    {
                                        free_level_images(2);
                                    }
                                    else if (Variables.Level < 15)
                                    {
                                        free_level_images(3);
                                    }
                                    else
                                    {
                                        free_level_images(4);
                                    }

                                    // The same resets as next_level, done here after clearing, so
                                    // the new level starts at slot 0 with counter and oldcounter
                                    // at 0.
                                    dataevent = 0;
                                    counter = 0;
                                    oldcounter = 0;
                                    Variables.Level++;
                                    Variables.HighestLevel = Variables.Level;
                                    prims = 0;
                                    prims_hit = 0;
                                    secs = 0;
                                    secs_hit = 0;
                                    explod = 0;

                                    // In trial mode, title_upto is reset and setgfx is called. If
                                    // mbMusic is also set, the game ends here without init_level;
                                    // the break leaves the switch and stopEvents ends the loop. In
                                    // every other case init_level prepares the new level.
                                    if (Guide.IsTrialMode)
                                    {
                                        title_upto = 0;
                                        setgfx();
                                        if (mbMusic)
                                        {
                                            gameState = gameStates.game_over;
                                            stopEvents = true;
                                            break;
                                        }
                                    }

                                    init_level();
                                    break;

                                default:
                                    // A code not listed ends processing for this frame without
                                    // moving dataevent. On later frames that code's value is
                                    // therefore compared as if it were a delay.
                                    stopEvents = true;
                                    break;
                            }

                            // Tested after every event, so a waiting or unknown event ends the
                            // loop even when counter would still match the next delay.
                            if (stopEvents)
                            {
                                break;
                            }
                        }
                    }

                    // Level 14 moon
                    if (Variables.Level == 14 && counter % 1200 == 0)
                    {
                        // On level 14, two kinds of scenery moon are added on timers of counter
                        // rather than counta. Sprite 7, behind, comes every 1200 frames and moves
                        // left at 0.12 to 0.16. Sprite 5, in front, comes every 1000 frames and
                        // moves left at 0.18 to 0.25. Both start at x 1000.51, with the same .51
                        // as the moon event.
                        mo = new mMoon(moon_List, false);
                        mo.x = 1000.51f;
                        mo.y = BliXNA.Rand(280, 320);
                        mo.mx = BliXNA.Rand(-16, -12);
                        mo.my = 0;
                        mo.mx = mo.mx / 100;
                        mo.sprite = 7;
                        mo.infront = 0;
                    }

                    // Level 14 gas giant
                    if (Variables.Level == 14 && counter % 1000 == 0)
                    {
                        mo = new mMoon(moon_List, false);
                        mo.x = 1000.51f;
                        mo.y = BliXNA.Rand(160, 260);
                        mo.mx = BliXNA.Rand(-25, -18);
                        mo.my = 0;
                        mo.mx = mo.mx / 100;
                        mo.sprite = 5;
                        mo.infront = 1;
                    }

                    // Each car is one car of a train. nextcar links a car to the one that follows
                    // on its right, made when the car reaches set points. Each frame a car may
                    // fire, may add its follower, rides the hills, sums its damage, moves left by
                    // xoff, and is removed once it is destroyed or past the left edge.
                    foreach (car car2 in car_List.list)
                    {
                        // A type-1 car fires a fan of five shots every 150 frames, at table angles
                        // 60 to 120 in steps of 15, using cost and sint. barreloff is set to 20
                        // with each volley and counts down to 0; its value is added to the
                        // barrel's y in the collision checks below.
                        if (car2.cartype == 1)
                        {
                            if (car2.barreloff > 0)
                            {
                                car2.barreloff--;
                            }

                            if (car2.firewait > 0)
                            {
                                car2.firewait--;
                            }

                            if (car2.firewait == 0)
                            {
                                car2.firewait = 150;
                                car2.barreloff = 20;

                                for (shotAngle = 60; shotAngle <= 120; shotAngle = shotAngle + 15)
                                {
                                    fire_enemy_bullet_2((int)car2.x - 5,
                                                                car2.y - 115,
                                                                cost[shotAngle] * 4 - 0.5f,
                                                                -sint[shotAngle] * 9,
                                                                0, 3);
                                }
                            }
                        }

                        // missp picks one of five miss_im frames from firewait, which counts down
                        // from 120: firewait 25 gives 2, 50 gives 0, and 100 gives 4. When
                        // firewait reaches 0, a type-17 enemy is launched from above the car, and
                        // its fourth argument grows with the car's speed as 40 + xoff × 5.
                        if (car2.cartype == 4)
                        {
                            if (car2.firewait > 0)
                            {
                                car2.firewait--;
                            }

                            car2.missp = 3;
                            if (car2.firewait < 20 ||
                               car2.firewait > 90)
                            {
                                car2.missp = 4;
                            }

                            if (car2.firewait > 24 && car2.firewait < 86 ||
                               car2.firewait > 124)
                            {
                                car2.missp = 2;
                            }

                            if (car2.firewait > 27 && car2.firewait < 83 ||
                               car2.firewait > 127)
                            {
                                car2.missp = 1;
                            }

                            if (car2.firewait > 30 && car2.firewait < 80 ||
                               car2.firewait > 130)
                            {
                                car2.missp = 0;
                            }

                            if (car2.firewait == 0)
                            {
                                car2.firewait = 120;
                                make_enemy(car2.x + 60,
                                                car2.y - 76,
                                                17, (int)(40 + car2.xoff * 5), 0);
                            }
                        }

                        // oktofire is set once x is below xRes and is never cleared here. Turrets
                        // riding the car fire only once it is set.
                        if (car2.x < xRes)
                        {
                            car2.oktofire = 1;
                        }

                        // The follower is added on the frame x equals xRes - 100, at xRes + 120,
                        // which is 220 to the right. Type-4 cars never get one. It takes the next
                        // train and trainbonus entries, with traincounter wrapping from 17 to 0
                        // here, starts with firewait 500, is made with true as its list argument,
                        // and adds 5 to prims unless it is type 3.
                        if (car2.x == xRes - 100 && car2.nextcar == null && car2.cartype != 4)
                        {
                            car2.nextcar = new car(car_List, true);
                            car2.nextcar.sprite = 0;
                            car2.nextcar.cartype = train[traincounter];
                            car2.nextcar.bonus = trainbonus[traincounter];
                            traincounter++;
                            if (traincounter == 17)
                            {
                                traincounter = 0;
                            }
                            if (car2.nextcar.cartype == 2)
                            {
                                make_turret2(-42, -25, car2.nextcar, (int)(firewait * 1.67f));
                                make_turret2(36, -25, car2.nextcar, firewait);
                            }
                            car2.nextcar.damage = 0;
                            car2.nextcar.firewait = 500;
                            car2.nextcar.x = xRes + 120;
                            car2.nextcar.y = 480;
                            car2.nextcar.carsp = 1;
                            car2.nextcar.xoff = 0.5f;
                            if (car2.nextcar.cartype != 3)
                            {
                                prims += 5;
                            }
                            if (car2.nextcar.cartype == 0)
                            {
                                car2.nextcar.carsp = 0;
                            }
                            if (car2.nextcar.cartype == 4)
                            {
                                car2.nextcar.carsp = 2;

                                make_turret2(51, -20, car2.nextcar, (int)(firewait / 1.5f));
                            }
                        }

                        // Wheel frames advance by (2.7 - xoff) / 3 per frame and wrap at 17.
                        // Collisions use wheelsprite / 5, which gives frames 0 to 3. With xoff
                        // 0.5, the wheels advance about 0.73 per frame.
                        car2.wheelsprite += (2.7f - car2.xoff) / 3;
                        if (car2.wheelsprite >= 17)
                        {
                            car2.wheelsprite = 0;
                        }

                        // wh1 and wh2 are hill_offset read 50 to either side of the car's x and
                        // clamped to -20 through 19. The car's y is 480 minus a quarter of their
                        // sum, so 12 and -4 give 478.
                        car2.wh1 = hill_offset((int)car2.x - 50);
                        if (car2.wh1 > 19)
                        {
                            car2.wh1 = 19;
                        }

                        if (car2.wh1 < -20)
                        {
                            car2.wh1 = -20;
                        }

                        car2.wh2 = hill_offset((int)car2.x + 50);
                        if (car2.wh2 > 19)
                        {
                            car2.wh2 = 19;
                        }

                        if (car2.wh2 < -20)
                        {
                            car2.wh2 = -20;
                        }

                        // sus1 and sus2 rise from 0 to 3 as the car's y passes 472, 484 and 496
                        // minus that wheel's offset; each later test overwrites the earlier ones.
                        // With wh1 = 12 and y 478, 460 < 478 gives 1 and 472 < 478 gives 2, but
                        // 484 < 478 fails, so sus1 is 2.
                        car2.sus1 = 0;
                        car2.sus2 = 0;

                        car2.y = 480 - (car2.wh1 + car2.wh2) / 4;

                        if (472 - (car2.wh1) < car2.y)
                        {
                            car2.sus1 = 1;
                        }

                        if (484 - (car2.wh1) < car2.y)
                        {
                            car2.sus1 = 2;
                        }

                        if (496 - (car2.wh1) < car2.y)
                        {
                            car2.sus1 = 3;
                        }

                        if (472 - (car2.wh2) < car2.y)
                        {
                            car2.sus2 = 1;

                        }

                        if (484 - (car2.wh2) < car2.y)
                        {
                            car2.sus2 = 2;
                        }

                        if (496 - (car2.wh2) < car2.y)
                        {
                            car2.sus2 = 3;
                        }

                        // barrelsp picks the coupling frame. It is 1000 with no follower.
                        // Otherwise it comes from the y gap to the follower: 0 within 2, 1 to 3
                        // when this car's y is larger by more than 2, 5 or 8, and 15 to 13 when it
                        // is smaller by the same steps. A y of 485 against 478 gives 2.
                        car2.barrelsp = 1000;

                        // xoff is the car's leftward step per frame. Type 4 slows by 0.01 a frame
                        // left of x 300 and speeds up right of it, up to 2.7. A car with a
                        // follower takes the follower's xoff each frame, so speed passes forward
                        // from the last car. The last car, unless it is type 4, speeds up by 0.02
                        // a frame once left of 540, up to 2.7.
                        if (car2.cartype == 4 && car2.x < 300)
                        {
                            car2.xoff = car2.xoff - 0.01f;
                        }
                        if (car2.cartype == 4 && car2.x > 300 && car2.xoff < 2.7f)
                        {
                            car2.xoff = car2.xoff + 0.01f;
                        }
                        if (car2.nextcar != null)
                        {
                            car2.xoff = car2.nextcar.xoff;
                            car2.barrelsp = 0;
                            car2.barrely = (car2.y + car2.nextcar.y) / 2;
                            if (car2.y > car2.nextcar.y + 2)
                            {
                                car2.barrelsp = 1;
                            }
                            if (car2.y > car2.nextcar.y + 5)
                            {
                                car2.barrelsp = 2;
                            }
                            if (car2.y > car2.nextcar.y + 8)
                            {
                                car2.barrelsp = 3;
                            }
                            if (car2.y < car2.nextcar.y - 2)
                            {
                                car2.barrelsp = 15;
                            }
                            if (car2.y < car2.nextcar.y - 5)
                            {
                                car2.barrelsp = 14;
                            }
                            if (car2.y < car2.nextcar.y - 8)
                            {
                                car2.barrelsp = 13;
                            }
                        }
                        else
                        {
                            if (car2.x < 540 && car2.xoff < 2.7f)
                            {
                                if (car2.cartype != 4)
                                {
                                    car2.xoff = car2.xoff + 0.02f;
                                }
                            }
                        }

                        // damage is the sum of what collision_enemy_bullet returns for each part
                        // this car type has: the tray unless type 4, the barrel and gun for type
                        // 1, the top unless type 3, the missile for type 4, and both wheels
                        // always. Each part the player collides with adds 250. Any damage at all
                        // plays s_dink.
                        damage = 0;

                        if (car2.cartype != 4)
                        {
                            damage = collision_enemy_bullet((int)car2.x, car2.y + 40, tray_im, 0, -car2.xoff);
                        }

                        if (car2.cartype == 1)
                        {
                            damage = damage + collision_enemy_bullet((int)car2.x, car2.y - 107 + car2.barreloff, bigbarrel_im, 0, -car2.xoff);
                        }

                        if (car2.cartype == 1)
                        {
                            damage = damage + collision_enemy_bullet((int)car2.x, car2.y - 74, big_gun_im, car2.sprite, -car2.xoff);
                        }

                        if (car2.cartype != 3)
                        {
                            damage = damage + collision_enemy_bullet((int)car2.x, car2.y + 5, cartop_im[car2.carsp], car2.sprite, -car2.xoff);
                        }


                        if (car2.cartype == 4)
                        {
                            damage = damage + collision_enemy_bullet((int)car2.x + 53,
                                                             car2.y - 87,
                                                             miss_im, car2.missp, -car2.xoff);
                        }

                        damage = damage + collision_enemy_bullet((int)car2.x - 50, 560 - car2.wh1, wheel_im, (int)(car2.wheelsprite / 5), -car2.xoff); // left
                        damage = damage + collision_enemy_bullet((int)car2.x + 50, 560 - car2.wh2, wheel_im, (int)(car2.wheelsprite / 5), -car2.xoff); // right

                        if (collide_player(wheel_im, (int)car2.x - 50, 560 - car2.wh1, (int)(car2.wheelsprite / 5)) ||
                           collide_player(wheel_im, (int)car2.x + 50, 560 - car2.wh2, (int)(car2.wheelsprite / 5)))
                        {
                            damage = damage + 250;
                        }

                        if (car2.cartype != 3 &&
                            collide_player(cartop_im[car2.carsp], (int)car2.x, car2.y + 5, car2.sprite))
                        {
                            damage = damage + 250;
                        }

                        if (car2.cartype == 1)
                        {

                            if (collide_player(bigbarrel_im, (int)car2.x, car2.y - 107 + car2.barreloff, 0))
                            {
                                damage = damage + 250;
                            }

                            if (collide_player(big_gun_im, (int)car2.x, car2.y - 74, car2.sprite))
                            {
                                damage = damage + 250;
                            }
                        }

                        if (car2.cartype == 4 && collide_player(miss_im, (int)car2.x + 53,
                                                 car2.y - 87, car2.missp))
                        {
                            damage = damage + 250;
                        }

                        if (damage > 0)
                        {
                            playsounds(s_dink);
                        }

                        car2.damage += damage;


                        // sprite shows wear in quarters of cardam for the car type. With cardam
                        // 400, damage over 100 gives 1, over 200 gives 2, over 300 gives 3, and
                        // over 400 destroys the car below.
                        car2.sprite = 0;

                        if (car2.damage > cardam[car2.cartype] / 4)
                        {
                            car2.sprite = 1;
                        }

                        if (car2.damage > (cardam[car2.cartype] / 4) * 2)
                        {
                            car2.sprite = 2;
                        }

                        if (car2.damage > (cardam[car2.cartype] / 4) * 3)
                        {
                            car2.sprite = 3;
                        }

                        car2.x = car2.x - car2.xoff;

                        // A car is removed when it passes x -150 or is destroyed. Only destruction
                        // scores points and makes debris.
                        if (car2.x < -150 || car2.damage > cardam[car2.cartype])
                        {

                            // A car destroyed at x 540 or more before it made a follower makes one
                            // now, 220 to its right, so the chain of cars continues. Type 4 is
                            // again excluded.
                            if (car2.x >= 540 && car2.nextcar == null && car2.cartype != 4)
                            {
                                car2.nextcar = new car(car_List, true);
                                car2.nextcar.sprite = 0;
                                car2.nextcar.cartype = train[traincounter];
                                car2.nextcar.bonus = trainbonus[traincounter];
                                traincounter++;
                                if (traincounter == 17)
                                {
                                    traincounter = 0;
                                }
                                if (car2.nextcar.cartype == 2)
                                {
                                    make_turret2(-42, -25, car2.nextcar, (int)(firewait * 1.67f));
                                    make_turret2(36, -25, car2.nextcar, firewait);
                                }
                                car2.nextcar.damage = 0;
                                car2.nextcar.firewait = 500;
                                car2.nextcar.x = car2.x + 220;
                                car2.nextcar.y = 480;
                                car2.nextcar.carsp = 1;
                                car2.nextcar.xoff = 0.5f;
                                if (car2.nextcar.cartype != 3)
                                {
                                    prims += 5;
                                }
                                if (car2.nextcar.cartype == 0)
                                {
                                    car2.nextcar.carsp = 0;
                                }
                                if (car2.nextcar.cartype == 4)
                                {
                                    car2.nextcar.carsp = 2;

                                    make_turret2(51, -20, car2.nextcar, (int)(firewait / 1.5f));
                                }
                            }

                            // Points go to score[hitfirst]. Types other than 3 and 4 give 1000, a
                            // popup and 5 to prims_hit. Type 4 gives 2500, a popup and 5 to
                            // prims_hit. Type 3 gives 250 with no popup and no hit count, matching
                            // the nothing it added to prims.
                            if (car2.damage > cardam[car2.cartype])
                            {
                                if (car2.cartype != 3 && car2.cartype != 4)
                                {
                                    score[hitfirst] = score[hitfirst] + 1000;
                                    make_score((int)car2.x - 5, car2.y - 20, 1000, hitfirst);
                                    prims_hit = prims_hit + 5;
                                }
                                else
                                {
                                    if (car2.cartype == 3)
                                    {
                                        score[hitfirst] = score[hitfirst] + 250;
                                    }
                                    else
                                    {
                                        score[hitfirst] = score[hitfirst] + 2500;
                                        make_score((int)car2.x - 5, car2.y - 20, 2500, hitfirst);
                                        prims_hit = prims_hit + 5;
                                    }
                                }

                                cc = 0; dd = 0;

                                make_explosion((int)car2.x - 50, car2.y - 20, 41);
                                make_explosion((int)car2.x + 50, car2.y - 20, 41);

                                // The debris is 81 small shards, then two runs of 40 pairs of big
                                // shards. The second run passes 17 and 18 as the sixth argument
                                // for type 0, where every other pass uses 5 and 6. Offsets are cc
                                // and dd times 2 to 6, so pieces land up to about 84 left and 192
                                // up from the car.
                                for (ee = 0; ee <= 80; ee++)
                                {
                                    cc = (int)BliXNA.Rnd(-14, 8);
                                    dd = (int)BliXNA.Rnd(-22, 5);
                                    make_shard((int)car2.x + cc * (BliXNA.Rand(2, 6)),
                                               car2.y + dd * (BliXNA.Rand(2, 6)) + 40,
                                               cc, dd, ee / 16, 0);
                                }

                                for (ff = 1; ff <= 40; ff++)
                                {
                                    cc = (int)BliXNA.Rnd(-14, 8);
                                    dd = (int)BliXNA.Rnd(-32, 5);
                                    make_big_shard((int)car2.x + cc * (BliXNA.Rand(2, 6)),
                                                   car2.y + dd * (BliXNA.Rand(2, 6)) + 40,
                                                   cc, dd, (int)BliXNA.Rnd(0, 7), 5,
                                                   BliXNA.Rand(1, 2));
                                    cc = (int)BliXNA.Rnd(-14, 8);
                                    dd = (int)BliXNA.Rnd(-32, 5);
                                    make_big_shard((int)car2.x + cc * (BliXNA.Rand(2, 6)),
                                                   car2.y + dd * (BliXNA.Rand(2, 6)) + 40,
                                                   cc, dd, (int)BliXNA.Rnd(0, 7), 6,
                                                   BliXNA.Rand(1, 2));
                                }

                                if (car2.cartype == 0)
                                {
                                    for (ggg = 1; ggg <= 40; ggg++)
                                    {
                                        cc = (int)BliXNA.Rnd(-14, 8);
                                        dd = (int)BliXNA.Rnd(-32, 5);
                                        make_big_shard((int)car2.x + cc * (BliXNA.Rand(2, 6)),
                                                       car2.y + dd * (BliXNA.Rand(2, 6)) + 40,
                                                       cc, dd, (int)BliXNA.Rnd(0, 7), 17,
                                                       BliXNA.Rand(1, 2));
                                        cc = (int)BliXNA.Rnd(-14, 8);
                                        dd = (int)BliXNA.Rnd(-32, 5);
                                        make_big_shard((int)car2.x + cc * (BliXNA.Rand(2, 6)),
                                                       car2.y + dd * (BliXNA.Rand(2, 6)) + 40,
                                                       cc, dd, (int)BliXNA.Rnd(0, 7), 18,
                                                       BliXNA.Rand(1, 2));
                                    }
                                }
                                else
                                {
                                    for (hh = 1; hh <= 40; hh++)
                                    {
                                        cc = (int)BliXNA.Rnd(-14, 8);
                                        dd = (int)BliXNA.Rnd(-32, 5);
                                        make_big_shard((int)car2.x + cc * (BliXNA.Rand(2, 6)),
                                                       car2.y + dd * (BliXNA.Rand(2, 6)) + 40,
                                                       cc, dd, (int)BliXNA.Rnd(0, 7), 5, BliXNA.Rand(1, 2));
                                        cc = (int)BliXNA.Rnd(-14, 8);
                                        dd = (int)BliXNA.Rnd(-32, 5);
                                        make_big_shard((int)car2.x + cc * (BliXNA.Rand(2, 6)),
                                                       car2.y + dd * (BliXNA.Rand(2, 6)) + 40,
                                                       cc, dd, (int)BliXNA.Rnd(0, 7), 6,
                                                       BliXNA.Rand(1, 2));
                                    }
                                }

                                bouncywheel bounce;

                                // The two wheels fly off left and right from where they touched
                                // the ground, at 560 minus each wheel's offset, with upward speeds
                                // of 8 to 15 and opposite spins. The bouncywheel loop below moves
                                // them.
                                bounce = new bouncywheel(bouncywheel_List, false);
                                bounce.x = car2.x - 50;
                                bounce.y = 560 - car2.wh1;
                                bounce.mx = BliXNA.Rnd(-6, -2);
                                bounce.my = BliXNA.Rnd(-15, -8);
                                bounce.msprite = BliXNA.Rnd(-1, -0.2f);

                                bounce = new bouncywheel(bouncywheel_List, false);
                                bounce.x = car2.x + 50;
                                bounce.y = 560 - car2.wh2;
                                bounce.mx = BliXNA.Rnd(+2, +6);
                                bounce.my = BliXNA.Rnd(-15, -8);
                                bounce.msprite = BliXNA.Rnd(0.2f, 1);

                                if (car2.bonus != 0)
                                {
                                    make_bonuses((int)car2.x - 50, car2.y, car2.bonus);
                                }

                                rumbleFromEnvironment(rumbleStyle_medExplosion);
                            }

                            // carDelete runs both for cars that were destroyed and for cars that
                            // simply passed x -150.
                            carDelete(car2, true);
                        }
                    }

                    car_List.Update();

                    foreach (enemy enemy in enemy_List.list)
                    {
                        // Adds one per enemy to enemy_active at that enemy's sprite. No entry is
                        // cleared in this method.
                        enemy_active[enemy.sprite]++;
                    }

                    foreach (bouncywheel bouncywheel in bouncywheel_List.list)
                    {
                        // Gravity adds 0.4 to my each frame. When a wheel is below 570 minus the
                        // hill offset under it and still falling, my is reversed and cut to 80%,
                        // so 10 becomes -8. sprite turns by mx / 15 and is wrapped into 0 to 3,
                        // and wheels outside x -50 to 700 are removed.
                        bouncywheel.x = bouncywheel.x + bouncywheel.mx;
                        bouncywheel.y = bouncywheel.y + bouncywheel.my;
                        bouncywheel.my = bouncywheel.my + 0.4f;

                        if (bouncywheel.y > 570 - hill_offset((int)bouncywheel.x) && bouncywheel.my > 0)
                        {
                            bouncywheel.my = -(bouncywheel.my * 0.8f);
                        }

                        bouncywheel.sprite = bouncywheel.sprite + bouncywheel.mx / 15;

                        if ((int)bouncywheel.sprite < 0)
                        {
                            bouncywheel.sprite = bouncywheel.sprite + 4;
                        }
                        if ((int)bouncywheel.sprite > 3)
                        {
                            bouncywheel.sprite = bouncywheel.sprite - 4;
                        }
                        if (bouncywheel.x < -50 || bouncywheel.x > 700)
                        {
                            bouncywheel.Delete(true);
                        }
                    }

                    bouncywheel_List.Update();

                    /// BACKGROUNDS ///

                    update_back_elements();

                    foreach (mMoon moon in moon_List.list)
                    {
                        // Sprites 8 and 9 form a chain. When one's centre, x plus half its width,
                        // equals xRes, it makes one more sprite-9 moon at xRes + 60 with the same
                        // speed, and trigger keeps this to once per moon. A moon is removed when
                        // more than half of it is past the left or top edge.
                        moon.x = moon.x + moon.mx;
                        moon.y = moon.y + moon.my;

                        if (moon.sprite == 8 || moon.sprite == 9)
                        {
                            if ((int)moon.x + Graphics.ImageWidth(moon_im[moon.sprite]) / 2 == xRes)
                                if (moon.trigger == 0)
                                {
                                    moon.trigger = 1;
                                    mooned = new mMoon(moon_List, true);
                                    mooned.sprite = 9;
                                    mooned.y = moon.y;
                                    mooned.x = xRes + 60;
                                    mooned.mx = moon.mx;
                                    mooned.infront = 1;
                                }
                        }

                        if (moon.x < -Graphics.ImageWidth(moon_im[moon.sprite]) / 2 ||
                           moon.y < -Graphics.ImageHeight(moon_im[moon.sprite]) / 2)
                        {
                            moon.Delete(true);
                        }
                    }

                    moon_List.Update();

                    if (Variables.Level >= 10 && Variables.Level < 15)
                    {
                        // On levels 10 to 14, three water images scroll. Odd wateroff entries 1, 3
                        // and 5 advance by layerxoff of layers 1 to 3, and even entries 2, 4 and 6
                        // by 1.15 times that, each wrapped by the image width. The stored value is
                        // cut to a whole number before each add.
                        for (i = 1; i <= 3; i++)
                        {
                            wateroff[i * 2 - 1] = (int)wateroff[i * 2 - 1] + layerxoff[i];
                            if (wateroff[i * 2 - 1] > Graphics.ImageWidth(water_im[i]))
                            {
                                wateroff[i * 2 - 1] = (int)wateroff[i * 2 - 1] - Graphics.ImageWidth(water_im[i]);
                            }
                            wateroff[i * 2] = (int)wateroff[i * 2] + layerxoff[i] * 1.15f;
                            if (wateroff[i * 2] > Graphics.ImageWidth(water_im[i]))
                            {
                                wateroff[i * 2] = (int)wateroff[i * 2] - Graphics.ImageWidth(water_im[i]);
                            }
                        }
                    }


                    /// PARACHUTERS ///

                    foreach (parachuter parachuter in parachuter_List.list)
                    {
                        // A parachuter's count drives it. It falls with my growing 0.2 a frame for
                        // 50 frames; after that my is lowered by 0.4 a frame while above 2. At
                        // count 50 it gains a random leftward mx of 1 to 2. Below count 21 the
                        // frame cycles 0, 1, 2, 1 in 5-frame steps; later it steps up every 7
                        // frames to 10. chute grows every 4 frames up to 5 and restarts at 0 at
                        // count 45.
                        parachuter.x = parachuter.x + parachuter.mx;
                        parachuter.y = parachuter.y + parachuter.my;

                        // On levels 10 to 14, a parachuter that falls below y 570 makes one small
                        // splash, and splash keeps it to one.
                        if (Variables.Level >= 10 && Variables.Level < 15 && parachuter.y > 570
                           && parachuter.splash == 0)
                        {
                            parachuter.splash = 1;
                            make_little_splash((int)parachuter.x);
                        }

                        parachuter.count = parachuter.count + 1;

                        if (parachuter.count == 20)
                        {
                            parachuter.frame = 3;
                        }

                        if (parachuter.count == 45)
                        {
                            parachuter.chute = 0;
                        }
                        if (parachuter.count == 50)
                        {
                            parachuter.mx = BliXNA.Rnd(-2, -1);
                        }
                        sprite_skip = parachuter.count % 4;
                        if (sprite_skip == 0 && parachuter.chute < 5)
                        {
                            parachuter.chute = parachuter.chute + 1;
                        }
                        if (parachuter.count > 20)
                        {
                            sprite_skip = parachuter.count % 7;
                            if (sprite_skip == 0 && parachuter.frame < 10)
                            {
                                parachuter.frame = parachuter.frame + 1;
                            }
                        }
                        else
                        {
                            sprite_skip = Math.Abs(parachuter.count) % 20;
                            parachuter.frame = 1;
                            if (sprite_skip < 5)
                            {
                                parachuter.frame = 0;
                            }
                            if (sprite_skip >= 10 && sprite_skip < 15)
                            {
                                parachuter.frame = 2;
                            }
                        }
                        if (parachuter.count < 50)
                        {
                            parachuter.my = parachuter.my + 0.2f;
                        }
                        else
                        {
                            if (parachuter.my > 2)
                            {
                                parachuter.my = parachuter.my - 0.4f;
                            }
                        }
                        if (parachuter.x < -50 || parachuter.y > 700)
                        {
                            parachuter.Delete(true);
                        }
                    }

                    parachuter_List.Update();

                    enemyUpdate();

                    groundenemy();

                    // spinster counts 0 to 27 and paces the type-5 shot's smoke. podcounter steps
                    // by 0.5 and wraps at 60, a 120-frame cycle. podoffset is the sint table at
                    // (int)podcounter × 6, indices 0 to 354, times 40. The foreground pop-up
                    // further down tests podcounter == 1, once per cycle.
                    spinster = (spinster + 1) % 28;
                    podcounter = (podcounter + 0.5f) % 60;

                    podoffset = (int)(sint[(int)podcounter * 6] * 40);

                    demo_time_left = demoTimeTotal - gameTime.TotalGameTime;

                    /// PLAYER ///

                    {

                        // Two passes over players 1 and 2. The first reads input, updates each
                        // player, and looks for pad presses that can bring in an inactive player.
                        // The second applies joins, life loss, movement, firing and frame changes.
                        gotone = false;

                        // turn on / off players
                        chosen = 0;
                        // player is not declared in this method. get_keys and firebullet are
                        // called while it names the player being processed.
                        for (player = 1; player <= 2; player++)
                        {
                            get_keys();

                            players[player - 1].Update();
                            // While at least one player is inactive, an A, B, X, Y or Start hit on
                            // pads 0 to 3 that is not already in playerIndex marks press_fire for
                            // each inactive player able to join, and records the pad in chosen.
                            // The break stops the pad search at the first such pad. This check
                            // runs in both passes of the loop.
                            if (!players[0].IsActive || !players[1].IsActive) // only in mode
                            {
                                for (p = 1; p < 3; p++)
                                {
                                    if (!players[p - 1].IsActive && players[p - 1].AbleToJoin)
                                    {
                                        for (padIndex = 0; padIndex < 4; padIndex++)
                                        {
                                            if (Joy.Hit(Buttons.A, padIndex) ||
                                               Joy.Hit(Buttons.B, padIndex) ||
                                               Joy.Hit(Buttons.X, padIndex) ||
                                               Joy.Hit(Buttons.Y, padIndex) ||
                                               Joy.Hit(Buttons.Start, padIndex))
                                            {
                                                if (!playerIndex.Contains(padIndex))
                                                {
                                                    press_fire[p] = true;
                                                    chosen = padIndex;
                                                    gotone = true;
                                                    break;
                                                }

                                            }
                                        }
                                    }
                                }

                            }
                        }

                        for (player = 1; player <= 2; player++)
                        {
                            // if false starts to fly - ta da!
                            if (gotone)
                            {
                                // A marked player joins with the chosen pad only while a credit
                                // remains and deathcounter is 0 or between 113 and 849, the
                                // continue countdown. Joining spends a credit, zeroes that
                                // player's score, and sets dead to 200, so control starts once it
                                // drops below 200. A join during the countdown sets deathcounter
                                // to timerMax.
                                if (!players[player - 1].IsActive && credits > 0 && press_fire[player])
                                {
                                    if (deathcounter == 0 || (deathcounter > 112 && deathcounter < 850))
                                    {

                                        playerIndex[player - 1] = chosen;
                                        players[player - 1].Join((PlayerIndex)chosen);

                                        score[player] = 0;
                                        credits--;
                                        dead[player] = 200;
                                        if (deathcounter > 0)
                                        {
                                            deathcounter = timerMax;
                                        }
                                    }

                                }
                            }

                            // A non-zero flsh counts up each frame and drops back to 0 on reaching
                            // 5, 11 or 17. Started at 1, it therefore runs for 4 frames.
                            if (flsh[player] > 0)
                            {
                                flsh[player]++;
                                if (flsh[player] == 5 || flsh[player] == 11 || flsh[player] == 17)
                                {
                                    flsh[player] = 0;
                                }
                            }

                            // When dead reaches 270, a life is taken. With no lives left, the
                            // player is killed and its pad is moved from playerIndex to
                            // highscorePlayerIndex, with playerIndex set to -1 so the pad counts
                            // as free for joining. dead then counts down each frame, and the
                            // player is controllable only below 200.
                            if (dead[player] == 270)
                            {
                                if (players[player - 1].Lives > 0)
                                {
                                    players[player - 1].Lives -= 1;

                                    // Reaching exactly 9 lives turns off counteractive for player
                                    // + 1 and calls updatecounters.
                                    if (players[player - 1].Lives == 9)
                                    {
                                        counteractive[player + 1] = 0;
                                        updatecounters();
                                    }
                                }
                                else
                                {
                                    players[player - 1].Kill();
                                    int px = player - 1;
                                    highscorePlayerIndex[px] = playerIndex[px];
                                    playerIndex[px] = -1;
                                }
                            }

                            if (dead[player] > 0)
                            {
                                dead[player]--;
                            }

                            if (players[player - 1].IsActive && dead[player] < 200)
                            {

                                // weapon_count drains by one each frame unless NoFire is set.
                                // Below 2 it is zeroed and weapon returns to 1. A star adds 1250,
                                // so a pickup lasts about 1250 frames of play with NoFire at 0.
                                is_moving[player] = 0;
                                if (Variables.NoFire == 0)
                                {
                                    weapon_count[player]--;
                                }

                                if (weapon_count[player] < 2)
                                {
                                    weapon_count[player] = 0;
                                    weapon[player] = 1;
                                }


                                // The reset is tested before the raise, so any value above 1
                                // becomes 10 this frame and 0 on the next: 5 becomes 10 now and 0
                                // one frame later. Both steps happen only while light_on_off is 1,
                                // and the entries at player + 2 and player + 4 follow the player's
                                // own.
                                if (lightning[player] == 10 && light_on_off == 1)
                                {
                                    lightning[player] = 0;
                                    lightning[player + 2] = 0;
                                    lightning[player + 4] = 0;
                                }


                                if (lightning[player] > 1 && light_on_off == 1)
                                {
                                    lightning[player] = 10;
                                    lightning[player + 2] = 10;
                                    lightning[player + 4] = 10;
                                }

                                // move
                                if (press_up[player] > 0 && y[player] > -10 && y[player] + vertscroll > -10)
                                {
                                    // Up is allowed while y[player] and y[player] + vertscroll are
                                    // both above -10, and down while y[player] is below 540 and
                                    // y[player] + vertscroll below 439. Up lowers frame toward 0
                                    // and down raises it toward 39. Left and right move only while
                                    // x[player] is above 5 or below xRes - 70.
                                    y[player] = y[player] - press_up[player];
                                    if (frame[player] > 0)
                                    {
                                        frame[player]--;
                                    }
                                    is_moving[player] = 1;
                                }

                                if (press_down[player] > 0
                                     && y[player] < 540
                                     && y[player] + vertscroll < 439)
                                {
                                    y[player] = y[player] + Convert.ToInt32(press_down[player]);
                                    if (frame[player] < 39)
                                    {
                                        frame[player]++;
                                    }
                                    is_moving[player] = 1;
                                }

                                if (press_left[player] > 0 && x[player] > 5)
                                    x[player] = x[player] - Convert.ToInt32(press_left[player]);


                                if (press_right[player] > 0 && x[player] < xRes - 70)
                                    x[player] = x[player] + Convert.ToInt32(press_right[player]);


                                // shoot

                                if (shooting[player] == 31)
                                {
                                    // Weapons 5 and 9 fire a second shot on the frame after the
                                    // first. The press sets shooting to 32, the decrement at the
                                    // end of the frame makes it 31, and this test fires at the
                                    // start of the next frame.
                                    if (weapon[player] == 5 || weapon[player] == 9)
                                    {
                                        firebullet();
                                    }
                                }

                                if (press_fire[player] || tofire[player])
                                {
                                    // shooting is the cooldown; a shot needs it at 0 and NoFire at
                                    // 0. It is set to 4, or to 32 for weapons 5 and 9, or to 20
                                    // for weapon 4. A buffered press in tofire fires the same way
                                    // as a held button.
                                    if (shooting[player] == 0 && Variables.NoFire == 0)
                                    {
                                        firebullet();
                                        shooting[player] = 4;
                                        buttondown[player] = true;
                                        tofire[player] = false;
                                        if (weapon[player] == 5 || weapon[player] == 9)
                                        {
                                            shooting[player] = 32;
                                        }
                                        if (weapon[player] == 6)
                                        {
                                            shooting[player] = 4;
                                        }
                                        if (weapon[player] == 4)
                                        {
                                            shooting[player] = 20;
                                        }
                                    }
                                }

                                if (cheating_Autoplay)
                                {
                                    // With cheating_Autoplay, weapon is set to 2 and a shot is
                                    // fired on every frame, on top of the normal checks.
                                    weapon[player] = 2;
                                    firebullet();
                                }

                                // Weapon 4 fires again whenever the cooldown is a non-zero
                                // multiple of 4. The press sets 20 just above, so the first frame
                                // fires twice, and shots follow at 16, 12, 8 and 4, six in all.
                                if (weapon[player] == 4 && shooting[player] % 4 == 0 && shooting[player] != 0)
                                {
                                    firebullet();
                                }

                                // A press that begins while the cooldown runs is kept in tofire
                                // and fired when shooting reaches 0. buttondown stays true while
                                // the button is held.
                                if (press_fire[player] && !(buttondown[player]) && shooting[player] > 0)
                                {
                                    tofire[player] = true;
                                }
                                if (!press_fire[player])
                                {
                                    buttondown[player] = false;
                                }

                                // not rapid fire
                                if (weapon[player] == 7 || weapon[player] == 3)
                                {
                                    // Clearing shooting and buttondown each frame lets these two
                                    // weapons fire on every frame the button is held.
                                    shooting[player] = 0;
                                    buttondown[player] = false;
                                }


                                // While the button stays held, a cooldown of 1 is pushed back to 2
                                // and the decrement returns it to 1, so it never reaches 0 and
                                // holding does not refire. Releasing clears buttondown and lets
                                // the cooldown finish.
                                if (shooting[player] == 1 && buttondown[player])
                                {
                                    shooting[player] = 2;
                                }

                                if (shooting[player] > 0)
                                {
                                    shooting[player]--;
                                }

                                // turn back if not moving
                                if (is_moving[player] == 0)
                                {
                                    // With no vertical movement, frame moves one step a frame back
                                    // to 20. The ship images use frame / 8, so 20 shows image 2 of
                                    // 0 to 4.
                                    if (frame[player] < 20)
                                    {
                                        frame[player]++;
                                    }


                                    if (frame[player] > 20)
                                    {
                                        frame[player]--;
                                    }
                                }
                            }
                        }

                        recordupto++;

                        /// VERTICAL SCROLL ///

                        xcalc = 0;
                        // The target for vertscroll is minus a fifth of the y being followed: the
                        // average of both with two players, otherwise the active player's, and
                        // y[1] when neither is active. A y of 300 gives -60. vertscroll moves one
                        // step a frame toward the target and is kept between -100 and 0.
                        if (players[0].IsActive && players[1].IsActive)
                        {
                            xcalc = ((y[1] + y[2]) / 2);
                        }
                        else
                        {
                            if (players[1].IsActive)
                            {
                                xcalc = y[2];
                            }
                            else
                            {
                                xcalc = y[1];
                            }
                        }

                        ycalc = vertscroll;

                        angle = -(int)(xcalc / 5);

                        if (players[0].IsActive && players[1].IsActive)
                        {
                            // With two players, one near the top (y + vertscroll below 120)
                            // pressing up sets the target one step up, and one near the bottom
                            // (above 400) pressing down sets it one step down, provided the other
                            // player is not at the opposite edge.
                            if ((y[1] + vertscroll < 120 && y[2] + vertscroll < 439 && press_up[1] > 0) ||
                            (y[2] + vertscroll < 120 && y[1] + vertscroll < 439 && press_up[2] > 0))
                            {
                                angle = vertscroll + 1;
                            }
                            if ((y[1] + vertscroll > 400 && y[2] + vertscroll > 10 && press_down[1] > 0) ||
                                (y[2] + vertscroll > 400 && y[1] + vertscroll > 10 && press_down[2] > 0))
                            {
                                angle = vertscroll - 1;
                            }
                        }

                        if (angle > vertscroll)
                        {
                            vertscroll++;
                        }
                        if (angle < vertscroll)
                        {
                            vertscroll--;
                        }

                        if (vertscroll < -100)
                            vertscroll = -100;


                        if (vertscroll > 0)
                            vertscroll = 0;


                        // If after the step a player's y + vertscroll leaves the band from 10 to
                        // 439, vertscroll is put back to its value before the step, ycalc. This
                        // always applies for player 1; for player 2 it applies only when the step
                        // moved toward that edge.
                        if (players[0].IsActive && players[1].IsActive)
                        {
                            if (((y[1] + vertscroll) < 10) ||
                                ((y[2] + vertscroll) < 10 && vertscroll < ycalc))
                            {
                                vertscroll = (int)ycalc;
                            }

                            if (((y[1] + vertscroll) > 439) ||
                                    ((y[2] + vertscroll) > 439 && vertscroll > ycalc))
                                {
                                    vertscroll = (int)ycalc;
                                }
                        }

                        if (wire_slam > 0)
                        {
                            // wire_slam counts down to 0. The shot types 6 to 14 below set it to 6
                            // on contact with dot_im.
                            wire_slam--;
                        }

                        /// PLAYER SHOTS ///

                        foreach (playershot playershot in playershot_List.list)
                        {

                            // disabled is cleared for every shot at the start of each frame,
                            // before the shot moves and ages.
                            playershot.disabled = 0;
                            playershot.x = playershot.x + playershot.mx;
                            playershot.y = playershot.y + playershot.my;

                            playershot.age = playershot.age + 1;

                            if (playershot.shottype == 1 || playershot.shottype == 2)
                            {
                                // Shot types 1 and 2 fly level once older than 6 frames.
                                if (playershot.age > 6)
                                {
                                    playershot.my = 0;
                                }
                            }

                            if (playershot.shottype == 5)
                            {
                                // Type 5 curves. From age 4 to 12, mx rises and my falls by 1 a
                                // frame; after age 13, any upward my is wound back while mx keeps
                                // rising. frame follows age: 1 from 4 to 12, 2 from 5 to 9, 3 at 6
                                // and 7, 4 after 15, else 0. After age 8 it leaves two smoke rings
                                // on frames where spinster is a multiple of 3.
                                if (playershot.age > 3 && playershot.age < 13)
                                {
                                    playershot.mx++;
                                    playershot.my--;
                                }
                                playershot.frame = 0;
                                if (playershot.age > 3 && playershot.age < 13)
                                {
                                    playershot.frame = 1;
                                }
                                if (playershot.age > 4 && playershot.age < 10)
                                {
                                    playershot.frame = 2;
                                }
                                if (playershot.age > 5 && playershot.age < 8)
                                {
                                    playershot.frame = 3;
                                }
                                if (playershot.age > 15)
                                {
                                    playershot.frame = 4;
                                }
                                if (playershot.age > 8 && spinster % 3 == 0)
                                {
                                    make_smoke_ring((int)(playershot.x - (20 + playershot.mx * 1.5f)), playershot.y, 0, 4, 1);
                                    make_smoke_ring(playershot.x - 20, playershot.y, 0, 4, 1);
                                }
                                if (playershot.age > 13 && playershot.my < 0)
                                {
                                    playershot.my++;
                                    playershot.mx++;
                                }
                            }

                            if (playershot.shottype > 5 && playershot.shottype < 15)
                            {
                                // Types 6 to 14 change as they fly: every third frame both
                                // shottype and mx rise by 1, so a type-6 shot becomes type 15 by
                                // about age 27 and leaves these checks. While in range, it sets
                                // wire_slam when it overlaps dot_im at pyx, pyy or 32 below. It
                                // also removes any enemy shot it overlaps, except types 3 and 4,
                                // leaving a flash that moves left.
                                if (Graphics.ImagesCollide(dot_im, pyx, pyy, 0,
                                                     bullet_im[playershot.shottype],
                                                     playershot.x, playershot.y + vertscroll,
                                                     playershot.frame) ||
                                    Graphics.ImagesCollide(dot_im, pyx, pyy + 32, 0,
                                                     bullet_im[playershot.shottype],
                                                     playershot.x, playershot.y + vertscroll,
                                                     playershot.frame))
                                {
                                    wire_slam = 6;
                                }

                                if (playershot.age % 3 == 0)
                                {
                                    playershot.mx++;
                                }

                                if (playershot.age % 3 == 0)
                                {
                                    playershot.shottype++;
                                }
                                foreach (enemyshot enemyshot2 in enemyshot_List.list)
                                {
                                    if (enemyshot2.shottype != 3 &&
                                        Graphics.ImagesCollide(enemybullet_im[enemyshot2.shottype],
                                                         (int)enemyshot2.x, (int)enemyshot2.y, 0,
                                                         bullet_im[playershot.shottype],
                                                         playershot.x, playershot.y,
                                                         0) &&
                                        enemyshot2.shottype != 4)
                                    {
                                        flash = new flash(flash_List, false);
                                        flash.x = enemyshot2.x;
                                        flash.y = (int)enemyshot2.y;
                                        flash.frame = 0;
                                        flash.xmove = -2;
                                        enemyshot2.Delete(true);
                                    }
                                }

                                enemyshot_List.Update();

                            }

                            // A shot is removed outside x -40 to xRes + 20 or y -20 to 640. It is
                            // also removed by age while its player's current weapon is 5 (after 18
                            // frames) or 9 (after 25).
                            if (playershot.x > xRes + 20 ||
                                playershot.x < -40 ||
                                playershot.y < -20 ||
                                playershot.y > 640 ||

                                (weapon[playershot.fromplayer] == 5 && playershot.age > 18) ||
                                (weapon[playershot.fromplayer] == 9 && playershot.age > 25))
                            {

                                playershot.Delete(true);
                            }
                        }

                        playershot_List.Update();

                        /// ENEMY SHOTS ///

                        foreach (enemyshot enemyshot2 in enemyshot_List.list)
                        {

                            enemyshot2.x = enemyshot2.x + enemyshot2.mx;
                            enemyshot2.y = enemyshot2.y + enemyshot2.my;

                            // Type 3 falls, with my growing 0.1 a frame. On levels 10 to 14 it
                            // splashes and is removed below y 580; continue then skips the rest of
                            // the checks for it.
                            if (enemyshot2.shottype == 3)
                            {
                                enemyshot2.my = enemyshot2.my + 0.1f;
                                if (Variables.Level > 9 && Variables.Level < 15 && enemyshot2.y > 580)
                                {
                                    make_little_splash((int)enemyshot2.x);
                                    enemyshot2.Delete(true);
                                    continue;
                                }
                            }

                            if (enemyshot2.shottype == 1)
                            {
                                // Type 1 cycles frame 0 to 39, and collisions use frame / 2.
                                enemyshot2.frame = (enemyshot2.frame + 1) % 40;
                            }

                            // A shot is removed outside x -240 to 860 plus wideScreenOffset() or y
                            // -200 to 800, or when collide_player reports a hit.
                            if (enemyshot2.x > 860 + wideScreenOffset() ||
                                enemyshot2.x < -240 ||
                                enemyshot2.y < -200 ||
                                enemyshot2.y > 800 ||

                                collide_player(enemybullet_im[enemyshot2.shottype],
                                               (int)enemyshot2.x, (int)enemyshot2.y, enemyshot2.frame / 2))
                            {

                                enemyshot2.Delete(true);
                            }
                        }

                        enemyshot_List.Update();

                        foreach (enemy_zap enemy_zap in enemy_zap_List.list)
                        {
                            // A zap lasts two frames: on its first it is marked old and tested
                            // against the players, and on its second it is removed.
                            if (enemy_zap.old == 1)
                            {
                                enemy_zap.Delete(true);
                            }
                            else
                            {
                                enemy_zap.old = 1;
                                collide_player(enemy_lightning_im, enemy_zap.x, enemy_zap.y, enemy_zap.frame);
                            }
                        }

                        enemy_zap_List.Update();

                        /// SHARDS ///

                        foreach (shard shard in shard_List.list)
                        {
                            // Shards move down by half of my each frame. Gravity adds 1 to my,
                            // except for sprite 0 at frames 6 to 11. On levels 10 to 14, a shard
                            // with a sprite other than 0 splashes once below y 540.
                            shard.x = shard.x + shard.mx;
                            shard.y = shard.y + shard.my / 2;

                            if (Variables.Level >= 10 && Variables.Level < 15 && shard.sprite != 0 &&
                               shard.y > 540 && shard.splash == 0)
                            {
                                shard.splash = 1;
                                make_little_splash(shard.x);
                            }

                            if (!(shard.sprite == 0 && (shard.frame >= 6 && shard.frame <= 11)))
                            {
                                shard.my = shard.my + 1;
                            }

                            shard.counter = shard.counter + 1;

                            // counter wraps to 0 at speed. Typeof 1 steps frame forward from 0 to
                            // 7 on each wrap, and typeof 2 steps it backward from 7 to 0.
                            if (shard.counter >= shard.speed)
                            {
                                shard.counter = 0;
                            }

                            switch (shard.@typeof)
                            {
                                case 1:
                                    if (shard.counter == 0)
                                    {
                                        shard.frame++;
                                        if (shard.frame == 8)
                                        {
                                            shard.frame = 0;
                                        }
                                    }
                                    break;
                                case 2:
                                    if (shard.counter == 0)
                                    {
                                        shard.frame--;
                                        if (shard.frame == -1)
                                        {
                                            shard.frame = 7;
                                        }
                                    }
                                    break;
                            }
                            // A typeof-0 shard at frame 16 turns to frame 17 at counter 10 and is
                            // removed at counter 20, or when it leaves x -40 to 760 or y -150 to
                            // 600.
                            if (shard.@typeof == 0 && shard.counter == 10 && shard.frame == 16)
                            {
                                shard.frame = 17;
                            }

                            if (shard.x > 760 || shard.x < -40 ||
                               shard.y > 600 || shard.y < -150 ||
                               (shard.@typeof == 0 && shard.counter == 20 && shard.frame == 17))
                            {
                                shard.Delete(true);
                            }
                        }

                        shard_List.Update();

                        /// SMOKE RING ///
                        foreach (smoke_ring smoke_ring in smoke_ring_List.list)
                        {
                            // Smoke rings drift left by xoff. frame steps every 5 frames, or every
                            // 2 for sprite 4, and the ring is removed at frame 6, or at 7 for
                            // sprite 4.
                            smoke_ring.x = smoke_ring.x - smoke_ring.xoff;
                            smoke_ring.cnt = smoke_ring.cnt + 1;
                            if (smoke_ring.cnt == 5 || (smoke_ring.sprite == 4 && smoke_ring.cnt == 2))
                            {
                                smoke_ring.cnt = 0;
                                smoke_ring.frame = smoke_ring.frame + 1;
                            }

                            if ((smoke_ring.frame == 6 && smoke_ring.sprite != 4) || smoke_ring.frame == 7)
                            {
                                smoke_ring.Delete(true);
                            }
                        }

                        smoke_ring_List.Update();

                        foreach (waterfall waterfall1 in waterfall_List.list)
                        {
                            // Waterfalls scroll with layer 1 and waterfall2 pieces with layer 3.
                            // offs cycles 0 to 157 in steps of 3 and 0 to 88 in steps of 2. Both
                            // are removed past x -50.
                            waterfall1.x = waterfall1.x - layerxoff[1];
                            waterfall1.offs = (waterfall1.offs + 3) % 158;
                            if (waterfall1.x < -50)
                            {
                                waterfall1.Delete(true);
                            }
                        }

                        waterfall_List.Update();

                        foreach (waterfall2 waterfall3 in waterfall2_List.list)
                        {
                            waterfall3.x = waterfall3.x - layerxoff[3];
                            waterfall3.offs = (waterfall3.offs + 2) % 89;
                            if (waterfall3.x < -50)
                            {
                                waterfall3.Delete(true);
                            }
                        }

                        waterfall2_List.Update();


                        /// FLASH ///

                        foreach (flash flash2 in flash_List.list)
                        {

                            // Flashes are removed at frame 12, 24 or 36, so each plays one
                            // 12-frame run. A flash started at 0 ends at 12, and one started at 12
                            // ends at 24.
                            flash2.x = flash2.x + flash2.xmove;

                            flash2.frame = flash2.frame + 1;

                            if (flash2.frame == 12 || flash2.frame == 24 || flash2.frame == 36)
                            {
                                flash2.Delete(true);
                            }
                        }

                        flash_List.Update();

                        // SCORE // 
                        foreach (scores scores in scores_List.list)
                        {
                            // Each score popup slides 2.85 left per frame for 50 frames, 142.5 in
                            // all, then is removed.
                            scores.x = scores.x - 2.85f;
                            scores.life = scores.life + 1;

                            if (scores.life >= 50)
                            {
                                scores.Delete(true);
                            }
                        }

                        scores_List.Update();

                        /// TURRETS ///

                        foreach (turret turret in turret_List.list)
                        {
                            // A turret follows its parent's x and y plus its offsets and is
                            // removed once it has no parent. extend climbs back to 20, one per
                            // frame, after a shot sets it to 10, and firetimer counts down. A shot
                            // needs extend 20, firetimer 0, the parent's oktofire, and the angle
                            // within 2 of the aim.
                            if (turret.parent != null)
                            {
                                if (turret.extend < 20)
                                {
                                    turret.extend = turret.extend + 1;
                                }

                                if (turret.firetimer > 0)
                                {
                                    turret.firetimer = turret.firetimer - 1;
                                }

                                turret.x = turret.xoff + (int)turret.parent.x;
                                turret.y = turret.yoff + (int)turret.parent.y;

                                // chosen names the player aimed at, 1 or 2, or 0 for none. It is
                                // picked at random when 0 and both players can be aimed at, forced
                                // to the only player available, and cleared when neither is active
                                // with dead at most 200.
                                if (turret.chosen == 0 && (Convert.ToInt32(players[0].IsActive) & dead[1]) < 200 && (Convert.ToInt32(players[1].IsActive) & dead[2]) < 200)
                                {
                                    turret.chosen = BliXNA.Rand(1, 2);
                                }

                                if (((Convert.ToInt32(players[0].IsActive)) & dead[1]) < 200)
                                {
                                    if (!players[1].IsActive || dead[2] > 200)
                                    {
                                        turret.chosen = 1;
                                    }
                                }

                                if (((Convert.ToInt32(players[1].IsActive)) & dead[2]) < 200)
                                {
                                    if (!players[0].IsActive || dead[1] > 200)
                                    {
                                        turret.chosen = 2;
                                    }
                                }

                                if (!players[0].IsActive || dead[1] > 200)
                                {
                                    if (!players[1].IsActive || dead[2] > 200)
                                    {
                                        turret.chosen = 0;
                                    }
                                }

                                if (turret.chosen != 0)
                                {
                                    // ycalc is the turret's y minus the target's, flipped because
                                    // screen y grows downward; the target point is 26 right of x
                                    // and 20 above y of that player. BliXNA.ATan's result is moved
                                    // into 0 to 360 by adding 180 when the target is to the left
                                    // and 360 when it is to the right and not above. A result of
                                    // -30 for a target to the right and below becomes 330.
                                    ycalc = turret.y - y[turret.chosen] - 20;
                                    xcalc = (x[turret.chosen] + 26) - turret.x;

                                    th = 0;
                                    if (xcalc != 0)
                                    {
                                        th = (int)(BliXNA.ATan(ycalc / xcalc));
                                        if ((x[turret.chosen] + 26) < turret.x)
                                        {
                                            if (y[turret.chosen] - 20 < turret.y)
                                            {
                                                th = th + 180;
                                            }
                                            else
                                            {
                                                th = th + 180;
                                            }
                                        }
                                        else
                                        {
                                            if (y[turret.chosen] - 20 >= turret.y)
                                            {
                                                th = th + 360;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        th = 0;
                                    }

                                    // ty, the turn still needed, is wrapped into -180 to 180 so
                                    // the turret turns the short way. An angle of 350 and a target
                                    // of 10 give 340, which wraps to -20, so the angle rises by 2
                                    // a frame through 360 to 10.
                                    ty = (int)(turret.angle) - th;
                                    for (; ty > 180; ty = ty - 360) { }
                                    for (; ty < -180; ty = ty + 360) { }

                                    if (ty < -2)
                                    {
                                        turret.angle += 2;
                                    }
                                    else
                                    {
                                        if (ty > 2)
                                        {
                                            turret.angle -= 2;
                                        }
                                        else
                                        {
                                            if (turret.extend == 20 && turret.firetimer == 0 && turret.parent.oktofire == 1)
                                            {
                                                turret.extend = 10;
                                                // firetimer is set to firewait × difficulty × 2, and
                                                // chosen is cleared so a target is picked again next
                                                // frame. The shot starts 35 out along the angle and
                                                // moves at 1.5 × shotspeed.
                                                turret.firetimer = (int)((turret.firewait) * difficulty * 2);

                                                turret.chosen = 0;

                                                newshot = new enemyshot(enemyshot_List,false);
                                                playsounds(s_laser2);
                                                newshot.x = turret.x + cost[(int)turret.angle] * 35;
                                                newshot.y = turret.y - sint[(int)turret.angle] * 35;
                                                newshot.mx = cost[(int)turret.angle] * shotspeed * 1.5f;
                                                newshot.my = -sint[(int)turret.angle] * shotspeed * 1.5f;

                                                newshot.shottype = 1;
                                                newshot.frame = 0;
                                            }
                                        }
                                    }

                                    if (turret.angle >= 360)
                                    {
                                        turret.angle = turret.angle - 360;
                                    }
                                    else
                                    {
                                        if (turret.angle < 0)
                                        {
                                            turret.angle = turret.angle + 360;
                                        }
                                    }

                                    // The frames cover half a turn: (angle % 180) / 11.25 gives 16
                                    // frames, so 200 and 20 both show frame 1.
                                    turret.frame = (int)((turret.angle % 180) / 11.25);
                                    if (turret.frame < 0)
                                    {
                                        turret.frame = 15;
                                    }
                                    if (turret.frame > 15)
                                    {
                                        turret.frame = 0;
                                    }
                                }
                            }
                            else
                            {
                                turret.Delete(true);
                            }
                        }

                        turret_List.Update();

                        foreach (turret2 turret2 in turret2_List.list)
                        {
                            // The same following, targeting, aiming and firing steps as the turret
                            // loop, for turret2_List. The locals cc, dd and ff hold the values
                            // that ycalc, xcalc and ty hold there.
                            if (turret2.parent != null)
                            {
                                if (turret2.extend < 20)
                                {
                                    turret2.extend = turret2.extend + 1;
                                }

                                if (turret2.firetimer > 0)
                                {
                                    turret2.firetimer = turret2.firetimer - 1;
                                }

                                turret2.x = (int)turret2.xoff + (int)turret2.parent.x;
                                turret2.y = (int)turret2.yoff + turret2.parent.y;

                                if (turret2.chosen == 0 && (Convert.ToInt32(players[0].IsActive) & dead[1]) < 200
                                                        && (Convert.ToInt32(players[1].IsActive) & dead[2]) < 200)
                                {
                                    turret2.chosen = BliXNA.Rand(1, 2);
                                }

                                if (((Convert.ToInt32(players[0].IsActive)) & dead[1]) < 200)
                                {
                                    if (!players[1].IsActive || dead[2] > 200)
                                    {
                                        turret2.chosen = 1;
                                    }
                                }

                                if (((Convert.ToInt32(players[1].IsActive)) & dead[2]) < 200)
                                {
                                    if (!players[0].IsActive || dead[1] > 200)
                                    {
                                        turret2.chosen = 2;
                                    }
                                }

                                if (!players[0].IsActive || dead[1] > 200)
                                {
                                    if (!players[1].IsActive || dead[2] > 200)
                                    {
                                        turret2.chosen = 0;
                                    }
                                }

                                if (turret2.chosen != 0)
                                {
                                    cc = (turret2.y - y[turret2.chosen] - 20);
                                    dd = (x[turret2.chosen] + 26) - turret2.x;
                                    ee = 0;
                                    if (dd != 0)
                                    {
                                        th = (int)(BliXNA.ATan(cc / dd));
                                        if ((x[turret2.chosen] + 26) < turret2.x)
                                        {
                                            if (y[turret2.chosen] - 20 < turret2.y)
                                            {
                                                th = th + 180;
                                            }
                                            else
                                            {
                                                th = th + 180;
                                            }
                                        }
                                        else
                                        {
                                            if (y[turret2.chosen] - 20 >= turret2.y)
                                            {
                                                th = th + 360;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        th = 0;
                                    }

                                    ff = (int)(turret2.angle) - th;
                                    for (; ff > 180; ff = ff - 360) { }
                                    for (; ff < -180; ff = ff + 360) { }

                                    if (ff < -2)
                                    {
                                        turret2.angle += 2;
                                    }
                                    else if (ff > 2)
                                    {
                                        turret2.angle -= 2;
                                    }
                                    else if (turret2.extend == 20
                                                && turret2.firetimer == 0
                                                && turret2.parent.oktofire == 1)
                                    {
                                        turret2.extend = 10;
                                        turret2.firetimer = (int)((turret2.firewait) * difficulty * 2);

                                        turret2.chosen = 0;

                                        newshot = new enemyshot(enemyshot_List,false);
                                        playsounds(s_laser2);
                                        newshot.x = turret2.x + cost[(int)turret2.angle] * 35;
                                        newshot.y = turret2.y - sint[(int)turret2.angle] * 35;
                                        newshot.mx = cost[(int)turret2.angle] * shotspeed * 1.5f;
                                        newshot.my = -sint[(int)turret2.angle] * shotspeed * 1.5f;
                                        newshot.shottype = 1;
                                        newshot.frame = 0;
                                    }

                                    if (turret2.angle >= 360)
                                    {
                                        turret2.angle = turret2.angle - 360;
                                    }
                                    else
                                    {
                                        if (turret2.angle < 0)
                                        {
                                            turret2.angle = turret2.angle + 360;
                                        }
                                    }

                                    turret2.frame = (int)((turret2.angle % 180) / 11.25);
                                    if (turret2.frame < 0)
                                    {
                                        turret2.frame = 15;
                                    }
                                    if (turret2.frame > 15)
                                    {
                                        turret2.frame = 0;
                                    }
                                }
                            }
                            else
                            {
                                turret2.Delete(true);
                            }
                        }

                        turret2_List.Update();

                        /// STARS ///

                        foreach (star star in star_List.list)
                        {
                            // state 0 is idle. A hit while idle, not invulnerable and on screen
                            // sets state 6 with 30 frames of invulnerability. States 1 to 29 push
                            // the star right, by 4 a frame while x is below 600 and 2 otherwise,
                            // animate it, and return it to 0 once state reaches 24, so a push from
                            // 6 lasts 18 frames. States above 30 push the star right by 6 until
                            // state falls to 30, then 0.
                            if (star.invultime > 0)
                            {
                                star.invultime = star.invultime - 1;
                            }

                            if (star.state == 0 && star.invultime == 0 &&
                                collision_enemy_bullet(star.x, star.y, star_im, star.frame, +1) > 0 &&
                                star.x < xRes)
                            {
                                star.state = 6;
                                star.invultime = 30;
                            }

                            if (star.state > 30)
                            {
                                star.x = star.x + 6;
                                star.state = star.state - 1;
                                if (star.state == 30)
                                {
                                    star.state = 0;
                                }
                            }

                            if (star.state >= 1 && star.state < 30)
                            {
                                star.x = star.x + 2;
                                if (star.x < 600)
                                {
                                    star.x = star.x + 2;
                                }
                                // frame is 4 per startype plus state / 6, except frame 24 on the
                                // first frame after a hit. Stars of startype 8 to 11 move to the
                                // next type after each hit, 11 wrapping to 8 with frame 28.
                                star.frame = (star.startype - 1) * 4 + star.state / 6;
                                if (star.state == 6)
                                {
                                    star.frame = 24;
                                }

                                star.state = star.state + 1;
                                if (star.state >= 24)
                                {
                                    star.state = 0;
                                    if (star.startype > 7)
                                    {
                                        star.startype = star.startype + 1;
                                        if (star.startype == 12)
                                        {
                                            star.startype = 8;
                                            star.frame = 28;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                star.frame = (star.startype - 1) * 4;
                            }
                        }

                        foreach (star star in star_List.list)
                        {
                            // Every star drifts left 2 a frame, on top of any push above. A player
                            // touching one whose state is below 30 gets weapon startype + 1, plus
                            // 1 more if startype is above 1, so 1 gives 2 and 3 gives 5. Types
                            // above 7 first lose 7, and if the star's state is above 15 they move
                            // to the next of 1 to 4, with 4 wrapping to 1.
                            star.x = star.x - 2;
                            for (cw = 1; cw <= 2; cw++)
                            {
                                if (players[cw - 1].IsActive &&
                                    dead[cw] <= 200 &&
                                    Graphics.ImagesCollide(star_im, star.x, star.y, star.frame,
                                                      ship_im[cw], x[cw], y[cw], frame[cw] / 8) &&

                                    star.state < 30)
                                {
                                    nocollect = 0;
                                    if (star.startype > 7)
                                    {
                                        star.startype = star.startype - 7;
                                        if (star.state > 15)
                                        {
                                            star.startype = star.startype + 1;
                                            if (star.startype == 5)
                                            {
                                                star.startype = 1;
                                            }
                                        }
                                    }
                                    weapon[cw] = star.startype + 1;

                                    starburst(star.x, star.y, star.startype + 5);
                                    // Moving the star to x -50 makes the test below remove it on
                                    // this same pass.
                                    star.x = -50;
                                    weapon_count[cw] = weapon_count[cw] + 1250;
                                    playsounds(10 + star.startype);
                                    if (star.startype > 1)
                                    {
                                        weapon[cw] = weapon[cw] + 1;
                                    }
                                }
                            }


                            if (star.x < -40)
                            {
                                star.Delete(true);
                            }
                        }

                        star_List.Update();

                        /// BLIMP ///

                        foreach (mBlimp blimp in blimp_List.list)
                        {
                            // Blimps move left 1 a frame while messx grows by 1, and are removed
                            // at x -100.
                            blimp.x = blimp.x - 1;
                            blimp.messx = blimp.messx + 1;

                            if (blimp.x <= -100)
                            {

                                blimp.Delete(true);
                            }
                        }

                        blimp_List.Update();

                        /// EXPLOSION ///

                        foreach (explosion explosion in explosion_List.list)
                        {
                            // Explosions drift left 3 a frame. Frames below 40 advance every 3
                            // ticks and frames 40 to 59 every 4 ticks. The runs end at frames 13,
                            // 33 and 53, so one started at 20 plays 13 frames of 3 ticks each.
                            explosion.x = explosion.x - 3;
                            explosion.counter = explosion.counter + 1;
                            if (explosion.frame < 40)
                            {
                                if (explosion.counter == 3)
                                {
                                    explosion.counter = 0;
                                    explosion.frame = explosion.frame + 1;
                                }
                            }
                            else
                            {
                                if (explosion.frame < 60 && explosion.counter == 4)
                                {
                                    explosion.counter = 0;
                                    explosion.frame = explosion.frame + 1;
                                }
                            }

                            if (explosion.frame == 13 || explosion.frame == 33 || explosion.frame == 53)
                            {
                                explosion.Delete(true);
                            }
                        }
                        explosion_List.Update();

                        /// BONUSES ///

                        foreach (bonus bonus in bonus_List.list)
                        {

                            // On levels 10 to 14, a bonus splashes once below y 590, and any bonus
                            // is removed below 700. Frames 9 to 16 loop, one step every waittime
                            // frames, with 16 going back to 9. A fall of 0 adds gravity of 0.07
                            // each frame.
                            if (Variables.Level >= 10 && Variables.Level < 15 &&
                               bonus.y > 590 && bonus.splash == 0)
                            {
                                bonus.splash = 1;
                                make_little_splash((int)bonus.x);
                            }

                            if (bonus.y > 700)
                            {
                                bonus.Delete(true);
                            }
                            else
                            {
                                if (bonus.waitcount > 0)
                                {
                                    bonus.waitcount = bonus.waitcount - 1;
                                }

                                if (bonus.frame > 8 && bonus.waitcount == 0 && bonus.frame < 17)
                                {
                                    bonus.waitcount = bonus.waittime;
                                    bonus.frame++;
                                    if (bonus.frame == 17)
                                    {
                                        bonus.frame = 9;
                                    }
                                }

                                if (bonus.invultime > 0)
                                {
                                    bonus.invultime = bonus.invultime - 1;
                                }
                                bonus.x = bonus.x + bonus.mx;
                                bonus.y = bonus.y + bonus.my;
                                if (bonus.fall == 0)
                                {
                                    bonus.my = bonus.my + 0.07f;
                                }

                                if (bonus.frame == 0 || bonus.frame == 3 || bonus.frame == 6)
                                {
                                    // Frames 0, 3 and 6 can be shot once invultime is 0, and burst
                                    // into smaller bonuses thrown upward. Frame 0 passes 1 and 2
                                    // as make_bonus's fifth argument; frame 3 passes 4 and 5,
                                    // twice each; frame 6 passes 8 once and 7 eight times in a 4
                                    // by 2 grid. continue then skips the collection test for the
                                    // removed bonus.
                                    if (collision_enemy_bullet((int)bonus.x, (int)bonus.y, bonus_im,
                                                              bonus.frame, -2) > 0 && bonus.invultime == 0)
                                    {
                                        switch (bonus.frame)
                                        {

                                            case 0:
                                                make_bonus((int)bonus.x, (int)bonus.y,
                                                           BliXNA.Rnd(0, 1), BliXNA.Rnd(-1, -2),
                                                           1, 0, true);

                                                make_bonus((int)bonus.x, (int)bonus.y,
                                                            BliXNA.Rnd(0, 1), BliXNA.Rnd(-1, -2),
                                                            2, 0, true);
                                                break;

                                            case 3:
                                                for (dd = 1; dd <= 2; dd++)
                                                {
                                                    make_bonus((int)bonus.x, (int)bonus.y,
                                                               BliXNA.Rnd(0, 1), BliXNA.Rnd(-1, -2),
                                                               4, 0, true);

                                                    make_bonus((int)bonus.x, (int)bonus.y,
                                                               BliXNA.Rnd(0, 1), BliXNA.Rnd(-1, -2), 5, 0,
                                                               true);
                                                }
                                                break;

                                            case 6:
                                                make_bonus((int)bonus.x, (int)bonus.y,
                                                           BliXNA.Rnd(0, 1), BliXNA.Rnd(-1, -2), 8, 0,
                                                           true);
                                                for (dx = 1; dx <= 4; dx++)
                                                {
                                                    for (dy = 1; dy <= 2; dy++)
                                                    {
                                                        make_bonus((int)bonus.x - 15 + dy * 10,
                                                                (int)bonus.y - 30 + dx * 10,
                                                                BliXNA.Rnd(0, 2), BliXNA.Rnd(-1, -2), 7, 0,
                                                                true);
                                                    }
                                                }
                                                break;
                                        }

                                        bonus.Delete(true);
                                        continue;
                                    }

                                }

                                for (dd = 1; dd <= 2; dd++)
                                {
                                    // power-up!

                                    if (players[dd - 1].IsActive &&
                                    dead[dd] <= 200 &&

                                    bonus.frame != 8 &&
                                    bonus.invultime == 0 &&
                                    Graphics.ImagesCollide(bonus_im, (int)bonus.x, (int)bonus.y, bonus.frame,
                                                    ship_im[dd], x[dd], y[dd], frame[dd] / 8))
                                    {

                                        if (bonus.frame < 17)
                                        {
                                            playsounds(s_fruit);
                                            points = 100;
                                            if (bonus.frame == 0)
                                            {
                                                points = 150;
                                            }
                                            if (bonus.frame == 3)
                                            {
                                                points = 250;
                                            }
                                            if (bonus.frame == 6)
                                            {
                                                points = 500;
                                            }
                                            if (bonus.frame > 8)
                                            {
                                                points = 500;
                                            }

                                            score[dd] = score[dd] + points;
                                            make_score((int)bonus.x, (int)bonus.y, points, dd);
                                        }
                                        else
                                        {
                                            if (bonus.frame == 17)
                                            {
                                                starburst((int)bonus.x, (int)bonus.y, 6);
                                                playsounds(s_points_doubler);
                                                doubler[dd] = true;
                                            }
                                            if (bonus.frame == 18)
                                            {
                                                starburst((int)bonus.x, (int)bonus.y, 11);
                                                playsounds(s_pod);
                                                pod[dd, 1] = 1;
                                                pod[dd, 2] = 1;
                                            }
                                        }
                                        bonus.Delete(true);


                                        break;
                                    }
                                }
                            }
                        }

                        bonus_List.Update();

                        /// BALLOONS ///

                        foreach (mBalloon balloon in balloon_List.list)
                        {
                            // A balloon rises: my falls 0.01 a frame, and 0.06 more without a
                            // crate. bframe 10 marks a popped balloon, which then gains 0.5 a
                            // frame and falls.
                            balloon.x = balloon.x + balloon.mx;
                            balloon.y = balloon.y + balloon.my;
                            balloon.my = balloon.my - 0.01f;

                            if (balloon.invultime > 0)
                            {
                                balloon.invultime = balloon.invultime - 1;
                            }

                            if (balloon.bframe == 10)
                            {
                                balloon.my = balloon.my + 0.5f;
                            }
                            else
                            {
                                if (balloon.boxtype == 0)
                                {
                                    balloon.my = balloon.my - 0.06f;
                                }
                            }

                            if (Variables.Level >= 10 && Variables.Level < 15 && balloon.y > 440 && balloon.my > 0 && balloon.splash == 0)
                            {
                                balloon.splash = 1;
                                make_little_splash((int)(balloon.x));
                            }

                            // Only a bframe below 3 can be popped. The flash starts at frame 12 ×
                            // bframe and plays that 12-frame run until the flash loop removes it,
                            // and 250 goes to score[hitfirst].
                            if (balloon.bframe < 3 && balloon.invultime == 0 &&
                                collision_enemy_bullet((int)balloon.x, (int)balloon.y,
                                                       balloon_im, balloon.bframe, 0) > 0)
                            {
                                playsounds(s_pop);
                                f = new flash(flash_List, false);
                                f.x = balloon.x;
                                f.y = (int)balloon.y;
                                f.frame = 12 * balloon.bframe;
                                f.xmove = -2;
                                f.sprite = 1;

                                balloon.bframe = 10;

                                score[hitfirst] = score[hitfirst] + 250;
                                make_score((int)balloon.x, (int)balloon.y, 250, hitfirst);
                            }

                            if (balloon.boxtype != 0 && balloon.invultime == 0)
                            {
                                // A crate sums the hits returned by collision_enemy_bullet and
                                // opens when they pass 30. Type 1 throws five bonuses with mx from
                                // -1.33 to 1.33 and fifth arguments of 9 to 16; type 2 passes 17
                                // and type 3 passes 18. boxtype then becomes 0, so the crate
                                // cannot open again, and four crate shards fly out.
                                dd = collision_enemy_bullet((int)balloon.x - 8,
                                                (int)balloon.y + 53,
                                                crate_im, 0, 0);
                                if (dd != 0)
                                {
                                    balloon.hits = balloon.hits + dd;
                                    if (balloon.hits > 30)
                                    {
                                        switch (balloon.boxtype)
                                        {
                                            case 1:
                                                for (ee = 1; ee <= 5; ee++)
                                                {
                                                    make_bonus((int)balloon.x - 8,
                                                                (int)balloon.y + 53,
                                                                (ee - 3) / 1.5f, BliXNA.Rnd(-4, -2),
                                                                BliXNA.Rand(9, 16));
                                                }
                                                break;

                                            case 2:
                                                make_bonus((int)balloon.x - 8,
                                                            (int)balloon.y + 53,
                                                            -0.5f, BliXNA.Rnd(-4, -2), 17);
                                                break;

                                            case 3:
                                                make_bonus((int)balloon.x - 8,
                                                            (int)balloon.y + 53,
                                                            -0.5f, BliXNA.Rnd(-4, -2), 18);
                                                break;
                                        }

                                        balloon.boxtype = 0;

                                        playsounds(s_chest);
                                        for (ee = 12; ee <= 15; ee++)
                                        {
                                            make_shard((int)balloon.x - 15, (int)balloon.y + 35,
                                                       (ee - 14) * 2, (int)(BliXNA.Rnd(-8, -4)), ee, 0);
                                        }
                                    }
                                }

                                // This removal test sits inside the crate block, so it runs only
                                // while boxtype is not 0 and invultime is 0.
                                if (balloon.y > 700 || balloon.y < -150)
                                {
                                    balloon.Delete(true);
                                        
                                }

                            }
                        }

                        balloon_List.Update();

                        /// BIRDS ///
                        foreach (bird bird in bird_List.list)
                        {
                            // Birds wander by small random changes to xdir and ydir. They are
                            // nudged back 0.01 a frame when more than 100 from the flock centre on
                            // either axis. frame loops 0 to 23, and birds past x -50 are removed.
                            bird.frame = bird.frame + 1;

                            bird.x = bird.x + bird.xdir;
                            bird.y = bird.y + bird.ydir;

                            bird.xdir = bird.xdir + BliXNA.Rnd(-0.01f, 0.01f);
                            bird.ydir = bird.ydir + BliXNA.Rnd(-0.01f, 0.01f);

                            if (bird.x < bird_focus_x - 100)
                            {
                                bird.xdir = bird.xdir + 0.01f;
                            }
                            if (bird.x > bird_focus_x + 100)
                            {
                                bird.xdir = bird.xdir - 0.01f;
                            }
                            if (bird.y < bird_focus_y - 100)
                            {
                                bird.ydir = bird.ydir + 0.01f;
                            }
                            if (bird.y > bird_focus_y + 100)
                            {
                                bird.ydir = bird.ydir - 0.01f;
                            }

                            if (bird.frame == 24)
                            {
                                bird.frame = 0;
                            }

                            if (bird.x < -50)
                            {
                                bird.Delete(true);
                            }
                        }

                        bird_List.Update();

                        // The flock centre drifts left 0.5 per frame, so the flock follows the
                        // scroll.
                        bird_focus_x = bird_focus_x - 0.5f;

                        // skyrise flips sign when skyoffset passes 450 going up or drops below 1
                        // going down, so skyoffset swings back and forth between about 0 and 450.
                        if (skyoffset > 450 && skyrise > 0 || skyoffset < 1 && skyrise < 0)
                        {
                            skyrise = -skyrise;
                        }

                        skyoffset += skyrise;

                        /// HILLS ///

                        foreach (hill hill2 in hill_List.list)
                        {
                            // Each hill piece moves left by its layer's layerxoff. On levels 10 to
                            // 14, a layer-8 piece with sprite 2 spends one erupt per frame on a
                            // boulder launched 285 right of its x.
                            hill2.x = hill2.x - layerxoff[hill2.layer];
                            if (hill2.layer == 8 && Variables.Level >= 10 && Variables.Level < 15 &&
                               hill2.sprite == 2 && erupt > 0)
                            {
                                erupt--;
                                boulder boulder = new boulder(boulder_List, false);
                                boulder.x = hill2.x + 285;
                                boulder.y = 190;
                                boulder.mx = BliXNA.Rnd(-3, 3);
                                boulder.my = BliXNA.Rnd(-7, -5);
                                boulder.sprite = BliXNA.Rand(1, 3);
                            }

                            // The piece's own image width is used when its image is loaded, and
                            // 100 when it is not.
                            if (hill_im[hill2.sprite, hill2.layer] != 0)
                            {
                                layerwidth = Graphics.ImageWidth(hill_im[hill2.sprite, hill2.layer]);
                            }
                            else
                            {
                                layerwidth = 100;
                            }

                            // The window runs from xRes - width - layerxoff to xRes - width and is
                            // exactly layerxoff wide. A piece moving layerxoff per frame therefore
                            // falls inside it on one frame only and asks once for the next piece.
                            // With xRes 640, width 400 and layerxoff 2, the window is above 238 up
                            // to 240. Layer 0 is excluded and gets pieces from the pop-up below.
                            layerLeftEdge = xRes - layerwidth - layerxoff[hill2.layer];
                            layerRightEdge = xRes - layerwidth;
                            if (hill2.layer == 8 && sethill[hill2.layer] == 1 && xRes == 854)
                            {
                                hill2.x = 753.91f;
                            }
                            /// ASKING FOR NEW BACKGROUND PIECE ///
                            if (hill2.layer != 0 && hill2.x > layerLeftEdge && hill2.x <= layerRightEdge)
                            {
                                // Clearing hillpop here is what releases a wait_hillpop event
                                // waiting on this layer.
                                hillpop[hill2.layer] = 0;

                                hill = new hill(hill_List,true);
                                // With no forced sprite, layer 8 repeats sprite 3 after a 3 and
                                // uses 1 otherwise, and other layers draw from lowrand to
                                // highrand.
                                if (sethill[hill2.layer] == 0)
                                {
                                    if (hill2.layer == 8)
                                    {
                                        if (hill2.sprite == 3)
                                        {
                                            hill.sprite = 3;
                                        }
                                        else
                                        {
                                            hill.sprite = 1;
                                        }
                                    }
                                    else
                                    {
                                        hill.sprite = BliXNA.Rand(lowrand, highrand);
                                    }
                                }
                                else
                                {
                                    hill.sprite = sethill[hill2.layer];
                                    // A forced sprite is used once and then cleared, except for
                                    // values 50 to 59, 90 and 91, and except on levels 13 and 14,
                                    // where it always stays.
                                    if (sethill[hill2.layer] < 50 ||
                                       sethill[hill2.layer] >= 60)
                                    {
                                        if (sethill[hill2.layer] != 90 &&
                                           sethill[hill2.layer] != 91 &&
                                           Variables.Level != 13 && Variables.Level != 14)
                                        {
                                            sethill[hill2.layer] = 0;
                                        }

                                    }


                                    // Mounted guns and waterfalls wait for a layer-1 or layer-3
                                    // piece placed while sethill is 51, and each flag is spent on
                                    // the first such piece. Above level 14, placing the guns also
                                    // clears sethill for layer 1.
                                    if (hill2.layer == 1 && mountedguns != 0 &&
                                       sethill[hill2.layer] == 51)
                                    {
                                        mountguns(mountedguns, hill2.x + layerwidth);
                                        mountedguns = 0;
                                        if (Variables.Level > 14)
                                        {
                                            sethill[hill2.layer] = 0;
                                        }
                                    }

                                    if (waterfaller[hill2.layer] == 1 && sethill[hill2.layer] == 51)
                                    {
                                        waterfaller[hill2.layer] = 0;
                                        if (hill2.layer == 1)
                                        {
                                            waterfall = new waterfall(waterfall_List, false);
                                            waterfall.x = 1169 + wideScreenOffset();
                                            waterfall.y = 191;
                                        }
                                        if (hill2.layer == 3)
                                        {
                                            waterfall2 = new waterfall2(waterfall2_List, false);
                                            waterfall2.x = 937 + wideScreenOffset();
                                            waterfall2.y = 212;
                                        }
                                    }

                                    // Outside levels 13 and 14, 50 and 54 continue as 51, and 91
                                    // continues as 90. On levels 13 and 14, any value of 50 or
                                    // more is redrawn from 51 to 57, with layer 4 using 50. Below
                                    // level 10, a 52 is dropped after one use.
                                    if (Variables.Level < 13 || Variables.Level > 14)
                                    {
                                        if (sethill[hill2.layer] == 50)
                                        {
                                            sethill[hill2.layer] = 51;
                                        }

                                        if (sethill[hill2.layer] == 54)
                                        {
                                            sethill[hill2.layer] = 51;
                                        }

                                        if (sethill[hill2.layer] == 91)
                                        {
                                            sethill[hill2.layer] = 90;
                                        }
                                    }

                                    if (Variables.Level > 12 && Variables.Level < 15)
                                        if (sethill[hill2.layer] >= 50)
                                        {
                                            sethill[hill2.layer] = BliXNA.Rand(51, 57);
                                            if (hill2.layer == 4)
                                            {
                                                sethill[hill2.layer] = 50;
                                            }
                                        }

                                    if (Variables.Level < 10)
                                    {
                                        if (sethill[hill2.layer] == 52)
                                        {
                                            sethill[hill2.layer] = 0;
                                        }
                                    }
                                }

                                // Sprites below 1 are raised to 1 before load_hill is called for
                                // the new piece.
                                if (hill.sprite < 1)
                                {
                                    hill.sprite = 1;
                                }

                                hill.layer = hill2.layer;
                                load_hill(hill.sprite, hill.layer);

                                // The width used is that of the piece already on screen, hill2, so
                                // the new piece starts at that piece's right edge, overlapping it
                                // by one pixel.
                                if (hill_im[hill2.sprite, hill2.layer] != 0)
                                {
                                    layerwidth = Graphics.ImageWidth(hill_im[hill2.sprite, hill2.layer]);
                                }

                                hill.x = hill2.x + layerwidth - 1;

                                // A sprite-99 piece on layer 1 also places a ground target 208
                                // into the piece at y 380 and calls load_base(1).
                                if (hill.sprite == 99 && hill.layer == 1)
                                {
                                    make_ground_target((int)hill.x + 208, 380, 1);
                                    load_base(1);
                                }
                            }

                            // A piece is removed once it is a full width past the left edge.
                            if (hill2.x < -layerwidth)
                            {
                                hill2.Delete(true);
                            }
                        }

                        hill_List.Update();

                        /// FOREGROUND HILLS ///

                        // pop up back thing for foreground
                        if (podcounter == 1 && BliXNA.Rand(0, 2) == 0)
                        {
                            // Once per 120-frame podcounter cycle, when BliXNA.Rand(0, 2) returns
                            // 0, a layer-0 piece with a sprite from lowfront to highfront appears
                            // at xRes.
                            fronthill = new hill(hill_List, false);
                            fronthill.x = xRes;
                            fronthill.layer = 0;
                            fronthill.sprite = BliXNA.Rand(lowfront, highfront);
                            load_hill(fronthill.sprite, fronthill.layer);
                        }

                        foreach (boulder boulder in boulder_List.list)
                        {
                            // Boulders fly with gravity of 0.03 and are removed when y goes below
                            // 0.
                            boulder.x = boulder.x + boulder.mx;
                            boulder.y = boulder.y + boulder.my;
                            boulder.my = boulder.my + 0.03f;
                            if (boulder.y < 0)
                            {
                                boulder.Delete(true);
                            }
                        }

                        boulder_List.Update();

                        // Score counters are updated last, after every score change made this
                        // frame.
                        scorecounter_update();

                    }
                }
    }
}
