/*
 * Draws the layered background scenery, runs the high-score name-entry screen, and turns pad state
 * or a stored recording into per-player input. render_bg paints the sky, stars, back moons and
 * ground strip, then walks parallax layers 8 down to 1, drawing hills, water, waterfalls, smoke
 * rings, blimps, back elements and birds for each layer, so lower-numbered layers are drawn later.
 * enter_name is called every frame: on its first call it runs enter_nameInit, and on each call it
 * runs updateentername and then renderentername. Fields such as player, uptoletter, nameentered,
 * trigger and firedelay carry state between these methods and across frames.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using GarveNo;
using System.Xml.Serialization;
namespace Platypus
{
    public partial class Platypus : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// Vertical scrolling throughout uses vertscroll times the layer's layeryoff factor, so
        /// deeper layers move less. Screen-space sprites are then placed by y = layer base plus
        /// that scaled scroll.
        /// </summary>
        public void render_bg()
        {         
            int t, t2, t3;
            float f;
            int sl;
            int lcounter;
            int ramp;


            // blue shades if before level 15
            if (Variables.Level < 15)
            {
                // Sky rows 0 to 23 are each 32 pixels tall and shifted up by skyoffset, and a row
                // is drawn only if its top lies between -32 and 290. With skyoffset 100, row 4
                // lands at y 28 and is drawn, while row 13 lands at 316 and is skipped.
                for (t = 0; t <= 23; t++)
                {
                    if (t * 32 - skyoffset > -32.0f && t * 32 - skyoffset < 290.0f)
                    {
                        for (t2 = 0; t2 <= xRes; t2 += 32)
                        {
                            // The row index t is passed along with the position, so each row of
                            // 32-pixel tiles across the width can differ.
                            renvevikDrawBlock(skystrip_im, t2, t * 32 - (int)skyoffset, t);
                        }
                    }
                }

                // stars               
                t3 = 1;
                // Stars fade out as the sky scrolls: the factor (255 - skyoffset) / 255 is doubled
                // and clamped to 1. With skyoffset 200 that gives about 0.43 and alpha 110, with
                // 100 it clamps to full 255, and from 255 upward the star is not plotted. t3
                // cycles 1..10 through rands, and a star whose entry is 1 gets factor 0 and is
                // hidden.
                foreach (skystar stmp in skystar_List.list)
                {
                    f = (255 - skyoffset) / 255.0f;
                    if (rands[t3] == 1)
                    {
                        f = 0.0f;
                    }
                    t3++;
                    if (t3 == 11)
                    {
                        t3 = 1;
                    }
                    f *= 2.0f;
                    if (f > 1)
                    {
                        f = 1.0f;
                    }
                    if (f > 0)
                    {
                        starColor.A = (byte)(f * 255);
                        Graphics.SetColor(starColor);
                        Graphics.Plot(stmp.x, stmp.y);
                    }
                }
                // The plotting colour goes back to white after the star loop so later
                // colour-dependent drawing does not inherit the star alpha.
                Graphics.SetColor(Color.White);


                // moons
                foreach (mMoon mtmp in moon_List.list)
                {
                    // Only moons with infront 0 are drawn here, behind every hill layer. Moons
                    // with infront 1 are drawn after layer 8's hills inside the layer loop.
                    if (mtmp.infront == 0)
                    {
                        mikeDrawImage(moon_im[mtmp.sprite], (int)mtmp.x, (int)mtmp.y);
                    }
                }
                if (Variables.Level == 5)
                {
                    // On level 5 the ground row scrolls with counter / 4, and the start is shifted
                    // by that value mod 32 so the tiles stay aligned. A tile becomes lake once
                    // counter / 4 passes 2090 - sl, a transition tile in the 32 pixels before
                    // that, and ground otherwise. With counter 8000 (scroll 2000, start -16), the
                    // tile at sl 48 is ground, 80 is transition and 112 is lake.
                    for (sl = -(counter / 4 % 32); sl <= xRes; sl += 32)
                    {
                        if (2090 - sl < counter / 4)
                        {
                            renvevikDrawBlock(lake_im, sl, 287);

                        }
                        else if (2058 - sl < counter / 4)
                        {
                            renvevikDrawBlock(transition_im, sl, 287);

                        }
                        else
                        {
                            renvevikDrawBlock(ground_im, sl, 287);
                        }
                    }
                }
                // Every level from 1 upward except 5 gets a static lake row at y 287, and level 0
                // gets none.
                if (Variables.Level > 0 && Variables.Level != 5)
                {
                    for (lcounter = 0; lcounter <= xRes; lcounter += 32)
                    {
                        renvevikDrawBlock(lake_im, lcounter, 287);
                    }
                }
            }
            else
            {
                // colour
                Graphics.SetColor(57, 36, 19);
                // Levels 15 and above skip the sky, stars, moons and ground, and instead fill a
                // brown band from y 200, 100 pixels tall.
                Graphics.Rect(0, 200, xRes, 100	, true);
            }

            // pyx and pyy are cleared every frame. Only the typeof 2 wire drawing below sets them
            // again.
            pyx = 0;
            pyy = 0;

#region hillsAndLevel15stuff

    // bghill_active covers 100 sprites by 9 layers. It is zeroed each frame and then set for every
    // sprite/layer pair whose hill is visited below, so it reflects this frame only.
    int t9, t10;
    for (t9=0; t9<100; t9++) 
		{
			for (t10=0; t10<9; t10++) 
			{
				bghill_active[t9, t10]=0;
			}
		}
    int t11;

   
        // Layers run from 8 back to 1, so everything on a lower-numbered layer is drawn over
        // higher-numbered ones. A nonzero layer_block entry suppresses only that layer's hills,
        // and the other elements of the layer are still drawn.
        for (t11=8; t11>=1; t11--) 
        {
            // draw standard hills
            if (layer_block[t11] == 0)
            {
                foreach (hill etmp in hill_List.list)
                {
                    if (etmp.layer == t11)
                    {
                        #region smalleruptobigplane
                        // On levels 10 to 14, a layer 8 hill using sprite 2 first gets an animated
                        // smoke plume at its x + 296, y 72. counta / 7 % 5 + 1 steps through
                        // frames 1..5, changing every 7 ticks. All boulders are then drawn with
                        // layer 8's vertical parallax, before the hill itself.
                        if (t11 == 8 && Variables.Level >= 10 && Variables.Level < 15 && etmp.sprite == 2)
                        {
                            mikeDrawImage(smoke_im[counta / 7 % 5 + 1], (int)etmp.x + 296, 72);
                            foreach (boulder bomd in boulder_List.list)
                            {
                                mikeDrawImage(boulder_im[bomd.sprite], (int)bomd.x, (int)(bomd.y+vertscroll*layeryoff[8]));
                            }

                    

                        }
                        #endregion


#region drawSpriteAfter
                        // A zero entry in hill_im means that sprite has no image on this layer, so
                        // the draw is skipped. The hill is still marked active.
                        if (hill_im[etmp.sprite, t11] != 0)
                        {
            mikeDrawImage(hill_im[etmp.sprite,t11],(int)etmp.x,(int)(layery[t11]+vertscroll*layeryoff[t11]));          }
                        #endregion

		bghill_active[etmp.sprite,t11]=1;
		}
			}
    }


			// On levels 15 to 19, each layer except 8 gets a smoke strip tiled from its wrapped
			// scroll start until x reaches 960 + wideScreenOffset(). The strip scrolls
			// horizontally by counta * layerxoff * 1.7, taken modulo the image width so the first
			// tile always starts at or just left of the offset edge. Its height moves with 1.2
			// times the layer's parallax, minus 260 times the factor.
			if (Variables.Level>=15 && t11!=8 && Variables.Level<20) 
			{
				ramp=(int)(-(counta*layerxoff[t11]*1.7f%GarveNo.Graphics.ImageWidth(smok_im[t11])+wideScreenOffset()));
				while (ramp<960+wideScreenOffset()) 
				{					
					mikeDrawImage(smok_im[t11],ramp,(int)(270+vertscroll*layeryoff[t11]*1.2f-260*layeryoff[t11]));
					ramp=ramp+GarveNo.Graphics.ImageWidth(smok_im[t11]);
				}
			}
   #endregion
    #region layer8
   // After layer 8's hills and any boulders, the infront moons are drawn so they sit in front of
   // the farthest hills but behind layers 7 to 1.
   if (t11 == 8)
            {
                foreach (mMoon mtmp in moon_List.list)
                {
                    if (mtmp.infront == 1)
                    {
                        mikeDrawImage(moon_im[mtmp.sprite], (int)mtmp.x, (int)mtmp.y);
                    }
                }
                }
   #endregion
   #region WATER
   // On levels 10 to 14, once during layer 8, two water bands are drawn for each of layers 3, 2
   // and 1, and a layer is skipped if it has no water image. Each band bobs by 3 times an entry of
   // the cost table, indexed ((counta + sl*80) * 2) % 360 so it stays within 0..359. The second
   // band uses a phase 40 ticks later, sits 20 pixels lower and scrolls vertically 1.15 times as
   // fast.
   if (Variables.Level>9 && Variables.Level<15 && t11==8) 
			{
				for (sl=3; sl>=1; sl--) 
				{
					if (water_im[sl]!=0) 
					{
						t=layery[sl]+(int)(vertscroll*layeryoff[sl]+cost[((counta+sl*80)*2)%360]*3);
						// wateroff is indexed sl*2-1 and sl*2, so layer 3 uses entries 5 and 6 and
						// layer 1 uses 1 and 2. The tiles start at minus that offset and repeat at
						// the image width until they pass xRes.
						lcounter=-(int)wateroff[sl*2-1];
						while (lcounter<xRes) 
						{
							mikeDrawImage(water_im[sl],lcounter,t);
							lcounter=lcounter+GarveNo.Graphics.ImageWidth(water_im[sl]);						
						}
						t=(int)(layery[sl]+20+vertscroll*layeryoff[sl]*1.15f+cost[((counta+sl*80+40)*2)%360]*3);
						lcounter=-(int)wateroff[sl*2];
						while (lcounter<xRes) 
						{
							mikeDrawImage(water_im[sl],lcounter,t);
							lcounter=lcounter+GarveNo.Graphics.ImageWidth(water_im[sl]);						
						}
					}
				}
			}
#endregion
#region waterfall2


			if (t11==3) 
			{
				foreach (waterfall2 wtmp in waterfall2_List.list)
				{
						// The viewport is narrowed to a 31-pixel column starting at the
						// waterfall's top, so the 89-pixel tiles that begin one tile above it
						// (shifted by offs) do not show above the lip. Tiles repeat down to y 490.
						GarveNo.Graphics.Viewport((int)wtmp.x,(int)(wtmp.y+vertscroll*layeryoff[3]),31,480-(wtmp.y+vertscroll));
						for (t=(int)(wtmp.y+vertscroll*layeryoff[3]-89+wtmp.offs); t<=490; t=t+89) 
						{
							mikeDrawImage(waterfall2_im,(int)wtmp.x,t);					
						}
						// The full-screen viewport is restored before the top cap is drawn,
						// because the cap sits 2 pixels above the clipped area.
						GarveNo.Graphics.Viewport(0,0,xRes,yRes);
						mikeDrawImage(waterfall2_top_im,(int)wtmp.x,(int)(wtmp.y+vertscroll*layeryoff[3]-2));
				}
			}
			#endregion
            #region smokeringdraw
            foreach (smoke_ring stmp in smoke_ring_List.list)
			 {
				 // Smoke rings assigned to layer 1 are never drawn by this loop.
				 if (stmp.layer==t11 && t11!=1) {
                     mikeDrawImage(Smoke_ring_im[stmp.sprite], (int)stmp.x, (int)(stmp.y + vertscroll * layeryoff[t11]), stmp.frame);
				 }


             }
			#endregion
           #region blimp
            if (t11==7) 
			{
                foreach (mBlimp blim in blimp_List.list)
				{
                    // Each blimp is drawn as a back plate, then a scrolling text window, then the
                    // blimp image on top, so the text appears through the plate.
                    mikeDrawImage(blimpBackPlate_im, blim.x - 4, (int)(blim.y + vertscroll * layeryoff[t11])-2);
                    GarveNo.Graphics.SetColor(160, 160, 140);
                    ramp = blim.x - 24;
					// The text is drawn only when the blimp's x exceeds 24.
					if (ramp>0) 
					{
                        // The message is concatenated with itself so a 7-character window starting
                        // near its end runs on into its beginning. With a 5-character message,
                        // posInMsg runs 1..5 and is reset to 1 after passing half the doubled
                        // length.
                        string message = Localisation.msMess[blim.mess] + Localisation.msMess[blim.mess];
                        string shownText = GarveNo.BliXNA.Mid(message, blim.posInMsg, 7);
                        GarveNo.Graphics.Text(blim.x-30 - blim.messx, (int)(blim.y - 9 + vertscroll * layeryoff[t11])-1, shownText);
                        int firstLetterWidth= GarveNo.BliXNA.StringWidth(GarveNo.BliXNA.Left(shownText,1));
                        // Once messx has moved further than the width of the first visible
                        // character, messx returns to 0 and the window advances by one character,
                        // which keeps the scroll smooth.
                        if (blim.messx>firstLetterWidth) 
						{
							blim.messx=0;
							blim.posInMsg=blim.posInMsg+1;
							if (blim.posInMsg>message.Length/2) 
							{
								blim.posInMsg=1;
							}
						}
					}
                    mikeDrawImage(blimp_im, blim.x, (int)(blim.y + vertscroll * layeryoff[t11]));
				}
            }
            #endregion
            #region background
            foreach (back_element ltmp in back_element_List.list)
            {
                if (ltmp.layer == t11)
                {
                    // Sprites 14 to 28 are clipped at the layer's horizon line (layery plus scaled
                    // scroll), so anything below it is cut off.
                    if (ltmp.sprite > 13 && ltmp.sprite < 29)
                    {
                        GarveNo.Graphics.Viewport(0, 0, xRes, (int)(layery[t11] + vertscroll * layeryoff[t11]));
                    }
                    // Elements with off 0 use the layer's plain parallax. The others move 1.2
                    // times as fast vertically, or 2.4 times for typeof 4, and the wire endpoints
                    // below use the same multipliers.
                    if (ltmp.off == 0)
                    {
                        mikeDrawImage(back_im[ltmp.sprite], (int)ltmp.x, (int)(ltmp.y + vertscroll * layeryoff[t11]), ltmp.frame);
                    }
                    else
                    {
                        if (ltmp.@typeof == 4)
                        {
                            mikeDrawImage(back_im[ltmp.sprite], (int)ltmp.x, (int)(ltmp.y + vertscroll * layeryoff[t11] * 2.4f), ltmp.frame);
                        }
                        else
                        {
                            mikeDrawImage(back_im[ltmp.sprite], (int)ltmp.x, (int)(ltmp.y + vertscroll * layeryoff[t11] * 1.2f), ltmp.frame);
                        }
                    }
                    // The viewport is reset after every element, whether or not it was narrowed.
                    GarveNo.Graphics.Viewport(0, 0, xRes, yRes);
				
					// typeof 3 draws a double wire to the element that follows it in the list, and
					// that end uses layer 5's parallax. The wire colour is set only when wire_slam
					// is 0, so otherwise the current colour is kept.
					if (ltmp.@typeof==3) 
					{
                        back_element mtmp = (back_element)ltmp.After();
						if (wire_slam==0) 
                        {
                            GarveNo.Graphics.SetColor(67, 80, 162);	
}
		GarveNo.Graphics.Line((int)ltmp.x,(int)(ltmp.y-50+vertscroll*layeryoff[t11]*1.2f),(int)mtmp.x,(int)(mtmp.y-126+vertscroll*layeryoff[5]*1.2f));
		GarveNo.Graphics.Line((int)ltmp.x,(int)(ltmp.y-47+vertscroll*layeryoff[t11]*1.2f),(int)mtmp.x,(int)(mtmp.y-118+vertscroll*layeryoff[5]*1.2f));
					}

					// For typeof 2, the far end of the wire is the following element, projected
					// with a 0.8 scale about (320, 270). A next element at x 520 gives pyx = 200 *
					// 0.8 + 320 = 480. The player is collision-tested with dot_im at that end and
					// 32 pixels below it, and four lines form a thick double wire.
					if (ltmp.@typeof==2) 
					{
                        back_element mtmp = (back_element)ltmp.After();
if (wire_slam==0) 
{
 GarveNo.Graphics.SetColor(57, 70, 142);	
}
								pyx=(int)((mtmp.x-320)*0.8f+320);
								pyy=(int)((mtmp.y-730+vertscroll*layeryoff[0]*1.2f)*0.8f+270);
								collide_player(dot_im,pyx,pyy-vertscroll,0);
								collide_player(dot_im,pyx,pyy+32-vertscroll,0);
		GarveNo.Graphics.Line((int)ltmp.x,(int)(ltmp.y-126+vertscroll*layeryoff[t11]*1.2f),pyx,pyy);
		GarveNo.Graphics.Line((int)ltmp.x,(int)(ltmp.y-118+vertscroll*layeryoff[t11]*1.2f),pyx,(pyy+32));
		GarveNo.Graphics.Line((int)ltmp.x,(int)(ltmp.y-126+vertscroll*layeryoff[t11]*1.2f),pyx,(pyy-1));
		GarveNo.Graphics.Line((int)ltmp.x,(int)(ltmp.y-118+vertscroll*layeryoff[t11]*1.2f),pyx,(pyy+31));
					}
					// For typeof 4, a positive wire_slam tints the wire green, with the red and
					// blue channels set to 135 + 20 * wire_slam, so a wire_slam of 3 gives (195,
					// 255, 195).
					if (ltmp.@typeof==4) 
					{
                        back_element mtmp = (back_element)ltmp.After();
						
						if (wire_slam>0) 
						{	GarveNo.Graphics.SetColor((byte)(135+wire_slam*20), 255, (byte)(135+wire_slam*20));	
						}
						else
						{	
                                GarveNo.Graphics.SetColor(67, 80, 172);	
}
		GarveNo.Graphics.Line((int)ltmp.x,(int)(ltmp.y-20+vertscroll*layeryoff[t11]*2.4f),(int)mtmp.x,(int)(mtmp.y-50+vertscroll*layeryoff[7]*1.2f));
		GarveNo.Graphics.Line((int)ltmp.x,(int)(ltmp.y-20+vertscroll*layeryoff[t11]*2.4f),(int)mtmp.x,(int)(mtmp.y-47+vertscroll*layeryoff[7]*1.2f));
                        // The element's sprite is drawn twice more, scaled out 1.3 times about x
                        // 320. The two copies have baselines 273 and 290, 17 pixels apart.
                        mikeDrawImage(back_im[ltmp.sprite], (int)((ltmp.x - 320) * 1.3f) + 320, (int)((ltmp.y - 7 + vertscroll * layeryoff[t11] * 2.4f - 270) * 1.3f + 273));
                        mikeDrawImage(back_im[ltmp.sprite], (int)((ltmp.x-320)*1.3f+320), (int)((ltmp.y-7+vertscroll*layeryoff[t11]*2.4f-270f)*1.3f+290));
					}
					// Sprite 45 with mx above -1 gets a wake 70 pixels left of it and 38 below,
					// using its own layer's parallax and frame rander.
					if (ltmp.sprite==45 && ltmp.mx>-1) 
					{
						mikeDrawImage(big_wake_im,(int)ltmp.x-70,(int)(ltmp.y+vertscroll*layeryoff[ltmp.layer]+38),rander);
					}
				}
			}	
#endregion
#region bird
            if (t11==6) 
			{
				foreach (bird btmp in bird_List.list)
				{
						// Dividing frame by 4 keeps each bird animation frame on screen for four
						// ticks.
						mikeDrawImage(bird_im,(int)btmp.x,(int)(btmp.y+vertscroll*layeryoff[t11]),btmp.frame/4);
				}
			}
#endregion
		}

		}
        /// <summary>
        /// Runs once per name-entry session. It switches the music to the looping high-score track,
        /// loads the planet and balloon art, prefills the name from the player's gamertag when one
        /// is signed in, spawns the background clouds and balloons, and prints the headings and
        /// score. The music volume is musicvol / 100 × master × 0.1 × multiplier, so musicvol 80,
        /// master 10 and multiplier 1 give 0.8.
        /// </summary>
        private void enter_nameInit(int playah)
        {
            GarveNo.Sound.StopChannel(musicchannel);

            mikeFreeSound(musicfile);
            musicfile = music_highScore;
            GarveNo.Sound.Loop(musicfile);
            musicchannel = GarveNo.Sound.Play(musicfile);
            GarveNo.Sound.ChannelVolume(musicchannel, musicvol / 100.0f * (musicMasterVolume * 0.1f) * musicVolumeMultiplier);
            
            recording = 0;
            // moon_im[4] is replaced with the planet drawn at (400, 150) by renderentername.
            moon_im[4] = renvevikLoadImage("gfx/big planet");
            GarveNo.Graphics.MidHandle(moon_im[4]);
			// Each balloon sheet has three 64×150 frames, and renderentername picks a sheet by
			// player number (1 or 2) and a frame by cloud sprite.
			title_balloon_im[1]=renvevikLoadAnimImage("gfx/title balloon yellow",64,150,0,3);
			GarveNo.Graphics.MaskImage(title_balloon_im[1],248,248,248);
			GarveNo.Graphics.MidHandle(title_balloon_im[1]);
			title_balloon_im[2]=renvevikLoadAnimImage("gfx/title balloon red",64,150,0,3);
			GarveNo.Graphics.MaskImage(title_balloon_im[2],248,248,248);
			GarveNo.Graphics.MidHandle(title_balloon_im[2]);



            alldone = 0;
            player = playah;
                        //have to set this or next letter is skipped over.
                        wait_for_no_button = 1;
                        // uptoletter counts the characters entered so far, and new keys append
                        // after it.
                        uptoletter = 0;
                        Variables.NoFire = 0;

                        {
                            // Get Name from gamertag first, if we got one
                            PlayerIndex index = (PlayerIndex)highscorePlayerIndex[playah-1];
                            // playah is 1-based, so entry playah-1 of highscorePlayerIndex selects
                            // the pad used for the gamertag lookup.
                            SignedInGamer player1 = Gamer.SignedInGamers[index];
                            if (player1 != null)
                            {
                                nameentered = player1.Gamertag;
                                // cut off any gamertag names too long to fit on the scoreboard ( max is 15 chars in gamertag :( )
                                if (nameentered.Length >= 12)
                                    nameentered = GarveNo.BliXNA.Left(nameentered, 12);
                                String t = nameentered;
                                // Starting uptoletter at the gamertag's length, at most 12, makes
                                // further keys append to the prefilled name.
                                this.uptoletter = t.Length;

                                trigger[7] = 0;
                                // Letters sit 27 pixels apart from xRes/2 - 277, so with 5 letters
                                // the last one is printed at xRes/2 - 142 using trigger slot 7.
                                printLine(ref t, xRes / 2 - 277 + uptoletter * 27, 430, 2, 1, 7, 0);


                                
                                // The prefilled flag makes the next updateentername run its entry
                                // branch once with no key, which redraws the name without adding a
                                // character.
                                mbNamePrefilled = true;
                                // start the cursor on the last letter
                                scoreCharX = 10;
                                scoreCharY = 4;

                            }
                            else
                            {
                                // With no signed-in gamer for that pad, the name starts empty and
                                // the cursor starts at the top-left key.
                                nameentered = "";
                                mbNamePrefilled = false;
                                scoreCharX = 0;
                                scoreCharY = 0;
                            }
						    stip=0;
							// Trigger slots 0 to 10 are set to 2 before updateletters runs.
							// printLine calls below then claim slots 5 to 8 by setting them to 0
							// first.
							for (int q=0; q<=10; q++) 
							{
								trigger[q]=2;
							}
                            
                            updateletters();
							selx=xRes/2-207;
							sely=171;
							selax=0;
							selay=0;
                            // Twelve sprite-3 clouds drift horizontally at ±0.3 pixels per tick.
                            for (int q = 1; q <= 12; q++)
                            {
                                title_cloud ut = new title_cloud(title_cloud_List, false);
                                ut.x = GarveNo.BliXNA.Rand(0, xRes);
                                ut.y = GarveNo.BliXNA.Rand(0, yRes);
								ut.mx=GarveNo.BliXNA.Rnd(-0.3f,0.3f);
								ut.sprite=3;
							}
							// Thirty balloons are spawned: 23 use sprite 2, 5 use sprite 1 and 2
							// use sprite 0. Speeds are divided by sprite + 1, so sprite 2 moves a
							// third as fast as sprite 0 and rises at 1 to 2.67 pixels per tick
							// instead of 3 to 8.
							for (int q=1; q<=30; q++) 
							{
                                title_cloud ut = new title_cloud(title_cloud_List, false);
                                ut.x = GarveNo.BliXNA.Rand(0, xRes);
                                ut.y = GarveNo.BliXNA.Rand(0, yRes);
								if (q<24) ut.sprite=2;
								else if (q<29) ut.sprite=1;
								else ut.sprite=0;
								ut.mx=GarveNo.BliXNA.Rnd(-1f,1f)/(ut.sprite+1);
								ut.my=GarveNo.BliXNA.Rnd(-8f,-3f)/(ut.sprite+1);
							}

							trigger[5]=0;
							// Each heading is centred by subtracting half its printLineWidth from
							// the screen centre.
							printLine(ref Localisation.msCongratulations,xRes/2-printLineWidth(ref Localisation.msCongratulations)/2,45,1,-1,5, 0);
							printLine(ref Localisation.msYouHaveAHighScore,xRes/2-printLineWidth(ref Localisation.msYouHaveAHighScore)/2,80,2,-1,5, 0);
							printLine(ref Localisation.msPleaseEnterYourName,xRes/2-printLineWidth(ref Localisation.msPleaseEnterYourName)/2,114, 2, -1, 5, 0);
                            smx = 0;
							smy=0;
							// The score is left-padded with spaces to 7 characters, so 12345
							// becomes two spaces followed by 12345, which keeps it right-aligned.
							String qs=highest_score[playah].ToString();
							while (qs.Length<7) qs=" "+qs;
                            printLine(ref qs, xRes / 2 + 90, 430, 1, -1, 5, 0);

							// Keys are flushed and stick caches cleared so input held from the
							// previous screen does not move the cursor or type straight away.
							GarveNo.Key.Flush();
							joyXDirCache=0;
							joyYDirCache=0;
							curx=0;
							cury=0;

                        }
        }
        /// <summary>
        /// Enter name screen,
        /// Needs to be called repeatedly if we want animation
        /// </summary>
        public void enter_name()
        {
            mbDontDraw = false;
            // When neither slot holds a player, the high-score screens end and nothing else runs
            // this frame.
            if (highScoreEnter_player[0] == 0 && highScoreEnter_player[1] == 0)
            {
                endHighscores();
                return;
            }

            int player1 = 0;
            // Slot 0 is served before slot 1, so a second qualifying player enters a name only
            // after slot 0 is cleared.
            if (highScoreEnter_player[0] != 0)
            {
                player1 = highScoreEnter_player[0];
            }
            else if (highScoreEnter_player[1] != 0)
            {
                player1 = highScoreEnter_player[1];
            }
            
            // The init step runs once per session, on the first call after highScoreInitFlag is
            // set.
            if (highScoreInitFlag)
            {
                enter_nameInit(player1);
                highScoreInitFlag = false;
            }

                        updateentername(player1);
                        renderentername(player1);

        }
        /// <summary>
        /// Reads one frame of menu input for the player's pad, moves the cursor on an 11×5 key
        /// grid, and on a fresh button press applies the selected key (append, space, delete or
        /// finish). It then updates the balloons and letters. The cursor wraps at each edge, for
        /// example moving left from column 0 lands on column 10.
        /// </summary>
        public void updateentername(int playah)
        {
            int buttonHit = 0;
            int inputIndex = this.highscorePlayerIndex[playah - 1];
            MenuInput.GetMenuInput(inputIndex);
            scoreCharX += MenuInput.JoyXOffset;
            scoreCharY += MenuInput.JoyYOffset;
            if ( MenuInput.JoyXOffset != 0 || MenuInput.JoyYOffset != 0)
            {
                int channel = Sound.Play(soundClick);
                Sound.ChannelVolume(channel, this.soundFXMasterVolume * 0.1f * soundFXVolumeMultiplier);                           
            }
            // wrap cursor around at the edges of the keyboard
            if (scoreCharX < 0) scoreCharX = 10;
            if (scoreCharX > 10) scoreCharX = 0;
            if (scoreCharY < 0) scoreCharY = 4;
            if (scoreCharY > 4) scoreCharY = 0;

                            // Grid cells are 36 pixels apart, starting at xRes/2 - 207 and y 171.
                            selx = scoreCharX * 36 + xRes / 2 - 207;
                            sely = scoreCharY * 36 + 171;

                            // selax and selay convert the selector box's centre back to grid
                            // cells. For column 3, selx sits 108 pixels in from the base, and
                            // adding half the box width still divides by 36 to 3, provided that
                            // half-width is below 36.
                            selax = (selx + Graphics.ImageWidth(selector_box_im) / 2 - (xRes / 2 - 207)) / 36;
                            selay = (sely + Graphics.ImageHeight(selector_box_im) / 2 - 171) / 36;

            bool[] buttonHits = getAllButtonHits();
            // getAllButtonHits is indexed one above the pad index.
            if (buttonHits[inputIndex+1])
            {
                buttonHit = 1;
            }
					// wait_for_no_button holds the previous frame's button state, so a held button
					// enters one key instead of repeating. A prefilled name bypasses this once.
					if ((buttonHit==1 && wait_for_no_button==0) || mbNamePrefilled)
					{
                        int channel = Sound.Play(sfx_sd[10]);
                        Sound.ChannelVolume(channel, this.soundFXMasterVolume * 0.1f * soundFXVolumeMultiplier);                           

						// Keys are numbered row by row from 1: 1 to 52 are characters from typein,
						// 53 is space, 54 deletes and 55 finishes. Column 9 of row 4 gives 9 + 44
						// + 1 = 54, the delete key.
						int keyNumber=selax+selay*11+1;
							// Characters are added only while the name is shorter than
							// kiMaxHighscoreLength. Delete and finish are handled outside this
							// block, so they still work at full length.
							if ((uptoletter<kiMaxHighscoreLength && keyNumber<54) || mbNamePrefilled) 
							{
								if (mbNamePrefilled)
								{
									keyNumber = 0;
									mbNamePrefilled = false;
								}
								if (keyNumber<53 && keyNumber!=0)
								{
									nameentered=nameentered+typein[keyNumber];
									uptoletter=uptoletter+1;
								}
								if (keyNumber==53) 
								{
									nameentered=nameentered+" ";
									uptoletter=uptoletter+1;
								}

                                
							 trigger[7]=2;
								updateletters();
							if (uptoletter>0)
							{									
							 trigger[7]=0;
							 // After a change, the newest character is reprinted alone in its
							 // 27-pixel slot with trigger 7, and the rest of the name is reprinted
							 // with trigger 6.
							 String et=GarveNo.BliXNA.Mid(nameentered ,uptoletter,1);
							printLine(ref et,xRes/2-277+uptoletter*27,430,2,1,7, 0);
							}
							trigger[6]=0;
							 String et2=GarveNo.BliXNA.Left(nameentered ,uptoletter-1);							
							printLine(ref et2, xRes / 2 - 250, 430, 2, -1, 6, 0);

							}
								// Delete reprints the last character with trigger 8 and the
								// remainder with trigger 6, then shortens both uptoletter and
								// nameentered by one. Nothing happens on an empty name.
								if (keyNumber==54 && uptoletter>0) 
								{
									 trigger[6]=2;
								trigger[7]=2;
								updateletters();
								 trigger[8]=0;
								 String et=GarveNo.BliXNA.Mid(nameentered ,uptoletter,1);
								printLine(ref et,xRes/2-277+uptoletter*27,430,2,-1,8, 0);
								if (uptoletter>1) 
								{
									trigger[6]=0;
									 String et2=GarveNo.BliXNA.Left(nameentered ,uptoletter-1);
									
								printLine(ref et2,xRes/2-250,430,2,-1,6, 0);
								}
								uptoletter=uptoletter-1;
								nameentered=GarveNo.BliXNA.Left(nameentered ,uptoletter);
								trigger[8]=3;
								}
						// Key 55 or the Start button on the same pad commits the name for this
						// player number.
						if (keyNumber==55 || GarveNo.Joy.Hit(Buttons.Start, inputIndex))
						{
                            // pass in the player number (playah, not inputIndex) because that way I don't have to retool the scores to use the input index instead of player numbers!
                            highScoreEntered(playah);
						}
					}

					// Storing this frame's button state here is what makes the next frame ignore a
					// held button.
					wait_for_no_button=buttonHit;
                updateBalloons();
                    updateletters();
        }
        /// <summary>
        /// Moves every cloud and balloon by its velocity. A horizontal cloud more than 150 pixels
        /// past the edge it is heading for respawns at a random height just off a random side,
        /// moving inward at 0.1 to 0.5 pixels per tick. A balloon that rises above y -75 respawns
        /// at y 550 below the screen with a new random drift and rise, again divided by sprite + 1.
        /// </summary>
        private void updateBalloons()
        {
            foreach (title_cloud ctmp in title_cloud_List.list)
            {
                ctmp.x = ctmp.x + ctmp.mx;
                ctmp.y = ctmp.y + ctmp.my;
                if (ctmp.sprite == 3)
                {
                    //horizontal
                    if ((ctmp.mx < 0 && ctmp.x < -150) || (ctmp.mx > 0 && ctmp.x > xRes + 150))
                    {
                        ctmp.y = GarveNo.BliXNA.Rand(0, 480);
                        if (GarveNo.BliXNA.Rand(1, 2) == 1)
                        {
                            ctmp.x = -150;
                            ctmp.mx = GarveNo.BliXNA.Rnd(0.1f, 0.5f);
                        }
                        else
                        {
                            ctmp.x = xRes + 150;
                            ctmp.mx = GarveNo.BliXNA.Rnd(-0.5f, -0.1f);
                        }
                    }
                }
                else
                {
                    //floaty up
                    if (ctmp.y < -75)
                    {
                        ctmp.x = GarveNo.BliXNA.Rand(0, xRes);
                        ctmp.y = 550;
                        ctmp.mx = GarveNo.BliXNA.Rnd(-1.0f, 1.0f) / (ctmp.sprite + 1);
                        ctmp.my = GarveNo.BliXNA.Rnd(-8.0f, -3.0f) / (ctmp.sprite + 1);

                    }
                }
            }
        }
        /// <summary>
        /// Draws the entry screen back to front: sky strips 7 to 21 from y 0, the planet, clouds
        /// and balloons, stippled bands with black border lines, the key grid, the delete/end
        /// image, the letters and finally the selector box. Sprite-3 clouds use moon_im[3], and
        /// balloons use the sheet for playah, with their sprite as the frame.
        /// </summary>
        public void renderentername(int playah)
        {
            int i, uu;
            //background
            for (i = 7; i <= 21; i++)
            {
                for (uu = 0; uu <= xRes; uu += 32)
                {
                    renvevikDrawBlock(skystrip_im, uu, (i - 7) * 32, i); 
                }
            }
            mikeDrawImage(moon_im[4], 400, 150);
            foreach (title_cloud ctmp in title_cloud_List.list)
            {
                if (ctmp.sprite == 3)
                {
                    mikeDrawImage(moon_im[ctmp.sprite], (int)ctmp.x, (int)ctmp.y);
                }
                if (ctmp.sprite < 3)
                {
                    mikeDrawImage(title_balloon_im[playah], (int)ctmp.x, (int)ctmp.y, ctmp.sprite);
                }
            }
			for (int qy=0; qy<=xRes; qy=qy+64) 
			{
				for (i=29; i<=154; i=i+32) 
				{
					mikeDrawImage(stipple_im,qy,i);
				}
			}

			for (i=xRes/2-256; i<=xRes/2+288; i=i+64) 
			{
				mikeDrawImage(stipple_im,i,414);
				mikeDrawImage(stipple_im,i,446);
			}
			// stip flips between 0 and 1 on every rendered frame.
			stip=1-stip;
			GarveNo.Graphics.SetColor(0,0,0);
			GarveNo.Graphics.Line(0,13,xRes,13);
			GarveNo.Graphics.Line(0,141,xRes,141);
			GarveNo.Graphics.Line(xRes/2-288,398,xRes/2+288,398);
			GarveNo.Graphics.Line(xRes/2-288,462,xRes/2+288,462);
			GarveNo.Graphics.Line(xRes/2-288,398,xRes/2-288,462);
			GarveNo.Graphics.Line(xRes/2+288,398,xRes/2+288,463);
							int qb=0;
							// The 55 grid cells use font frames 0 to 51 for the first 52. The last
							// three (space, delete, finish) get no glyph, and delend_im covers the
							// final two.
							for (int qr=1; qr<=5; qr++) 
							{
								for (int qs=1; qs<=11; qs++) 
								{
									if (qb<52) mikeDrawImage(font_im[1,1],xRes/2-220+qs*36,160+qr*36,qb);
									qb=qb+1;
								}
							}
							mikeDrawImage(delend_im,xRes/2+125,321);
							drawletters();
							mikeDrawImage(selector_box_im,selx-2,sely-1);

	}

        /// <summary>
        /// Only moves a slot from 0 to 1 in Soundplaying, and a slot already set is left as it is.
        /// </summary>
        public void playsounds(int toplay)
        {
            if (Soundplaying[toplay] == 0)
            {
                Soundplaying[toplay] = 1;
            }
        }
        #region getPositions
        /// <summary>
        /// Fills press_up/down/left/right (0 to 6) and press_fire for the current player. While
        /// recording is below 2 it reads the live pad, while it is below 999 it reads
        /// recorded[recordupto, player], and at 999 or above every input stays cleared. An inactive
        /// player returns early, skipping the fire-delay countdown at the end.
        /// </summary>
        public void get_keys()
        {
            int joykey = 0;
            press_up[player] = 0;
            press_down[player] = 0;
            press_left[player] = 0;
            press_right[player] = 0;
            press_fire[player]=false;
			if (recording<2) 
			{							
                if (!this.players[player - 1].IsActive)
                    return;
                PlayerIndex players1 = this.players[player - 1].PlayerIndex;

                // Any of buttons 1 to 4 counts as fire.
                bool buttonHit = GarveNo.Joy.Down(1, players1) |
                    GarveNo.Joy.Down(2, players1) |
                    GarveNo.Joy.Down(3, players1) |
                    GarveNo.Joy.Down(4, players1);

                // Letting go of fire clears the delay, so the next press fires at once. A held
                // button fires on one call and then again 11 calls later, as the delay set to 10
                // counts down by one per call. A nonzero lightning entry skips the delay and fires
                // every call.
                if (!buttonHit) firedelay[player] = 0;

                if (firedelay[player] == 0 || lightning[player] != 0)
                {
                    
                    if (buttonHit
                                        && Variables.NoFire == 0)
                    {
                        press_fire[player]=true;
                                joykey = joykey | 16;
                        
                    }
                }

                if (GarveNo.Joy.Y( this.players[player - 1].PlayerIndex) < 0)  // up
                {
                    // Stick deflection times 6, rounded up, gives a strength from 1 to 6, so a Y
                    // of -0.4 gives 2.4, which rounds up to 3 for up. A held D-pad direction
                    // overrides this with 6.
                    press_up[player] = (int)Math.Ceiling(Math.Abs(GarveNo.Joy.Y(this.players[player - 1].PlayerIndex) * 6.0f));
                    joykey = joykey | 1;
                }
                    else { press_up[player]=0; }
                if (GarveNo.Joy.Down(Buttons.DPadUp, this.players[player-1].PlayerIndex))
                {
                    press_up[player] = 6;
                }
                if (GarveNo.Joy.Y(this.players[player-1].PlayerIndex) > 0) // Down
                {
                    press_down[player] = (int)Math.Ceiling(GarveNo.Joy.Y(this.players[player - 1].PlayerIndex) * 6.0f);
					joykey=joykey|2;
                }
                else { press_down[player] = 0; }
                if (GarveNo.Joy.Down(Buttons.DPadDown, this.players[player-1].PlayerIndex))
                {
                    press_down[player] = 6;
                }

                if (GarveNo.Joy.X( this.players[player - 1].PlayerIndex) > 0)  // rt
                {
                    press_right[player] = (int)Math.Ceiling(GarveNo.Joy.X(this.players[player - 1].PlayerIndex) * 6.0f);
					joykey=joykey|4;
                }
                else { press_right[player] = 0; }
                if (GarveNo.Joy.Down(Buttons.DPadRight, this.players[player-1].PlayerIndex))
                {
                    press_right[player] = 6;
                }
                if (GarveNo.Joy.X( this.players[player - 1].PlayerIndex) < 0) // left
                {
                    press_left[player] = (int)Math.Ceiling(Math.Abs(GarveNo.Joy.X(this.players[player - 1].PlayerIndex) * 6.0f));
					joykey=joykey|16;
                }
                else { press_left[player] = 0; }
                if (GarveNo.Joy.Down(Buttons.DPadLeft, this.players[player-1].PlayerIndex))
                {
                    press_left[player] = 6;
                }
			}
			else if (recording<999)
			{
				// In playback, each recorded byte has bit 1 for up, 2 for down, 4 for left, 8 for
				// right and 16 for fire, and each direction present gets full strength 6. A value
				// of 255 ends playback by setting recording to 999.
				if ((recorded[recordupto,player]&1)==1) 
				{
					press_up[player]=6;
				}
                else { press_up[player] = 0; }
				if ((recorded[recordupto,player]&2)==2) 
				{
					press_down[player]=6;
				}
                else { press_down[player] = 0; }
				if ((recorded[recordupto,player]&4)==4) 
				{
					press_left[player]=6;
				}
                else { press_left[player] = 0; }
				if ((recorded[recordupto,player]&8)==8) 
				{
					press_right[player]=6;
				}
                else { press_right[player] = 0; }
				if ((recorded[recordupto,player]&16)==16) 
				{
					press_fire[player]=true;
				}
                else { press_fire[player] = false; }
				if (recorded[recordupto,player]==255)
				{
					recording=999;
				}
				// Pressing the player's fire key, or any of buttons 1 to 4 on pad 0 when joy
				// equals player, also ends playback.
				if (joy!=player && GarveNo.Key.Down(key_fire[player])) 
				{
					recording=999;
				}
                int _joy = 0;
				if (joy==player && (Joy.Down(1,_joy) || GarveNo.Joy.Down(2,_joy) || GarveNo.Joy.Down(3,_joy) || GarveNo.Joy.Down(4,_joy))) 
				{
					recording=999;
				}
			}
            // The fire delay counts down by one per call and never goes below zero. A shot this
            // call sets it back to 10.
            firedelay[player]=firedelay[player]-1;
            if (firedelay[player]<0) firedelay[player]=0;
			if (press_fire[player]==true) firedelay[player]=10;

        }
        #endregion
        /// <summary>
        /// Creates a shot in playershot_List at the current player's x and y plus the given
        /// offsets, with the given type and velocity, age 0 and fromplayer set to the current
        /// player.
        /// </summary>
        public void makebullet(int bltype,int blx ,int bly, int blmx, int blmy)
        {
            playershot stemp;
            stemp = new playershot(playershot_List,false);
            stemp.age = 0;
            stemp.x = x[player] + blx;
            stemp.y = y[player] + bly;
            stemp.shottype = bltype;
            stemp.mx = blmx;
            stemp.my = blmy;
            stemp.fromplayer = player;
        }


    }
}
