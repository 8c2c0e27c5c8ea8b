using GarveNo;

namespace Platypus;

public partial class Platypus : Microsoft.Xna.Framework.Game
{
    /// <summary>
    /// Spawns one parachuter at (xx, yy) with random drift and a rising my.
    /// </summary>
    public void make_parachuter(int xx, int yy)
    {
        for (var a = 1; a <= 1; a++)
        {
            var par1 = new parachuter(parachuter_List, false);
            par1.x = xx;
            par1.y = yy;
            par1.mx = BliXNA.Rnd(-1, 1);
            par1.count = BliXNA.Rand(0, 10);
            par1.my = BliXNA.Rnd(-3, -1);
            par1.chute = 1000;
            // On one of the two Rand outcomes, count is pushed to -1000, overriding the random
            // start above.
            if (BliXNA.Rand(1, 2) == 1)
            {
                par1.count = -1000;
            }
        }
    }

    public void init_level()
    {
        // kill everything currently resident
        kill_hills();

        // stop any old music and get ready for new
        if (recording != 2)
        {
            Sound.StopChannel(musicchannel);
            mikeFreeSound(musicfile);
        }

        int a;
        // Clear per-level hill state before a biome branch sets its own entries.
        for (int c = 0; c < sethill.Length; c++)
        {
            sethill[c] = 0;
        }

        lowfront = 1;

        // give us default no layer blockout
        int d;
        for (d = 0; d < layer_block.Length; d++)
        {
            layer_block[d] = 0;
        }

        // let's get some night over our world
        skyoffset = 210;
        skyrise = 0.030f;
        int i;
        // 65 stars, kept 10px in from each side and between y 10 and 200.
        for (i = 1; i <= 65; i++)
        {
            var star1 = new skystar(skystar_List, false);
            star1.x = (int)BliXNA.Rnd(10, (xRes - 10));
            star1.y = (int)BliXNA.Rnd(10, 200);
        }

        // Level 20 and above match no branch, so only the shared reset and stars above apply
        // before the music restarts.
        if (Variables.Level < 5)
        {
            // On level 2, layers 4 to 7 start blocked out.
            if (Variables.Level == 2)
            {
                layer_block[7] = 1;
                layer_block[6] = 1;
                layer_block[5] = 1;
                layer_block[4] = 1;
            }

            // load images for current level biome
            load_level_images(1);

            // choose music theme for current level biome
            if (recording != 2)
            {
                musicfile = music_level1;
            }

            counta = 0;
            firewait = 80;

            highrand = 4;
            lowrand = 0;
            lowfront = 1;
            highfront = 4;

            // dynamically load hill images for current level
            a = lowrand;
            if (a < 1)
            {
                a = 1;
            }
            // Sprites from max(lowrand,1) to highrand are loaded for layers 1 to 8, so every index
            // Rand can give (after clamping) has an image before ImageWidth is called on it.
            for (int c = a; c <= highrand; c++)
            {
                for (int dd = 1; dd <= 8; dd++)
                {
                    load_hill(c, dd);
                }
            }

            // throw in some hill objects to kick off this level's scroll with a highrand hill already on screen
            hill hill1;
            for (int e = 1; e <= 7; e++)
            {
                int hillX = 0;
                do
                {
                    hill1 = new hill(hill_List, false);
                    hill1.x = hillX;
                    hill1.layer = e;
                    hill1.sprite = BliXNA.Rand(lowrand, highrand);
                    if (hill1.sprite < 1)
                    {
                        hill1.sprite = 1;
                    }
                    // Each piece overlaps the previous one by one pixel. With widths of 300 and
                    // xRes 640, pieces land at 0, 299 and 598. The do-while always places at least
                    // one piece per layer.
                    hillX += Graphics.ImageWidth(hill_im[hill1.sprite, hill1.layer]) - 1;
                } while (hillX < xRes);
            }

            hill1 = new hill(hill_List, false);
            hill1.x = 0.0f;
            hill1.layer = 8;
            hill1.sprite = 1;
            hill1 = new hill(hill_List, false);
            hill1.x = 500.0f;
            hill1.layer = 8;
            hill1.sprite = 2;

            // one by one we reorganize film layers by taking top frame off then creating a new one at
            // right side axis. This cycles the sets, while x,y variables scroll all the layers' xy positions
            // so new major landmarks are appended at exactly the right pixel location.
            for (int c = 1; c <= 200; c++)
            {
                // Pieces spawned inside this foreach pass true, unlike the setup pieces.
                // hill_List.Update() then runs once per pass, so keep that pairing while
                // hill_List.list is being enumerated.
                foreach (hill hillPiece in hill_List.list)
                {
                    // deduct layer's x speed from current x
                    hillPiece.x -= layerxoff[hillPiece.layer];
                    // add new complete hill to right side if frame passed furthest left of screen
                    if (hillPiece.x <= xRes - Graphics.ImageWidth(hill_im[hillPiece.sprite, hillPiece.layer])
                        && hillPiece.x > xRes - Graphics.ImageWidth(hill_im[hillPiece.sprite, hillPiece.layer]) - layerxoff[hillPiece.layer])
                    {
                        // This runs on the single step where the piece's right edge crosses xRes,
                        // because the window is exactly one layerxoff wide. For example, with
                        // width 300, xRes 640 and speed 2, it fires for x in (338, 340]. Each
                        // piece therefore spawns at most one successor. If layerxoff for a layer
                        // is zero or less, the window is empty and that layer never gets new
                        // pieces.
                        hill1 = new hill(hill_List, true);
                        // The successor butts against the piece's right edge, so the strip stays
                        // gap-free as it scrolls.
                        hill1.x = hillPiece.x + Graphics.ImageWidth(hill_im[hillPiece.sprite, hillPiece.layer]);
                        // On layer 8 only sprite 3 continues as sprite 3, and every other sprite
                        // continues as sprite 1. So a layer 8 sprite 2 placed below appears once
                        // and never recurs, and hill_im[1,8] or hill_im[3,8] must already be
                        // loaded.
                        hill1.sprite = hillPiece.layer != 8 ? BliXNA.Rand(lowrand, highrand) : hillPiece.sprite == 3 ? 3 : 1; // layer 8 as updategame: only its loaded mountains
                        // lowrand can be 0, but sprite 0 is never loaded by the load loop, so it
                        // is bumped to 1 before any ImageWidth lookup.
                        if (hill1.sprite < 1)
                        {
                            hill1.sprite = 1;
                        }
                        hill1.layer = hillPiece.layer;
                    }

                    // delete top frame if passed offscreen
                    if (hillPiece.x < -Graphics.ImageWidth(hill_im[hillPiece.sprite, hillPiece.layer]))
                    {
                        hillPiece.Delete(true);
                    }
                }

                hill_List.Update();
            }
        }
        else if (Variables.Level < 10)
        {
            // load images for current level biome
            // ReSharper disable once AssignmentIsFullyDiscarded
            load_level_images(2);

            // choose music theme for current level biome
            if (recording != 2)
            {
                musicfile = music_level2;
            }

            counta = 0;
            
            lowrand = 1;
            highrand = 3;
            lowfront = 1;
            highfront = 1;

            // adjust how aggressive shooting enemies are for new level biome
            shotspeed = 3 + (3 - difficulty);
            firewait = 80;

            // dynamically load hill images for current level
            a = lowrand;
            if (a < 1)
            {
                a = 1;
            }
            for (int c = a; c <= highrand; c++)
            {
                for (int dd = 1; dd <= 7; dd++)
                {
                    // ReSharper disable once AssignmentIsFullyDiscarded
                    load_hill(c, dd);
                }
            }

            // throw in some hill objects to kick off this level's scroll with a highrand hill already on screen
            hill hill1;
            for (int e = 1; e <= 7; e++)
            {
                int hillX = 0;
                do
                {
                    hill1 = new hill(hill_List, false);
                    hill1.x = hillX;
                    hill1.layer = e;
                    hill1.sprite = BliXNA.Rand(lowrand, highrand);
                    if (hill1.sprite < 1)
                    {
                        hill1.sprite = 1;
                    }
                    hillX += Graphics.ImageWidth(hill_im[hill1.sprite, hill1.layer]) - 1;
                } while (hillX < xRes);
                // ReSharper disable once AssignmentIsFullyDiscarded
                load_hill(1, 8);
                // ReSharper disable once AssignmentIsFullyDiscarded
                load_hill(2, 8);
            }
            
            // custom calls to prepare a series of hill graphics
            hill1 = new hill(hill_List, false);
            hill1.x = 0.0f;
            hill1.layer = 8;
            hill1.sprite = 2;
            hill1 = new hill(hill_List, false);
            hill1.x = 292.0f;
            hill1.layer = 8;
            hill1.sprite = 1;
            hill1 = new hill(hill_List, false);
            hill1.x = 590.0f;
            hill1.layer = 8;
            hill1.sprite = 2;

           
            // one by one we reorganize film layers by taking top frame off then creating a new one at
            // right side axis. This cycles the sets, while x,y variables scroll all the layers' xy positions
            // so new major landmarks are appended at exactly the right pixel location.
            for (int c = 1; c <= 200; c++)
            {
                foreach (hill hillPiece in hill_List.list)
                {
                    // deduct layer's x speed from current x
                    hillPiece.x -= layerxoff[hillPiece.layer];
                    // add new complete hill to right side if frame passed furthest left of screen
                    if (hillPiece.x <= xRes - Graphics.ImageWidth(hill_im[hillPiece.sprite, hillPiece.layer]) && hillPiece.x > xRes - Graphics.ImageWidth(hill_im[hillPiece.sprite, hillPiece.layer]) - layerxoff[hillPiece.layer])
                    {
                        hill1 = new hill(hill_List, true);
                        hill1.x = hillPiece.x + Graphics.ImageWidth(hill_im[hillPiece.sprite, hillPiece.layer]);
                        hill1.sprite = hillPiece.layer != 8 ? BliXNA.Rand(lowrand, highrand) : hillPiece.sprite == 3 ? 3 : 1; // layer 8 as updategame: only its loaded mountains
                        if (hill1.sprite < 1)
                        {
                            hill1.sprite = 1;
                        }
                        hill1.layer = hillPiece.layer;
                    }

                    // delete top frame if passed offscreen
                    if (hillPiece.x < -Graphics.ImageWidth(hill_im[hillPiece.sprite, hillPiece.layer]))
                    {
                        hillPiece.Delete(true);
                    }
                }

                hill_List.Update();
            }
        }
        else if (Variables.Level < 15)
        {
            // load images for current level biome
            load_level_images(3);

            // choose music theme for current level biome
            if (recording != 2)
            {
                musicfile = music_level3;
            }

            counta = 0;
            skyoffset = 310;

            lowrand = 1;
            highrand = 1;
            lowfront = 1;
            highfront = 1;

            // adjust how aggressive shooting enemies are for new level biome
            shotspeed = 3 + (3 - difficulty);

            // dynamically load hill images for current level
            skyrise = -0.03f;
            firewait = 80;
            a = lowrand;
            if (a < 1)
            {
                a = 1;
            }
            for (int c = a; c <= highrand; c++)
            {
                for (int dd = 1; dd <= 7; dd++)
                {
                    // ReSharper disable once AssignmentIsFullyDiscarded
                    load_hill(c, dd);
                }
            }
            // ReSharper disable once AssignmentIsFullyDiscarded
            load_hill(2, 7);

            // throw in some hill objects to kick off this level's scroll with a highrand hill already on screen
            hill hill1;
            for (int e = 1; e <= 7; e++)
            {
                int hillX = 0;
                do
                {
                    hill1 = new hill(hill_List, false);
                    hill1.x = hillX;
                    hill1.layer = e;
                    hill1.sprite = BliXNA.Rand(lowrand, highrand);
                    // On layer 7, pieces past x 500 are forced to sprite 2. That is why
                    // load_hill(2, 7) runs above, because highrand 1 alone only loads sprite 1.
                    if (e == 7 && hillX > 500)
                    {
                        hill1.sprite = 2;
                    }
                    if (hill1.sprite < 1)
                    {
                        hill1.sprite = 1;
                    }
                    hillX += Graphics.ImageWidth(hill_im[hill1.sprite, hill1.layer]) - 1;
                } while (hillX < xRes);
            }

            // ReSharper disable once AssignmentIsFullyDiscarded
            load_hill(3, 8);

            // custom calls to prepare a series of hill graphics
            hill1 = new hill(hill_List, false);
            hill1.x = 692.0f;
            hill1.layer = 8;
            hill1.sprite = 3;
            // Level 11 adds sprites 1 and 2 on layer 8. Once scrolled past, both continue as
            // sprite 1, so both images are loaded first.
            if (Variables.Level == 11)
            {
                // ReSharper disable once AssignmentIsFullyDiscarded
                load_hill(1, 8);
                // ReSharper disable once AssignmentIsFullyDiscarded
                load_hill(2, 8);
                hill1 = new hill(hill_List, false);
                hill1.x = 242.0f;
                hill1.layer = 8;
                hill1.sprite = 1;
                hill1 = new hill(hill_List, false);
                hill1.x = 392.0f;
                hill1.layer = 8;
                hill1.sprite = 2;
            }

            // one by one we reorganize film layers by taking top frame off then creating a new one at
            // right side axis. This cycles the sets, while x,y variables scroll all the layers' xy positions
            // so new major landmarks are appended at exactly the right pixel location.
            for (int c = 1; c <= 200; c++)
            {
                foreach (hill hillPiece in hill_List.list)
                {
                    // deduct layer's x speed from current x
                    hillPiece.x -= layerxoff[hillPiece.layer];
                    // add new complete hill to right side if frame passed furthest left of screen
                    if (hillPiece.x <= xRes - Graphics.ImageWidth(hill_im[hillPiece.sprite, hillPiece.layer])
                        && hillPiece.x > xRes - Graphics.ImageWidth(hill_im[hillPiece.sprite, hillPiece.layer]) - layerxoff[hillPiece.layer])
                    {
                        hill1 = new hill(hill_List, true);
                        hill1.x = hillPiece.x + Graphics.ImageWidth(hill_im[hillPiece.sprite, hillPiece.layer]);
                        hill1.sprite = hillPiece.layer != 8 ? BliXNA.Rand(lowrand, highrand) : hillPiece.sprite == 3 ? 3 : 1; // layer 8 as updategame: only its loaded mountains
                        if (hill1.sprite < 1)
                        {
                            hill1.sprite = 1;
                        }
                        hill1.layer = hillPiece.layer;
                    }

                    // delete top frame if passed offscreen
                    if (hillPiece.x < -Graphics.ImageWidth(hill_im[hillPiece.sprite, hillPiece.layer]))
                    {
                        hillPiece.Delete(true);
                    }
                }
                hill_List.Update();
            }
        }
        else if (Variables.Level < 20)
        {
            // load images for current level biome
            // ReSharper disable once AssignmentIsFullyDiscarded
            load_level_images(4);

            // choose music theme for current level biome
            if (recording != 2)
            {
                musicfile = music_level4;
            }

            firewait = 40;
            counta = 6000;

            lowrand = 1;
            highrand = 7;
            lowfront = 1;
            highfront = 1;

            // adjust how aggressive shooting enemies are for new level biome
            shotspeed = 3 + (4 - difficulty);

            // specific level stuff here
            skyrise = -0.03f;

            // Loads "gfx/big smok 1" to "gfx/big smok 7" into smok_im[1..7], with 248,248,248 as
            // the mask colour.
            for (int i2 = 1; i2 <= 7; i2++)
            {
                var filename = "gfx/big smok " + i2;
                smok_im[i2] = renvevikLoadImage(filename);
                Graphics.MaskImage(smok_im[i2], 248, 248, 248);
            }

            // dynamically load hill images for current level
            a = lowrand;
            if (a < 1)
            {
                a = 1;
            }
            for (int c = a; c <= highrand; c++)
            {
                for (int dd = 1; dd <= 7; dd++)
                {
                    // ReSharper disable once AssignmentIsFullyDiscarded
                    load_hill(c, dd);
                }
            }
            // ReSharper disable once AssignmentIsFullyDiscarded
            load_hill(1, 8);

            // throw in some hill objects to kick off this level's scroll with a highrand hill already on screen
            for (int e = 0; e <= xRes; e += 100)
            {
                var hill1 = new hill(hill_List, false);
                hill1.x = (int)e;
                hill1.layer = 8;
                hill1.sprite = 1;
            }
            for (int e = 1; e <= 7; e++)
            {
                int hillX = 0;
                do
                {
                    var hill1 = new hill(hill_List, false);
                    hill1.x = hillX;
                    hill1.layer = e;
                    hill1.sprite = BliXNA.Rand(lowrand, highrand);
                    if (hill1.sprite < 1)
                    {
                        hill1.sprite = 1;
                    }
                    hillX += Graphics.ImageWidth(hill_im[hill1.sprite, hill1.layer]) - 1;
                } while (hillX < xRes);
            }
        }

        // kick off actual music playing
        if (recording != 2)
        {
            // Loop is set before Play so the new channel repeats.
            Sound.Loop(musicfile);
            musicchannel = Sound.Play(musicfile);
            // The master volume is scaled by 0.1, so a master of 10 contributes a factor of 1.0.
            // The three factors multiply.
            Sound.ChannelVolume(musicchannel, (musicvol / 100) * (musicMasterVolume * .1f) * musicVolumeMultiplier);
        }
    }


