/*
 * Turns stick and d-pad input from up to four pads into single-step menu moves with key-repeat
 * timing. Each call clears the shared offsets, then runs a per-pad, per-axis update that sets
 * them. A later pad with input overwrites an earlier pad's offset. Delays count calls to
 * GetMenuInput, not time.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;

namespace Platypus
{
	public class MenuInput
	{
        static int joyXOffset = 0;
        static int joyYOffset = 0;
		public static int JoyXOffset
		{
			get { return joyXOffset; }
		}
		public static int JoyYOffset
		{
			get { return joyYOffset; }
		}

		/// <summary>
		/// Trace holding right: the first call emits and leaves the count at 19. The count reaches
		/// 0 after call 20, so call 21 emits again, and after that it emits every 10 calls.
		/// </summary>
		const int delayFirstClick = 20;
		const int delayNextClick = 10;
		static int[] xDelayCount = new int[4];
		static int[] yDelayCount = new int[4];
		static int[] joyDirXCache = new int[] { 0, 0, 0, 0 };
		static int[] joyDirYCache = new int[] { 0, 0, 0, 0 };

		public static void GetMenuInput()
		{
            joyXOffset = 0;
            joyYOffset = 0;
			for (int i = 0; i < 4; i++)
			{
				getMenuInputPrivate(i);
			}
		}
		public static void GetMenuInput(int index)
		{
            joyXOffset = 0;
            joyYOffset = 0;
			getMenuInputPrivate(index);
		}

		private static void getMenuInputPrivate(int i)
        {
			// X INPUT
			int joyDirX = 0;
			// Left is tested after right, so if both are held, left (-1) wins. Up wins over down
			// the same way below.
			if (GarveNo.Joy.X(i) > 0.5 || GarveNo.Joy.Down(Buttons.DPadRight, i))
                joyDirX = 1;
			if (GarveNo.Joy.X(i) < -0.5 || GarveNo.Joy.Down(Buttons.DPadLeft, i))
                joyDirX = -1;

			// Releasing to 0 also counts as a change: the counter restarts at 20, but nothing is
			// emitted.
			if (Math.Sign(joyDirXCache[i]) == Math.Sign(joyDirX))
			{
				if (xDelayCount[i] == 0)
				{
					if (joyDirX != 0) joyXOffset = joyDirX;
					xDelayCount[i] = delayNextClick;
				}
			}
			else
			{
				xDelayCount[i] = delayFirstClick;
				if (joyDirX != 0) joyXOffset = joyDirX;
			}
			
			if (xDelayCount[i] > 0) xDelayCount[i]--;
			joyDirXCache[i] = joyDirX;

			// Y INPUT
			int joyDirY = 0;
			if (GarveNo.Joy.Y(i) > 0.5 || GarveNo.Joy.Down(Buttons.DPadDown, i))
                joyDirY = 1;
			if (GarveNo.Joy.Y(i) < -0.5 || GarveNo.Joy.Down(Buttons.DPadUp, i))
                joyDirY = -1;

			if (Math.Sign(joyDirYCache[i]) == Math.Sign(joyDirY))
			{
				if (yDelayCount[i] == 0)
				{
					if (joyDirY != 0) joyYOffset = joyDirY;
					yDelayCount[i] = delayNextClick;
				}
			}
			else
			{
				yDelayCount[i] = delayFirstClick;
				if (joyDirY != 0) joyYOffset = joyDirY;
			}

			if (yDelayCount[i] > 0) yDelayCount[i]--;
			joyDirYCache[i] = joyDirY;
		}
	}
}
