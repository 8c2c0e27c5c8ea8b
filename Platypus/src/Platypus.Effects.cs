/*
 * Spawns and manages short-lived game effects on the shared Platypus game state. It covers turret
 * detachment before enemy or car deletion, per-target hit damage, explosions, smoke rings, enemy
 * bullets and bonus drops, plus the letter and counter displays. Text goes from printLine through
 * makeletter into letter_List; updateletters advances each letter by the shared trigger array, and
 * drawletters renders it. Counters built by makecounter own digit objects stored in digid.
 * updatecounters pushes new values into those digits, updatedigits animates each digit's frame,
 * and drawdigits draws it. load_explosion fills explosion_im by index and sets explosion_loaded.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using GarveNo;

namespace Platypus
{   
	#region Classes

	public partial class Platypus : Game
	{

	#region Methods
	/// <summary>
	/// Before deleting the enemy, clears the parent of every turret in turret_List that points at
	/// it, so no turret keeps referring to the removed enemy. The scan is skipped when hasTurrets
	/// is false. The deferred flag is passed straight to enemy.Delete.
	/// </summary>
	private void enemyDelete(enemy enemy,bool deferred)
	{
		if (enemy.hasTurrets) 
		{
			foreach (turret turret in turret_List.list) 
			{
				if ((turret.parent != null) && (turret.parent == enemy)) 
				{
					turret.parent = null;
				}
			}
		}
		enemy.Delete(deferred);
	}
	
	/// <summary>
	/// Same detachment as enemyDelete, but for cars and the separate turret2_List.
	/// </summary>
	private void carDelete(car car,bool deferred)
	{
		if (car.hasTurrets) 
		{
			foreach (turret2 turret2 in turret2_List.list) 
			{
				if ((turret2.parent != null) && (turret2.parent == car)) 
				{
					turret2.parent = null;
				}
			}
		}
		car.Delete(deferred);
	}

	/// <summary>
	/// Overload that passes nokill as 0.
	/// </summary>
	public int collision_enemy_bullet(int xx, int yy, int im, int frm, float targmov)
	{
		return collision_enemy_bullet(xx,yy,im,frm,targmov,0);
	}

	/// <summary>
	/// Returns the damage taken this frame by a target drawn with image im, frame frm, at xx,yy. It
	/// sums every colliding enabled player shot, then the lightning beams of players 1 and 2,
	/// scales the total and truncates it to int. targmov is the horizontal speed given to the
	/// impact flashes.
	/// </summary>
	public int collision_enemy_bullet(int xx, int yy, int im, int frm, float targmov, int nokill)
	{
		nokill=0;
		var ret=0.0f;
		float add;

		foreach (playershot playershot in playershot_List.list)
		{
			add=0.0f;
			// A shot only counts while disabled is 0, and it is disabled here, so one shot adds
			// damage to at most one target. Worked example: a type 1 shot from a player whose
			// weapon is 1 gives 3+2+1 = 6.
			if (Graphics.ImagesCollide(im, xx, yy, frm, bullet_im[playershot.shottype], playershot.x, playershot.y, 0) && (playershot.disabled==0))
			{
				add+=3.0f;
				hitfirst=playershot.fromplayer;
				playershot.disabled = 1;
				if ((playershot.shottype==1) && (weapon[playershot.fromplayer]==1))
				{
					add += 2.0f;
				}
				if (playershot.shottype==1)
				{
					add+=1.0f;
				}
				if (playershot.shottype==5)
				{
					// Type 5 shots explode on impact and add 25, for 28 in total before any pod
					// reduction.
					make_explosion(playershot.x+12,playershot.y,1);
					add += 25.0f;
				}
				if (weapon[playershot.fromplayer]==9)
				{
					add += 2.0f;
				}
				if (playershot.shottype==1)
				{
					var make_flash=new flash(this.flash_List,false);
					make_flash.x=playershot.x+BliXNA.Rand(20,30);
					make_flash.y=playershot.y;
					make_flash.frame=0;
					make_flash.xmove=targmov;
				}
				if ((playershot.shottype>1) && (playershot.shottype<=4))
				{
					var make_flash=new flash(this.flash_List,false);
					make_flash.x=playershot.x+BliXNA.Rand(20,30);
					make_flash.y=playershot.y;
					make_flash.frame=12;
					make_flash.xmove=targmov;
				}
				// Shots of type 6 to 15 stay where they are and can carry on. All other types are
				// moved to x = -1000 to take them out of play.
				if ((playershot.shottype<6) || (playershot.shottype>15))
				{
					if (nokill==0)
					{
						playershot.x=-1000;
					}
				}
				// Having the first pod halves damage roughly. Example: 6 becomes 3.9, and a type 5
				// shot's 28 is reduced twice, 28*0.65*0.65 = 11.83.
				if (pod[playershot.fromplayer,1]!=0)
				{
					add *= 0.65f;
					if (playershot.shottype==5) 
					{
						add *= 0.65f;
					}
				}
				ret+=add;
			}
		}
		
		// Players here are indexed 1 and 2, matching x, y, lightning and pod. lightning[i] is the
		// main beam, lightning[i+2] and lightning[i+4] are the two pod beams, and each value minus
		// 1 is the frame tested. A player can add at most 5+3+3 = 11.
		for (var i=1;i<=2;i++)
		{
			var lightningDamage=0;
			if ((lightning[i] > 0) && (light_on_off==1))
			{
				if (Graphics.ImagesCollide(im,xx,yy,frm,lightning_im,x[i]+58,y[i]+5,lightning[i]-1))
				{
					lightningDamage += 5;
					hitfirst=i;
					for (var j=0;j<=3;j++)
					{
						make_shard(xx+((int)BliXNA.Rnd(0,Graphics.ImageWidth(im))-Graphics.ImageWidth(im)/2),y[i]+5,(int)BliXNA.Rnd(-6,6),(int)BliXNA.Rnd(-15,5),16,0);
					}
				}
				
				if ((pod[i,1]==1))
				{
					if (Graphics.ImagesCollide(im,xx,yy,frm,lightning_im,x[i]+56,y[i]+podoffset,lightning[i+2]-1))
					{
						lightningDamage += 3;
						hitfirst=i;
						for (var j=0;j<=3;j++)
						{
							make_shard(xx+((int)BliXNA.Rnd(0,Graphics.ImageWidth(im))-Graphics.ImageWidth(im)/2),y[i]+podoffset,(int)BliXNA.Rnd(-6,6),(int)BliXNA.Rnd(-15,5),16,0);
						}
					}
				}
				if ((pod[i,2]==1))
				{
					if (Graphics.ImagesCollide(im,xx,yy,frm,lightning_im,x[i]+56,y[i]-podoffset,lightning[i+4]-1))
					{
						lightningDamage += 3;
						hitfirst=i;
						for (var j=0;j<=3;j++)
						{
							make_shard(xx+((int)BliXNA.Rnd(0,Graphics.ImageWidth(im))-Graphics.ImageWidth(im)/2),y[i]-podoffset,(int)BliXNA.Rnd(-6,6),(int)BliXNA.Rnd(-15,5),16,0);
						}
					}
				}
			}
			ret+=lightningDamage;
		}
		
		// With both players active, total damage is cut to 70% and then truncated. Example: 6
		// becomes 4.2, returned as 4.
		if (players[0].IsActive && players[1].IsActive) 
		{
			ret*=0.7f;
		}
		
		return (int)ret;
	}
	
	/// <summary>
	/// Adds an explosion object and sets explod. The starting frame chooses the sound: 1 small, 21
	/// medium, 41 big. Any other frame plays no sound.
	/// </summary>
	public void make_explosion(int xx, int yy, int frame)
	{
		var make_explosion=new explosion(explosion_List,false);
		explod=1;
		make_explosion.x=xx;
		make_explosion.y=yy;
		make_explosion.frame=frame;
		
		if (frame==1) 
		{
			playsounds(s_small_Exp);
		}
		if (frame == 21) 
		{
			playsounds(s_med_exp);
		}
		if (frame == 41) 
		{
			playsounds(s_big_exp);
		}
	}
	
	public void make_smoke_ring(int xx, int yy, float xoff, int sprite, int layer)
	{
		var make_smoke_ring=new smoke_ring(smoke_ring_List,false);
		make_smoke_ring.x=xx;
		make_smoke_ring.y=yy;
		make_smoke_ring.xoff=xoff;
		make_smoke_ring.sprite=sprite;
		make_smoke_ring.layer=layer;
	}

	/// <summary>
	/// Fires an aimed shot when BliXNA.Rand(1, rate) returns 1, where rate is difficulty except
	/// that 3 is raised to 6. With both players active, the target is picked at random. With
	/// neither active, nothing is fired.
	/// </summary>
	public void fire_enemy_bullet(int xx,int yy)
	{
		var rate=difficulty;
		if (rate==3)
		{
			rate=6;
		}
		if (BliXNA.Rand(1,rate)==1)
		{
			var targ=0;
			if (players[0].IsActive && players[1].IsActive) 
			{
				targ=BliXNA.Rand(1,2);
			} 
			else 
			{
				if (players[0].IsActive) 
				{
					targ=1;
				} 
				else if (players[1].IsActive) 
				{
					targ=2;
				} 
				else 
				{
					return;
				}
			}
			
			// Aims at an offset point on the target player, 26 right and 20 down from their x,y.
			float deltay=((y[targ]+20)-yy);
			float deltax=((x[targ]+26)-xx);
			
			var dist=(float)Math.Sqrt((deltay*deltay)+(deltax*deltax));
			// Leads the aim by 1.5 per frame of flight time, to balance the 1.5 taken off mx at
			// the end. Example: dist 100 and shotspeed 5 give 20 frames, so deltax grows by 30.
			deltax = deltax + ((dist/shotspeed)*1.5f);
			var signy=false;
			var signx=false;
			var ang=0.0f;
			// The deltas are folded to positive values so the arctangent stays in the first
			// quadrant, and the signs are restored on mx and my afterwards.
			if (deltay<0.0f)
			{
				deltay = -deltay;
				signy=true;
			}
			if (deltax<0.0f)
			{
				deltax = -deltax;
				signx=true;
			}
			
			// With a horizontal distance of exactly zero the division is skipped and no shot is
			// made.
			if (deltax!=0.0f)
			{
				ang=BliXNA.ATan(deltay/deltax);
				var shot=new enemyshot(enemyshot_List,false);
				playsounds(s_laser2);
				shot.x=xx;
				shot.y=yy;
				// The angle is truncated to an integer and used as an index into the cost and sint
				// lookup tables.
				shot.mx=cost[(int)ang]*shotspeed;
				shot.my=sint[(int)ang]*shotspeed;
				shot.shottype=1;
				shot.frame=0;
				if (signy)
				{
					shot.my=-shot.my;
				}
				if (signx)
				{
					shot.mx=-shot.mx;
				}
				shot.mx-=1.5f;
			}
		}
	}
	
	/// <summary>
	/// Overload that uses shot type 2.
	/// </summary>
	public void fire_enemy_bullet_2(int xx, int yy, float xdir, float ydir, int frm)
	{
		fire_enemy_bullet_2(xx, yy, xdir, ydir, frm, 2);
	}
	
	/// <summary>
	/// Uses the same difficulty-based chance as fire_enemy_bullet, but the caller supplies the
	/// velocity, frame and shot type, and the shot is not aimed.
	/// </summary>
	public void fire_enemy_bullet_2(int xx, int yy, float xdir, float ydir, int frm, int shttype)
	{
		var rate=difficulty;
		if (rate==3)
		{
			rate=6;
		}
		if (BliXNA.Rand(1,rate)==1)
		{
			var shot=new enemyshot(enemyshot_List,false);
			shot.x=xx;
			shot.y=yy;
			shot.mx=xdir;
			shot.my=ydir;
			shot.shottype=shttype;
			shot.frame=frm;
			playsounds(s_laser);
		}
	}
	
	/// <summary>
	/// Spawns the drop bundle chosen by kindof. Each make_bonus item gets a random x speed of -2 to
	/// 1 and an upward y speed of -5 to -2, or -7 to -4 in cases 12 and 14. The last argument is 0,
	/// 3 or 6. Cases 9, 10, 11 and 13 spawn balloons instead, and any unlisted value spawns
	/// nothing.
	/// </summary>
	public void make_bonuses(int xx, int yy, int kindof)
	{
		switch (kindof) 
		{
			default:
				break;
			
			case 0:
				make_bonus(xx,yy,BliXNA.Rnd(-2.0f,1.0f),BliXNA.Rnd(-5.0f,-2.0f),0);
				make_bonus(xx,yy,BliXNA.Rnd(-2.0f,1.0f),BliXNA.Rnd(-5.0f,-2.0f),0);
				break;
			
			case 1:
				make_bonus(xx,yy,BliXNA.Rnd(-2.0f,1.0f),BliXNA.Rnd(-5.0f,-2.0f),0);
				make_bonus(xx,yy,BliXNA.Rnd(-2.0f,1.0f),BliXNA.Rnd(-5.0f,-2.0f),0);
				make_bonus(xx,yy,BliXNA.Rnd(-2.0f,1.0f),BliXNA.Rnd(-5.0f,-2.0f),3);
				break;
			
			case 2:
				make_bonus(xx,yy,BliXNA.Rnd(-2.0f,1.0f),BliXNA.Rnd(-5.0f,-2.0f),0);
				make_bonus(xx,yy,BliXNA.Rnd(-2.0f,1.0f),BliXNA.Rnd(-5.0f,-2.0f),3);
				make_bonus(xx,yy,BliXNA.Rnd(-2.0f,1.0f),BliXNA.Rnd(-5.0f,-2.0f),3);
				break;
			
			case 3:
				make_bonus(xx,yy,BliXNA.Rnd(-2.0f,1.0f),BliXNA.Rnd(-5.0f,-2.0f),0);
				make_bonus(xx,yy,BliXNA.Rnd(-2.0f,1.0f),BliXNA.Rnd(-5.0f,-2.0f),0);
				make_bonus(xx,yy,BliXNA.Rnd(-2.0f,1.0f),BliXNA.Rnd(-5.0f,-2.0f),3);
				make_bonus(xx,yy,BliXNA.Rnd(-2.0f,1.0f),BliXNA.Rnd(-5.0f,-2.0f),3);
				break;
		
			case 4:
				make_bonus(xx,yy,BliXNA.Rnd(-2.0f,1.0f),BliXNA.Rnd(-5.0f,-2.0f),0);
				make_bonus(xx,yy,BliXNA.Rnd(-2.0f,1.0f),BliXNA.Rnd(-5.0f,-2.0f),3);
				make_bonus(xx,yy,BliXNA.Rnd(-2.0f,1.0f),BliXNA.Rnd(-5.0f,-2.0f),6);
				break;

			case 5:
				make_bonus(xx,yy,BliXNA.Rnd(-2.0f,1.0f),BliXNA.Rnd(-5.0f,-2.0f),0);
				make_bonus(xx,yy,BliXNA.Rnd(-2.0f,1.0f),BliXNA.Rnd(-5.0f,-2.0f),3);
				make_bonus(xx,yy,BliXNA.Rnd(-2.0f,1.0f),BliXNA.Rnd(-5.0f,-2.0f),3);
				make_bonus(xx,yy,BliXNA.Rnd(-2.0f,1.0f),BliXNA.Rnd(-5.0f,-2.0f),6);
				break;

			case 6:
				make_bonus(xx,yy,BliXNA.Rnd(-2.0f,1.0f),BliXNA.Rnd(-5.0f,-2.0f),0);
				make_bonus(xx,yy,BliXNA.Rnd(-2.0f,1.0f),BliXNA.Rnd(-5.0f,-2.0f),3);
				make_bonus(xx,yy,BliXNA.Rnd(-2.0f,1.0f),BliXNA.Rnd(-5.0f,-2.0f),3);
				make_bonus(xx,yy,BliXNA.Rnd(-2.0f,1.0f),BliXNA.Rnd(-5.0f,-2.0f),6);
				make_bonus(xx,yy,BliXNA.Rnd(-2.0f,1.0f),BliXNA.Rnd(-5.0f,-2.0f),6);
				break;
			
			case 7:
				make_bonus(xx,yy,BliXNA.Rnd(-2.0f,1.0f),BliXNA.Rnd(-5.0f,-2.0f),3);
				make_bonus(xx,yy,BliXNA.Rnd(-2.0f,1.0f),BliXNA.Rnd(-5.0f,-2.0f),3);
				make_bonus(xx,yy,BliXNA.Rnd(-2.0f,1.0f),BliXNA.Rnd(-5.0f,-2.0f),3);
				make_bonus(xx,yy,BliXNA.Rnd(-2.0f,1.0f),BliXNA.Rnd(-5.0f,-2.0f),6);
				make_bonus(xx,yy,BliXNA.Rnd(-2.0f,1.0f),BliXNA.Rnd(-5.0f,-2.0f),6);
				break;

			case 8:
				make_bonus(xx,yy,BliXNA.Rnd(-2.0f,1.0f),BliXNA.Rnd(-5.0f,-2.0f),3);
				make_bonus(xx,yy,BliXNA.Rnd(-2.0f,1.0f),BliXNA.Rnd(-5.0f,-2.0f),3);
				make_bonus(xx,yy,BliXNA.Rnd(-2.0f,1.0f),BliXNA.Rnd(-5.0f,-2.0f),6);
				make_bonus(xx,yy,BliXNA.Rnd(-2.0f,1.0f),BliXNA.Rnd(-5.0f,-2.0f),6);
				make_bonus(xx,yy,BliXNA.Rnd(-2.0f,1.0f),BliXNA.Rnd(-5.0f,-2.0f),6);
				break;
			
			case 9:
				make_balloon(xx,yy,1);
				break;

			case 10:
				// The balloon at xx+30 gets 2 as its third argument when both players are active,
				// otherwise 1.
				if (players[0].IsActive && players[1].IsActive) {
					make_balloon(xx+30,yy,2,1);
				} else {
					make_balloon(xx+30,yy,1,1);
				}
					
				make_balloon(xx-40,yy,2,0);
				break;

			case 11:
				make_balloon(xx,yy,3);
				break;

			case 12:
				make_bonus(xx,yy,BliXNA.Rnd(-2.0f,1.0f),BliXNA.Rnd(-7.0f,-4.0f),0);
				make_bonus(xx,yy,BliXNA.Rnd(-2.0f,1.0f),BliXNA.Rnd(-7.0f,-4.0f),0);
				make_bonus(xx,yy,BliXNA.Rnd(-2.0f,1.0f),BliXNA.Rnd(-7.0f,-4.0f),0);
				make_bonus(xx,yy,BliXNA.Rnd(-2.0f,1.0f),BliXNA.Rnd(-7.0f,-4.0f),3);
				make_bonus(xx,yy,BliXNA.Rnd(-2.0f,1.0f),BliXNA.Rnd(-7.0f,-4.0f),3);
				make_bonus(xx,yy,BliXNA.Rnd(-2.0f,1.0f),BliXNA.Rnd(-7.0f,-4.0f),3);
				make_bonus(xx,yy,BliXNA.Rnd(-2.0f,1.0f),BliXNA.Rnd(-7.0f,-4.0f),6);
				make_bonus(xx,yy,BliXNA.Rnd(-2.0f,1.0f),BliXNA.Rnd(-7.0f,-4.0f),6);
				make_bonus(xx,yy,BliXNA.Rnd(-2.0f,1.0f),BliXNA.Rnd(-7.0f,-4.0f),6);
				make_bonus(xx,yy,BliXNA.Rnd(-2.0f,1.0f),BliXNA.Rnd(-7.0f,-4.0f),6);
				make_bonus(xx,yy,BliXNA.Rnd(-2.0f,1.0f),BliXNA.Rnd(-7.0f,-4.0f),6);
				make_bonus(xx,yy,BliXNA.Rnd(-2.0f,1.0f),BliXNA.Rnd(-7.0f,-4.0f),6);
				break;

			case 13:
				make_balloon(xx-40,yy,2);
				break;

			case 14:
				// Repeats the twelve-item set of case 12 six times, for 72 bonuses.
				for (var j=1;j<=6;j++)
				{
					make_bonus(xx,yy,BliXNA.Rnd(-2.0f,1.0f),BliXNA.Rnd(-7.0f,-4.0f),0);
					make_bonus(xx,yy,BliXNA.Rnd(-2.0f,1.0f),BliXNA.Rnd(-7.0f,-4.0f),0);
					make_bonus(xx,yy,BliXNA.Rnd(-2.0f,1.0f),BliXNA.Rnd(-7.0f,-4.0f),0);
					make_bonus(xx,yy,BliXNA.Rnd(-2.0f,1.0f),BliXNA.Rnd(-7.0f,-4.0f),3);
					make_bonus(xx,yy,BliXNA.Rnd(-2.0f,1.0f),BliXNA.Rnd(-7.0f,-4.0f),3);
					make_bonus(xx,yy,BliXNA.Rnd(-2.0f,1.0f),BliXNA.Rnd(-7.0f,-4.0f),3);
					make_bonus(xx,yy,BliXNA.Rnd(-2.0f,1.0f),BliXNA.Rnd(-7.0f,-4.0f),6);
					make_bonus(xx,yy,BliXNA.Rnd(-2.0f,1.0f),BliXNA.Rnd(-7.0f,-4.0f),6);
					make_bonus(xx,yy,BliXNA.Rnd(-2.0f,1.0f),BliXNA.Rnd(-7.0f,-4.0f),6);
					make_bonus(xx,yy,BliXNA.Rnd(-2.0f,1.0f),BliXNA.Rnd(-7.0f,-4.0f),6);
					make_bonus(xx,yy,BliXNA.Rnd(-2.0f,1.0f),BliXNA.Rnd(-7.0f,-4.0f),6);
					make_bonus(xx,yy,BliXNA.Rnd(-2.0f,1.0f),BliXNA.Rnd(-7.0f,-4.0f),6);
				}
				break;
		}
	}


	/// <summary>
	/// Creates one letter per non-space character, walking from the last character back to the
	/// first. Letters sit 27 px apart, or 13 px when col is 3. Localisation.GetCharacter supplies
	/// the glyph frame, special character, vertical offset and rotation. say is only read.
	/// </summary>
	public void printLine(ref string say, int lx, int ly, int col,int speed, int triggerno, int delayer = 0)
	{
		var len = say.Length;
		
		for(var k=len; k >= 1; k--)
		{
			var c="";
			c=say.Substring(k-1,1);
			if (c!=" ")
			{
				c=c.ToUpper();
				int character = BliXNA.StringToChar(c);
				float rot;
				
				int cha;
				int spe;
				int col1;
				float z = 1;
				
				Localisation.GetCharacter(character,out cha, out spe, out col1, out rot, out z);
				
				// A glyph frame above 51 becomes -1, and drawletters then draws no main glyph for
				// that letter.
				if (cha>51)
				{
					cha=-1;
				}
				if (character>51)
				{
					character=0;
				}
				
				if (col!=3)
				{
					// With a speed, a letter starts at decay 9 in the waiting state, with a count
					// of k*speed. Example: speed 2 makes the 5th character wait 10 updates, so
					// letters appear left to right. Speed -1 starts letters at decay 1 with no
					// wait.
					if (speed != -1 )
					{
						makeletter(lx+(k-1)*27,ly,cha,spe, col1, rot,col,9,-1,k*speed,triggerno,delayer);
					}
					else
					{
						makeletter(lx+(k-1)*27,ly,cha,spe, col1, rot,col,1,-1,0,triggerno,delayer);
					}
				}
				else
				{
					if (speed != -1 )
					{
						makeletter(lx+(k-1)*13,ly,cha,spe, col1, rot,col,9,-1,k*speed,triggerno,delayer);
					}
					else
					{
						makeletter(lx+(k-1)*13,ly,cha,spe, col1, rot,col,1,-1,0,triggerno,delayer);
					}
				}
			}
		}
	}

	public int printLineWidth(ref string text)
	{
		return (printLineWidth(ref text, 0));
	}
	
	/// <summary>
	/// Width in pixels as printLine spaces it: 27 per character, or 13 when col is 3. Spaces count
	/// too. Example: "GO UP" gives 5*27 = 135.
	/// </summary>
	public int printLineWidth(ref string text, int col)
	{
		var len=text.Length;

		if (col!=3)		
		{			
			return (len*27) ; //medium large			
		}		
		else		
		{			
			return (len*13) ;  //small		
		}
	}



	
	public void makeletter(int lx, int ly, int @char, int specialChar, int yOffset, float rotation, int col, int decay, int value, int count, int triggerno, int delayer)
	{
		var make_letter=new letter(letter_List,false);
		make_letter.x=lx;
		make_letter.y=ly;
		make_letter.@char=@char;
		make_letter.specialChar=specialChar;
		make_letter.yOffset=yOffset;
		make_letter.rotation=rotation;
		make_letter.decay=decay;
		make_letter.col=col;
		make_letter.value=value;
		make_letter.count=count;
		make_letter.triggerno=triggerno;
		make_letter.delayer=delayer;
	}
	
	/// <summary>
	/// Steps each letter's state machine, which is held in value. -1 counts count down to 0, then 0
	/// fades in, and 1 holds. Trigger 1 sends a letter to -2, and then to -3, where it falls.
	/// Trigger 3 sends it to -4, where it fades in place. Trigger 2 deletes it at once. Letters
	/// with delayer above 0 only count delayer down.
	/// </summary>
	public void updateletters()
	{
		foreach(letter letter in letter_List.list)
		{
			if (letter.delayer<=0)
			{
				// The value > -2 guard stops a letter that is already leaving from being
				// restarted. It still catches waiting letters at -1.
				if ((trigger[letter.triggerno]==1) && (letter.value>-2))
				{
					letter.value=-2;
					letter.count=0;
					letter.yvel=0;
				}
				if ((trigger[letter.triggerno]==3) && (letter.value>-2))
				{
					letter.value=-4;
					letter.count=0;
					letter.yvel=0;
				}
				if (letter.value>-1)
				{
					if (letter.value==0)
					{
						// Fading in lowers decay by one every 6 updates, as count runs 1..6, until
						// decay reaches 1. From 9 that takes 48 updates before value becomes 1.
						if (letter.decay>1)
						{
							letter.count=letter.count+1;
							if (letter.count>5)
							{
								letter.count=0;
								letter.decay=(letter.decay-1);
							}
						}
						else
						{
							letter.value=1;
						}
					}
				}
				else
				{
					if (letter.value==-1)
					{
						letter.count=letter.count-1;
						if (letter.count<=0)
						{
							letter.value=0;
						}
					}
					if (letter.value==-2)
					{
						// A letter starts to fall on an update where BliXNA.Rand(10) returns 1, so
						// letters drop at staggered times.
						if (BliXNA.Rand(10)==1)
						{
							letter.value=-3;
						}
					}
					if (letter.value==-3)
					{
						// Falling adds 0.3 to yvel each update while decay rises every 6 updates.
						// The letter is deleted once decay reaches 9.
						letter.y=letter.y+letter.yvel;
						letter.yvel=letter.yvel+0.3f;
						if (letter.decay<9)
						{
							letter.count=letter.count+1;
							if (letter.count>5)
							{
								letter.count=0;
								letter.decay=letter.decay+1;
							}
						}
						else
						{
							letter.Delete(true);
						}
					}
					else if (letter.value==-4)
					{
						if (letter.decay<9)
						{
							letter.count=letter.count+1;
							if (letter.count>5)
							{
								letter.count=0;
								letter.decay=letter.decay+1;
							}
						}
						else
						{
							letter.Delete(true);
						}
					}
				}
				if ( letter!=null )
				{
					if (trigger[letter.triggerno]==2)
					{
						letter.Delete(true);
					}
				}
			} 
			else 
			{
				letter.delayer -= 1;
			}
		}
		// Called once after the loop, since all deletions above pass true to Delete.
		letter_List.Update();
	}

	/// <summary>
	/// Draws only letters whose delay is over, that are not waiting, and that have a nonzero font
	/// image for their decay and col. decay chooses the fade stage of the font image.
	/// </summary>
	public void drawletters()
	{
		int[] num_letters = new int[4];
		foreach(letter letter in letter_List.list)
		{
			num_letters[letter.col]++;
		}
		Graphics.SetColor(Microsoft.Xna.Framework.Color.White);
		foreach(letter letter in letter_List.list)
		{
			if ((letter.delayer<=0) && (letter.value!=-1) && (font_im[letter.decay, letter.col]!=0))
			{
					if (letter.@char != -1)
					{
						Graphics.DrawImage(font_im[letter.decay, letter.col], letter.x, (int)letter.y, letter.@char, Vector2.One, letter.rotation);
					}					
					if (letter.specialChar != -1)
					{
						// Special characters use the small sheet for col 3. Otherwise they use the
						// large sheet, tinted red for col 1 or yellow for other colours, with the
						// offset doubled and x moved 6 left. The colour goes back to white so
						// later draws are not tinted.
						if (letter.col == 3) 
						{
							Graphics.DrawImage(img_specialCharsSmall, letter.x, (int)letter.y + letter.yOffset, letter.specialChar);
						} 
						else 
						{	
							if ((letter.col == 1)) //red
							{	
								Graphics.SetColor(248, 120, 112);
							} 
							else //yellow
							{
								Graphics.SetColor(248, 200, 120);
							}
							Graphics.DrawImage(img_specialChars, letter.x - 6, (int)letter.y + letter.yOffset*2, letter.specialChar);
							
							Graphics.SetColor(Microsoft.Xna.Framework.Color.White);
						}
					}
			}
		}
	}
	
	/// <summary>
	/// Handles counter slots 0 to 10. An inactive slot has its digit objects deleted and its digit
	/// count zeroed. An active slot whose value changed is refreshed only when countercounter is 0.
	/// Each refresh resets countercounter to 16, and it counts down only on calls where a change is
	/// pending. So after a refresh, 16 such calls pass before the next one.
	/// </summary>
	public void updatecounters()
	{
		for (var i=0;i<=10;i++)
		{
			if (counteractive[i]==0)
			{
				if (counterdigits[i]!=0)
				{
					for (var j=1;j<=counterdigits[i];j++)
					{
						if (digid[i,j]!=null)
						{
							digid[i,j].Delete();
						}
					}
					counterdigits[i]=0;
				}
			}
			else
			{
				if (countervalue[i]!=oldcountervalue[i])
				{
					if (countercounter[i]==0)
					{
						countercounter[i]=16;
						string num=countervalue[i].ToString();
						// Pads with leading zeros to the digit count. Example: 7 with 3 digits
						// becomes "007".
						while (num.Length<counterdigits[i])
						{
							num="0"+num;
						}
						for (var j=1;j<=counterdigits[i];j++)
						{
							// Character code minus 48 gives the digit. Anything outside 0 to 9 is
							// clamped, so a '-' sign shows as 0.
							var holdval=(BliXNA.Asc(num.Substring(j-1,1))-48);
							if (holdval<0)
							{
								holdval=0;
							}
							if (holdval>9)
							{
								holdval=9;
							}
							digid[i,j].newno=holdval;
						}
						oldcountervalue[i]=countervalue[i];
					}
					else
					{
						countercounter[i]=countercounter[i]-1;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Activates counter slot num and creates digs digit objects 27 px apart from xval. Digit j is
	/// placed at xval+(j-1)*27. Each digit starts with oldno, newno and frame equal to its value,
	/// so nothing animates until updatecounters changes newno.
	/// </summary>
	public void makecounter(int num, int xval, int yval, int val, int digs, int colour)
	{
		var holdval=0;
		counteractive[num]=1;
		countercounter[num]=0;
		counterdigits[num]=digs;
		countervalue[num]=val;
		oldcountervalue[num]=val;
		string str=val.ToString();
		while (str.Length<digs)
		{
			str="0"+str;
		}
		for (var j=digs;j>=1;j--)
		{
			holdval=(BliXNA.Asc(str.Substring(j-1,1))-48);
			if (holdval<0)
			{
				holdval=0;
			}
			if (holdval>9)
			{
				holdval=9;
			}
			digid[num,j]=new digit(digit_List,false);
			digid[num,j].x=xval+j*27-27;
			digid[num,j].y=yval;
			digid[num,j].colour=colour;
			digid[num,j].oldno=holdval;
			digid[num,j].newno=digid[num,j].oldno;
			digid[num,j].frame=digid[num,j].oldno;
		}
	}
	
	/// <summary>
	/// Animates each digit from oldno to newno through the morph sheet. Frames 0 to 9 are still
	/// digits, and each ordered pair a&lt;b has three transition frames starting at 10. A change
	/// starts only while frame still equals oldno, since transition frames are all 10 or above. A
	/// value of 10 wraps to 0.
	/// </summary>
	public void updatedigits()
	{
		foreach(digit digit in digit_List.list)
		{
			if (digit.oldno==10)
			{
				digit.oldno=0;
			}
			if (digit.newno==10)
			{
				digit.newno=0;
			}
			if (digit.oldno!=digit.newno)
			{
				if (digit.frame==digit.oldno)
				{
					if (digit.oldno<digit.newno)
					{
						// Pair offset is the sum of (10-j) for j = 1..oldno, plus newno-oldno,
						// times 3, plus 7. Example: 2 to 5 gives (17+3)*3+7 = 67, which plays 67
						// to 69. 0 to 1 gives frames 10 to 12.
						digit.frame=0;
						for (var j=1;j<=digit.oldno;j++)
						{
							digit.frame=digit.frame+10-j;
						}
						digit.frame=(digit.frame+digit.newno-digit.oldno)*3+7;
						digit.targetframe=digit.frame+2;
						digit.count=0;
					}
					else
					{
						// Going down uses the same pair, counted from newno, and plays it
						// backwards. Example: 5 to 2 starts at 69 and ends at 67.
						digit.frame=0;
						for (var j=1;j<=digit.newno;j++)
						{
							digit.frame=digit.frame+10-j;
						}
						digit.frame=(digit.frame+digit.oldno-digit.newno)*3+9;
						digit.targetframe=digit.frame-2;
						digit.count=0;
					}
				}
				else
				{
					// The frame moves one step toward targetframe every 5 updates. On reaching it,
					// the digit rests on newno's still frame and oldno takes the new value.
					if (digit.count==4)
					{
						digit.count=0;
						if (digit.frame<digit.targetframe)
						{
							digit.frame=digit.frame+1;
						}
						else if (digit.frame>digit.targetframe)
						{
							digit.frame=digit.frame-1;
						}
						else
						{
							digit.frame=digit.newno;
							digit.oldno=digit.newno;
						}
					}
					else
					{
						digit.count=digit.count+1;
					}
				}
			}
			else
			{
				digit.frame=digit.newno;
			}
		}
	}
	
	/// <summary>
	/// Each digit is drawn from the morph image of its colour, at its current frame.
	/// </summary>
	public void drawdigits()
	{
		foreach(digit digit in digit_List.list)
		{
			mikeDrawImage(morph_im[digit.colour],digit.x,digit.y,digit.frame);
		}
	}

	/// <summary>
	/// Loads the explosion image for index nummer. Below 20 the sprite image is centred. From 20 to
	/// 39 the small set is used, with its handle at half the exofx and exofy entries. From 40 up
	/// the big set uses those entries in full. The index is then marked loaded.
	/// </summary>
	public void load_explosion(int nummer)
	{
		if (nummer<20)			//sprite
		{
			string name="gfx/explosion" + nummer + "r";		
			explosion_im[nummer]=renvevikLoadImage(name);	
			Graphics.MidHandle(explosion_im[nummer]);			
		}
		else if (nummer<40)	//small square
		{
			string name="gfx/small explosion "+ (nummer-20);
			explosion_im[nummer]=renvevikLoadImage(name);
			Graphics.HandleImage(explosion_im[nummer],exofx[nummer-20]/2,exofy[nummer-20]/2);
		}
		else 				//big square
		{
			string name="gfx/big explosion "+ (nummer-40);
			explosion_im[nummer]=renvevikLoadImage(name);
			Graphics.HandleImage(explosion_im[nummer],exofx[nummer-40],exofy[nummer-40]);
		}
		explosion_loaded[nummer]=1;
	}	
	
	#endregion
	}
	#endregion
}
