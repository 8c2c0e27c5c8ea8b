using System;
using Microsoft.Xna.Framework;
using GarveNo;

namespace Platypus
{
   public partial class Platypus : Game
   {
		/* Ground Enemy Code*/

	   public void groundenemy()
	   {
		   int damage;
		   int q;

		   foreach(ground_target a in ground_target_List.list)
		   {
			   /* Ground Enemy (movement) */

			   if (a.enemytype == 1)
			   {
				   a.x -= a.xspeed;

				   // Delete element if offscreen
				   if (a.x < -100)
				   {
					   // The target is deleted before the collision test, so an off-screen target
					   // takes no hits.
					   a.Delete(true);
				   }
				   else
				   {
					   damage = collision_enemy_bullet((int)a.x, (int)a.y, base_im, a.frame, -2.85f);

					   // flash is 4 only in an update where a hit lands while it was 0; any other
					   // update sets it back to 0.
					   if (damage > 0 && a.flash == 0)
					   {
						   a.flash = 4;
					   }
					   else
					   {
						   a.flash = 0;
					   }

					   a.damage -= damage;

					   a.frame = 0;

					   // Frames show the damage left: 0 from 60 up, 1 below 60, 2 below 40, 3
					   // below 20.
					   if (a.damage < 60)
						   a.frame = 1;
					   if (a.damage < 40)
						   a.frame = 2;
					   if (a.damage < 20)
						   a.frame = 3;

					   if (a.damage <= 0)
					   {
						   prims_hit++;

						   make_explosion((int)a.x + 10, (int)a.y, 21);
						   // The collision call just above set hitfirst.
						   make_score((int)a.x + 10, (int)a.y, 250, hitfirst);
						   score[hitfirst] += 250;

						   for (q = 0; q <= 5; q++)
						   {
							   make_shard((int)a.x + 10, (int)a.y, (int)BliXNA.Rnd(-6, 0), (int)BliXNA.Rnd(-15,5), q, 0);
						   }


						   int qx;
						   for (qx = 1; qx <= 3; qx++)
						   {
							   int shardMx = (int)BliXNA.Rnd(-8,2);
							   int shardMy = (int)BliXNA.Rnd(-20,2);
							   // Each big shard starts offset by its own speed times 1 to 3.
							   make_big_shard((int)a.x + shardMx * BliXNA.Rand(1,3), (int)a.y + shardMy * BliXNA.Rand(1,3), shardMx, shardMy, (int)BliXNA.Rnd(0,7), 5, BliXNA.Rand(1,2));

							   shardMx = (int)BliXNA.Rnd(-8,2);
							   shardMy = (int)BliXNA.Rnd(-20,2);
							   make_big_shard((int)a.x + shardMx * BliXNA.Rand(1,3), (int)a.y + shardMy * BliXNA.Rand(1,3), shardMx, shardMy, (int)BliXNA.Rnd(0,7), 6, BliXNA.Rand(1,2));
						   }
						   a.Delete(true);
					   }
				   }
			   }
		   }
		   ground_target_List.Update();
	   }

	   /* Enemy Code: every object of enemy_List by its enemytype, as make_enemy sets it up */

