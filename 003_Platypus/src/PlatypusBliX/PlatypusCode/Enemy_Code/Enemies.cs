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
					   a.Delete(true);
				   }
				   else
				   {
					   damage = collision_enemy_bullet((int)a.x, (int)a.y, base_im, a.frame, -2.85f);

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
						   make_score((int)a.x + 10, (int)a.y, 250, hitfirst);
						   score[hitfirst] += 250;

						   for (q = 0; q <= 5; q++)
						   {
							   make_shard((int)a.x + 10, (int)a.y, (int)BliXNA.Rnd(-6, 0), (int)BliXNA.Rnd(-15,5), q, 0);
						   }


						   int qx;
						   for (qx = 1; qx <= 3; qx++)
						   {
							   int start3i = (int)BliXNA.Rnd(-8,2);
							   int start3j = (int)BliXNA.Rnd(-20,2);
							   make_big_shard((int)a.x + start3i * BliXNA.Rand(1,3), (int)a.y + start3j * BliXNA.Rand(1,3), start3i, start3j, (int)BliXNA.Rnd(0,7), 5, BliXNA.Rand(1,2));

							   start3i = (int)BliXNA.Rnd(-8,2);
							   start3j = (int)BliXNA.Rnd(-20,2);
							   make_big_shard((int)a.x + start3i * BliXNA.Rand(1,3), (int)a.y + start3j * BliXNA.Rand(1,3), start3i, start3j, (int)BliXNA.Rnd(0,7), 6, BliXNA.Rand(1,2));
						   }
						   a.Delete(true);
					   }
				   }
			   }
		   }
		   ground_target_List.Update();
	   }
   }
}
