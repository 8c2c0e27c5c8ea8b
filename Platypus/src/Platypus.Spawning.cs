/*
 * Spawning helpers create the game's bullets, shards, stars, bonuses, balloons, ground targets,
 * enemies, turrets and splash effects, and check whether a sprite has hit a player. Each maker
 * builds a new object, passes it its list and a flag at construction, fills in its fields and
 * keeps no reference to it. Several makers call each other: firebullet drives makebullet,
 * make_enemy calls itself and make_turret to build multi-part enemies, mountguns places groups of
 * type 15 enemies, and collide_player uses make_explosion and the shard makers for the death
 * effect. Shared game state such as prims, secs, planecounter, firewait and the per-player arrays
 * is read here and changed as a side effect.
 */
using System;
using Microsoft.Xna.Framework;
using GarveNo;

namespace Platypus
{
    public partial class Platypus : Game
    {
        // ========== BULLETS ==========
        // FireBULLET on down press
        public void firebullet()
        {
            // Picks the shot pattern from the current player's weapon number; weapon numbers with
            // no case here, such as 3 and 8, make this method do nothing.
            switch(weapon[player])
            {

            // Weapons 1 and 4 fire the same bullets and differ only in the sound played below.
            case 1: case 4:

                // Single 50/50 way shot
                // Make bullets frame 15
                makebullet(1, 64, 31, 15, 1);
                // The two main bullets share a start point and differ only in the last argument, 1
                // versus -1, which gives the spread pair.
                makebullet(1, 64, 31, 15, -1);
                // Each active pod slot adds one bullet placed around 22; with podoffset 40, slot 1
                // fires at 62 and slot 2 at -18, so the two pods are mirrored.
                if ((pod[player, 1]) == 1)
                {
                    makebullet(1, 64, (podoffset + 22), 15, 0);
                }
                if ((pod[player, 2]) == 1)
                {
                    makebullet(1, 64, (-podoffset + 22), 15, 0);
                }
                // Flash = 1
                flsh[player] = 1;
                // Only weapon 1 can reach the first branch, so weapon 4 always gets s_shot3.
                if ((weapon[player] == 1))
                {
                    // Play players fire sound
                    playsounds(s_shot1);
                }
                else
                {
                    playsounds(s_shot3);
                }
                break;

            // Weapon 2 fires the same pod and double-shot pattern as weapon 1 but with bullet kind
            // 2, plus two frame-14 bullets with last arguments -4 and 4.
            case 2:

                // Way bonus and double shot bullets
                // Make bullets way bonus
                makebullet(3, 61, 31, 14, -4);
                makebullet(4, 61, 31, 14, 4);
                // Double shot bullets frame 15
                makebullet(2, 64, 31, 15, 1);
                makebullet(2, 64, 31, 15, -1);
                if ((pod[player, 1]) == 1)
                {
                    makebullet(2, 64, (podoffset + 22), 15, 0);
                }
                if ((pod[player, 2]) == 1)
                {
                    makebullet(2, 64, (-podoffset + 22), 15, 0);
                }
                playsounds(s_shot2);
                // Weapon 2 sets the flash to 7, where weapons 1 and 4 set it to 1.
                flsh[player] = 7;
                break;

            // Weapons 5 and 9 fire one forward bullet and set no flash value and no pod shots.
            case 5: case 9:

                // Send forward bullet and play sound
                makebullet(6, 60, 28, 8, 0);
                playsounds(s_shot5);
                break;

            // Weapon 6 uses its own start point for the main bullet (28, 40), while its pod
            // bullets start at 64 like the other weapons.
            case 6:
                
                // Bazooka bullets & play  sound
                makebullet(5, 28, 40, 0, 4);
                if ((pod[player, 1]) == 1)
                {
                    makebullet(5, 64, (podoffset + 22), 0, 4);
                }
                if ((pod[player, 2]) == 1)
                {
                    makebullet(5, 64, (-podoffset + 22), 0, 4);
                }
                playsounds(s_shot4);
                break;

            case 7:

                // The lightning weapon does nothing unless light_on_off is 1.
                if (light_on_off == 1)
                {
                    // lightning keeps three slots per player, at player, player + 2 and player +
                    // 4; a value of 0 marks the weapon as idle for that player.
                    if (lightning[player] == 0)
                    {
                        lightning[player] = 1;
                        lightning[(player + 2)] = 1;
                        lightning[(player + 4)] = 1;
                        // A channel value of 0 means no lightning sound is running for this
                        // player, so a second press while it plays does not start a second
                        // channel.
                        if (lightch[player] == 0)
                        {
                            lightch[player] = Sound.Play(s_lightning);
                            // Volume is scaled by the master level, a fixed 0.1 and the
                            // multiplier; with master 1 and multiplier 1 the channel plays at 0.1.
                            Sound.ChannelVolume(lightch[player], (soundFXMasterVolume * 0.1f) * soundFXVolumeMultiplier);
                        }
                    }
                    // A slot just set to 1 above also passes this test, so a new bolt is rerolled
                    // in the same call; a slot that has reached 10 is rerolled the same way.
                    if ((lightning[player] == 1) || (lightning[player] == 10))
                    {
                        // Rnd returns a fractional value that the cast truncates, so each slot
                        // gets a whole number between 2 and 9.
                        lightning[player] = (int)BliXNA.Rnd(2, 9);
                        lightning[(player + 2)] = (int)BliXNA.Rnd(2, 9);
                        lightning[(player + 4)] = (int)BliXNA.Rnd(2, 9);
                    }
                }
                break;
            }
        }
        // ========== STARBURSTS & BIG HIT BLOBS ==========
        public void starburst(int xx, int yy, int col)
        {
            // Small short range burst
            make_shard(xx, yy, -12, 0, col, 0);
            // The twelve shards get fixed velocities in mirrored pairs, with vertical speeds up to
            // 24 against horizontal speeds up to 12; col is passed as the shard frame and sprite
            // is always 0.
            make_shard(xx, yy, 12, 0, col, 0);
            make_shard(xx, yy, 0, -24, col, 0);
            make_shard(xx, yy, 0, 24, col, 0);
            make_shard(xx, yy, -10, -10, col, 0);
            make_shard(xx, yy, 10, -10, col, 0);
            make_shard(xx, yy, -10, 10, col, 0);
            make_shard(xx, yy, 10, 10, col, 0);
            make_shard(xx, yy, -6, -20, col, 0);
            make_shard(xx, yy, 6, -20, col, 0);
            make_shard(xx, yy, -6, 20, col, 0);
            make_shard(xx, yy, 6, 20, col, 0);
        }
        /// <summary>
        /// Creates a small shard; typeof is fixed at 0 and speed at 1000, unlike make_big_shard,
        /// which sets both per shard.
        /// </summary>
        public void make_shard(int xx, int yy, int mxx, int myy, int frm, int sprite)
        {
            // Draws shards of the player on the screen
            shard a = new shard(shard_List, false);
            a.x = xx;
            a.y = yy;
            a.mx = mxx;
            a.my = myy;
            a.frame = frm;
            a.sprite = sprite;
            a.@typeof = 0;
            // A speed of 1000 is the constant for small shards; make_big_shard gives its shards a
            // random speed from 3 to 8 instead.
            a.speed = 1000;
        }
        /// <summary>
        /// Same field setup as make_shard, except that the caller chooses typeof, counter starts at
        /// 0 and speed is random.
        /// </summary>
        public void make_big_shard(int xx, int yy, int mxx, int myy, int frm, int sprite, int @typeof)
        {
            // Draws shards of the player on the screen
            shard a = new shard(shard_List, false);
            a.x = xx;
            a.y = yy;
            a.mx = mxx;
            a.my = myy;
            a.frame = frm;
            a.sprite = sprite;
            a.@typeof = @typeof;
            a.counter = 0;
            a.speed = BliXNA.Rand(3, 8);
        }
        // ========== STARS ==========
        public void make_star(int xx, int yy, int sType)
        {
            // Passing star_List to the constructor is the only link between the new star and the
            // game; this method keeps no reference.
            star a = new star(star_List, false);
            a.x = xx;
            a.y = yy;
            a.startype = sType;
            // Each star type owns four frames, so type 1 starts at frame 0, type 2 at 4 and type 3
            // at 8.
            a.frame = (sType - 1) * 4;
            a.state = 0;
            a.invultime = 20;
            // A star created left of x 150 starts in state 45 instead of 0.
            if ((a.x < 150))
            {
                a.state = 45;
            }
        }
        // ========== BONUSES ==========
        public void make_bonus(int xx, int yy, float mxx, float myy, int bType)
        {
            // Shortest overload: no fall value and not deferred.
            make_bonus(xx, yy, mxx, myy, bType, 0, false);
        }
        public void make_bonus(int xx, int yy, float mxx, float myy, int bType, int fall)
        {
            make_bonus(xx, yy, mxx, myy, bType, fall, false);
        }
        public void make_bonus(int xx, int yy, float mxx, float myy, int bType, int fall, bool deferred)
        {
            // Creates a bonus item to get/score etc...
            bonus a = new bonus(bonus_List, deferred);
            a.x = xx;
            a.y = yy;
            // The bonus type number is used directly as its animation frame.
            a.frame = bType;
            a.mx = mxx;
            a.my = myy;
            a.invultime = 30;
            // Each bonus gets a random wait of 2 to 10 and 30 frames of invulnerability.
            a.waittime = BliXNA.Rand(2, 10);
            a.fall = fall;
        }
        // ========== BALLOONS ==========
        public void make_balloon(int xx, int yy, int btype)
        {
            // Overload with no vertical speed.
            make_balloon(xx, yy, btype, 0);
        }
        public void make_balloon(int xx, int yy, int btype, int mmy)
        {
            // Draws a balloon on the screen and allows it to be hit
            mBalloon a = new mBalloon(balloon_List, false);
            a.x = xx;
            a.y = yy;
            // Horizontal speed is always 0.5; only the vertical speed comes from the caller.
            a.mx = 0.5f;
            a.my = mmy;
            // The starting balloon frame is picked at random so balloons created together don't
            // animate in step.
            a.bframe = BliXNA.Rand(0, 2);
            a.boxtype = btype;
            a.invultime = 60;
        }
        // ========== GROUND TARGETS ==========
        public void make_ground_target(int xx, int yy, int @typeof)
        {
            // A target they have to destroy before level advances...
            switch(@typeof)
            {

            // Only type 1 exists, so any other type creates no target and does not change prims.
            case 1:

                // typeof 1= column of rectangles
                ground_target a = new ground_target(ground_target_List, false);
                a.enemytype = 1;
                a.x = xx;
                a.y = yy;
                a.sprite = 1;
                a.frame = 0;
                a.damage = 80;
                a.flash = 0;
                // The horizontal speed is copied from layer 1's offset at the moment of creation
                // and is not linked to it afterwards.
                a.xspeed = layerxoff[1];
                // Each target adds one to the shared prims counter.
                prims++;
                break;
            }
        }
        // ========== ENEMIES ==========
        public void make_enemy(float xx, float yy, int @typeof, int xtra, int xtra2)
        {
            // Each shorter make_enemy overload fills the missing extras with 0 and deferred with
            // false, then calls the full version.
            make_enemy(xx, yy, @typeof, xtra, xtra2, 0, 0, 0, false);
        }
        public void make_enemy(float xx, float yy, int @typeof, int xtra, int xtra2, bool deferred)
        {
            make_enemy(xx, yy, @typeof, xtra, xtra2, 0, 0, 0, deferred);
        }
        public void make_enemy(float xx, float yy, int @typeof, int xtra, int xtra2, int xtra3)
        {
            make_enemy(xx, yy, @typeof, xtra, xtra2, xtra3, 0, 0, false);
        }
        public void make_enemy(float xx, float yy, int @typeof, int xtra, int xtra2, int xtra3, int xtra4)
        {
            make_enemy(xx, yy, @typeof, xtra, xtra2, xtra3, xtra4, 0, false);
        }
        public void make_enemy(float xx, float yy, int @typeof, int xtra, int xtra2, int xtra3, int xtra4, int xtra5)
        {
            make_enemy(xx, yy, @typeof, xtra, xtra2, xtra3, xtra4, xtra5, false);
        }
        /// <summary>
        /// Selects a setup block by the requested type; the requested type and the stored enemytype
        /// often differ, e.g. type 8 stores 7 and type 22 stores 23. Types with no case create
        /// nothing, and types 17, 26 and 27 may create nothing by chance.
        /// </summary>
        public void make_enemy(float xx, float yy, int @typeof, int xtra, int xtra2, int xtra3, int xtra4, int xtra5, bool deferred)
        {
            // Create an enemy type (can be many different types)
            enemy a = default(enemy);
            // b, c and d are scratch counters for the loops and random rolls in the cases below.
            int b = 0;
            int c = 0;
            int d = 0;
            switch(@typeof)
            {

            // Types 1, 4 and 5 share the same movement and shot timer values; they differ in
            // stored type, sprite and, for type 4, the vertical speed taken from xtra2.
            case 1:

                // Simple Green enemy moving left (scroll via xtra)
                a = new enemy(enemy_List, deferred);
                a.x = xx;
                a.y = yy;
                a.enemytype = 1;
                a.sprite = 1;
                a.rvar1 = -4;
                a.rvar2 = 0.2f;
                // The shot timer starts at the shared shotwait value.
                a.var1 = shotwait;
                secs++;
                break;

            case 2:

                // Big red number called un (large dump truck thing)
                a = new enemy(enemy_List, deferred);
                a.x = xx;
                a.y = yy;
                a.enemytype = 2;
                a.sprite = 2;
                // The hit count comes from the shared big_red_un_hits value at spawn time.
                a.var1 = big_red_un_hits;
                a.var2 = 0;
                a.var5 = 0;
                a.rvar1 = 2.5f;
                a.frame = 0;
                a.var4 = xtra2;
                prims += 5;
                break;

            case 3:

                // Big green number called un (jeep on train)
                a = new enemy(enemy_List, deferred);
                a.x = xx;
                a.y = yy;
                a.rvar1 = 0.2f;
                a.enemytype = 3;
                a.sprite = 3;
                a.var1 = big_green_un_hits;
                a.var2 = 0;
                a.frame = 0;
                a.var4 = xtra2;
                prims += 2;
                break;

            case 4:

                // Simple Green enemy moving left with yspeed var6
                a = new enemy(enemy_List, deferred);
                a.x = xx;
                a.y = yy;
                a.enemytype = 4;
                a.sprite = 4;
                a.rvar1 = -4;
                a.rvar2 = 0.2f;
                a.var1 = shotwait;
                a.var6 = xtra2;
                secs++;
                break;

            case 5:

                // Simple Green enemy moving left (normal shot)
                a = new enemy(enemy_List, deferred);
                a.x = xx;
                a.y = yy;
                a.enemytype = 5;
                a.sprite = 1;
                a.rvar1 = -4;
                a.rvar2 = 0.2f;
                a.var1 = shotwait;
                secs++;
                break;

            // Types 6 and 7 both store enemytype 6 and differ only in sprite, 6 versus 5.
            case 6:

                // Coord script controlled enemies that scroll left
                a = new enemy(enemy_List, deferred);
                a.x = xx;
                a.y = yy;
                a.enemytype = 6;
                a.sprite = 6;
                a.var1 = 0;
                a.var4 = 0;
                a.var2 = 0;
                a.frame = 0;
                a.var5 = xtra;
                // xtra selects a row of ship_script, so it must be a valid row index; the script's
                // first column minus one replaces the frame set to 0 above.
                a.frame = ship_script[xtra, 0] - 1;
                a.var6 = xtra2;
                secs++;
                break;

            case 7:

                // Coord script controlled enemies that scroll left
                a = new enemy(enemy_List, deferred);
                a.x = xx;
                a.y = yy;
                a.enemytype = 6;
                a.sprite = 5;
                a.var1 = 0;
                a.var4 = 0;
                a.var2 = 0;
                a.frame = 0;
                a.var5 = xtra;
                // Same script lookup as type 6, so xtra must again be a valid ship_script row.
                a.frame = ship_script[xtra, 0] - 1;
                a.var6 = xtra2;
                secs++;
                break;

            case 8:

                // Spinning enemy with normal shot
                a = new enemy(enemy_List, deferred);
                a.x = xx;
                a.y = yy;
                a.enemytype = 7;
                a.sprite = 6;
                // Spin direction is a random sign on a tiny rate of 0.0001.
                if ((BliXNA.Rand(1, 2) == 1))
                {
                    a.rvar2 = -0.0001f;
                }
                else
                {
                    a.rvar2 = 0.0001f;
                }
                a.rvar1 = 0;
                a.var1 = 0;
                // With xtra 1 the enemy gets a random value from 10 to 120 in var2; otherwise var2
                // is 100000.
                if ((xtra == 1))
                {
                    a.var2 = BliXNA.Rand(10, 120);
                }
                else
                {
                    a.var2 = 100000;
                }
                a.frame = 0;
                secs++;
                break;

            case 9:

                // Static sploder var1= shothits, var2= hits
                a = new enemy(enemy_List, deferred);
                a.x = xx;
                a.y = yy;
                // var1 and var2 take the caller's values directly, shot hits and hits by the note
                // above.
                a.var1 = xtra;
                a.var2 = xtra2;
                a.sprite = 7;
                a.enemytype = 8;
                a.frame = 0;
                prims += 2;
                break;

            case 10:

                // Moving enemy with turrets Cool
                a = new enemy(enemy_List, deferred);
                a.x = xx;
                a.y = yy;
                a.rvar1 = 4;
                a.enemytype = 9;
                a.sprite = 8;
                a.var1 = 250;
                a.var2 = 0;
                a.frame = 0;
                a.var5 = 1;
                a.drawatback = 1;
                // This enemy gets one turret at offset (5, 1) with the shared firewait delay.
                make_turret(5, 1, a, firewait);
                prims += 3;
                break;

            case 11:

                // Doodah thats in the background underground train
                a = new enemy(enemy_List, deferred);
                a.x = xx;
                a.y = yy;
                a.var1 = xtra;
                a.var2 = xtra2;
                a.sprite = 9;
                a.enemytype = 10;
                a.frame = 0;
                prims += 5;
                break;

            case 12:

                // Big shoot enemy rotating on eixs
                a = new enemy(enemy_List, deferred);
                a.x = xx;
                a.y = yy;
                a.enemytype = 11;
                a.sprite = 10;
                // xtra 0 picks a random spin sign, 1 forces negative, 2 forces positive, and any
                // other value falls through to positive.
                if (((xtra == 0) && (BliXNA.Rand(1, 2) == 1)))
                {
                    a.rvar2 = -0.0001f;
                }
                else
                {
                    a.rvar2 = 0.0001f;
                }
                if ((xtra == 1))
                {
                    a.rvar2 = -0.0001f;
                }
                else if ((xtra == 2))
                {
                    a.rvar2 = 0.0001f;
                }
                // The frame set to 4 here is overwritten with 0 a few lines below.
                a.frame = 4;
                a.rvar1 = 0;
                a.var1 = 0;
                a.var6 = xtra2;
                a.frame = 0;
                secs++;
                break;

            // Builds a whole train from fixed coordinates and ignores xx and yy; xtra is the
            // number of carriages, and with xtra 0 only the two end pieces are made.
            case 13:

                // Train (xtra is nu,bers of carriages
                for (b = 1; (b <= xtra); b++)
                {
                    // One of the middle bits
                    a = new enemy(enemy_List, deferred);
                    // With xtra 3 the middle pieces sit at x 1070, 1240 and 1410, 170 apart.
                    a.x = (900 + (b * 170));
                    a.y = 547;
                    a.sprite = 11;
                    a.frame = 0;
                    a.enemytype = 12;
                }
                // Last bit on end
                a = new enemy(enemy_List, deferred);
                // The end piece follows the last carriage by 255; with xtra 3 it is at 900 + 510 +
                // 255 = 1665.
                a.x = (900 + (xtra * 170) + 255);
                a.y = 538;
                a.sprite = 12;
                a.frame = 0;
                a.enemytype = 12;
                // A second row of open pieces sits 12 to the right of each carriage, adding 3 to
                // prims per carriage.
                for (c = 1; (c <= xtra); c++)
                {
                    // One of the open ones
                    a = new enemy(enemy_List, deferred);
                    a.x = (912 + (c * 170));
                    a.y = 462;
                    a.sprite = 13;
                    a.frame = 0;
                    a.enemytype = 13;
                    prims += 3;
                }
                // Last bit on end
                a = new enemy(enemy_List, deferred);
                // The last open piece is offset by 8 from the end piece and keeps xtra2 in var6;
                // with xtra 3 it is at 1673.
                a.x = (908 + (xtra * 170) + 255);
                a.y = 460;
                a.sprite = 14;
                a.frame = 0;
                a.enemytype = 14;
                a.var6 = xtra2;
                prims += 5;
                break;

            case 14:

                // Homing rocket = type 1
                a = new enemy(enemy_List, deferred);
                a.x = xx;
                a.y = yy;
                a.enemytype = 15;
                a.sprite = 15;
                a.rvar1 = -7;
                secs++;
                a.var6 = xtra;
                break;

            case 15:

                // Bomber balloon type 1
                a = new enemy(enemy_List, deferred);
                a.x = xx;
                a.y = yy;
                a.enemytype = 16;
                a.sprite = 16;
                a.frame = 0;
                a.drawatback = 1;
                // The turret delay is firewait scaled by a random factor from 1 to 2; with
                // firewait 100 it lies between 100 and about 200.
                make_turret(5, 1, a, (int)((firewait * BliXNA.Rnd(1, 2))), 90);
                prims++;
                break;

            case 16:

                // Blimp - type 2
                a = new enemy(enemy_List, deferred);
                a.x = xx;
                a.y = yy;
                a.enemytype = 17;
                a.sprite = 16;
                a.frame = 1;
                a.drawatback = 1;
                break;

            case 17:

                // The saucer thats created randomly
                d = (int)BliXNA.Rnd(1, difficulty);
                // The random value is truncated, so the saucer appears only when the roll lands
                // below 2; a larger difficulty makes it rarer.
                if ((d == 1))
                {
                    playsounds(s_woosh);
                    a = new enemy(enemy_List, deferred);
                    a.x = xx;
                    a.y = yy;
                    a.enemytype = 18;
                    a.sprite = 17;
                    a.frame = 0;
                    a.drawatback = 0;
                    a.var5 = BliXNA.Rand(0, 360);
                    a.var2 = xtra;
                    // The saucer starts with a random angle in var5 and a fixed 30 in var6.
                    a.var6 = 30;
                }
                break;

            case 18:

                // Green falling shuttle bits (half of saucer)
                a = new enemy(enemy_List, deferred);
                a.x = xx;
                a.y = yy;
                a.enemytype = 19;
                a.sprite = 18;
                a.frame = 0;
                a.drawatback = 0;
                // Player thats shooting (used in power calcuation)
                a.rvar1 = xtra;
                a.rvar2 = xtra2;
                a.var6 = xtra3;
                // Any nonzero xtra4 gives var5 a value of 2; zero gives 0.
                if ((xtra4 == 0))
                {
                    a.var5 = 0;
                }
                else
                {
                    a.var5 = 2;
                }
                a.var4 = xtra5;
                break;

            case 19:

                // Floating plane  type 1a
                a = new enemy(enemy_List, deferred);
                // The x position ignores xx and is fixed at 740 plus the widescreen offset; yy is
                // still used.
                a.x = (740 + wideScreenOffset());
                a.y = yy;
                a.rvar1 = (0 - 5.5f);
                a.enemytype = 20;
                a.sprite = 20;
                a.var1 = 300;
                a.var2 = 0;
                a.frame = 0;
                a.var4 = xtra2;
                prims += 5;
                break;

            case 20:

                // Floating plane back set type 1b
                a = new enemy(enemy_List, deferred);
                // Starts at fixed x -100 whatever xx is passed.
                a.x = -100;
                a.y = yy;
                a.rvar1 = 5;
                a.enemytype = 21;
                a.sprite = 21;
                a.frame = 0;
                a.drawatback = 1;
                prims += 4;
                a.var1 = 400;
                break;

            // Type 21 is a staged boss: each call adds one to planecounter, and the new count
            // decides which extra parts and turrets this call builds.
            case 21:

                planecounter++;

                // At the sixth call the two boss parts, types 23 and 24, are built first with the
                // same deferred flag, at fixed heights 139 and 467.
                if (planecounter == 6) {
                    // final boss
                    make_enemy(xx - 51, 139, 23, 0, 0, deferred);
                    make_enemy(xx - 50, 467, 24, 0, 0, deferred);
                }
                
                a = new enemy(enemy_List,deferred);
                a.x = xx;
                // The main body always starts at y 300, whatever yy is passed.
                a.y = 300;
                a.enemytype = 22;
                a.sprite = 26;
                a.frame = 0;
                a.drawatback = 1;
                prims++;

                a.var1 = 2000;
                // The spawn point is saved in var5 and var6 as whole numbers.
                a.var5 = (int)a.x;
                a.var6 = (int)a.y;

                // Stage 1 adds two type 22 parts beside the body, a type 23 part above, a type 24
                // part below and three turrets; with firewait 90 their delays are 90, 45 and 30.
                if (planecounter == 1) {
                    a.var3 = 1;
                    make_enemy(a.x - 138,a.y - 66,22,0,0,deferred);
                    make_enemy(a.x - 138,a.y + 66,22,0,0,deferred);
                    make_enemy(a.x - 26,a.y - 206,23,0,0,deferred);
                    make_enemy(a.x - 26,a.y + 205,24,0,0,deferred);
                    make_turret(0, 10, a, firewait);
                    make_turret(0, -90, a, firewait / 2);
                    make_turret(0, 105, a, firewait / 3);
                }

                if (planecounter == 2) {
                    a.var3 = 2;
                }

                // Stage 3 adds two turrets, the second at about firewait / 1.5 (90 gives 60), and
                // four parts 250 above and below the body.
                if (planecounter == 3) {
                    a.var3 = 3;
                    make_turret(0, -90, a, firewait);
                    make_turret(0, 105, a, (int)(firewait / 1.5f));
                    make_enemy(a.x + 124,a.y - 250,25,0,0,deferred);
                    make_enemy(a.x - 12,a.y - 250,22,0,0,deferred);
                    make_enemy(a.x + 124,a.y + 250,25,0,0,deferred);
                    make_enemy(a.x - 12,a.y + 250,22,0,0,deferred);
                }

                // Stage 5 reuses the stage 3 var3 value but has the stage 1 turret layout and no
                // extra parts.
                if (planecounter == 5) {
                    a.var3 = 3;
                    make_turret(0, 10, a, firewait);
                    make_turret(0, -90, a, firewait / 2);
                    make_turret(0, 105, a, firewait / 3);
                }

                // Stage 6 turns the body into enemytype 27 with sprite 47, moves it by (34, 5),
                // stores the new point in var5 and var6, and raises var1 to 3000.
                if (planecounter == 6) {
                    a.enemytype = 27;
                    a.sprite = 47;
                    a.var5 = (int)a.x + 34;
                    a.var6 = (int)a.y + 5;
                    a.x = a.var5;
                    a.y = a.var6;
                    a.var1 = 3000;
                    make_turret(-30, -70, a, firewait / 2);
                    make_turret(-30, 75, a, (int)(firewait / 1.6f));
                }

                // Stage 4 sets var3 to 4 and adds no parts or turrets; counts above 6 get no
                // stage-specific setup.
                if (planecounter == 4) {
                    a.var3 = 4;
                }
                break;
            // Types 22 to 25 are the boss parts; each stores the next enemytype (23 to 26), its
            // own sprite, var1 400 and its spawn point in var5 and var6.
            case 22:

                a = new enemy(enemy_List, deferred);
                a.x = xx;
                a.y = yy;
                a.enemytype = 23;
                a.sprite = 31;
                a.frame = 0;
                a.drawatback = 1;

                a.var1 = 400;
                a.var5 = (int)a.x;
                a.var6 = (int)a.y;
                break;
            case 23:

                a = new enemy(enemy_List, deferred);
                a.x = xx;
                a.y = yy;
                a.enemytype = 24;
                a.sprite = 32;
                a.frame = 0;
                a.drawatback = 1;

                a.var1 = 400;
                a.var5 = (int)a.x;
                a.var6 = (int)a.y;
                break;
            case 24:

                a = new enemy(enemy_List, deferred);
                a.x = xx;
                a.y = yy;
                a.enemytype = 25;
                a.sprite = 37;
                a.frame = 0;
                a.drawatback = 1;

                a.var1 = 400;
                a.var5 = (int)a.x;
                a.var6 = (int)a.y;
                break;
            case 25:

                a = new enemy(enemy_List, deferred);
                a.x = xx;
                a.y = yy;
                a.enemytype = 26;
                a.sprite = 42;
                a.frame = 0;
                a.drawatback = 0;

                a.var1 = 400;
                a.var5 = (int)a.x;
                a.var6 = (int)a.y;

                break;
            case 26:
                // Mine thats in the water
                c = difficulty;
                // Difficulty 3 is raised to 5 for the roll, so the mine spawns with a chance of 1
                // in c.
                if (c == 3)
                {
                    c = 5;
                }
                if (BliXNA.Rand(1, c) == 1)
                {
                    a = new enemy(enemy_List, deferred);
                    // The mine ignores xx and yy and starts at a random x from 250 to 900 and a y
                    // from -2800 to -2000.
                    a.x = BliXNA.Rand(250, 900);
                    a.y = BliXNA.Rand(-2800, -2000);
                    // A value from -10 to -8 divided by 8 gives a slow drift of roughly -1.25 to
                    // -1.
                    a.rvar1 = (-10 + BliXNA.Rnd(0, 2)) / 8; // left speed
                    a.rvar2 = 8 + BliXNA.Rnd(0, 2); // downwards speed
                    // xtra picks the sprite counting from 52.
                    a.sprite = 52 + xtra;
                    a.frame = 0;
                    a.drawatback = 0;
                    a.enemytype = 28;
                }
                break;

            case 27:
                // Prop Plane - type 2
                c = difficulty;
                // Same roll as the water mine: difficulty 3 counts as 5, and the plane spawns only
                // when the roll is 1.
                if (c == 3)
                {
                    c = 5;
                }
                if (BliXNA.Rand(1, c) == 1)
                {
                    a = new enemy(enemy_List, deferred);
                    // xx and yy are ignored; x is random from 650 to 900 plus the widescreen
                    // offset.
                    a.x = BliXNA.Rnd(650, 900) + wideScreenOffset();
                    a.y = BliXNA.Rnd(100, 280);
                    // The random distance is mirrored around 280: a roll of 150 places the plane
                    // at 430 or at 130.
                    if ((BliXNA.Rand(1, 2) == 1))
                    {
                        a.y = -(a.y);
                    }
                    a.y = 280 + a.y;
                    a.sprite = 55;
                    a.drawatback = 0;
                    a.enemytype = 29;
                    a.rvar1 = -8;
                    a.frame = 8;
                    a.rvar2 = 0;
                    a.var6 = xtra;
                    secs++;
                }
                break;

            // Types 28, 29, 31 and 33 ignore xx and yy and use fixed start points.
            case 28:

                // Type 1 train (kind of a fake thing just for display)
                a = new enemy(enemy_List, deferred);
                a.x = -80;
                a.y = 546;
                a.sprite = 56;
                a.frame = 0;
                a.drawatback = 1;
                a.enemytype = 30;
                prims += 2;
                break;

            case 29:

                // Train - First section thats not a train yet
                a = new enemy(enemy_List, deferred);
                a.x = (0 - 150);
                a.y = 520;
                a.sprite = 57;
                a.frame = 0;
                a.drawatback = 1;
                a.enemytype = 31;
                prims += 5;
                break;

            case 30:

                a = new enemy(enemy_List, deferred);
                a.x = xx;
                a.y = yy;
                a.var1 = xtra;
                a.var2 = xtra2;
                a.sprite = 58;
                a.enemytype = 32;
                a.frame = 0;
                prims++;
                break;
            case 31:

                // Big spaceship
                a = new enemy(enemy_List, deferred);
                a.x = 600;
                a.y = 800;

                // The big spaceship keeps its start height 800 in rvar2 and carries one turret.
                a.rvar2 = 800;
                a.rvar1 = 1;
                a.sprite = 62;
                a.enemytype = 33;
                a.frame = 0;
                a.drawatback = 1;
                prims++;
                make_turret(5, 95, a, firewait);

                break;

            case 32:
                // Gun tower
                a = new enemy(enemy_List, deferred);
                a.x = xx;
                a.y = yy;
                a.var1 = xtra;
                a.var2 = xtra2;
                a.sprite = 66;
                a.enemytype = 34;
                a.frame = 0;
                prims += 5;
                break;
            case 33:

                // Distant boat thats comes & goes
                a = new enemy(enemy_List, deferred);
                a.x = 900;
                a.y = -500;
                a.drawatback = 1;
                a.sprite = 67;
                a.enemytype = 35;
                a.frame = 0;
                // This one enemy adds 50 to prims, far more than any other type.
                prims += 50;
                break;
            }
        }
        // ========== TURRETS ==========
        public void make_turret(int xoffs, int yoffs, enemy par, int waiter)
        {
            // Passes -1 as the angle.
            make_turret(xoffs, yoffs, par, waiter, -1);
        }
        public void make_turret(int xoffs, int yoffs, enemy par, int waiter, int angle)
        {
            // Passing turret_List to the constructor is the only link between the turret and the
            // game; this method keeps no reference.
            turret a = new turret(turret_List, false);
            int b = 0;
            if ((b == -1))
            {
                b = BliXNA.Rand(0, 359);
            }
            b = 180;
            a.angle = b;
            a.xoff = xoffs;
            a.yoff = yoffs;
            // The parent enemy is kept so the turret's position can be worked out from it.
            a.parent = par;
            a.extend = 20;
            // The starting position is the parent's position truncated to whole numbers plus the
            // offset; offset (5, 1) on a parent at (300.7, 200.2) gives (305, 201).
            a.x = a.xoff + (int)a.parent.x;
            a.y = a.yoff + (int)a.parent.y;
            a.firewait = waiter;
            // Marks the parent as carrying at least one turret.
            par.hasTurrets = true;
        }
        public void make_turret2(int xoffs, int yoffs, car par, int waiter)
        {
            turret2 a = new turret2(turret2_List, false);
            // Unlike make_turret, the start angle here is random from 0 to 359.
            a.angle = BliXNA.Rand(0, 359);
            a.xoff = xoffs;
            a.yoff = yoffs;
            a.parent = par;
            a.extend = 20;
            a.x = a.xoff + (int)a.parent.x;
            // Only the x part of the parent position is cast to int here.
            a.y = a.yoff + a.parent.y;
            a.firewait = waiter;
            par.hasTurrets = true;
        }
        /// <summary>
        /// Places preset groups of type 15 enemies relative to xx, each with its own turret via
        /// make_enemy; unknown mount types place nothing.
        /// </summary>
        public void mountguns(int mountType, float xx)
        {
            // New set gun creating function (mountguns)
            switch(mountType)
            {

            case 1:
                // 2x use of the gun mount (w/80x80 c=000)
                make_enemy((xx + 100), 300, 15, 0, 0);
                make_enemy((xx + 250), 500, 15, 0, 0);
                make_enemy((xx + 400), 400, 15, 0, 0);
                break;

            case 2:
                // 5x use of the gun mount (w/80x80 c=111)
                make_enemy((xx + 260), 344, 15, 0, 0);
                make_enemy((xx + 260), 456, 15, 0, 0);
                make_enemy((xx + 200), 400, 15, 0, 0);
                make_enemy((xx + 260), 400, 15, 0, 0);
                make_enemy((xx + 320), 400, 15, 0, 0);
                break;

            case 3:
                // 2x use of the gun mount (w/80x80 large 120 to 400)
                make_enemy((xx + 100), 350, 15, 0, 0);
                make_enemy((xx + 300), 450, 15, 0, 0);
                break;

            case 4:
                // 5x use of the gun mount (w/80x80 c=000)
                make_enemy((xx + 100), 350, 15, 0, 0);
                make_enemy((xx + 200), 275, 15, 0, 0);
                make_enemy((xx + 300), 300, 15, 0, 0);
                make_enemy((xx + 400), 350, 15, 0, 0);
                make_enemy((xx + 500), 275, 15, 0, 0);
                break;

            case 5:
                // 3x use of the gun mount
                make_enemy((xx + 100), 350, 15, 0, 0);
                make_enemy((xx + 300), 300, 15, 0, 0);
                make_enemy((xx + 500), 275, 15, 0, 0);
                break;

            case 6:
                // 5x use of the gun mount (w/80x80 c=111)
                // Same as type 2 but reversed
                make_enemy((xx + 95), 344, 15, 0, 0);
                make_enemy((xx + 95), 456, 15, 0, 0);
                make_enemy((xx + 35), 400, 15, 0, 0);
                make_enemy((xx + 95), 400, 15, 0, 0);
                make_enemy((xx + 155), 400, 15, 0, 0);

                break;

            case 7:
                // 5x use of the gun mount (w/80x80 c=1110)
                make_enemy((xx + 95), 144, 15, 0, 0);
                make_enemy((xx + 95), 256, 15, 0, 0);
                make_enemy((xx + 35), 200, 15, 0, 0);
                make_enemy((xx + 95), 200, 15, 0, 0);
                make_enemy((xx + 155), 200, 15, 0, 0);
                break;

            case 8:

                // 3x use of the gun mount adjusted to double width tile
                make_enemy((xx + 95), 150, 15, 0, 0);
                make_enemy((xx + 95), 300, 15, 0, 0);
                make_enemy((xx + 95), 450, 15, 0, 0);
                break;
            }
        }

