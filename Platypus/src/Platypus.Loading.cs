/*
 * Loads the game's sprite, font, background and base images into handle arrays, and provides
 * helpers for score pop-ups, explosion grids, background teardown and background sway. All image
 * loads go through renvevikLoadAnimImage or renvevikLoadImage, which return an int handle. The
 * handle is then adjusted through GarveNo.Graphics (MaskImage, MidHandle, HandleImage) and stored
 * in fields shared by the partial Platypus class: enemy_im, font_im, hill_im, base_im and the
 * separate squid-bottom fields. A handle of 0 is used as "no image", both by the checks in
 * load_FontsAll and load_hill and by kill_hills, which resets the background arrays to 0.
 * load_hill chooses its files from Variables.Level, so the level must be set before backgrounds
 * are loaded for it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using GarveNo;
using Platypus;

namespace Platypus
{
    public partial class Platypus : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// load enemy graphics
        /// </summary>
        public void load_enemyAll()
        {
            // Enemy sprites are stored in fixed enemy_im slots, and the slot number is the only
            // link between a sprite and the code that draws it, so moving a load to another index
            // changes which enemy shows that image. Slots run 1 to 18 and 20 to 71. Three extra
            // animated parts go into their own fields instead of the array: squidbottom_im,
            // big_squidbottom_im and laser_squidbottom_im.
            enemy_im[1] = renvevikLoadAnimImage("gfx/saucer", 60, 35, 0, 5);
            GarveNo.Graphics.MidHandle(enemy_im[1]);
            enemy_im[2] = renvevikLoadAnimImage("gfx/red big uns", 190, 206, 0, 6);
            // Most sprites are given MaskImage with 248,248,248. The exceptions are the ray (slot
            // 10) and the gun mount (slot 16), which use 248,0,0, and last boss 4 (slot 70), which
            // uses 0,0,0.
            GarveNo.Graphics.MaskImage(enemy_im[2], 248, 248, 248);
            GarveNo.Graphics.MidHandle(enemy_im[2]);
            enemy_im[3] = renvevikLoadAnimImage("gfx/green big uns", 100, 109, 0, 6);
            GarveNo.Graphics.MaskImage(enemy_im[3], 248, 248, 248);
            GarveNo.Graphics.MidHandle(enemy_im[3]);
            enemy_im[4] = renvevikLoadAnimImage("gfx/red saucer", 60, 35, 0, 5);
            GarveNo.Graphics.MidHandle(enemy_im[4]);
            // The orange and black fish fighters share the same load arguments (66, 76, 0, 16), so
            // their sprite sheets must keep the same layout.
            enemy_im[5] = renvevikLoadAnimImage("gfx/fish fighter orange", 66, 76, 0, 16);
            GarveNo.Graphics.MaskImage(enemy_im[5], 248, 248, 248);
            GarveNo.Graphics.MidHandle(enemy_im[5]);
            enemy_im[6] = renvevikLoadAnimImage("gfx/fish fighter black", 66, 76, 0, 16);
            GarveNo.Graphics.MaskImage(enemy_im[6], 248, 248, 248);
            GarveNo.Graphics.MidHandle(enemy_im[6]);
            enemy_im[7] = renvevikLoadAnimImage("gfx/squid top", 46, 47, 0, 6);
            GarveNo.Graphics.MidHandle(enemy_im[7]);
            // The small squid bottom is kept outside enemy_im, so code that draws the squid
            // combines enemy_im[7] with this separate field.
            squidbottom_im = renvevikLoadAnimImage("gfx/squid bottom", 52, 30, 0, 4);
            GarveNo.Graphics.MidHandle(squidbottom_im);
            GarveNo.Graphics.MaskImage(squidbottom_im, 248, 248, 248);
            enemy_im[8] = renvevikLoadAnimImage("gfx/gunship", 106, 103, 0, 6);
            GarveNo.Graphics.MaskImage(enemy_im[8], 248, 248, 248);
            GarveNo.Graphics.MidHandle(enemy_im[8]);
            enemy_im[9] = renvevikLoadAnimImage("gfx/big squid top", 88, 92, 0, 6);
            GarveNo.Graphics.MaskImage(enemy_im[9], 248, 248, 248);
            GarveNo.Graphics.MidHandle(enemy_im[9]);
            big_squidbottom_im = renvevikLoadAnimImage("gfx/big squid bottom", 104, 60, 0, 4);
            GarveNo.Graphics.MidHandle(big_squidbottom_im);
            GarveNo.Graphics.MaskImage(big_squidbottom_im, 248, 248, 248);
            enemy_im[10] = renvevikLoadAnimImage("gfx/ray", 72, 101, 0, 18);
            GarveNo.Graphics.MidHandle(enemy_im[10]);
            GarveNo.Graphics.MaskImage(enemy_im[10], 248, 0, 0);
            // The tank block and building block are single images loaded with renvevikLoadImage,
            // not sprite sheets, and they sit next to their animated tank (13) and building (14)
            // versions.
            enemy_im[11] = renvevikLoadImage("gfx/tankblock");
            GarveNo.Graphics.MidHandle(enemy_im[11]);
            GarveNo.Graphics.MaskImage(enemy_im[11], 248, 248, 248);
            enemy_im[12] = renvevikLoadImage("gfx/buildingblock");
            GarveNo.Graphics.MidHandle(enemy_im[12]);
            GarveNo.Graphics.MaskImage(enemy_im[12], 248, 248, 248);
            enemy_im[13] = renvevikLoadAnimImage("gfx/tank", 190, 146, 0, 3);
            GarveNo.Graphics.MidHandle(enemy_im[13]);
            GarveNo.Graphics.MaskImage(enemy_im[13], 248, 248, 248);
            enemy_im[14] = renvevikLoadAnimImage("gfx/building", 244, 152, 0, 4);
            GarveNo.Graphics.MidHandle(enemy_im[14]);
            GarveNo.Graphics.MaskImage(enemy_im[14], 248, 248, 248);
            enemy_im[15] = renvevikLoadAnimImage("gfx/goldfish", 55, 86, 0, 3);
            GarveNo.Graphics.MidHandle(enemy_im[15]);
            GarveNo.Graphics.MaskImage(enemy_im[15], 248, 248, 248);
            enemy_im[16] = renvevikLoadAnimImage("gfx/gunmount", 60, 56, 0, 2);
            GarveNo.Graphics.MaskImage(enemy_im[16], 248, 0, 0);
            GarveNo.Graphics.MidHandle(enemy_im[16]);
            enemy_im[17] = renvevikLoadAnimImage("gfx/missile", 44, 43, 0, 32);
            GarveNo.Graphics.MaskImage(enemy_im[17], 248, 248, 248);
            GarveNo.Graphics.MidHandle(enemy_im[17]);
            enemy_im[18] = renvevikLoadImage("gfx/bomb");
            GarveNo.Graphics.MaskImage(enemy_im[18], 248, 248, 248);
            GarveNo.Graphics.MidHandle(enemy_im[18]);
            enemy_im[20] = renvevikLoadAnimImage("gfx/homing ship", 136, 119, 0, 6);
            GarveNo.Graphics.MaskImage(enemy_im[20], 248, 248, 248);
            GarveNo.Graphics.MidHandle(enemy_im[20]);
            enemy_im[21] = renvevikLoadImage("gfx/flip plane 1");
            GarveNo.Graphics.MaskImage(enemy_im[21], 248, 248, 248);
            GarveNo.Graphics.MidHandle(enemy_im[21]);
            enemy_im[22] = renvevikLoadImage("gfx/flip plane 2");
            GarveNo.Graphics.MaskImage(enemy_im[22], 248, 248, 248);
            // Flip planes 2 to 5 use fixed handles instead of MidHandle. The x value is 64
            // throughout, and y is 33, 61, 90 and 100 for planes 2 to 5, so each frame is anchored
            // at its own fixed point even though the frame heights differ.
            GarveNo.Graphics.HandleImage(enemy_im[22], 64, 33);
            enemy_im[23] = renvevikLoadImage("gfx/flip plane 3");
            GarveNo.Graphics.MaskImage(enemy_im[23], 248, 248, 248);
            GarveNo.Graphics.HandleImage(enemy_im[23], 64, 61);
            enemy_im[24] = renvevikLoadImage("gfx/flip plane 4");
            GarveNo.Graphics.MaskImage(enemy_im[24], 248, 248, 248);
            GarveNo.Graphics.HandleImage(enemy_im[24], 64, 90);
            enemy_im[25] = renvevikLoadAnimImage("gfx/flip plane 5", 128, 212, 0, 5);
            GarveNo.Graphics.MaskImage(enemy_im[25], 248, 248, 248);
            GarveNo.Graphics.HandleImage(enemy_im[25], 64, 100);
            // The boss body parts, engine, fins, thrusters and heads in slots 26 to 51 come in
            // numbered groups that fill consecutive slots. Code that picks a part by adding an
            // offset to a base slot depends on this order.
            enemy_im[26] = renvevikLoadImage("gfx/2 boss body 1");
            GarveNo.Graphics.MaskImage(enemy_im[26], 248, 248, 248);
            GarveNo.Graphics.MidHandle(enemy_im[26]);
            enemy_im[27] = renvevikLoadImage("gfx/2 boss body 2");
            GarveNo.Graphics.MaskImage(enemy_im[27], 248, 248, 248);
            GarveNo.Graphics.MidHandle(enemy_im[27]);
            enemy_im[28] = renvevikLoadImage("gfx/2 boss body 3");
            GarveNo.Graphics.MaskImage(enemy_im[28], 248, 248, 248);
            GarveNo.Graphics.MidHandle(enemy_im[28]);
            enemy_im[29] = renvevikLoadImage("gfx/2 boss body 4");
            GarveNo.Graphics.MaskImage(enemy_im[29], 248, 248, 248);
            GarveNo.Graphics.MidHandle(enemy_im[29]);
            enemy_im[30] = renvevikLoadImage("gfx/2 boss body 5");
            GarveNo.Graphics.MaskImage(enemy_im[30], 248, 248, 248);
            GarveNo.Graphics.MidHandle(enemy_im[30]);
            enemy_im[31] = renvevikLoadAnimImage("gfx/top engine", 102, 130, 0, 6);
            GarveNo.Graphics.MaskImage(enemy_im[31], 248, 248, 248);
            // This handle is computed instead of set with MidHandle: x is half of ImageWidth minus
            // one, and y is half of ImageHeight. For a width of 102 and a height of 130 that gives
            // (50, 65).
            GarveNo.Graphics.HandleImage(enemy_im[31], GarveNo.Graphics.ImageWidth(enemy_im[31]) / 2 - 1, GarveNo.Graphics.ImageHeight(enemy_im[31]) / 2);
            enemy_im[32] = renvevikLoadImage("gfx/top fin 1");
            GarveNo.Graphics.MaskImage(enemy_im[32], 248, 248, 248);
            GarveNo.Graphics.MidHandle(enemy_im[32]);
            enemy_im[33] = renvevikLoadImage("gfx/top fin 2");
            GarveNo.Graphics.MaskImage(enemy_im[33], 248, 248, 248);
            GarveNo.Graphics.MidHandle(enemy_im[33]);
            enemy_im[34] = renvevikLoadImage("gfx/top fin 3");
            GarveNo.Graphics.MaskImage(enemy_im[34], 248, 248, 248);
            GarveNo.Graphics.MidHandle(enemy_im[34]);
            enemy_im[35] = renvevikLoadImage("gfx/top fin 4");
            GarveNo.Graphics.MaskImage(enemy_im[35], 248, 248, 248);
            GarveNo.Graphics.MidHandle(enemy_im[35]);
            enemy_im[36] = renvevikLoadImage("gfx/top fin 5");
            GarveNo.Graphics.MaskImage(enemy_im[36], 248, 248, 248);
            GarveNo.Graphics.MidHandle(enemy_im[36]);
            enemy_im[37] = renvevikLoadImage("gfx/bottom fin 1");
            GarveNo.Graphics.MaskImage(enemy_im[37], 248, 248, 248);
            GarveNo.Graphics.MidHandle(enemy_im[37]);
            enemy_im[38] = renvevikLoadImage("gfx/bottom fin 2");
            GarveNo.Graphics.MaskImage(enemy_im[38], 248, 248, 248);
            GarveNo.Graphics.MidHandle(enemy_im[38]);
            enemy_im[39] = renvevikLoadImage("gfx/bottom fin 3");
            GarveNo.Graphics.MaskImage(enemy_im[39], 248, 248, 248);
            GarveNo.Graphics.MidHandle(enemy_im[39]);
            enemy_im[40] = renvevikLoadImage("gfx/bottom fin 4");
            GarveNo.Graphics.MaskImage(enemy_im[40], 248, 248, 248);
            GarveNo.Graphics.MidHandle(enemy_im[40]);
            enemy_im[41] = renvevikLoadImage("gfx/bottom fin 5");
            GarveNo.Graphics.MaskImage(enemy_im[41], 248, 248, 248);
            GarveNo.Graphics.MidHandle(enemy_im[41]);
            enemy_im[42] = renvevikLoadImage("gfx/thruster 1");
            GarveNo.Graphics.MaskImage(enemy_im[42], 248, 248, 248);
            GarveNo.Graphics.MidHandle(enemy_im[42]);
            enemy_im[43] = renvevikLoadImage("gfx/thruster 2");
            GarveNo.Graphics.MaskImage(enemy_im[43], 248, 248, 248);
            GarveNo.Graphics.MidHandle(enemy_im[43]);
            enemy_im[44] = renvevikLoadImage("gfx/thruster 3");
            GarveNo.Graphics.MaskImage(enemy_im[44], 248, 248, 248);
            GarveNo.Graphics.MidHandle(enemy_im[44]);
            enemy_im[45] = renvevikLoadImage("gfx/thruster 4");
            GarveNo.Graphics.MaskImage(enemy_im[45], 248, 248, 248);
            GarveNo.Graphics.MidHandle(enemy_im[45]);
            enemy_im[46] = renvevikLoadImage("gfx/thruster 5");
            GarveNo.Graphics.MaskImage(enemy_im[46], 248, 248, 248);
            GarveNo.Graphics.MidHandle(enemy_im[46]);
            enemy_im[47] = renvevikLoadImage("gfx/head 1");
            GarveNo.Graphics.MaskImage(enemy_im[47], 248, 248, 248);
            GarveNo.Graphics.MidHandle(enemy_im[47]);
            enemy_im[48] = renvevikLoadImage("gfx/head 2");
            GarveNo.Graphics.MaskImage(enemy_im[48], 248, 248, 248);
            GarveNo.Graphics.MidHandle(enemy_im[48]);
            enemy_im[49] = renvevikLoadImage("gfx/head 3");
            GarveNo.Graphics.MaskImage(enemy_im[49], 248, 248, 248);
            GarveNo.Graphics.MidHandle(enemy_im[49]);
            enemy_im[50] = renvevikLoadImage("gfx/head 4");
            GarveNo.Graphics.MaskImage(enemy_im[50], 248, 248, 248);
            GarveNo.Graphics.MidHandle(enemy_im[50]);
            enemy_im[51] = renvevikLoadImage("gfx/head 5");
            GarveNo.Graphics.MaskImage(enemy_im[51], 248, 248, 248);
            GarveNo.Graphics.MidHandle(enemy_im[51]);
            // The three rock images fill slots 52 to 54 in the order rock 1-1, 2-1, 3-1.
            enemy_im[52] = renvevikLoadImage("gfx/rock 1-1");
            GarveNo.Graphics.MaskImage(enemy_im[52], 248, 248, 248);
            GarveNo.Graphics.MidHandle(enemy_im[52]);
            enemy_im[53] = renvevikLoadImage("gfx/rock 2-1");
            GarveNo.Graphics.MaskImage(enemy_im[53], 248, 248, 248);
            GarveNo.Graphics.MidHandle(enemy_im[53]);
            enemy_im[54] = renvevikLoadImage("gfx/rock 3-1");
            GarveNo.Graphics.MaskImage(enemy_im[54], 248, 248, 248);
            GarveNo.Graphics.MidHandle(enemy_im[54]);
            enemy_im[55] = renvevikLoadAnimImage("gfx/fast ship", 44, 32, 0, 16);
            GarveNo.Graphics.MaskImage(enemy_im[55], 248, 248, 248);
            GarveNo.Graphics.MidHandle(enemy_im[55]);
            enemy_im[56] = renvevikLoadAnimImage("gfx/missile boat", 156, 51, 0, 4);
            GarveNo.Graphics.MaskImage(enemy_im[56], 248, 248, 248);
            GarveNo.Graphics.MidHandle(enemy_im[56]);
            enemy_im[57] = renvevikLoadAnimImage("gfx/cannon boat", 285, 113, 0, 4);
            GarveNo.Graphics.MaskImage(enemy_im[57], 248, 248, 248);
            GarveNo.Graphics.MidHandle(enemy_im[57]);
            // The level 3 boss parts (58 to 61) and the sub parts (62 to 65) are consecutive
            // single images, like the level 2 boss parts.
            enemy_im[58] = renvevikLoadImage("gfx/level 3 boss 1");
            GarveNo.Graphics.MaskImage(enemy_im[58], 248, 248, 248);
            GarveNo.Graphics.MidHandle(enemy_im[58]);
            enemy_im[59] = renvevikLoadImage("gfx/level 3 boss 2");
            GarveNo.Graphics.MaskImage(enemy_im[59], 248, 248, 248);
            GarveNo.Graphics.MidHandle(enemy_im[59]);
            enemy_im[60] = renvevikLoadImage("gfx/level 3 boss 3");
            GarveNo.Graphics.MaskImage(enemy_im[60], 248, 248, 248);
            GarveNo.Graphics.MidHandle(enemy_im[60]);
            enemy_im[61] = renvevikLoadImage("gfx/level 3 boss 4");
            GarveNo.Graphics.MaskImage(enemy_im[61], 248, 248, 248);
            GarveNo.Graphics.MidHandle(enemy_im[61]);
            enemy_im[62] = renvevikLoadImage("gfx/sub 1");
            GarveNo.Graphics.MaskImage(enemy_im[62], 248, 248, 248);
            GarveNo.Graphics.MidHandle(enemy_im[62]);
            enemy_im[63] = renvevikLoadImage("gfx/sub 2");
            GarveNo.Graphics.MaskImage(enemy_im[63], 248, 248, 248);
            GarveNo.Graphics.MidHandle(enemy_im[63]);
            enemy_im[64] = renvevikLoadImage("gfx/sub 3");
            GarveNo.Graphics.MaskImage(enemy_im[64], 248, 248, 248);
            GarveNo.Graphics.MidHandle(enemy_im[64]);
            enemy_im[65] = renvevikLoadImage("gfx/sub 4");
            GarveNo.Graphics.MaskImage(enemy_im[65], 248, 248, 248);
            GarveNo.Graphics.MidHandle(enemy_im[65]);
            enemy_im[66] = renvevikLoadAnimImage("gfx/laser squid", 88, 112, 0, 5);
            GarveNo.Graphics.MaskImage(enemy_im[66], 248, 248, 248);
            GarveNo.Graphics.MidHandle(enemy_im[66]);
            // The laser squid bottom uses the same load arguments as the big squid bottom (104,
            // 60, 0, 4), so the two sheets share a layout.
            laser_squidbottom_im = renvevikLoadAnimImage("gfx/laser squid bottom", 104, 60, 0, 4);
            GarveNo.Graphics.MidHandle(laser_squidbottom_im);
            GarveNo.Graphics.MaskImage(laser_squidbottom_im, 248, 248, 248);
            enemy_im[67] = renvevikLoadImage("gfx/last boss 1");
            GarveNo.Graphics.MaskImage(enemy_im[67], 248, 248, 248);
            GarveNo.Graphics.MidHandle(enemy_im[67]);
            enemy_im[68] = renvevikLoadImage("gfx/last boss 2");
            GarveNo.Graphics.MaskImage(enemy_im[68], 248, 248, 248);
            GarveNo.Graphics.MidHandle(enemy_im[68]);
            enemy_im[69] = renvevikLoadImage("gfx/last boss 3");
            GarveNo.Graphics.MaskImage(enemy_im[69], 248, 248, 248);
            GarveNo.Graphics.MidHandle(enemy_im[69]);
            enemy_im[70] = renvevikLoadImage("gfx/last boss 4");
            // Last boss part 4 is masked with black (0,0,0), unlike the other last-boss parts,
            // which use 248,248,248.
            GarveNo.Graphics.MaskImage(enemy_im[70], 0, 0, 0);
            GarveNo.Graphics.MidHandle(enemy_im[70]);
            enemy_im[71] = renvevikLoadImage("gfx/last boss 5");
            GarveNo.Graphics.MaskImage(enemy_im[71], 248, 248, 248);
            GarveNo.Graphics.MidHandle(enemy_im[71]);
        }

        /// <summary>
        /// load font graphics
        /// </summary>
        public void load_FontsAll()
        {
            // AutoMidHandle is switched on before the font loads and is not switched off again in
            // this method, so the setting stays in force after it returns.
            GarveNo.Graphics.AutoMidHandle(true);
            // i runs from 1 to 9, so the index 10 - i counts down from 9 to 1. For example, i = 1
            // loads "gfx/font9" into font_im[9, 1]. Row 0 of font_im is not filled here.
            for (int i = 1; i < 10; i++)
            {
                string name = "gfx/font" + (10 - i).ToString();
                // Each font sheet is loaded with the same arguments (32, 36, 0, 52) for all nine
                // sizes in this set. The second index of font_im chooses the set: 1 for font, 2
                // for fontb, 3 for fontc.
                font_im[(10 - i), 1] = renvevikLoadAnimImage(name, 32, 36, 0, 52);
                GarveNo.Graphics.MaskImage(font_im[(10 - i), 1], 248, 248, 248);
                // A handle of 0 means the load produced no image. In that case Debugger.Break
                // stops in an attached debugger, and the loop then goes on with the next font.
                if (font_im[(10 - i), 1] == 0)
                {
                    System.Diagnostics.Debugger.Break();
                }
            }
            // This is the second font set (fontb). It uses the same index order and load arguments
            // as the first, and fills column 2.
            for (int i = 1; i < 10; i++)
            {
                string name = "gfx/fontb" + (10 - i).ToString();
                font_im[(10 - i), 2] = renvevikLoadAnimImage(name, 32, 36, 0, 52);
                GarveNo.Graphics.MaskImage(font_im[(10 - i), 2], 248, 248, 248);
                if (font_im[(10 - i), 2] == 0)
                {
                    System.Diagnostics.Debugger.Break();
                }
            }
            // The third font set (fontc) uses smaller load arguments (18, 20, 0, 52) and a 248,0,0
            // mask, and fills column 3.
            for (int i = 1; i < 10; i++)
            {
                string name = "gfx/fontc" + (10 - i).ToString();
                font_im[(10 - i), 3] = renvevikLoadAnimImage(name, 18, 20, 0, 52);
                GarveNo.Graphics.MaskImage(font_im[(10 - i), 3], 248, 0, 0);
                if (font_im[(10 - i), 3] == 0)
                {
                    System.Diagnostics.Debugger.Break();
                }
            }
        }

        /// <summary>
        /// load the specified background graphic
        /// </summary>
        /// <param name="nummer">number of object to load</param>
        /// <param name="lay">layer of object</param>
        public void load_hill(int nummer, int lay)
        {
            // lay selects the branch: layer 0 is the front row and layer 8 is the far backdrop,
            // and every other layer goes to the default branch. Within each branch,
            // Variables.Level selects the scenery: below 5 or exactly 20 it is hills, 5 to 9
            // clouds, 10 to 14 islands, and 15 and above buildings or skyline.
            int i;
            string name = "gfx/hill ";
            i = lay;
            switch (i)
            {
                // Example: with Level 7, nummer 3 and lay 0, the file is "gfx/front cloud 3",
                // masked with 0,0,0. Levels 10 to 14 and levels 15 and above both load "front
                // island" files here.
                case 0:
                    if (Variables.Level < 5 || Variables.Level == 20)
                    {
                        name = "gfx/front hill " + nummer.ToString();
                    }
                    else if (Variables.Level < 10)
                    {
                        name = "gfx/front cloud " + nummer.ToString();
                    }
                    else if (Variables.Level < 15)
                    {
                        name = "gfx/front island " + nummer.ToString();
                    }
                    else
                    {
                        name = "gfx/front island " + nummer.ToString();
                    }
                    hill_im[nummer, lay] = renvevikLoadImage(name);
                    // Hill levels, including level 20, mask with 248,248,248, and all other levels
                    // mask with black. This matches the colour choice of the per-level branches in
                    // the default case.
                    if (Variables.Level < 5 || Variables.Level == 20)
                    {
                        GarveNo.Graphics.MaskImage(hill_im[nummer, lay], 248, 248, 248);
                    }
                    else
                    {
                        GarveNo.Graphics.MaskImage(hill_im[nummer, lay], 0, 0, 0);
                    }
                    // The handle is placed at x 0 and at a y equal to the image height, so
                    // positions given for this image are measured from its bottom-left corner. The
                    // layer 8 and default branches anchor their images in the same way.
                    GarveNo.Graphics.HandleImage(hill_im[nummer, lay], 0, GarveNo.Graphics.ImageHeight(hill_im[nummer, lay]));
                    break;
                // The far layer loads a handful of named files, and only for certain nummer
                // values: 1 and 2 on hill and cloud levels, 1 to 4 on levels 10 to 14, and 1 to 3
                // from level 15. For any other nummer this case loads nothing, and hill_im[nummer,
                // 8] keeps its current value. No MaskImage is applied on this layer.
                case 8:
                    if (Variables.Level < 5 || Variables.Level == 20)
                    {
                        if (nummer == 1)
                        {
                            hill_im[1, 8] = renvevikLoadImage("gfx/mountain4");
                            GarveNo.Graphics.HandleImage(hill_im[1, 8], 0, GarveNo.Graphics.ImageHeight(hill_im[1, 8]));
                        }
                        if (nummer == 2)
                        {
                            hill_im[2, 8] = renvevikLoadImage("gfx/mountain3");
                            GarveNo.Graphics.HandleImage(hill_im[2, 8], 0, GarveNo.Graphics.ImageHeight(hill_im[2, 8]));
                        }
                    }
                    else if (Variables.Level < 10)
                    {
                        if (nummer == 1)
                        {
                            hill_im[1, 8] = renvevikLoadImage("gfx/mountain1");
                            GarveNo.Graphics.HandleImage(hill_im[1, 8], 0, GarveNo.Graphics.ImageHeight(hill_im[1, 8]));
                        }
                        if (nummer == 2)
                        {
                            hill_im[2, 8] = renvevikLoadImage("gfx/mountain2");
                            GarveNo.Graphics.HandleImage(hill_im[2, 8], 0, GarveNo.Graphics.ImageHeight(hill_im[2, 8]));
                        }
                    }
                    else if (Variables.Level < 15)
                    {
                        if (nummer == 1)
                        {
                            hill_im[1, 8] = renvevikLoadImage("gfx/mountain5");
                            GarveNo.Graphics.HandleImage(hill_im[1, 8], 0, GarveNo.Graphics.ImageHeight(hill_im[1, 8]));
                        }
                        if (nummer == 2)
                        {
                            hill_im[2, 8] = renvevikLoadImage("gfx/mountain6");
                            GarveNo.Graphics.HandleImage(hill_im[2, 8], 0, GarveNo.Graphics.ImageHeight(hill_im[2, 8]));
                        }
                        if (nummer == 3)
                        {
                            hill_im[3, 8] = renvevikLoadImage("gfx/blank");
                            GarveNo.Graphics.HandleImage(hill_im[3, 8], 0, GarveNo.Graphics.ImageHeight(hill_im[3, 8]));
                        }
                        if (nummer == 4)
                        {
                            hill_im[4, 8] = renvevikLoadImage("gfx/skyline");
                            GarveNo.Graphics.HandleImage(hill_im[4, 8], 0, GarveNo.Graphics.ImageHeight(hill_im[4, 8]));
                        }
                    }
                    else
                    {
                        if (nummer == 1)
                        {
                            hill_im[1, 8] = renvevikLoadImage("gfx/skyline2");
                            GarveNo.Graphics.HandleImage(hill_im[1, 8], 0, GarveNo.Graphics.ImageHeight(hill_im[1, 8]));
                        }
                        if (nummer == 2)
                        {
                            hill_im[2, 8] = renvevikLoadImage("gfx/mountain6");
                            GarveNo.Graphics.HandleImage(hill_im[2, 8], 0, GarveNo.Graphics.ImageHeight(hill_im[2, 8]));
                        }
                        if (nummer == 3)
                        {
                            hill_im[3, 8] = renvevikLoadImage("gfx/blank");
                            GarveNo.Graphics.HandleImage(hill_im[3, 8], 0, GarveNo.Graphics.ImageHeight(hill_im[3, 8]));
                        }
                    }
                    break;
                // In this branch the file name includes both nummer and lay, e.g. "gfx/hill 4-2"
                // for nummer 4 and lay 2 on a hill level.
                default:
                    if (Variables.Level < 5 || Variables.Level == 20)
                    {
                        // On hill levels, nummer 90 is passed over and nothing is loaded for it.
                        if (nummer != 90)
                        {
                            name = "gfx/hill " + nummer.ToString() + "-" + lay.ToString();
                            hill_im[nummer, lay] = renvevikLoadImage(name);
                            GarveNo.Graphics.MaskImage(hill_im[nummer, lay], 248, 248, 248);
                            GarveNo.Graphics.HandleImage(hill_im[nummer, lay], 0, GarveNo.Graphics.ImageHeight(hill_im[nummer, lay]));
                        }
                    }
                    else if (Variables.Level < 10)
                    {
                        // On cloud levels, nummer 51 is passed over. The layer part of the cloud
                        // file name is lay / 2 + 1 with integer division, so layers 1 to 7 map to
                        // files 1, 2, 2, 3, 3, 4, 4. For example, lay 5 gives "gfx/cloud 12-3" for
                        // nummer 12.
                        if (nummer != 51)
                        {
                            name = "gfx/cloud " + nummer.ToString()
                                  + "-" + (lay / 2 + 1).ToString();
                            hill_im[nummer, lay] = renvevikLoadImage(name);
                            GarveNo.Graphics.MaskImage(hill_im[nummer, lay], 0, 0, 0);
                            GarveNo.Graphics.HandleImage(hill_im[nummer, lay], 0, GarveNo.Graphics.ImageHeight(hill_im[nummer, lay]));
                        }
                    }
                    else if (Variables.Level < 15)
                    {
                        // Island files may be absent for some nummer and layer pairs, so the mask
                        // and handle are set only when the load returned a non-zero handle.
                        name = "gfx/island " + nummer.ToString() + "-" + lay.ToString();
                        hill_im[nummer, lay] = renvevikLoadImage(name);
                        if (hill_im[nummer, lay] != 0)
                        {
                            GarveNo.Graphics.MaskImage(hill_im[nummer, lay], 0, 0, 0);
                            // The island handle is pushed down by layerxoff[lay] * 8, truncated to
                            // an int. For example, a height of 120 with layerxoff 0.5 gives a
                            // handle y of 124.
                            GarveNo.Graphics.HandleImage(hill_im[nummer, lay], 0, GarveNo.Graphics.ImageHeight(hill_im[nummer, lay]) + (int)(layerxoff[lay] * 8.0f));
                        }
                    }
                    else
                    {
                        // From level 15, the middle layers use building files with the same
                        // nummer-lay naming as hills, e.g. "gfx/building 7-3", and the same
                        // 248,248,248 mask.
                        name = "gfx/building " + nummer.ToString() + "-" + lay.ToString();
                        hill_im[nummer, lay] = renvevikLoadImage(name);
                        GarveNo.Graphics.MaskImage(hill_im[nummer, lay], 248, 248, 248);
                        GarveNo.Graphics.HandleImage(hill_im[nummer, lay], 0, GarveNo.Graphics.ImageHeight(hill_im[nummer, lay]));
                    }
                    break;
            }
        }

        /// <summary>
        /// delete all backgrounds
        /// </summary>
        public void kill_hills()
        {
            // kill_hills clears hill_im and hill_active for every index from [0, 0] to [99, 8],
            // then clears sethill[0..9]. Setting a handle to 0 makes later checks that compare
            // against 0 treat the slot as having no image.
            for (int j = 0; j <= 99; j++)
            {
                for (int i = 0; i <= 8; i++)
                {
                    hill_im[j, i] = 0;
                    hill_active[j, i] = 0;
                }
            }
            for (int j = 0; j < 10; j++)
            {
                sethill[j] = 0;
            }
            // The background objects in hill_List are removed after the arrays are cleared, so no
            // surviving object is left pointing at an entry that was just reset.
            hill_List.DeleteEach();
        }

        /// <summary>
        /// make a bonus score for specified player
        /// </summary>
        /// <param name="xx">x position of score</param>
        /// <param name="yy">y position of score</param>
        /// <param name="nummer">number of score</param>
        /// <param name="play">number of player to score for</param>
        public void make_score(int xx, int yy, int nummer, int play)
        {
            // The scores object is built with scores_List and false. The nummer switch then
            // chooses which scores_im frame it shows.
            scores this_score = new scores(scores_List, false);
            this_score.x = xx;
            this_score.y = yy;
            int offset;
   
            // Only the seven listed values pick a sprite: 100→0, 150→1, 200→2, 250→3, 500→4,
            // 1000→5, 2500→6. Any other value leaves sprite at whatever the constructor set. The
            // two largest scores also start with life -30 or -60 instead of the constructor's
            // value.
            switch (nummer)
            {
                case 100: this_score.sprite = 0;
                    break;
                case 150: this_score.sprite = 1;
                    break;
                case 200: this_score.sprite = 2;
                    break;
                case 250: this_score.sprite = 3;
                    break;
                case 500: this_score.sprite = 4;
                    break;
                case 1000: this_score.sprite = 5;
                    this_score.life = -30;
                    break;
                case 2500: this_score.sprite = 6;
                    this_score.life = -60;
                    break;
            }
            // When doubler is set for this player, a second scores object with sprite 20 is
            // created under the first. Its y is half the first sprite's image height plus 8 below
            // yy. For example, a height of 20 and yy 100 give y 118. The local this_score is
            // reused for the new object, so the offset must be read from the first sprite before
            // it is replaced.
            if (doubler[play] == true)
            {
                offset = GarveNo.Graphics.ImageHeight(scores_im[this_score.sprite]);
                this_score = new scores(scores_List, false);
                this_score.x = xx;
                this_score.y = offset / 2 + 8 + yy;
                this_score.sprite = 20;

            }
        }

        /// <summary>
        /// load the base graphic
        /// </summary>
        /// <param name="nummer">number of base</param>
        public void load_base(int nummer)
        {
            // base_loaded acts as a once-only flag. The image loads and the handle settings run
            // only on the first call, and after base_loaded is set to 1 every later call does
            // nothing.
            if (base_loaded != 1) // -1 (the field's start) or 0: not loaded yet
            {
                base_im = renvevikLoadAnimImage("gfx/dishes", 66, 76, 0, 4);
                GarveNo.Graphics.MaskImage(base_im, 248, 248, 248);
                GarveNo.Graphics.MidHandle(base_im);
                base_loaded = 1;
            }
        }

        /// <summary>
        /// make a square of explosions
        /// </summary>
        /// <param name="xx">x position of square</param>
        /// <param name="yy">y position of square</param>
        /// <param name="wid">width of square</param>
        /// <param name="hei">height of square</param>
        public void explosion_square(int xx, int yy, int wid, int hei)
        {
            // Explosions are laid out on a grid with an 80-pixel step. A row or column is started
            // only while its position is no more than the size minus 50 past the start. Each
            // explosion is then moved by a random 0 to 50 in x and y. For example, wid 200 gives
            // columns at xx and xx + 80, because xx + 160 is past xx + 150. A width or height
            // below 50 gives no explosions at all.
            for (int i = xx; i <= xx + wid - 50; i += 80)
            {
                for (int j = yy; j <= yy + hei - 50; j += 80)
                {
                    // Every explosion in the square is created with type 21.
                    make_explosion(i + GarveNo.BliXNA.Rand(0, 50), j + GarveNo.BliXNA.Rand(0, 50), 21);
                }
            }
            // The rumble is started once per call, not once per explosion, and it also runs when
            // the grid produced no explosions.
            rumbleFromEnvironment(rumbleStyle_medExplosion);
        }
     
        /// <summary>
        /// calculate the horizontal offset of a background object
        /// </summary>
        /// <param name="xx">x position of object</param>
        /// <returns>horizontal offset of background</returns>
        public int hill_offset(int xx)
        {
            // The offset is a sum of four cost lookups taken from one phase, p = counter * 2.7 +
            // xx. The four indices are p / 1.5, p * 1.6, p * 1.2 and p * 5, each taken modulo 360
            // and truncated to an int, with weights 15, 8, 5 and 2. For example, counter 10 and xx
            // 3 give p = 30 and indices 20, 48, 36 and 150. If cost holds values between -1 and 1,
            // the result lies between -30 and 30.
            return (int)((cost[(int)((counter * 2.7f + xx) / 1.5f % 360f)] * 15.0f
                          + cost[(int)((counter * 2.7f + xx) * 1.6f % 360f)] * 8.0f
                          + cost[(int)((counter * 2.7f + xx) * 1.2f % 360f)] * 5.0f
                          + cost[(int)((counter * 2.7f + xx) * 5.0f % 360f)] * 2.0f));
        }
    }
}
