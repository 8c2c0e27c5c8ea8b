/*
 * Tracks one player's seat: which gamepad they use, their lives, whether they are active, and a
 * cooldown after a kill before they can rejoin. Join activates the player with 4 lives. Kill
 * deactivates them and starts a 60-tick timer that Update counts down, and AbleToJoin turns true
 * at zero. IsUnplugged flags an active player whose pad is unavailable.
 */
using System;
using Microsoft.Xna.Framework;
using XnaGamepad;
using GarveNo;

namespace Platypus
{
    public class Player
    {
        /// <summary>
        /// Counted down once per Update call, so one second assumes 60 updates per second.
        /// </summary>
        private const int kiKillTimerDuration = 60 ;  // 1 Sec

        private PlayerIndex playerIndex = 0;

        private int liLives = 0;
        private bool mbIsActive = false;

        private int miKillTimer = 0;        

        public PlayerIndex PlayerIndex
        {
            get { return playerIndex; }
        }

        public void Update()
        {
            if (miKillTimer > 0)
            {
                miKillTimer--;
            }
        }

        public bool AbleToJoin
        {
            get
            {
                return (miKillTimer == 0);
            }
        }

        public void Join(PlayerIndex playerIndex)
        {
            this.playerIndex = playerIndex;
            mbIsActive = true;
            liLives = 4;
        }

        public bool IsUnplugged()
        {
            bool rbUnplugged = false;

            if (mbIsActive && Joy.Type(playerIndex ) == (int)EJoystickType.Unavailable)
            {
                rbUnplugged = true;
            }

            return rbUnplugged;
        }

        public int Lives
        {
            get { return liLives; }

            set
            {
                liLives = value;
                // Zero lives leaves the player active; only going negative ends play.
                if (liLives < 0)
                {
                    mbIsActive = false;
                }
            }
        }

        public bool IsActive
        {
            get { return mbIsActive; }
        }

        public void Kill()
        {
            liLives = 0;
            mbIsActive = false;
            miKillTimer = kiKillTimerDuration;
        }
    }
}