    public void init_title()
    {
        hill hill1;
        int lowestHill = 0;
        // Level is forced to 1 here, so the biome branch below is picked from that value.
        Variables.Level = 1;
        mMoon moon1;
        var sethill = new int[10];

        lowfront = 1;

        skyoffset = BliXNA.Rand(0, 450);

        skyrise = 0.030f;
        int countst;
        for (countst = 1; countst <= 15; countst++)
        {
            skystar star1 = new skystar(skystar_List, false);
            star1.x = (int)BliXNA.Rnd(20, 630);
            star1.y = (int)BliXNA.Rnd(40, 150);
        }

        if (Variables.Level < 5)
        {
            load_level_images(1);
            counta = 0;
            

            highrand = 6;
            lowrand = 0;
            lowfront = 1;
            highfront = 4;
            
            // On this roll only sprites 5 and 6 are drawn. lowestHill then limits loading to
            // those.
            if (BliXNA.Rand(1, 3) == 1)
            {
                lowrand = 5;
            }

            lowestHill = lowrand;
            if (lowestHill < 1)
            {
                lowestHill = 1;
            }
            for (int a = lowestHill; a <= highrand; a++)
            {
                for (int c = 1; c <= 7; c++)
                {
                // ReSharper disable once AssignmentIsFullyDiscarded
                    load_hill(a, c);
                }
            }
            for (int a = 1; a <= 7; a++)
            {
                int hillX = 0;
                do
                {
                hill1 = new hill(hill_List, false);
                hill1.x = hillX;
                hill1.layer = a;
                hill1.sprite = BliXNA.Rand(lowrand, highrand);
                if (hill1.sprite < 1)
                {
                    hill1.sprite = 1;
                }
                hillX += Graphics.ImageWidth(hill_im[hill1.sprite, hill1.layer]) - 1;
                } while (hillX < xRes);
            }
            // This writes the local sethill declared above.
            if (BliXNA.Rand(1, 3) == 1)
            {
                sethill[4] = 99;
            }

            moon1 = new mMoon(moon_List, false);
            moon1.x = 70.51f;
            moon1.y = 70;
            moon1.mx = -0.02f;
            moon1.my = -0.01f;
            moon1.sprite = 0;
            moon1.infront = 0;
            // A later sky gets two extra moons, the second starting at the right screen edge with
            // infront set.
            if (skyoffset > 150)
            {
                moon1 = new mMoon(moon_List, false);
                moon1.x = 130.51f;
                moon1.y = 170;
                moon1.mx = -0.04f;
                moon1.my = 0;
                moon1.sprite = 3;
                moon1.infront = 0;
                moon1 = new mMoon(moon_List, false);
                moon1.x = xRes + 0.51f;
                moon1.y = 140;
                moon1.mx = -0.04f;
                moon1.my = 0;
                moon1.sprite = 3;
                moon1.infront = 1;
            }
            // ReSharper disable once AssignmentIsFullyDiscarded
            load_hill(1, 8);
            // ReSharper disable once AssignmentIsFullyDiscarded
            load_hill(2, 8);
            hill1 = new hill(hill_List, false);
            hill1.x = -200;
            hill1.layer = 8;
            hill1.sprite = 1;
            hill1 = new hill(hill_List, false);
            hill1.x = 200;
            hill1.layer = 8;
            hill1.sprite = 2;
            for (int a = 1; a <= 200; a++)
            {
                foreach (hill hillPiece in hill_List.list)
                {
                    hillPiece.x -= layerxoff[hillPiece.layer];
                    if (hillPiece.x <= xRes - Graphics.ImageWidth(hill_im[hillPiece.sprite, hillPiece.layer])
                        && hillPiece.x > xRes - Graphics.ImageWidth(hill_im[hillPiece.sprite, hillPiece.layer]) - layerxoff[hillPiece.layer])
                    {
                        hill1 = new hill(hill_List, true);
                        hill1.x = hillPiece.x + Graphics.ImageWidth(hill_im[hillPiece.sprite, hillPiece.layer]);
                        hill1.sprite = BliXNA.Rand(lowrand, highrand);
                        if (hill1.sprite < 1)
                        {
                            hill1.sprite = 1;
                        }
                        hill1.layer = hillPiece.layer;
                    }
                    if (hillPiece.x < -Graphics.ImageWidth(hill_im[hillPiece.sprite, hillPiece.layer]))
                    {
                        hillPiece.Delete(true);
                    }
                }
                hill_List.Update();
            }
        }
        else if (Variables.Level < 10)
        {
            load_level_images(2);
            counta = 0;
            lowrand = 1;
            highrand = 3;
            lowfront = 1;
            highfront = 1;
            shotspeed = 3;
            lowestHill = lowrand;
            if (lowestHill < 1)
            {
                lowestHill = 1;
            }
            for (int a = lowestHill; a <= highrand; a++)
            {
                for (int c = 1; c <= 7; c++)
                {
                // ReSharper disable once AssignmentIsFullyDiscarded
                    load_hill(a, c);
                }
            }
            for (int a = 1; a <= 7; a++)
            {
                int hillX = 0;
                do
                {
                hill1 = new hill(hill_List, false);
                hill1.x = hillX;
                hill1.layer = a;
                hill1.sprite = BliXNA.Rand(lowrand, highrand);
                if (hill1.sprite < 1)
                {
                    hill1.sprite = 1;
                }
                hillX += Graphics.ImageWidth(hill_im[hill1.sprite, hill1.layer]) - 1;
                } while (hillX < xRes);
                // ReSharper disable once AssignmentIsFullyDiscarded
                load_hill(1, 8);
                // ReSharper disable once AssignmentIsFullyDiscarded
                load_hill(2, 8);
            }
            hill1 = new hill(hill_List, false);
            hill1.x = 0;
            hill1.layer = 8;
            hill1.sprite = 2;
            hill1 = new hill(hill_List, false);
            hill1.x = 292;
            hill1.layer = 8;
            hill1.sprite = 1;
            hill1 = new hill(hill_List, false);
            hill1.x = 590;
            hill1.layer = 8;
            hill1.sprite = 2;
            for (int a = 1; a <= 200; a++)
            {
                foreach (hill hillPiece in hill_List.list)
                {
                    hillPiece.x -= layerxoff[hillPiece.layer];
                    if (hillPiece.x <= xRes - Graphics.ImageWidth(hill_im[hillPiece.sprite, hillPiece.layer])
                        && hillPiece.x > xRes - Graphics.ImageWidth(hill_im[hillPiece.sprite, hillPiece.layer]) - layerxoff[hillPiece.layer])
                    {
                        hill1 = new hill(hill_List, true);
                        hill1.x = hillPiece.x + Graphics.ImageWidth(hill_im[hillPiece.sprite, hillPiece.layer]);
                        hill1.sprite = BliXNA.Rand(lowrand, highrand);
                        if (hill1.sprite < 1)
                        {
                            hill1.sprite = 1;
                        }
                        hill1.layer = hillPiece.layer;
                    }
                    if (hillPiece.x < -Graphics.ImageWidth(hill_im[hillPiece.sprite, hillPiece.layer]))
                    {
                        hillPiece.Delete();
                    }
                }
                hill_List.Update();
            }
            // Two Rand outcomes out of three give the two-moon sky, and the remaining one gives a
            // single sprite 4 moon.
            if (BliXNA.Rand(1, 3) != 1)
            {
                moon1 = new mMoon(moon_List, false);
                moon1.x = 90.51f;
                moon1.y = 80;
                moon1.mx = -0.02f;
                moon1.my = -0.01f;
                moon1.sprite = 0;
                moon1.infront = 0;
                moon1 = new mMoon(moon_List, false);
                moon1.x = 50.51f;
                moon1.y = 60;
                moon1.mx = -0.03f;
                moon1.my = -0.015f;
                moon1.sprite = 1;
                moon1.infront = 0;
            }
            else
            {
                moon1 = new mMoon(moon_List, false);
                moon1.x = 150;
                moon1.y = 130;
                moon1.mx = -0.01f;
                moon1.my = -0.02f;
                moon1.sprite = 4;
                moon1.infront = 0;
            }
            if (skyoffset > 100)
            {
                moon1 = new mMoon(moon_List, false);
                moon1.x = 550;
                moon1.y = 250;
                moon1.mx = -0.04f;
                moon1.my = 0;
                moon1.sprite = 2;
                moon1.infront = 0;
            }
            if (BliXNA.Rand(1, 5) == 1)
            {
                // 16 drifting back elements. The sprite is derived from the layer as layer + 8, so
                // each layer draws its own image.
                for (int elementNo = 0; elementNo <= 15; elementNo++)
                {
                    back_element element1 = new back_element(back_element_List, false);
                    element1.x = BliXNA.Rand(0, xRes);
                    element1.y = BliXNA.Rand(200, yRes);
                    element1.mx = BliXNA.Rnd(-.5f, .2f);
                    element1.my = BliXNA.Rnd(-.2f, .2f);
                    element1.layer = BliXNA.Rand(1, 3);
                    element1.sprite = element1.layer + 8;
                    element1.frame = 0;
                    element1.@typeof = 7;
                }
            }
        }
        else
        {
            load_level_images(3);
            counta = 0;
            lowrand = 1;
            highrand = 1;
            lowfront = 1;
            highfront = 1;
            shotspeed = 3 + (3 - difficulty);
            skyrise = -0.03f;
            lowestHill = lowrand;
            if (lowestHill < 1)
            {
                lowestHill = 1;
            }
            for (int a = lowestHill; a <= highrand; a++)
            {
                for (int c = 1; c <= 7; c++)
                {
                // ReSharper disable once AssignmentIsFullyDiscarded
                    load_hill(a, c);
                }
            }
            // ReSharper disable once AssignmentIsFullyDiscarded
            load_hill(2, 7);
            // ReSharper disable once AssignmentIsFullyDiscarded
            load_hill(1, 8);
            // ReSharper disable once AssignmentIsFullyDiscarded
            load_hill(2, 8);
            hill1 = new hill(hill_List, false);
            hill1.x = 100;
            hill1.layer = 8;
            hill1.sprite = 1;
            hill1 = new hill(hill_List, false);
            hill1.x = 300;
            hill1.layer = 8;
            hill1.sprite = 2;
            for (int a = 1; a <= 7; a++)
            {
                int hillX = 0;
                do
                {
                hill1 = new hill(hill_List, false);
                hill1.x = hillX;
                hill1.layer = a;
                hill1.sprite = BliXNA.Rand(lowrand, highrand);
                if (hill1.sprite < 1)
                {
                    hill1.sprite = 1;
                }
                hillX += Graphics.ImageWidth(hill_im[hill1.sprite, hill1.layer]) - 1;
                } while (hillX < xRes);
            }
            // Up to 15 extra scattered hills with sprites 2 to 4. These fall outside the loaded
            // range of 1 to 1, so each one loads its own image. A Rand(1,5) hit stops the scatter
            // early.
            for (int a = 1; a <= 15; a++)
            {
                hill1 = new hill(hill_List, false);
                hill1.x = BliXNA.Rand(0, xRes);
                hill1.layer = BliXNA.Rand(2, 7);
                hill1.sprite = BliXNA.Rand(2, 4);
                // ReSharper disable once AssignmentIsFullyDiscarded
                load_hill(hill1.sprite, hill1.layer);
                if (BliXNA.Rand(1, 5) == 1)
                {
                    break;
                }
            }
            for (int a = 1; a <= 3; a++)
            {
                // Three random layers from 2 to 7 each get a random sprite from 2 to 4. Picks can
                // repeat, so a later pick overwrites an earlier one.
                sethill[BliXNA.Rand(2, 7)] = BliXNA.Rand(2, 4);
            }
            for (int a = 1; a <= 200; a++)
            {
                foreach (hill hillPiece in hill_List.list)
                {
                    hillPiece.x -= layerxoff[hillPiece.layer];
                    if (hillPiece.x <= xRes - Graphics.ImageWidth(hill_im[hillPiece.sprite, hillPiece.layer])
                        && hillPiece.x > xRes - Graphics.ImageWidth(hill_im[hillPiece.sprite, hillPiece.layer]) - layerxoff[hillPiece.layer])
                    {
                        hill1 = new hill(hill_List, true);
                        hill1.x = hillPiece.x + Graphics.ImageWidth(hill_im[hillPiece.sprite, hillPiece.layer]);
                        hill1.sprite = BliXNA.Rand(lowrand, highrand);
                        if (hill1.sprite < 1)
                        {
                            hill1.sprite = 1;
                        }
                        hill1.layer = hillPiece.layer;
                    }
                    if (hillPiece.x < -Graphics.ImageWidth(hill_im[hillPiece.sprite, hillPiece.layer]))
                    {
                        hillPiece.Delete(true);
                    }
                }
                hill_List.Update();
            }
        }
    }
}
