/*
 * Wraps the XNA GamePad API in static, number-based queries for up to four pads: analog axes,
 * button state, connection, a direction-pad hat and keyframed rumble. Live queries call
 * GamePad.GetState directly. Edge-triggered Hit results and vibration come from per-pad joyData
 * objects that update advances each tick. Init must run first: it creates the four joyData entries
 * and fills buttonConverter, which maps XNA Buttons values to the 1–17 numbering shared by Down,
 * Hit and the ButtonHit arrays. Rumble queues a RumbleStyle into a shared ring of RumbleEvent
 * slots, and update samples every active slot and sends averaged intensities to the pad.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace GarveNo
{
  public class Joy
  {
    /// <summary>
    /// The parameterless overloads read pad one, and the int overloads cast the port straight to
    /// PlayerIndex, so port 0 is player one.
    /// </summary>
    public static float Yaw ()
    {
      return (Joy.Yaw (PlayerIndex.One));
    }

    public static float Yaw (int port)
    {
      return (Joy.Yaw ((PlayerIndex)port));
    }

    public static float Yaw (PlayerIndex index)
    {
      // Scales the right stick's vertical deflection to degrees with the sign flipped: full up (Y
      // = 1) gives -180 and full down gives 180.
      return (-180 * GamePad.GetState (index).ThumbSticks.Right.Y);
    }

    public static float Pitch ()
    {
      return (Joy.Pitch (PlayerIndex.One));
    }

    public static float Pitch (int port)
    {
      return (Joy.Pitch ((PlayerIndex)port));
    }

    public static float Pitch (PlayerIndex index)
    {
      // Right-stick horizontal deflection times 180, so full right gives 180 and full left gives
      // -180.
      return (180 * GamePad.GetState (index).ThumbSticks.Right.X);
    }

    public static float X ()
    {
      return (Joy.X (PlayerIndex.One));
    }

    public static float X (int port)
    {
      return (Joy.X ((PlayerIndex)port));
    }

    public static float X (PlayerIndex index)
    {
      return (GamePad.GetState (index).ThumbSticks.Left.X);
    }

    public static float Y ()
    {
      return (Joy.Y (PlayerIndex.One));
    }

    public static float Y (int port)
    {
      return (Joy.Y ((PlayerIndex)port));
    }

    public static float Y (PlayerIndex index)
    {
      // Negated so that pushing the left stick up returns negative values, from 0 down to -1.
      return -(GamePad.GetState (index).ThumbSticks.Left.Y);
    }

    public static float Z ()
    {
      return (Joy.Z (PlayerIndex.One));
    }

    public static float Z (int port)
    {
      return (Joy.Z ((PlayerIndex)port));
    }

    public static float Z (PlayerIndex index)
    {
      // Both triggers run from 0 to 1, so the result spans -1 (right fully held) to 1 (left fully
      // held), and is 0 when they are equal.
      return GamePad.GetState (index).Triggers.Left - GamePad.GetState (index).Triggers.Right;
    }

    public static int XDir ()
    {
      return (Joy.XDir (PlayerIndex.One));
    }

    public static int XDir (int port)
    {
      return (Joy.XDir ((PlayerIndex)port));
    }

    public static int XDir (PlayerIndex index)
    {
      // Gives -1, 0 or 1 from the sign of the left stick's horizontal deflection, so any nonzero
      // deflection counts.
      return (Math.Sign (GamePad.GetState (index).ThumbSticks.Left.X));
    }

    public static int YDir ()
    {
      return (Joy.YDir (PlayerIndex.One));
    }

    public static int YDir (int port)
    {
      return (Joy.YDir ((PlayerIndex)port));
    }

    public static int YDir (PlayerIndex index)
    {
      // Negated like Y, so up gives -1 and down gives 1.
      return -Math.Sign (GamePad.GetState (index).ThumbSticks.Left.Y);
    }

    public static int Type ()
    {
      return (Joy.Type (PlayerIndex.One));
    }

    public static int Type (int port)
    {
      return (Joy.Type ((PlayerIndex)port));
    }

    public static int Type (PlayerIndex index)
    {
      // Returns 1 for a connected pad and 0 otherwise; no other kinds are told apart.
      int type = 0;

      if (GamePad.GetState (index).IsConnected)
      {
        type = 1;
      }
      return type;
    }

    public static int Count ()
    {
      int count = 0;

      // Checks each of the four player slots, so the result is 0 to 4.
      if (GamePad.GetState (PlayerIndex.One).IsConnected)
        count++;
      if (GamePad.GetState (PlayerIndex.Two).IsConnected)
        count++;
      if (GamePad.GetState (PlayerIndex.Three).IsConnected)
        count++;
      if (GamePad.GetState (PlayerIndex.Four).IsConnected)
        count++;

      return count;
    }

    public static bool Down (Buttons button)
    {
      // Translates the XNA Buttons value to its 1–17 number through buttonConverter. A value not
      // added in Init, such as a combination of flags, makes the Dictionary indexer throw
      // KeyNotFoundException.
      return Down (buttonConverter [(int)button], PlayerIndex.One);
    }

    public static bool Down (Buttons button, int port)
    {
      return Down (buttonConverter [(int)button], (PlayerIndex)port);
    }

    public static bool Down (Buttons button, PlayerIndex index)
    {
      return Down (buttonConverter [(int)button], index);
    }

    public static bool Down (int button)
    {
      return (Joy.Down (button, PlayerIndex.One));
    }

    public static bool Down (int button, int port)
    {
      return (Joy.Down (button, (PlayerIndex)port));
    }

    public static bool Down (int button, PlayerIndex index)
    {
      // Reads live state, so a button reports true on every frame it is held. Numbers outside 1–17
      // return false.
      switch (button)
      {
      case 1:
        return GamePad.GetState (index).Buttons.A == ButtonState.Pressed;
      case 2:
        return GamePad.GetState (index).Buttons.B == ButtonState.Pressed;
      case 3:
        return GamePad.GetState (index).Buttons.X == ButtonState.Pressed;
      case 4:
        return GamePad.GetState (index).Buttons.Y == ButtonState.Pressed;
      case 5:
        return GamePad.GetState (index).Buttons.LeftShoulder == ButtonState.Pressed;
      case 6:
        return GamePad.GetState (index).Buttons.RightShoulder == ButtonState.Pressed;
      case 7:
        return GamePad.GetState (index).Buttons.Back == ButtonState.Pressed;
      case 8:
        return GamePad.GetState (index).Buttons.Start == ButtonState.Pressed;
      case 9:
        return GamePad.GetState (index).Buttons.LeftStick == ButtonState.Pressed;
      case 10:
        return GamePad.GetState (index).Buttons.RightStick == ButtonState.Pressed;
      case 11:
        return GamePad.GetState (index).DPad.Up == ButtonState.Pressed;
      case 12:
        return GamePad.GetState (index).DPad.Right == ButtonState.Pressed;
      case 13:
        return GamePad.GetState (index).DPad.Down == ButtonState.Pressed;
      case 14:
        return GamePad.GetState (index).DPad.Left == ButtonState.Pressed;
      case 15:
        // Triggers are analog, so any pull above zero counts as down.
        return GamePad.GetState (index).Triggers.Left != 0;
      case 16:
        return GamePad.GetState (index).Triggers.Right != 0;
      case 17:
        return GamePad.GetState (index).Buttons.BigButton == ButtonState.Pressed;
      default:
        return false;
      }
    }

    public static bool Hit (Buttons button)
    {
      return Hit (buttonConverter [(int)button], PlayerIndex.One);
    }

    public static bool Hit (Buttons button, int port)
    {
      return Hit (buttonConverter [(int)button], (PlayerIndex)port);
    }

    public static bool Hit (Buttons button, PlayerIndex index)
    {
      return Hit (buttonConverter [(int)button], index);
    }

    public static bool Hit (int button)
    {
      return (Joy.Hit (button, PlayerIndex.One));
    }

    public static bool Hit (int button, int port)
    {
      return (Joy.Hit (button, (PlayerIndex)port));
    }

    public static bool Hit (int button, PlayerIndex index)
    {
      // Reads the flag set by the last update rather than live state, so it is true only for the
      // one update in which the button went from up to down. A number outside 1–17 falls outside
      // the array and throws.
      return joyDataArray [(int)index].ButtonHit [button - 1];
    }

    public static int Hat (int port)
    {
      return (Joy.Hat ((PlayerIndex)port));
    }

    // The direction pad as a hat: degrees clockwise from up (0, 45 ... 315), -1 when centred.
    public static int Hat (PlayerIndex index)
    {
      GamePadDPad dpad = GamePad.GetState (index).DPad;
      // ButtonState.Released and Pressed are 0 and 1, so x is -1, 0 or 1 with right positive, and
      // y likewise with down positive. Opposing directions held together cancel out.
      int x = (int)dpad.Right - (int)dpad.Left, y = (int)dpad.Down - (int)dpad.Up;
      if (x == 0 && y == 0)
        return -1;
      // Atan2(x, -y) measures clockwise from up. Right+Up gives Atan2(1, 1) = 45. Left alone gives
      // Atan2(-1, 0) = -90, and adding 360 before the modulo turns that into 270.
      return ((int)Math.Round (MathHelper.ToDegrees ((float)Math.Atan2 (x, -y))) + 360) % 360;
    }

    public static void RumbleEnable (bool enable)
    {
      // Only gates new Rumble calls; events already queued keep playing in update.
      mbRumbleOn = enable;
    }

    public static void Rumble (RumbleStyle rumbleStyle, int port)
    {
      Rumble(rumbleStyle, (PlayerIndex)port);
    }

    public static void Rumble (RumbleStyle rumbleStyle, PlayerIndex index)
    {
      // When disabled the request is dropped, not deferred.
      if (mbRumbleOn)
      {
        joyDataArray [(int)index].Rumble (rumbleStyle);
      }
    }

    internal static void update (int msLapsed)
    {
      // Must follow Init, because the array slots are null until then. Each pad snapshots its
      // state and advances its rumble in turn.
      foreach (joyData joyData in joyDataArray)
      {
        joyData.update (msLapsed);
      }
    }

    /// <summary>
    /// One playing instance of a RumbleStyle on one pad. elapsedTime is the position on the style's
    /// keyframe timeline and grows only through UpdateTime.
    /// </summary>
    public class RumbleEvent
    {
      public TimeSpan elapsedTime;
      private bool active;
      private RumbleStyle rumbleStyle;
      private PlayerIndex playerIndex;

      /// <summary>
      /// Reuses the slot by resetting the clock to zero and marking it active.
      /// </summary>
      public void New (RumbleStyle rumbleStyle, PlayerIndex playerIndex)
      {
        this.rumbleStyle = rumbleStyle;
        active = true;
        elapsedTime = System.TimeSpan.Zero;
        this.playerIndex = playerIndex;
      }

      public bool Active
      {
        get
        {
          return active;
        }
        set
        {
          active = value;
        }
      }

      public void UpdateTime (int elapsedMS)
      {
        elapsedTime += System.TimeSpan.FromMilliseconds (elapsedMS);
      }

      public float Rumble (RumbleMotor motor, out bool active)
      {
        // active comes back false once the time is past the motor's last keyframe or the motor has
        // no keys.
        return rumbleStyle.GetValue (motor, elapsedTime, out active);
      }

      public PlayerIndex Index
      {
        get
        {
          return playerIndex;
        }
      }
    }

    /// <summary>
    /// Keyframe timelines for two motors: index 0 is left and index 1 is right. Any motor value
    /// other than Left is treated as right.
    /// </summary>
    public class RumbleStyle
    {
      public void AddKey (GarveNo.Joy.RumbleMotor motor, float value, System.TimeSpan time)
      {
        int motorIndex;

        if (motor == RumbleMotor.Left)
        {
          motorIndex = 0;
        }
        else
        {
          motorIndex = 1;
        }

        if (motors [motorIndex].KeyFrames == null)
        {
          motors [motorIndex].KeyFrames = new System.Collections.Generic.List<KeyFrame> ();
        }

        // Keys are appended without sorting, so GetValue expects them to be added in ascending
        // time order.
        motors [motorIndex].KeyFrames.Add (new KeyFrame (value, time));
      }

      public float GetValue (RumbleMotor motor, System.TimeSpan time, out bool active)
      {
        int motorIndex;

        if (motor == RumbleMotor.Left)
        {
          motorIndex = 0;
        }
        else
        {
          motorIndex = 1;
        }


        float curIntensity;
        if (motors [motorIndex].KeyFrames != null)
        {
          bool timeframeFound = false;
          int i = 0;
          // Finds the first pair of adjacent keys that brackets time. The for increment still runs
          // after the match, so on exit i points at the pair's later key and i - 1 at the earlier
          // one. With fewer than two keys the loop never runs.
          for (; !timeframeFound && i < motors [motorIndex].KeyFrames.Count - 1; i++)
          {
            if (time >= motors [motorIndex].KeyFrames[i].time &&
              time <= motors [motorIndex].KeyFrames[i + 1].time)
            {
              timeframeFound = true;
            }
          }

          if (timeframeFound)
          {
            float startIntensity = motors [motorIndex].KeyFrames [i - 1].value;
            float endIntensity = motors [motorIndex].KeyFrames [i].value;
            double startTime = motors [motorIndex].KeyFrames [i - 1].time.TotalMilliseconds;
            double diffTime = motors [motorIndex].KeyFrames [i].time.TotalMilliseconds - startTime;
            double curDeltaTime = time.TotalMilliseconds - startTime;
            // Normalises time to 0–1 within the segment. Example: keys 1.0 at 0 ms and 0.0 at 200
            // ms, with time at 50 ms, give curDeltaTime = 50 / 200 = 0.25, and Lerp then gives
            // 0.75.
            curDeltaTime /= diffTime;

            curIntensity = MathHelper.Lerp(startIntensity, endIntensity, (float)curDeltaTime);
            active = true;
          }
          else
          {
            // A time before the first key or after the last gives zero and marks the motor
            // inactive.
            curIntensity = 0.0f;
            active = false;
          }
        }
        else
        {
          curIntensity = 0.0f;
          active = false;
        }

        return curIntensity;
      }

      struct motor
      {
        public System.Collections.Generic.List<KeyFrame> KeyFrames;
      }

      private motor [] motors = new motor [2];
    }

    class joyData
    {
      public PlayerIndex index;
      public GamePadState currentState;
      public GamePadState previousState;
      public bool [] ButtonHit;
      /// <summary>
      /// Static, so one set of ten slots is shared by all four pads, and events are told apart by
      /// their PlayerIndex. Each constructor call refills it with fresh events.
      /// </summary>
      public static RumbleEvent [] rumbleEventBuffer = new RumbleEvent [maxRumbleEvents];

      public joyData (PlayerIndex index)
      {
        this.index = index;
        currentState = GamePad.GetState (index);
        previousState = currentState;
        ButtonHit = new bool [kiJoyPadButtonCount];

        for (int i = 0; i < maxRumbleEvents; i++)
        {
          rumbleEventBuffer [i] = new RumbleEvent ();
        }
      }

      public void update (int msLapsed)
      {
        // Keeping the previous snapshot is what lets a hit be detected as a transition.
        previousState = currentState;
        currentState = GamePad.GetState (index);

        if (currentState.IsConnected)
        {
          foreach (var button in buttonConverter)
          {
            Buttons realButton = (Buttons)button.Key;
            bool isDown = currentState.IsButtonDown (realButton);
            bool isUp = previousState.IsButtonUp (realButton);

            // A hit needs the button down now and up in the previous snapshot. Holding the button
            // makes the flag false again on the next update.
            if ( isDown && isUp != false)
            {
              ButtonHit [button.Value - 1] = true;
            }
            else
            {
              ButtonHit [button.Value - 1] = false;
            }
          }

          {
            float leftIntensity = 0.0f, rightIntensity = 0.0f;
            int leftCount = 0, rightCount = 0;
            int i;
            for (i = 0; i < maxRumbleEvents; i++)
            {
              RumbleEvent curEvent = rumbleEventBuffer [i];
              // Only active events belonging to this pad advance their clocks, so a queued event's
              // time counts from its first update.
              if (curEvent.Active && index == curEvent.Index)
              {
                curEvent.UpdateTime (msLapsed);
                leftIntensity += curEvent.Rumble (RumbleMotor.Left, out bool activeL);
                if(activeL)
                  ++leftCount;

                rightIntensity += curEvent.Rumble (RumbleMotor.Right, out bool activeR);
                if(activeR)
                  ++rightCount;

                // Retires the slot once neither motor has a keyframe segment left.
                if(!activeL && !activeR)
                  curEvent.Active = false;
              }
            }
            // Averages over the events whose motor is active, so the result stays between the
            // smallest and largest sampled values. Left values 0.8 and 0.4 give 0.6, and an
            // inactive motor adds 0 without being counted.
            if (leftCount > 0)
              leftIntensity /= leftCount;
            if (rightCount > 0)
              rightIntensity /= rightCount;
            // Sent on every update while the pad is connected, so with no active events both
            // motors are set to zero.
            GamePad.SetVibration (index, leftIntensity, rightIntensity);
          }
        }
      }

      public void Rumble (RumbleStyle rumbleStyle)
      {
        // rumbleEventBufferIndex is a class-wide static, so the write position is shared across
        // pads and wraps from 9 back to 0.
        rumbleEventBuffer [rumbleEventBufferIndex++].New (rumbleStyle, index);
        if (rumbleEventBufferIndex == maxRumbleEvents)
        {
          rumbleEventBufferIndex = 0;
        }
      }
    }

    public enum RumbleMotor
    {
      Left, Right
    }

    /// <summary>
    /// Sizes the ButtonHit arrays and the rumble slot ring.
    /// </summary>
    const int kiJoyPadButtonCount = 17;
    const int maxRumbleEvents = 10;

    static int giPreviousMillisecs;
    static bool mbRumbleOn = true;
    static joyData [] joyDataArray = new joyData [4];
    /// <summary>
    /// Keys are XNA Buttons values as ints. Values are the 1–17 numbers used by Down's switch, and
    /// each value minus one is its ButtonHit index.
    /// </summary>
    static Dictionary<int, int> buttonConverter = new Dictionary<int, int> ();
    static int rumbleEventBufferIndex = 0;

    /// <summary>
    /// Call once before any member that uses joyDataArray or buttonConverter. A second call throws
    /// on the duplicate dictionary keys.
    /// </summary>
    internal static void Init ()
    {
      joyDataArray [0] = new joyData (PlayerIndex.One);
      joyDataArray [1] = new joyData (PlayerIndex.Two);
      joyDataArray [2] = new joyData (PlayerIndex.Three);
      joyDataArray [3] = new joyData (PlayerIndex.Four);

      buttonConverter.Add ((int)Buttons.A, 1);
      buttonConverter.Add ((int)Buttons.B, 2);
      buttonConverter.Add ((int)Buttons.X, 3);
      buttonConverter.Add ((int)Buttons.Y, 4);
      buttonConverter.Add ((int)Buttons.LeftShoulder, 5);
      buttonConverter.Add ((int)Buttons.RightShoulder, 6);
      buttonConverter.Add ((int)Buttons.Back, 7);
      buttonConverter.Add ((int)Buttons.Start, 8);
      buttonConverter.Add ((int)Buttons.LeftStick, 9);
      buttonConverter.Add ((int)Buttons.RightStick, 10);
      buttonConverter.Add ((int)Buttons.DPadUp, 11);
      buttonConverter.Add ((int)Buttons.DPadRight, 12);
      buttonConverter.Add ((int)Buttons.DPadDown, 13);
      buttonConverter.Add ((int)Buttons.DPadLeft, 14);
      buttonConverter.Add ((int)Buttons.LeftTrigger, 15);
      buttonConverter.Add ((int)Buttons.RightTrigger, 16);
      buttonConverter.Add ((int)Buttons.BigButton, 17);

      giPreviousMillisecs = BliXNA.MilliSecs ();
    }
  }
}