	   public void enemyUpdate()
	   {
		   int im;
		   int q;
		   int hits;
		   // Both tables are indexed by enemytype - 22 and hold the first sprite and full hits of
		   // each boss 2 part.
		   int[] bossprite = { 26, 31, 32, 37, 42, 47 };
		   int[] bosshits = { 2000, 400, 400, 400, 400, 3000 };
		   bool bossheld = false;

		   // The player homing enemies follow
		   int targ = (players[1].IsActive && (!players[0].IsActive || dead[1] > 0)) ? 2 : 1;

		   // Boss 2 stops once its head is in place
		   foreach (enemy h in enemy_List.list)
		   {
			   // Worked out before the main loop, so every part stops in the same update and the
			   // parts keep their places.
			   if (h.enemytype == 27 && h.var5 <= pt1)
				   bossheld = true;
		   }

		   foreach (enemy a in enemy_List.list)
		   {
			   im = enemy_im[a.sprite];

			   // Its turrets may fire once it is on screen (as the cars)
			   if (a.x > 0 && a.x < xRes)
				   a.oktofire = 1;

			   switch (a.enemytype)
			   {
			   case 1:
			   case 4:
			   case 5:
				   // Saucers: left at rvar1, rvar2 a frame towards the player (the stripe speeder 4: var6 times rvar2), a shot every shotwait (5 aims it)
				   a.x += a.rvar1;
				   a.y += (a.enemytype == 4) ? a.var6 * a.rvar2 : Math.Sign(y[targ] + 20 - a.y) * a.rvar2;
				   a.frame = (counta / 4) % 5;
				   if (--a.var1 <= 0)
				   {
					   a.var1 = shotwait;
					   if (a.enemytype == 5)
						   fire_enemy_bullet((int)a.x, (int)a.y);
					   else
						   fire_enemy_bullet_2((int)a.x, (int)a.y, -shotspeed * 1.5f, 0, 0);
				   }
				   if (enemyDamage(a, im) > 0)
				   {
					   enemyKill(a, saucerpoints, 1, 0, 1, 0);
					   continue;
				   }
				   break;

			   case 2:
			   case 3:
				   // Big uns from the left, var1 hits: the hunter (2) crosses at rvar1 and shoots at the player, the bomber (3) speeds up by rvar1 and drops big bullets
				   if (a.enemytype == 3 && a.rvar2 < 2.5f)
					   a.rvar2 += a.rvar1;
				   a.x += (a.enemytype == 2) ? a.rvar1 : a.rvar2;
				   a.frame = (counta / 4) % 6;
				   if (++a.var5 >= shotwait)
				   {
					   a.var5 = 0;
					   if (a.enemytype == 2)
						   fire_enemy_bullet((int)a.x, (int)a.y);
					   else
						   fire_enemy_bullet_2((int)a.x, (int)a.y + 40, 0, 1, 0, 3);
				   }
				   a.var1 -= enemyDamage(a, im);
				   if (a.var1 <= 0)
				   {
					   if (a.enemytype == 2)
						   enemyKill(a, bigredunpoints, 41, 5, 0, a.var4);
					   else
						   enemyKill(a, biggreenunpoints, 21, 2, 0, a.var4);
					   continue;
				   }
				   break;

			   case 6:
				   // Fish fighters on coordinate script var5: ship_script[var5, var2] is the frame (+1) to fly, the next step every 8 updates (var1), 0 ends it; var6 speed, one shot after shotwait (var4)
				   if (++a.var1 == 8)
				   {
					   a.var1 = 0;
					   // The bounds test stops at the last column, and a 0 in the script holds the
					   // current frame.
					   if (a.var2 + 1 < ship_script.GetLength(1) && ship_script[a.var5, a.var2 + 1] != 0)
					   {
						   a.var2++;
						   a.frame = ship_script[a.var5, a.var2] - 1;
					   }
				   }
				   // frame * 45 / 2 turns 16 frames into angles 22.5 apart, truncated, so frame 3
				   // is 67. Frame 0 flies left.
				   a.x -= cost[a.frame * 45 / 2 % 360] * a.var6;
				   a.y += sint[a.frame * 45 / 2 % 360] * a.var6;
				   // The == test fires only once, because var4 keeps counting past shotwait.
				   if (++a.var4 == shotwait)
					   fire_enemy_bullet((int)a.x, (int)a.y);
				   if (enemyDamage(a, im) > 0)
				   {
					   enemyKill(a, fishpoints, 1, 0, 1, 0);
					   continue;
				   }
				   break;

			   case 7:
			   case 11:
				   // Spinners going left with the ground, turning the way rvar2 points (rvar1 counts): the fish (7) shoots once after var2 updates, the ray (11) every shotwait (var3 counts, var2 set to fire) and takes dish_hits (var1)
				   q = (a.enemytype == 7) ? 16 : 18;
				   a.rvar1 += Math.Sign(a.rvar2) * 0.25f;
				   // Adding q before the second modulo keeps the frame in 0..q-1 when rvar1 is
				   // negative: -1.5 gives (-1 % 16 + 16) % 16 = 15.
				   a.frame = ((int)a.rvar1 % q + q) % q;
				   a.x -= layerxoff[1];
				   if (a.enemytype == 11 && ++a.var3 >= shotwait)
				   {
					   a.var3 = 0;
					   a.var2 = 1;
				   }
				   // The fish counts var2 down from its spawn value and fires only in the update
				   // it reaches 0. The ray sets var2 to 1 just above, so it fires in the same
				   // update.
				   if (--a.var2 == 0)
					   fire_enemy_bullet((int)a.x, (int)a.y);
				   if (a.enemytype == 7 && enemyDamage(a, im) > 0)
				   {
					   enemyKill(a, fishpoints, 1, 0, 1, 0);
					   continue;
				   }
				   if (a.enemytype == 11 && (a.var1 += enemyDamage(a, im)) >= dish_hits)
				   {
					   enemyKill(a, dishpoints, 21, 0, 1, 0);
					   continue;
				   }
				   break;

			   case 8:
			   case 10:
			   case 34:
				   // Squids on the ground: var1 shots left (one every shotwait, var3), var2 hits left; the laser squid fires lightning for 20 updates (var7)
				   a.x -= layerxoff[1];
				   a.var4 = (a.var4 + 1) % 32;
				   a.frame = (counta / 6) % ((a.enemytype == 34) ? 5 : 6);
				   // Squids shoot only on screen and only var1 times.
				   if (a.var1 > 0 && a.x < xRes && ++a.var3 >= shotwait)
				   {
					   a.var3 = 0;
					   a.var1--;
					   if (a.enemytype != 34)
						   fire_enemy_bullet((int)a.x - 33, (int)a.y - 3);
					   else if (BliXNA.Rand(1, (difficulty == 3) ? 6 : difficulty) == 1)
					   {
						   a.var7 = 20;
						   playsounds(s_laser);
					   }
				   }
				   if (a.var7 > 0)
				   {
					   a.var7--;
					   enemy_zap zap = new enemy_zap(enemy_zap_List, false);
					   // The zap is placed 700 px left of x - 66, and a new one is made every
					   // update for the 20.
					   zap.x = (int)a.x - 66 - 700;
					   zap.y = (int)a.y - 13;
					   zap.frame = counta % 10;
				   }
				   a.var2 -= enemyDamage(a, im);
				   if (a.var2 <= 0)
				   {
					   if (a.enemytype == 8)
						   enemyKill(a, squidpoints, 21, 2, 0, 0);
					   else
						   enemyKill(a, bigsquidpoints, 41, 5, 0, 0);
					   continue;
				   }
				   break;

			   case 9:
				   // Gunship with a turret: comes from the left at rvar1 (var5 its way), turns back near the right and leaves to the left; var1 hits
				   a.x += a.rvar1 * a.var5;
				   // The ship turns once, 150 px before the right edge, and keeps going left after
				   // that.
				   if (a.x > xRes - 150)
					   a.var5 = -1;
				   a.frame = (counta / 4) % 6;
				   a.var1 -= enemyDamage(a, im);
				   if (a.var1 <= 0)
				   {
					   enemyKill(a, gunshippoints, 41, 3, 0, 0);
					   continue;
				   }
				   break;

			   case 12:
			   case 13:
			   case 14:
				   // The train goes along with the ground: the tank (13) and the building (14) shoot every shotwait (var3), their frames show the damage (var1)
				   a.x -= layerxoff[1];
				   // The train only scrolls and takes no damage.
				   if (a.enemytype == 12)
					   break;
				   hits = (a.enemytype == 13) ? big_green_un_hits : big_red_un_hits;
				   if (a.x < xRes && ++a.var3 >= shotwait)
				   {
					   a.var3 = 0;
					   fire_enemy_bullet((int)a.x, (int)a.y - 40);
				   }
				   a.var1 += enemyDamage(a, im);
				   // Damage bands: the tank (13) has frames 0..2 in thirds and the building (14)
				   // 0..3 in quarters. At half its hits the tank shows frame 1 (3/2).
				   a.frame = Math.Min(a.var1 * (a.enemytype - 10) / hits, a.enemytype - 11);
				   if (a.var1 >= hits)
				   {
					   if (a.enemytype == 13)
						   enemyKill(a, gunshippoints, 41, 3, 0, 0);
					   else
						   enemyKill(a, bigredunpoints, 41, 5, 0, a.var6);
					   continue;
				   }
				   break;

			   case 15:
				   // Homing rocket: left at rvar1, steering (rvar2) towards the player by homing_speed
				   a.x += a.rvar1;
				   a.rvar2 += (y[targ] + 20 - a.y) * homing_speed;
				   a.y += a.rvar2;
				   a.frame = (counta / 4) % 3;
				   if (enemyDamage(a, im) > 0)
				   {
					   enemyKill(a, fishpoints, 1, 0, 1, 0);
					   continue;
				   }
				   break;

			   case 16:
			   case 17:
				   // Gun mount (16, its turret fires; dish_hits in var1) and its weld point (17) go along with the ground
				   a.x -= layerxoff[1];
				   if (a.enemytype == 16 && (a.var1 += enemyDamage(a, im)) >= dish_hits)
				   {
					   enemyKill(a, dishpoints, 21, 1, 0, 0);
					   continue;
				   }
				   break;

			   case 18:
				   // Missile: climbs for var2 updates, then turns (var5 its angle, 32 frames) towards the player; var6 / 5 its speed
				   if (a.var2 > 0)
				   {
					   a.var2--;
					   a.var5 = 90;
				   }
				   else
				   {
					   // This is the angle to the player in degrees, with y flipped, minus var5,
					   // wrapped into -180..179. The +540 keeps the sum non-negative, since -180 -
					   // 359 + 540 = 1. The missile turns 3 degrees an update toward the player.
					   q = ((int)(Math.Atan2(a.y - y[targ] - 20, x[targ] + 26 - a.x) * 180 / Math.PI) - a.var5 + 540) % 360 - 180;
					   a.var5 += Math.Sign(q) * 3;
				   }
				   // var5 is kept in 0..359 to index cost and sint.
				   a.var5 = (a.var5 % 360 + 360) % 360;
				   a.x += cost[a.var5] * a.var6 / 5;
				   a.y -= sint[a.var5] * a.var6 / 5;
				   // There are 32 frames of 11.25 degrees each, so straight up (90) is frame 8.
				   a.frame = a.var5 * 32 / 360;
				   if (enemyDamage(a, im) > 0)
				   {
					   enemyKill(a, saucerpoints, 1, 0, 0, 0);
					   continue;
				   }
				   break;

			   case 19:
				   // Bomb on a balloon (var5 0 or 2, var6 the rope) drifting by rvar1/rvar2: a shot balloon pops (var5 1) and the bomb falls; shot or down, the bomb blows (var4 bonuses)
				   if (a.var5 != 1 && collision_enemy_bullet((int)a.x - 1, (int)a.y - a.var6 - 8, (a.var5 == 0) ? bomb_balloon_im : balloon_bomb_im, 0, a.rvar1) > 0)
				   {
					   playsounds(s_pop);
					   a.var5 = 1;
					   a.rvar2 = 0;
				   }
				   if (a.var5 == 1)
					   a.rvar2 += 0.2f;
				   a.x += a.rvar1;
				   a.y += a.rvar2;
				   // A bomb reaching 560 blows up without points or bonuses.
				   if (a.y > 560)
				   {
					   make_explosion((int)a.x, (int)a.y, 21);
					   enemyDelete(a, true);
					   continue;
				   }
				   if (enemyDamage(a, im) > 0)
				   {
					   enemyKill(a, dishpoints, 21, 0, 0, a.var4);
					   continue;
				   }
				   break;

			   case 20:
				   // Homing ship: brakes from rvar1 to a stop, then follows the player up and down and shoots every half shotwait (var2); var1 hits
				   a.rvar1 = Math.Min(0, a.rvar1 + 0.1f);
				   a.x += a.rvar1;
				   if (a.rvar1 == 0)
					   a.y += Math.Sign(y[targ] + 20 - a.y);
				   a.frame = (counta / 4) % 6;
				   if (++a.var2 >= shotwait / 2)
				   {
					   a.var2 = 0;
					   fire_enemy_bullet((int)a.x, (int)a.y);
				   }
				   a.var1 -= enemyDamage(a, im);
				   if (a.var1 <= 0)
				   {
					   enemyKill(a, bigredunpoints, 41, 5, 0, a.var4);
					   continue;
				   }
				   break;

			   case 21:
				   // Flip plane: right at rvar1 behind, past two thirds of the screen it flips over (sprites 22..25, var2 counts), then comes back left in front shooting every shotwait (var7); var1 hits
				   if (a.sprite == 21 && a.x > xRes * 2 / 3)
					   a.sprite = 22;
				   if (a.sprite > 21 && a.sprite < 25 && ++a.var2 % 6 == 0)
					   a.sprite++;
				   // Until the flip ends at sprite 25 the plane only moves and cannot be hit.
				   if (a.sprite < 25)
				   {
					   a.x += a.rvar1;
					   break;
				   }
				   a.drawatback = 0;
				   a.x -= a.rvar1;
				   a.frame = (counta / 4) % 5;
				   if (++a.var7 >= shotwait)
				   {
					   a.var7 = 0;
					   fire_enemy_bullet((int)a.x, (int)a.y);
				   }
				   a.var1 -= enemyDamage(a, im);
				   if (a.var1 <= 0)
				   {
					   enemyKill(a, bigredunpoints, 41, 4, 0, 0);
					   continue;
				   }
				   break;

			   case 22:
			   case 23:
			   case 24:
			   case 25:
			   case 26:
			   case 27:
				   // Boss 2 part by part: bobs about (var5, var6), going left till the head is at pt1; var1 hits left, shown by the sprite (the top engine 23 turns); every shotwait (var2)
				   // thrusters (26) shoot lasers, bodies with homers (var3 2, 4) let out homing rockets; the head's end (killthrusters) takes every part with it
				   if (!bossheld)
					   a.var5--;
				   a.x = a.var5;
				   a.y = a.var6 + sint[counta * 2 % 360] * 8;
				   q = a.enemytype - 22;
				   if (a.enemytype == 23)
					   a.frame = (counta / 4) % 6;
				   else
					   a.sprite = bossprite[q] + Math.Min(4, (bosshits[q] - a.var1) * 5 / bosshits[q]);
				   if (a.x < xRes && ++a.var2 >= shotwait)
				   {
					   a.var2 = 0;
					   if (a.enemytype == 26)
						   fire_enemy_bullet_2((int)a.x - 35, (int)a.y - 16, -shotspeed * 1.5f, 0, 0);
					   if (a.enemytype == 22 && (a.var3 == 2 || a.var3 == 4))
						   make_enemy(a.x, a.y - 45, 14, 0, 0, true);
				   }
				   // This uses the image of the sprite just set, not the im taken at the loop
				   // start.
				   a.var1 -= enemyDamage(a, enemy_im[a.sprite]);
				   // Once the head sets killthrusters, every other part dies when next updated.
				   // Parts after the head go in the same update, those before it in the next.
				   if (a.var1 <= 0 || killthrusters == 1)
				   {
					   if (a.enemytype == 27)
						   killthrusters = 1;
					   if (a.enemytype == 27)
						   enemyKill(a, 2500, 41, 1, 0, 0);
					   else if (a.enemytype == 22)
						   enemyKill(a, bigredunpoints, 41, 1, 0, 0);
					   else
						   enemyKill(a, dishpoints, 21, 0, 0, 0);
					   continue;
				   }
				   break;

			   case 28:
				   // Volcano rocks fall (rvar1 across, rvar2 down) on whoever is below and splash into the sea
				   a.x += a.rvar1;
				   a.y += a.rvar2;
				   collide_player(im, (int)a.x, (int)a.y, 0);
				   // Rocks only splash on levels 10 to 14; elsewhere the y > 900 check removes
				   // them.
				   if (a.y > 570 && Variables.Level >= 10 && Variables.Level < 15)
				   {
					   make_little_splash((int)a.x);
					   enemyDelete(a, true);
					   continue;
				   }
				   break;

			   case 29:
				   // Fast ship: left at rvar1, steering (rvar2) towards the player and tilting its frame; one shot halfway when var6 is set
				   a.rvar2 = Math.Max(-3, Math.Min(3, a.rvar2 + Math.Sign(y[targ] + 20 - a.y) * 0.2f));
				   a.x += a.rvar1;
				   a.y += a.rvar2;
				   // rvar2 is held to ±3, so the frame stays in 5..11; 2.6 gives 6.
				   a.frame = 8 - (int)a.rvar2;
				   if (a.var6 != 0 && a.x < xRes / 2)
				   {
					   a.var6 = 0;
					   fire_enemy_bullet((int)a.x, (int)a.y);
				   }
				   if (enemyDamage(a, im) > 0)
				   {
					   enemyKill(a, fishpoints, 1, 0, 1, 0);
					   continue;
				   }
				   break;

			   case 30:
			   case 31:
				   // Boats from the left behind the scenery, every 120 updates (var5): the missile boat lifts its launcher (frame var3) and launches a missile,
				   // the cannon boat fires three big bullets and its barrel recoils (var4); var1 counts the hits
				   a.x += 1;
				   a.frame = (counta / 8) % 4;
				   if (a.var4 > 0)
					   a.var4--;
				   // 20 updates after a launch the launcher goes down again.
				   if (++a.var5 == 20)
					   a.var3 = 0;
				   // var5 keeps counting off screen, so a boat fires as soon as it comes on
				   // screen.
				   if (a.var5 >= 120 && a.x > 0 && a.x < xRes)
				   {
					   a.var5 = 0;
					   if (a.enemytype == 30)
					   {
						   a.var3 = 1;
						   make_enemy(a.x + 40, a.y - 20, 17, 40, 0, true);
					   }
					   else
					   {
						   a.var4 = 20;
						   // Three angles, 60, 90 and 120, give x speeds 1.5, -0.5 and -2.5, all
						   // thrown upward at about -7.8, -9 and -7.8.
						   for (q = 60; q <= 120; q += 30)
							   fire_enemy_bullet_2((int)a.x - 65, (int)a.y - 30, cost[q] * 4 - 0.5f, -sint[q] * 9, 0, 3);
					   }
				   }
				   a.var1 += enemyDamage(a, im);
				   if (a.enemytype == 30 && a.var1 >= big_green_un_hits)
				   {
					   enemyKill(a, biggreenunpoints, 21, 2, 0, 0);
					   continue;
				   }
				   if (a.enemytype == 31 && a.var1 >= big_red_un_hits)
				   {
					   enemyKill(a, bigredunpoints, 41, 5, 0, 0);
					   continue;
				   }
				   break;

			   case 32:
				   // Level 3 boss (sprites 58..61 show the damage) bobs where it is put: var1 shots at the player, one every half shotwait (var4); var2 hits left, var3 the first
				   if (a.var3 == 0)
					   a.var3 = Math.Max(1, a.var2);
				   a.y += sint[counta * 3 % 360] / 2;
				   if (a.var1 > 0 && ++a.var4 >= shotwait / 2)
				   {
					   a.var4 = 0;
					   a.var1--;
					   fire_enemy_bullet((int)a.x, (int)a.y);
				   }
				   a.var2 -= enemyDamage(a, im);
				   a.sprite = 58 + Math.Min(3, (a.var3 - a.var2) * 4 / a.var3);
				   if (a.var2 <= 0)
				   {
					   enemyKill(a, 2500, 41, 1, 0, 0);
					   continue;
				   }
				   break;

			   case 33:
				   // Sub: rises out of the sea at rvar1 (rvar2 its height) up to 450, its turret fires; var1 counts the hits (sprites 62..65)
				   if (a.rvar2 > 450)
					   a.rvar2 -= a.rvar1;
				   a.y = a.rvar2;
				   a.var1 += enemyDamage(a, im);
				   a.sprite = 62 + Math.Min(3, a.var1 * 4 / big_red_un_hits);
				   if (a.var1 >= big_red_un_hits)
				   {
					   enemyKill(a, 2500, 41, 1, 0, 0);
					   continue;
				   }
				   break;

			   case 35:
				   // Last boss: comes down to 200 and in to 600, shoots every shotwait (var2), its hatch (var6) opens and lets out a homing rocket; var1 counts the hits to 3000 (sprites 67..71)
				   if (a.y < 200)
					   a.y += 2;
				   if (a.x > 600)
					   a.x -= 1;
				   // The hatch opens one step per 8 updates and is full after 40. It closes when
				   // the shot resets var2.
				   a.var6 = Math.Min(5, a.var2 / 8);
				   if (++a.var2 >= shotwait)
				   {
					   a.var2 = 0;
					   fire_enemy_bullet((int)a.x, (int)a.y);
					   make_enemy(a.x - 28, a.y - 68, 14, 0, 0, true);
				   }
				   a.var1 += enemyDamage(a, im);
				   a.sprite = 67 + Math.Min(4, a.var1 * 5 / 3000);
				   if (a.var1 >= 3000)
				   {
					   enemyKill(a, 2500, 41, 50, 0, 0);
					   continue;
				   }
				   break;
			   }

			   // Gone off the screen (the big uns and the boats to the right)
			   if (a.x < -300 || a.y > 900 || (a.x > xRes + 200 && (a.enemytype == 2 || a.enemytype == 3 || a.enemytype == 30 || a.enemytype == 31)))
				   enemyDelete(a, true);
		   }
		   enemy_List.Update();
	   }