        public void make_little_splash(int xx)
        {
            // Plays the splash sound once, then builds four rising drops and one splash element.
            playsounds(s_little_splash);
            back_element a = null;// handle for back elements
            // Water drops up
            for (int i = 1; (i <= 4); i++)
            {
                // Each drop starts at the same point at y 586 with a random velocity; mx from -4
                // to 2 and my from -12 to -5 send drops upward and mostly left.
                a = new back_element(back_element_List, false);
                a.x = xx;
                a.y = 586;
                a.layer = -1;
                a.sprite = 43;
                a.@typeof = 12;
                a.mx = BliXNA.Rnd(-4, 2);
                a.my = BliXNA.Rnd(-12, -5);
            }

            // The splash element sits 30 above the drops and has no velocity set here.
            a = new back_element(back_element_List, false);
            a.x = xx;
            a.y = 556;
            a.layer = -1;
            a.sprite = 44;
            a.@typeof = 10;
        }

        /// <summary>
        /// Tests the image against both players and, for each one hit, runs the whole death
        /// sequence; returns true if at least one player was hit, and both can be hit in one call.
        /// </summary>
        public bool collide_player(int im, int xx, int yy, int frm)
        {
            // The no-collide cheat skips every test and every death effect.
            if ((this.cheating_nocollide))
            {
                return false;
            }
            
            bool hit=false;

            // dead, x, y, frame and the other per-player arrays are indexed 1 and 2, while players
            // and playerIndex use i - 1.
            for (int i=1; i<=2; i++)
            {
                // 2x = both players
                // Only if current player actually in play and alive is it possible to be collided with
                if ((this.players[i - 1].IsActive && (this.dead[i] == 0)
                            && Graphics.ImagesCollide(im, xx, yy, frm,
                                    this.ship_im[i], this.x[i], this.y[i],
                                    (this.frame[i] / 8))
                            // Ok did they?
                    )) {
                

                    // Force a rumble for the player that has been hit
                    Joy.Rumble(this.rumbleStyle_playerDeath, playerIndex[i - 1]);

                        // If both players are hit in the same call, hitfirst ends as 2 because
                        // player 2 is handled last.
                        this.hitfirst = i;
                        // The dead counter is set to 300, so this player fails the dead == 0 test
                        // until that counter is cleared.
                        this.dead[i] = 300;
                        this.lightning[i] = 0;

                        // Reset players weapons
                        if ((this.difficulty < 3))
                        {
                            // Weapons go back to 1 only below difficulty 3; on higher difficulty
                            // the weapon survives a death.
                            this.weapon[i] = 1;
                            this.weapon_count[i] = 0;
                        }

                        
                        // Pods and the doubler are lost on every death, whatever the difficulty.
                        this.pod[i, 1] = 0;
                        this.pod[i, 2] = 0;
                        this.doubler[(int)i] = false;
                        // The explosion and shards start from the ship position plus (40, 20).
                        this.make_explosion((this.x[i] + 40), (this.y[i] + 20), 21);
                        // Six small shards with the player number as frame, each with a random
                        // velocity from -6 to 0 across and -15 to 5 down.
                        for (int j = 0; (j <= 5); j++)
                        {
                            // Random creation of player shards
                            this.make_shard((this.x[i] + 40),
                                    (this.y[i] + 20), ((int)BliXNA.Rnd(-6, 0)),
                                    ((int)BliXNA.Rnd(-15, 5)), i, 0);
                        }

                        // Make additional shards for player 1
                        if ((i == 1))
                        {
                            // Player 1 adds nine big shards using sprite 8.
                            for (int j = 1; (j <= 9); j++)
                            {
                                int dx = ((int)BliXNA.Rnd(-6, 0));
                                int dy = ((int)BliXNA.Rnd(-15, 5));
                                this.make_big_shard((this.x[i] + 40),
                                        (this.y[i] + 20), dx, dy,
                                        ((int)BliXNA.Rnd(0, 7)), 8,
                                        BliXNA.Rand(1, 2));
                            }

                        }

                        // Make additional shards for player 2
                        if ((i == 2))
                        {
                            // Player 2 adds eight big shards, four with sprite 9 and four with
                            // sprite 10 in turn.
                            for (int j = 1; (j <= 4); j++)
                            {
                                int dx = ((int)BliXNA.Rnd(-6, 0));
                                int dy = ((int)BliXNA.Rnd(-15, 5));
                                this.make_big_shard((this.x[i] + 40),
                                        (this.y[i] + 20), dx, dy,
                                        ((int)BliXNA.Rnd(0, 7)), 9,
                                        BliXNA.Rand(1, 2));
                                dx = ((int)BliXNA.Rnd(-6, 0));
                                dy = ((int)BliXNA.Rnd(-15, 5));
                                this.make_big_shard((this.x[i] + 40),
                                        (this.y[i] + 20), dx, dy,
                                        ((int)BliXNA.Rnd(0, 7)), 10,
                                        BliXNA.Rand(1, 2));
                            }

                        }
                        // hit stays true once set, so the second player's result cannot clear it.
                        hit=true;
                }
            }
            return hit;
        }
    }
}
