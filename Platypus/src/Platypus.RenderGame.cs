/*
 * Draws one gameplay frame: the background first, then every object list in a fixed back-to-front
 * order, then the HUD, so the order of the draw calls sets which sprites overlap which. Every
 * world y coordinate gets vertscroll added, and the layered items multiply it by a layeryoff
 * factor. The shared class fields are read here, and a few are also changed: light_on_off is
 * toggled each call, base_active and hill_active flags are set, weapon_count and credits are
 * clamped, and finished lightning sound channels are stopped. On levels 10 to 14 a viewport clip
 * hides world drawing below a fixed row, and it is lifted before the scores and HUD.
 */
using GarveNo;
using Microsoft.Xna.Framework.Graphics;
using Platypus;
using System;
using System.Collections.Generic;

namespace Platypus
{
	public partial class Platypus : Microsoft.Xna.Framework.Game
	{
		/// <summary>
		/// Takes no input and returns nothing. All data comes from fields, and all drawing goes
		/// through mikeDrawImage, renvevikDrawBlock, DrawText and GarveNo.Graphics. Moving a loop
		/// changes how things are layered on screen.
		/// </summary>
		private void rendergame()
		{
			LinkedListNode<object> linkedListNode;
			int renderTime = 0;
			// The background goes down first so every later call paints over it.
			render_bg();
			for (linkedListNode = waterfall_List.list.First; linkedListNode != null; linkedListNode = linkedListNode.Next)
			{
				Platypus.waterfall fall = (Platypus.waterfall)linkedListNode.Value;
                // Clips drawing to a 55 px wide column that runs from the waterfall top (fall.y +
                // vertscroll) down to row 480. For example, fall.y 100 with vertscroll 0 gives
                // Viewport(x, 100, 55, 380).
                Graphics.Viewport((int)fall.x, fall.y + vertscroll, 55, 480 - (fall.y + vertscroll));
                // Stacks 158 px tiles starting one tile above the top, shifted down by offs, until
                // the row passes 490. With y 100 and offs 40 the rows are -18, 140, 298 and 456.
                // As offs grows the tiles slide down, and the clip hides anything above the top.
                for (var row = fall.y + vertscroll - 158 + fall.offs; row <= 490; row += 158)
				{
					mikeDrawImage(waterfall_im, (int)fall.x, row);
				}
                // The full-screen viewport must be restored before the top cap is drawn 2 px above
                // the column, or the cap would be clipped away.
                Graphics.Viewport(0, 0, xRes, yRes);
                mikeDrawImage(waterfall_top_im, (int)fall.x, fall.y + vertscroll - 2);
			}
			for (linkedListNode = ground_target_List.list.First; linkedListNode != null; linkedListNode = linkedListNode.Next)
			{
				Platypus.ground_target target = (Platypus.ground_target)linkedListNode.Value;
				mikeDrawImage(base_im, (int)target.x, (int)target.y + vertscroll, target.frame);
				// Sets a flag for this sprite index on every frame the target is drawn. Nothing in
				// this method clears it.
				base_active[target.sprite] = 1;
			}
			for (linkedListNode = car_List.list.First; linkedListNode != null; linkedListNode = linkedListNode.Next)
			{
				Platypus.car vehicle = (Platypus.car)linkedListNode.Value;
				// A barrelsp of 1000 means no barrel is drawn for this car.
				if (vehicle.barrelsp != 1000)
				{
					mikeDrawImage(barrel_im, (int)vehicle.x + 110, vehicle.barrely + 10 + vertscroll, vehicle.barrelsp);
				}
				// Car type 4 gets a filled black 247x50 rectangle starting 103 px left of x
				// instead of the tray image.
				if (vehicle.cartype != 4)
				{
					mikeDrawImage(tray_im, (int)vehicle.x, vehicle.y + 40 + vertscroll);
				}
				else
				{
					GarveNo.Graphics.SetColor(0, 0, 0);
					GarveNo.Graphics.Rect((float)((int)vehicle.x - 103), (float)(vehicle.y + vertscroll + 15), 247f, 50f, true);
				}
				mikeDrawImage(suspension_im, (int)vehicle.x - 50, vehicle.y + 55 + vertscroll,
					vehicle.sus1);
				mikeDrawImage(suspension_im, (int)vehicle.x + 50, vehicle.y + 55 + vertscroll,
					vehicle.sus2);
				// For type 1 the big barrel and big gun are drawn before the car top, so the top
				// overlaps them. Type 3 gets no top at all.
				if (vehicle.cartype == 1)
				{
					renvevikDrawBlock(bigbarrel_im, (int)vehicle.x, vehicle.y - 107 + vertscroll + vehicle.barreloff);
				}
				if (vehicle.cartype == 1)
				{
					mikeDrawImage(big_gun_im, (int)vehicle.x, vehicle.y - 74 + vertscroll, vehicle.sprite);
				}
				if (vehicle.cartype != 3)
				{
					mikeDrawImage(cartop_im[vehicle.carsp], (int)vehicle.x, vehicle.y + 5 + vertscroll, vehicle.sprite);
				}
				if (vehicle.cartype == 4)
				{
					mikeDrawImage(miss_im, (int)vehicle.x + 53, vehicle.y - 87 + vertscroll, vehicle.missp);
				}
				// The wheel row is 560 minus wh1 or wh2 and does not depend on vehicle.y. The
				// frame advances once every 5 units of wheelsprite, so a wheelsprite of 12 gives
				// frame 2.
				mikeDrawImage(wheel_im, (int)vehicle.x - 50, 560 - vehicle.wh1 + vertscroll, (int)vehicle.wheelsprite / 5);
				mikeDrawImage(wheel_im, (int)vehicle.x + 50, 560 - vehicle.wh2 + vertscroll, (int)vehicle.wheelsprite / 5);
			}
			// On levels 10 to 14 everything below row 573 + vertscroll is clipped from here until
			// the viewport reset before the score popups.
			if (Variables.Level >= 10 && Variables.Level < 15)
			{
                Graphics.Viewport(0, 0, xRes, 573 + vertscroll);
			}
			// First enemy pass. Only enemies with drawatback 1 are drawn here, so they sit behind
			// turrets, smoke rings and the front enemies. Within one enemy, parts drawn before
			// enemy_im appear under the body and parts drawn after appear over it.
			for (linkedListNode = enemy_List.list.First; linkedListNode != null; linkedListNode = linkedListNode.Next)
			{
				Platypus.enemy backEnemy = (Platypus.enemy)linkedListNode.Value;
				if (backEnemy.drawatback == 1)
				{
					if (backEnemy.sprite == 56)
					{
						mikeDrawImage(launcher_im, (int)backEnemy.x + 40, (int)backEnemy.y + vertscroll - backEnemy.var2 + 10, backEnemy.var3);
					}
					if (backEnemy.sprite > 61 && backEnemy.sprite < 66)
					{
						renvevikDrawBlock(bigbarrel_im, (int)backEnemy.x - 124, (int)backEnemy.y + 10 + vertscroll + backEnemy.var4);
					}
					if (backEnemy.sprite == 57)
					{
						renvevikDrawBlock(bigbarrel_im, (int)backEnemy.x - 65, (int)backEnemy.y - 30 + vertscroll + backEnemy.var4);
					}
					// Enemy type 22 in state var3 4 draws its two arm images 184 px above and 188
					// px below its y, before the body.
					if (backEnemy.var3 == 4 && backEnemy.enemytype == 22)
					{
						mikeDrawImage(arm1_im, (int)backEnemy.x - 40, (int)backEnemy.y - 184 + vertscroll);
						mikeDrawImage(arm2_im, (int)backEnemy.x - 40, (int)backEnemy.y + 188 + vertscroll);
					}
					mikeDrawImage(enemy_im[backEnemy.sprite], (int)backEnemy.x, (int)backEnemy.y + vertscroll, backEnemy.frame);
					// The frayed overlays for types 22 and 27 appear only when var4 is 1 and var3
					// is not 1.
					if (backEnemy.var3 != 1 && backEnemy.enemytype == 22 && backEnemy.var4 == 1)
					{
						mikeDrawImage(frayed_body_im, (int)backEnemy.x - 126, (int)backEnemy.y + vertscroll + 5);
					}
					if (backEnemy.var3 != 1 && backEnemy.enemytype == 27 && backEnemy.var4 == 1)
					{
						mikeDrawImage(frayed_body2_im, (int)backEnemy.x - 160, (int)backEnemy.y + vertscroll);
					}
					if (backEnemy.var3 == 2 || backEnemy.var3 == 4)
					{
						if (backEnemy.enemytype == 22)
						{
							mikeDrawImage(homer1_im, (int)backEnemy.x, (int)backEnemy.y - 45 + vertscroll);
							mikeDrawImage(homer2_im, (int)backEnemy.x, (int)backEnemy.y + 60 + vertscroll);
						}
					}
					if (backEnemy.enemytype == 27)
					{
						mikeDrawImage(big_squid_gun_im, (int)backEnemy.x - 136, (int)backEnemy.y - 46 + vertscroll, backEnemy.var7);
						mikeDrawImage(big_squid_gun_im, (int)backEnemy.x - 136, (int)backEnemy.y + 36 + vertscroll, backEnemy.var7);
					}
					if (backEnemy.sprite == 56)
					{
						mikeDrawImage(wake_im, (int)backEnemy.x - 21, (int)backEnemy.y + vertscroll + 20, rander);
					}
					if (backEnemy.sprite == 57)
					{
						mikeDrawImage(big_wake_im, (int)backEnemy.x - 70, (int)backEnemy.y + vertscroll + 48, rander);
					}
					// For sprites 62 to 65 at y up to 700, one effect is drawn at the fixed row
					// 570 + vertscroll. The y bands are tested from the highest down, so the first
					// match wins. For example, y 600 fails the 676 and 650 tests, passes 578, and
					// draws wake_im at x - 30. A y of 470 or less falls through to bigger_wake_im
					// at x - 40.
					if (backEnemy.sprite > 61 && backEnemy.sprite < 66 && (double)backEnemy.y <= 700.0)
					{
						if ((double)backEnemy.y > 676.0)
						{
							mikeDrawImage(water_spray_im, (int)backEnemy.x - 10, 570 + vertscroll, rander);
						}
						else if ((double)backEnemy.y > 650.0)
						{
							mikeDrawImage(water_spray_im, (int)backEnemy.x - 30, 570 + vertscroll, rander);
						}
						else if ((double)backEnemy.y > 578.0)
						{
							mikeDrawImage(wake_im, (int)backEnemy.x - 30, 570 + vertscroll, rander);
						}
						else if ((double)backEnemy.y > 556.0)
						{
							mikeDrawImage(big_wake_im, (int)backEnemy.x - 50, 570 + vertscroll, rander);
						}
						else if ((double)backEnemy.y > 520.0)
						{
							mikeDrawImage(bigger_wake_im, (int)backEnemy.x - 120, 570 + vertscroll, rander);
						}
						else if ((double)backEnemy.y > 470.0)
						{
							mikeDrawImage(bigger_wake_im, (int)backEnemy.x - 80, 570 + vertscroll, rander);
						}
						else
						{
							mikeDrawImage(bigger_wake_im, (int)backEnemy.x - 40, 570 + vertscroll, rander);
						}
					}
					if (backEnemy.sprite == 55 && Variables.Level >= 10 && Variables.Level < 15 && (double)backEnemy.y > 555.0)
					{
						mikeDrawImage(water_spray_im, (int)backEnemy.x - 15, 570 + vertscroll, rander);
					}
					// Sprites above 66 carry a hatch overlay whose frame comes from var6.
					if (backEnemy.sprite > 66)
					{
						mikeDrawImage(last_boss_hatch_im, (int)backEnemy.x - 28, (int)backEnemy.y - 68 + vertscroll, backEnemy.var6);
					}
				}
			}
			// The secondary turrets are drawn before the primary ones, so primary turrets overlap
			// them.
			for (linkedListNode = turret2_List.list.First; linkedListNode != null; linkedListNode = linkedListNode.Next)
			{
				Platypus.turret2 secondTurret = (Platypus.turret2)linkedListNode.Value;
                // The barrel is pushed out from the turret by extend along the angle, using the
                // cost and sint tables indexed by the truncated angle. The sine term is subtracted
                // because screen y grows downward.
                mikeDrawImage(barrel_im, (int)(secondTurret.x + cost[(int)secondTurret.angle] * secondTurret.extend), (int)(secondTurret.y + vertscroll - sint[(int)secondTurret.angle] * secondTurret.extend), secondTurret.frame);
                // The turret frame is the angle split into 11.25-wide steps, minus 0.49, then
                // truncated. Angle 45 gives 3.51, so frame 3. Angle 0 gives -0.49, which truncates
                // toward zero to frame 0.
                mikeDrawImage(turret_im, secondTurret.x, secondTurret.y + vertscroll, (int)(secondTurret.angle / 11.25f - 0.49f));
			}
			for (linkedListNode = turret_List.list.First; linkedListNode != null; linkedListNode = linkedListNode.Next)
			{
				Platypus.turret firstTurret = (Platypus.turret)linkedListNode.Value;
                mikeDrawImage(barrel_im, (int)(firstTurret.x + cost[(int)firstTurret.angle] * firstTurret.extend), (int)(firstTurret.y + vertscroll - sint[(int)firstTurret.angle] * firstTurret.extend), firstTurret.frame);
                mikeDrawImage(turret_im, firstTurret.x, firstTurret.y + vertscroll, (int)(firstTurret.angle / 11.25f - 0.49f));
			}
			for (linkedListNode = smoke_ring_List.list.First; linkedListNode != null; linkedListNode = linkedListNode.Next)
			{
				Platypus.smoke_ring ring = (Platypus.smoke_ring)linkedListNode.Value;
				// Only layer-1 rings are drawn here. Their y scrolls by vertscroll times
				// layeryoff[1] rather than by the full vertscroll.
				if (ring.layer == 1)
				{
					mikeDrawImage(Smoke_ring_im[ring.sprite], (int)ring.x, (int)((double)ring.y + (double)vertscroll * (double)layeryoff[1]), ring.frame);
				}
			}
			// These hold the last enemy with sprite 58 to 61 found in the front pass. subSprite
			// stays 0 when there is none, because that range never contains 0.
			int subX = 0;
			int subY = 0;
			int subSprite = 0;
			// Second enemy pass, covering only enemies with drawatback 0.
			for (linkedListNode = enemy_List.list.First; linkedListNode != null; linkedListNode = linkedListNode.Next)
			{
				Platypus.enemy frontEnemy = (Platypus.enemy)linkedListNode.Value;
				if (frontEnemy.drawatback == 0)
				{
					if (frontEnemy.sprite < 58 || frontEnemy.sprite > 61)
					{
						mikeDrawImage(enemy_im[frontEnemy.sprite], (int)frontEnemy.x, (int)frontEnemy.y + vertscroll, frontEnemy.frame);
						// For sprite 7 the bottom image frame is var4 / 8, so var4 has to advance
						// 8 units per frame step.
						if (frontEnemy.sprite == 7)
						{
							mikeDrawImage(squidbottom_im, (int)frontEnemy.x, (int)frontEnemy.y + 39 + vertscroll, frontEnemy.var4 / 8);
							mikeDrawImage(squid_gun_im, (int)frontEnemy.x - 33, (int)frontEnemy.y - 3 + vertscroll, frontEnemy.var6);
						}
						// For enemy type 19, var5 chooses the attachment (0, 1, or anything else),
						// and var6 raises it above the enemy.
						if (frontEnemy.enemytype == 19)
						{
							if (frontEnemy.var5 == 0)
							{
								mikeDrawImage(bomb_balloon_im, (int)frontEnemy.x - 1, (int)frontEnemy.y - frontEnemy.var6 + vertscroll - 8);
								mikeDrawImage(bomb_tye_im, (int)frontEnemy.x, (int)frontEnemy.y - frontEnemy.var6 + vertscroll + 22);
							}
							else if (frontEnemy.var5 == 1)
							{
								mikeDrawImage(bomb_rope_im, (int)frontEnemy.x, (int)frontEnemy.y - frontEnemy.var6 + vertscroll + 11);
							}
							else
							{
								mikeDrawImage(balloon_bomb_im, (int)frontEnemy.x - 1, (int)frontEnemy.y - frontEnemy.var6 + vertscroll - 8);
								mikeDrawImage(bomb_tye_im, (int)frontEnemy.x, (int)frontEnemy.y - frontEnemy.var6 + vertscroll + 22);
							}
							// Draws two black lines one pixel apart, at x and x - 1, from the
							// raised attachment down to 30 px above the enemy, which makes a 2 px
							// line.
							GarveNo.Graphics.SetColor(0, 0, 0);
							GarveNo.Graphics.Line((float)(int)frontEnemy.x, (float)((int)frontEnemy.y + 30 + vertscroll - frontEnemy.var6), (float)(int)frontEnemy.x, (float)((int)frontEnemy.y + vertscroll - 30));
							GarveNo.Graphics.Line((float)((int)frontEnemy.x - 1), (float)((int)frontEnemy.y + 30 + vertscroll - frontEnemy.var6), (float)((int)frontEnemy.x - 1), (float)((int)frontEnemy.y + vertscroll - 30));
						}
						if (frontEnemy.enemytype == 26)
						{
							mikeDrawImage(big_squid_gun_im, (int)frontEnemy.x - 35, (int)frontEnemy.y - 16 + vertscroll, frontEnemy.var3);
						}
						if (frontEnemy.sprite == 9)
						{
							mikeDrawImage(big_squidbottom_im, (int)frontEnemy.x, (int)frontEnemy.y + 76 + vertscroll, frontEnemy.var4 / 8);
							mikeDrawImage(big_squid_gun_im, (int)frontEnemy.x - 66, (int)frontEnemy.y - 7 + vertscroll, frontEnemy.var6);
						}
						if (frontEnemy.sprite == 66)
						{
							mikeDrawImage(laser_squidbottom_im, (int)frontEnemy.x, (int)frontEnemy.y + 86 + vertscroll, frontEnemy.var4 / 8);
							mikeDrawImage(laser_squid_gun_im, (int)frontEnemy.x - 66, (int)frontEnemy.y + 8 + vertscroll, frontEnemy.var6);
						}
						// Same splash rule as the back pass for sprite 55, so the splash shows
						// whichever pass the enemy is drawn in.
						if (frontEnemy.sprite == 55 && Variables.Level >= 10 && Variables.Level < 15 && (double)frontEnemy.y > 555.0)
						{
							mikeDrawImage(water_spray_im, (int)frontEnemy.x - 15, 570 + vertscroll, rander);
						}
					}
					else
					{
						// Sprites 58 to 61 draw only their back half inside the loop. The body is
						// drawn once after the loop, so it overlaps every other front enemy.
						mikeDrawImage(sub_back_im, (int)frontEnemy.x - 121, (int)frontEnemy.y + vertscroll - 42);
						subX = (int)frontEnemy.x;
						subY = (int)frontEnemy.y;
						subSprite = frontEnemy.sprite;
					}
				}
			}
			// If several such enemies exist, only the last one found gets its body drawn. It is
			// drawn with the default frame.
			if (subSprite != 0)
			{
				mikeDrawImage(enemy_im[subSprite], subX, subY + vertscroll);
			}
			for (linkedListNode = playershot_List.list.First; linkedListNode != null; linkedListNode = linkedListNode.Next)
			{
				Platypus.playershot shot = (Platypus.playershot)linkedListNode.Value;
				mikeDrawImage(bullet_im[shot.shottype], shot.x, (int)shot.y + vertscroll, shot.frame);
			}
			// light_on_off alternates between 0 and 1 on each call, so anything gated on it shows
			// only every other frame.
			light_on_off = (light_on_off + 1) % 2;
			for (int p = 1; p <= 2; ++p)
			{
				// Ship lightning shows on odd frames and pod lightning on even frames. Pod
				// counters use the offsets p + 2 and p + 4, so player 1 uses entries 3 and 5 and
				// player 2 uses entries 4 and 6. The frame is always the counter minus 1.
				if (lightning[p] > 0 && light_on_off == 1)
				{
					mikeDrawImage(lightning_im, x[p] + 58, y[p] + 5 + vertscroll, lightning[p] - 1);
				}
				if (lightning[p] > 0 && light_on_off == 0)
				{
					if (pod[p, 1] == 1)
					{
						mikeDrawImage(lightning_im, x[p] + 56, (int)y[p] + podoffset + vertscroll, lightning[p + 2] - 1);
					}
					if (pod[p, 2] == 1)
					{
						mikeDrawImage(lightning_im, x[p] + 56, (int)y[p] - podoffset + vertscroll, lightning[p + 4] - 1);
					}
				}
				// Once a player's lightning reaches 0, its sound channel is stopped and set to 0,
				// so the stop call happens only once.
				if (lightning[p] == 0 && lightch[p] != 0)
				{
					GarveNo.Sound.StopChannel(lightch[p]);
					lightch[p] = 0;
				}
			}
			// Each pod is drawn either before or after the ship, depending on the phase of
			// (podcounter + 15) % 60, so it seems to pass behind and then in front of the ship.
			// Pod 1 and pod 2 always take opposite sides. With podcounter 10 the phase is 25, so
			// pod 1 goes behind the ship and pod 2 in front.
			for (int p = 1; p <= 2; ++p)
			{
				if (pod[p, 1] == 1 && ((double)podcounter + 15.0) % 60.0 < 30.0)
				{
					// The frame is podcounter / 3.75 modulo 16, and pod 1 is shifted by 8, which
					// is half the cycle. With podcounter 30, pod 2 shows frame 8 and pod 1 shows
					// frame 0.
					mikeDrawImage(pod_im, x[p] + 4, (int)y[p] + podoffset + vertscroll + 10, ((int)((double)podcounter / 3.75) + 8) % 16);
					// On levels 10 to 14 the clip bottom at 573 + vertscroll would cut a spray
					// drawn at row 570, so the full viewport is opened for it. Afterwards the clip
					// is set again, with its bottom at 575 + vertscroll.
					if (Variables.Level >= 10 && Variables.Level < 15 && (int)y[p] + podoffset > 536 && (int)y[p] + podoffset < 563)
					{
                        Graphics.Viewport(0, 0, xRes, yRes);
                        mikeDrawImage(water_spray_im, x[p] + 23, 570 + vertscroll, rander);
					    Graphics.Viewport(0, 0, xRes, 480 + 95 + vertscroll);
					}
				}
				if (pod[p, 2] == 1 && ((double)podcounter + 15.0) % 60.0 >= 30.0)
				{
					mikeDrawImage(pod_im, x[p] + 4, (int)y[p] - podoffset + vertscroll + 10, (int)((double)podcounter / 3.75) % 16);
					if (Variables.Level >= 10 && Variables.Level < 15 && (int)y[p] - podoffset > 536 && (int)y[p] - podoffset < 563)
					{
                        Graphics.Viewport(0, 0, xRes, yRes);
						mikeDrawImage(water_spray_im, x[p] + 23, 570 + vertscroll, rander);
                        Graphics.Viewport(0, 0, xRes, 480 + 95 + vertscroll);
					}
				}
				if (players[p - 1].IsActive)
				{
					// A dead value of 0 draws the ship every frame. Values below 200 draw it only
					// on frames where light_on_off is 1, so it blinks. Values of 200 or more hide
					// it.
					if (dead[p] == 0 || (dead[p] < 200 && light_on_off == 1))
					{
						// The ship frame advances once every 8 units of frame[p].
						mikeDrawImage(ship_im[p], x[p], y[p] + vertscroll, (int)frame[p] / 8);
						if (Variables.Level >= 10 && Variables.Level < 15 && (int)y[p] > 536)
						{
                            Graphics.Viewport(0, 0, xRes, yRes);
                            mikeDrawImage(water_spray_im, x[p] + 30, 570 + vertscroll, rander);
                            Graphics.Viewport(0, 0, xRes, 480 + 95 + vertscroll);
						}
					}
				}
				if (flsh[p] > 0)
				{
					mikeDrawImage(flash_im[0], x[p] + 61, (int)y[p] + 30 + vertscroll, flsh[p] - 1);
				}
				if (pod[p, 1] == 1 && ((double)podcounter + 15.0) % 60.0 >= 30.0)
				{
					mikeDrawImage(pod_im, x[p] + 4, (int)y[p] + podoffset + vertscroll + 10, ((int)((double)podcounter / 3.75) + 8) % 16);
					if (Variables.Level >= 10 && Variables.Level < 15 && (int)y[p] + podoffset > 536 && (int)y[p] + podoffset < 563)
					{
                        Graphics.Viewport(0, 0, xRes, yRes);
						mikeDrawImage(water_spray_im, x[p] + 23, 570 + vertscroll, rander);
					    Graphics.Viewport(0, 0, xRes, 480 + 95 + vertscroll);
					}
				}
				if (pod[p, 2] == 1 && ((double)podcounter + 15.0) % 60.0 < 30.0)
				{
					mikeDrawImage(pod_im, x[p] + 4, (int)y[p] - podoffset + vertscroll + 10, (int)((double)podcounter / 3.75) % 16);
					if (Variables.Level >= 10 && Variables.Level < 15 && (int)y[p] - podoffset > 536 && (int)y[p] - podoffset < 563)
					{
                        Graphics.Viewport(0, 0, xRes, yRes);
						mikeDrawImage(water_spray_im, x[p] + 23, 570 + vertscroll, rander);
                        Graphics.Viewport(0, 0, xRes, 480 + 95 + vertscroll);
					}
				}
			}
			for (linkedListNode = star_List.list.First; linkedListNode != null; linkedListNode = linkedListNode.Next)
			{
				Platypus.star starItem = (Platypus.star)linkedListNode.Value;
				mikeDrawImage(star_im, starItem.x, (int)starItem.y + vertscroll, starItem.frame);
				// The hint appears only while nocollect is 1 and podcounter is below 20 or between
				// 30 and 51 (both exclusive), so it blinks in step with the pod counter.
				if ((int)nocollect == 1 && ((double)podcounter < 20.0 || (double)podcounter > 30.0 && (double)podcounter < 51.0))
				{
					DrawText(ref Localisation.msCollect, starItem.x + 46, starItem.y - 60 + vertscroll, 1, 1f, new Microsoft.Xna.Framework.Color((byte)80, (byte)167, (byte)79), true);
					DrawText(ref Localisation.msThese, starItem.x + 46, starItem.y - 44 + vertscroll, 1, 1f, new Microsoft.Xna.Framework.Color((byte)80, (byte)167, (byte)79), true);
					mikeDrawImage(collect_these_im, starItem.x + 30, (int)starItem.y - 26 + vertscroll);
				}
			}
			for (linkedListNode = bonus_List.list.First; linkedListNode != null; linkedListNode = linkedListNode.Next)
			{
				Platypus.bonus bonusItem = (Platypus.bonus)linkedListNode.Value;
				mikeDrawImage(bonus_im, (int)bonusItem.x, (int)bonusItem.y + vertscroll, bonusItem.frame);
			}
			for (linkedListNode = balloon_List.list.First; linkedListNode != null; linkedListNode = linkedListNode.Next)
			{
				Platypus.mBalloon balloonItem = (Platypus.mBalloon)linkedListNode.Value;
				// A bframe of 3 or more hides the balloon itself, but the string is still drawn.
				// The crate appears for any boxtype other than 0.
				if (balloonItem.bframe < 3)
				{
					mikeDrawImage(balloon_im, (int)balloonItem.x, (int)balloonItem.y + vertscroll, balloonItem.bframe);
				}
				mikeDrawImage(string_im, (int)balloonItem.x - 6, (int)balloonItem.y + 27 + vertscroll);
				if (balloonItem.boxtype != 0)
				{
					mikeDrawImage(crate_im, (int)balloonItem.x - 8, (int)balloonItem.y + 53 + vertscroll);
				}
			}
			for (linkedListNode = parachuter_List.list.First; linkedListNode != null; linkedListNode = linkedListNode.Next)
			{
				Platypus.parachuter chuter = (Platypus.parachuter)linkedListNode.Value;
				// A chute value of 1000 means no chute is drawn above the figure.
				if (chuter.chute != 1000)
				{
					mikeDrawImage(chute_im, (int)chuter.x + 2, (int)chuter.y - 32 + vertscroll, chuter.chute);
				}
				mikeDrawImage(parachute_man_im, (int)chuter.x, (int)chuter.y + vertscroll, chuter.frame);
			}
			for (linkedListNode = flash_List.list.First; linkedListNode != null; linkedListNode = linkedListNode.Next)
			{
				Platypus.flash flashItem = (Platypus.flash)linkedListNode.Value;
				// The flash frame advances once every 2 units of frame.
				mikeDrawImage(flash_im[flashItem.sprite], (int)flashItem.x, flashItem.y + vertscroll, (int)flashItem.frame / 2);
			}
			for (linkedListNode = explosion_List.list.First; linkedListNode != null; linkedListNode = linkedListNode.Next)
			{
				Platypus.explosion blast = (Platypus.explosion)linkedListNode.Value;
				mikeDrawImage(explosion_im[blast.frame], blast.x, (int)blast.y + vertscroll);
			}
			for (linkedListNode = shard_List.list.First; linkedListNode != null; linkedListNode = linkedListNode.Next)
			{
				Platypus.shard shardItem = (Platypus.shard)linkedListNode.Value;
				mikeDrawImage(shard_im[shardItem.sprite], shardItem.x, (int)shardItem.y + vertscroll, shardItem.frame);
			}
			for (linkedListNode = bouncywheel_List.list.First; linkedListNode != null; linkedListNode = linkedListNode.Next)
			{
				Platypus.bouncywheel wheelItem = (Platypus.bouncywheel)linkedListNode.Value;
				mikeDrawImage(wheel_im, (int)wheelItem.x, (int)wheelItem.y + vertscroll, (int)wheelItem.sprite);
			}
			for (linkedListNode = enemy_zap_List.list.First; linkedListNode != null; linkedListNode = linkedListNode.Next)
			{
				Platypus.enemy_zap zap = (Platypus.enemy_zap)linkedListNode.Value;
				// Enemy zaps are drawn only on frames where light_on_off is 0, so they flicker.
				if (light_on_off == 0)
				{
					mikeDrawImage(enemy_lightning_im, zap.x, zap.y + vertscroll, zap.frame);
				}
			}
			for (linkedListNode = enemyshot_List.list.First; linkedListNode != null; linkedListNode = linkedListNode.Next)
			{
				Platypus.enemyshot enemyShot = (Platypus.enemyshot)linkedListNode.Value;
				mikeDrawImage(enemybullet_im[enemyShot.shottype], (int)enemyShot.x, (int)enemyShot.y + vertscroll, enemyShot.frame / 2);
				// Shot types 1 and 2 add a glow in additive blend, and type 2 is stretched to
				// twice its width. The blend is then set to Multiply for the draws that follow.
				if (enemyShot.shottype == 1 || enemyShot.shottype == 2)
				{
				    Graphics.SetBlend(Graphics.BlendModes.Additive);
					if (enemyShot.shottype == 1)
					{
						Graphics.DrawImage(enemyBulletGlow_im, (float)(int)enemyShot.x, (float)((int)enemyShot.y + vertscroll));
					}
					else
					{
						Graphics.DrawImage(enemyBulletGlow_im, (float)(int)enemyShot.x, (float)((int)enemyShot.y + vertscroll), 0, new Microsoft.Xna.Framework.Vector2(2f, 1f), 0.0f);
					}
					Graphics.SetBlend(Graphics.BlendModes.Multiply);
				}
			}
			for (linkedListNode = hill_List.list.First; linkedListNode != null; linkedListNode = linkedListNode.Next)
			{
				Platypus.hill hillItem = (Platypus.hill)linkedListNode.Value;
				// Layer-0 hills are drawn late, in front of the gameplay objects. Their y comes
				// from layery[0] plus the parallax scroll, and the hill's own y is not used.
				if (hillItem.layer == 0)
				{
					hill_active[hillItem.sprite, 0] = 1;
					mikeDrawImage(hill_im[hillItem.sprite, 0], (int)hillItem.x, (int)((double)layery[0] + (double)vertscroll * (double)layeryoff[0]));
				}
			}
			// The full viewport is restored so the score popups, foreground elements and HUD are
			// not clipped.
			if (Variables.Level >= 10 && Variables.Level < 15)
			{
                Graphics.Viewport(0, 0, xRes, yRes);
			}
			for (linkedListNode = scores_List.list.First; linkedListNode != null; linkedListNode = linkedListNode.Next)
			{
				Platypus.scores scoreItem = (Platypus.scores)linkedListNode.Value;
				// A score image handle of 0 is skipped.
				if (scores_im[scoreItem.sprite] != 0)
				{
					mikeDrawImage(scores_im[scoreItem.sprite], (int)scoreItem.x, scoreItem.y + vertscroll);
				}
			}
			for (linkedListNode = back_element_List.list.First; linkedListNode != null; linkedListNode = linkedListNode.Next)
			{
				Platypus.back_element element = (Platypus.back_element)linkedListNode.Value;
				if (element.layer == 0)
				{
					// Elements with off 0 are plain images. Otherwise, typeof 1 draws two line
					// blocks and two images, scrolled at 1.2 times the layer-0 parallax.
					if (element.off == 0)
					{
						mikeDrawImage(back_im[element.sprite], (int)element.x, (int)((double)element.y + (double)vertscroll * (double)layeryoff[0]), element.frame);
					}
					else
					{
						if (element.@typeof == 1)
						{
							// The colour is set only when wire_slam is 0. Otherwise the lines keep
							// whatever colour was last set.
							if (wire_slam == 0)
							{
								GarveNo.Graphics.SetColor(47, 60, 122);
							}
							// The first four lines run from the point (pyx, pyy) and the point 32
							// px below it to the element's top, at -460 and -420, each doubled one
							// pixel over.
							GarveNo.Graphics.Line((float)pyx, (float)pyy, (float)(int)element.x, (float)(int)((double)element.y - 460.0 + (double)vertscroll * (double)layeryoff[0] * 1.2));
							GarveNo.Graphics.Line((float)pyx, (float)(pyy + 32), (float)(int)element.x, (float)(int)((double)element.y - 420.0 + (double)vertscroll * (double)layeryoff[0] * 1.2));
							GarveNo.Graphics.Line((float)pyx, (float)(pyy - 1), (float)(int)element.x, (float)(int)((double)element.y - 461.0 + (double)vertscroll * (double)layeryoff[0] * 1.2));
							GarveNo.Graphics.Line((float)pyx, (float)(pyy + 31), (float)(int)element.x, (float)(int)((double)element.y - 421.0 + (double)vertscroll * (double)layeryoff[0] * 1.2));
							mikeDrawImage(back_im[element.sprite], (int)element.x, (int)((double)element.y + (double)vertscroll * (double)layeryoff[0] * 1.2), element.frame);
							mikeDrawImage(back_im[6], (int)element.x, (int)((double)element.y + (double)vertscroll * (double)layeryoff[0] * 1.2 - 20.0));
						}
						if (element.@typeof == 1)
						{
							if (wire_slam == 0)
							{
								GarveNo.Graphics.SetColor((byte)37, (byte)40, (byte)92);
							}
							// These lines extend from the element away from the point (320, 270),
							// placing the far end at 6 times the offset. For example, x 400 gives
							// an end x of (80 * 6) + 320 = 800.
							GarveNo.Graphics.Line((float)(int)element.x, (float)(int)(element.y - 460f + vertscroll * layeryoff[0] * 1.2f), (float)((int)(element.x - 320f) * 6 + 320), (float)((int)(element.y - 460f + vertscroll * layeryoff[0] * 1.2f - 270f) * 6 + 270));
							GarveNo.Graphics.Line((float)(int)element.x, (float)(int)(element.y - 420f + vertscroll * layeryoff[0] * 1.2f), (float)((int)(element.x - 320f) * 6 + 320), (float)((int)(element.y - 420f + vertscroll * layeryoff[0] * 1.2f - 270f) * 6 + 270));
							GarveNo.Graphics.Line((float)(int)element.x, (float)(int)(element.y - 461f + vertscroll * layeryoff[0] * 1.2f), (float)((int)(element.x - 320f) * 6 + 320), (float)((int)(element.y - 460f + vertscroll * layeryoff[0] * 1.2f - 270f) * 6 + 271));
							GarveNo.Graphics.Line((float)(int)element.x, (float)(int)(element.y - 421f + vertscroll * layeryoff[0] * 1.2f), (float)((int)(element.x - 320f) * 6 + 320), (float)((int)(element.y - 420f + vertscroll * layeryoff[0] * 1.2f - 270f) * 6 + 271));
							// The colour is reset to white so later primitive draws are not
							// tinted.
							GarveNo.Graphics.SetColor((byte)255, (byte)255, (byte)255);
						}
					}
				}
				// Layer -1 elements scroll with the layeryoff[1] factor and are drawn regardless
				// of off.
				if (element.layer == -1)
				{
					mikeDrawImage(back_im[element.sprite], (int)element.x, (int)((double)element.y + (double)vertscroll * (double)layeryoff[1]), element.frame);
				}
			}
			GarveNo.BliXNA.MilliSecs();
			renderTime = GarveNo.BliXNA.MilliSecs();
			// Caps each player's weapon_count at 6000.
			for (int p = 1; p <= 2; ++p)
			{
				if (weapon_count[p] > 6000)
				{
					weapon_count[p] = 6000;
				}
			}
			// Turns the weapon level into an icon group. Level 2 gives 0, level 3 gives 1 - 1 = 0,
			// and level 4 gives 1. Each group spans 4 frames, cycled by spinster / 7. The icon is
			// drawn only when the weapon level is above 1.
			int weaponFrame = weapon[1] - 2;
			if (weaponFrame != 0)
			{
				--weaponFrame;
			}
			if (players[0].IsActive && weapon[1] > 1)
			{
				mikeDrawImage(star_im, 40, 30, weaponFrame * 4 + spinster / 7);
			}
			weaponFrame = weapon[2] - 2;
			if (weaponFrame != 0)
			{
				--weaponFrame;
			}
			if (players[1].IsActive && weapon[2] > 1)
			{
				mikeDrawImage(star_im, xRes - 44, 30, weaponFrame * 4 + spinster / 7);
			}
			// A doubler shows frame 17 of the bonus strip near the top centre, just left of centre
			// for player 1 and just right for player 2.
			if (doubler[1])
			{
				mikeDrawImage(bonus_im, xRes / 2 - 40, 30, 17);
			}
			if (doubler[2])
			{
				mikeDrawImage(bonus_im, xRes / 2 + 36, 30, 17);
			}
			// Outside trial mode the credits label is placed left of centre and the count right of
			// it. Credits are capped at 9, so the count is always one digit.
			if (!Microsoft.Xna.Framework.GamerServices.Guide.IsTrialMode)
			{
				int width = DrawTextWidth(ref Localisation.msCredits);
				DrawText(ref Localisation.msCredits, xRes / 2 - (width + 15) / 2, yRes - 20, 0, 1f, new Microsoft.Xna.Framework.Color((byte)248, (byte)110, (byte)90), false);
				if (credits > 9)
				{
					credits = 9;
				}
				string str = credits.ToString();
				DrawText(ref str, xRes / 2 + (width + 15) / 2, yRes - 20, 0, 1f, new Microsoft.Xna.Framework.Color((byte)248, (byte)110, (byte)90), false);
			}
			else
			{
				// One second is taken off before display. Zero or less shows 00:00. Minutes and
				// seconds are zero-padded to two digits, and any whole hours are not shown.
				TimeSpan timeSpan = demo_time_left - TimeSpan.FromSeconds(1f);
				string minutes;
				string seconds;
				if (timeSpan <= TimeSpan.Zero)
				{
					minutes = "00";
					seconds = "00";
				}
				else
				{
					if (timeSpan.Minutes < 10)
					{
						minutes = "0" + timeSpan.Minutes.ToString();
					}
					else
					{
						minutes = timeSpan.Minutes.ToString();
					}
					if (timeSpan.Seconds < 10)
					{
						seconds = "0" + timeSpan.Seconds.ToString();
					}
					else
					{
						seconds = timeSpan.Seconds.ToString();
					}
				}
				string str2 = Localisation.msFreeTrial + minutes + ":" + seconds;
				DrawText(ref str2, xRes / 2, yRes - 20, 1);
			}
			// Player 1 shows a lives icon. If player 1 is not playing, the two join lines are
			// shown instead, but only when credits remain and NoFire is 0.
			if (players[0].IsActive)
			{
				mikeDrawImage(littleships_im, 35, yRes - 33, 0);
			}
			else if (credits > 0 && Variables.NoFire == 0)
			{
				int textWidth = DrawTextWidth(ref Localisation.msPressFire);
				int width = DrawTextWidth(ref Localisation.msToJoin);
				if (textWidth < width)
				{
					textWidth = width;
				}
				// Both join lines share one x, placed half the wider line's width in from x = 10.
				// Player 2 uses the same rule from the right edge.
				int cx = 10 + textWidth / 2;
				DrawText(ref Localisation.msPressFire, cx, yRes - 20 - 18, 1, 1f, new Microsoft.Xna.Framework.Color((byte)243, (byte)147, (byte)73), true);
				DrawText(ref Localisation.msToJoin, cx, yRes - 20, 1, 1f, new Microsoft.Xna.Framework.Color((byte)243, (byte)147, (byte)73), true);
			}
			if (players[1].IsActive)
			{
				// At 10 or more lives, player 2's icon moves 25 px further left.
				if (players[1].Lives < 10)
				{
					mikeDrawImage(littleships_im, xRes - 59 - 10, yRes - 33, 1);
				}
				else
				{
					mikeDrawImage(littleships_im, xRes - 84 - 10, yRes - 33, 1);
				}
			}
			else if (credits > 0 && Variables.NoFire == 0)
			{
				int textWidth = DrawTextWidth(ref Localisation.msPressFire);
				int width = DrawTextWidth(ref Localisation.msToJoin);
				if (textWidth < width)
				{
					textWidth = width;
				}
				int cx = xRes - 10 - textWidth / 2;
				DrawText(ref Localisation.msPressFire, cx, yRes - 20 - 18, 1, 1f, new Microsoft.Xna.Framework.Color((byte)243, (byte)147, (byte)73), true);
				DrawText(ref Localisation.msToJoin, cx, yRes - 20, 1, 1f, new Microsoft.Xna.Framework.Color((byte)243, (byte)147, (byte)73), true);
			}
			// Letters and digits are drawn last, on top of everything else.
			drawletters();
			drawdigits();
		}
	}
}