	   // Damage to an enemy from the players' shots and lightning, and 250 when it runs into a player (as the cars take it)
	   int enemyDamage(enemy a, int im)
	   {
		   int damage = collision_enemy_bullet((int)a.x, (int)a.y, im, a.frame, -2.85f);
		   // Running into a player adds 250, and any damage at all kills the one-hit enemies.
		   if (collide_player(im, (int)a.x, (int)a.y, a.frame))
			   damage += 250;
		   if (damage > 0)
			   playsounds(s_dink);
		   return damage;
	   }

	   // A destroyed enemy: its explosion (1 small, 21 medium, 41 big, each with its sound), shards, the points for the player who hit it, the primary and secondary hits, its bonuses; its turrets go with it
	   void enemyKill(enemy a, int points, int expl, int prim, int sec, int bonuses)
	   {
		   int q;

		   prims_hit += prim;
		   secs_hit += sec;
		   // Points go to hitfirst as last set.
		   score[hitfirst] += points;
		   if (points >= 100)
			   make_score((int)a.x, (int)a.y, points, hitfirst);
		   make_explosion((int)a.x, (int)a.y, expl);
		   for (q = 0; q <= 5; q++)
		   {
			   make_shard((int)a.x, (int)a.y, (int)BliXNA.Rnd(-6, 0), (int)BliXNA.Rnd(-15, 5), q, 0);
		   }
		   // A small explosion (1) gets no big shards and no rumble.
		   if (expl != 1)
		   {
			   for (q = 1; q <= 3; q++)
			   {
				   make_big_shard((int)a.x, (int)a.y, (int)BliXNA.Rnd(-8, 2), (int)BliXNA.Rnd(-20, 2), (int)BliXNA.Rnd(0, 7), 5, BliXNA.Rand(1, 2));
				   make_big_shard((int)a.x, (int)a.y, (int)BliXNA.Rnd(-8, 2), (int)BliXNA.Rnd(-20, 2), (int)BliXNA.Rnd(0, 7), 6, BliXNA.Rand(1, 2));
			   }
			   rumbleFromEnvironment(rumbleStyle_medExplosion);
		   }
		   // 2500 points or more adds four big explosions within ±80 and ±60, plus the big rumble.
		   if (points >= 2500)
		   {
			   for (q = 1; q <= 4; q++)
				   make_explosion((int)a.x + BliXNA.Rand(-80, 80), (int)a.y + BliXNA.Rand(-60, 60), 41);
			   rumbleFromEnvironment(rumbleStyle_bigExplosion);
		   }
		   if (bonuses != 0)
			   make_bonuses((int)a.x, (int)a.y, bonuses);
		   // The enemy is deleted last, after its position has been used.
		   enemyDelete(a, true);
	   }
   }
}
