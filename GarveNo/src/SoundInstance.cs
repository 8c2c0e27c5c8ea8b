using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;
using System.IO;
using Microsoft.Xna.Framework.Content;


// Wrapper for Xna Cue / Song Sound classes.
namespace GarveNo
{
    /// <summary>
    /// Sound storage class for loading sounds together with a few play defaults.
    /// </summary>
    public class sound
    {
        private Boolean mbLoop;
        private string soundName;
        private float volumeDefault = 1;
        
        private Boolean mbMusic;
        
        internal string file;
        internal int index;
        internal Song song;
        internal int instances;
        
        /// <summary>
        /// Sets whether the sound will loop on completion.
        /// </summary>
        public Boolean Loop { get { return mbLoop; } set { mbLoop = value; } }

        /// <summary>
        /// Default volume of sound (which can be scaled by 'Play' command.
        /// </summary>
        public float VolumeDefault { set { volumeDefault = value; } }



        /// <summary>
        /// Constructor for sound file.
        /// </summary>
        /// <param name="fileName">is the xact file path / name.</param>
		/// <param name="loop">Whether the sound should loop by default.</param>
		/// <param name="music">Whether the sound should be interpreted as music or not. (music doesn't take up mpc channels)</param>
        public sound(string fileName, Boolean loop, Boolean music, int maxInstances)
        {
            file = fileName;
            // The cue is looked up by file name alone, so "sfx/boom.wav" is played as cue "boom"
            // and the sound bank must use that name.
            soundName = Path.GetFileNameWithoutExtension(fileName);
            mbLoop = loop;
            mbMusic = music;
            instances = maxInstances;
            // Only music loads an asset here; a sound effect gets its cue from the sound bank on
            // demand.
            if (mbMusic) // if music treat file as Song asset.
            {
                song = BliXNA.gmContent.Load<Song>(fileName);
            }
        }

        /// <summary>
        /// Internal method for retreiving cue from cue object loaded with Initialize() command.
        /// </summary>
        internal Cue getCue()
        {
            // Music has no cue, so the cue passed to the other methods is ignored for music and
            // may be null.
            if (mbMusic) return null;

            if (Sound.soundBank == null) 
            {
                // Soundbank wasn't found, throw exception to notify.
                throw new Exception("Soundbank is null. Have you Initialized the Sound Class?");
            }
            else return Sound.soundBank.GetCue(soundName);
        }

        /// <summary>
        // Play sound once.
        /// </summary>
        public void Play()
        {
            // Full volume, pitch 0 (unchanged) and pan 0 (centre).
            Play(1.0f, 0.0f, 0.0f);
        }

        /// <summary>
        // Play sound with defined parameters.
        /// </summary>
        /// <param name="volume">Sets the volume to play back. (0.0 - 1.0)</param>
        /// <param name="pitch">Sets the pitch to play back. (-1.0 - 1.0, 0.0 unchanged)</param>
        public void Play(float volume, float pitch, float pan)
        {
            if(mbMusic)
            {
                // MediaPlayer is one shared player: set repeat before Play, and a new song
                // replaces whatever music was playing.
                MediaPlayer.IsRepeating = mbLoop;
                MediaPlayer.Play(song);
                return;
            }
            
            // Each call takes a fresh cue from the sound bank that is not kept here, so Stop,
            // Pause and Resume need a cue from elsewhere.
            Play(getCue(), volume, pitch, pan);
        }

        /// <summary>
        // Play sound with defined parameters.
        /// </summary>
        /// <param name="cue">The sound to play</param>
        /// <param name="volume">Sets the volume to play back. (0.0 - 1.0)</param>
        /// <param name="pitch">Sets the pitch to play back. (0.0 - 1.0)</param>
        public void Play(Cue cue, float volume, float pitch, float pan)
        {
            if (mbMusic)
            {
                MediaPlayer.IsRepeating = mbLoop;
                MediaPlayer.Play(song);
                return;
            }

            // Set pitch and volume and play same as as volume
            cue.SetVariable("Volume", volume * volumeDefault);
            cue.SetVariable("Pitch", pitch);
            Pan(cue, pan); // before Play too, so the pan can change while it plays

            // An unprepared cue or a volume of zero or less leaves the cue set up but not playing.
            if (cue.IsPrepared && volume > 0.0f)
            {
                cue.Play();
                Pan(cue, pan);
            }
        }

        /// <summary>
        // Resumes playing a sound.
        /// </summary>
        public void Resume(Cue cue)
        {
            if (mbMusic)
            {
                MediaPlayer.Resume();
                return;
            }
            
            cue.Resume();
        }

        /// <summary>
        // Stops playing a sound completly.
        /// </summary>
        public void Stop(Cue cue)
        {
            if (mbMusic)
            {
                // Stops whatever song MediaPlayer is playing, not only this one.
                MediaPlayer.Stop();
                return;
            }
            
            // Immediate cuts the sound off without a release tail.
            cue.Stop(AudioStopOptions.Immediate);
        }

        /// <summary>
        // Pauses playing a sound.
        /// </summary>
        public void Pause(Cue cue)
        {
            if (mbMusic)
            {
                MediaPlayer.Pause();
                return;
            }
            

            cue.Pause();
        }

        /// <summary>
        // Sets the playback volume.
        /// </summary>
        /// <param name="volume">Sets the volume to play back. (0.0 - 1.0)</param>
        public void Volume(Cue cue, float volume)
        {
            if (mbMusic)
            {
                // MediaPlayer volume is global, so this changes the level of all music.
                MediaPlayer.Volume = volume;

            }
            else
                cue.SetVariable("Volume", volume); ;
        }

        /// <summary>
        // Sets the playback pitch.
        /// </summary>
        /// <param name="pitch">Sets the pitch to play back. (0.0 - 1.0)</param>
        public void Pitch(Cue cue, float pitch)
        {
            if (mbMusic)
                return; // No action for music

            cue.SetVariable("Pitch", pitch);
        }

        /// <summary>
        // Sets the playback pan.
        /// </summary>
        /// <param name="pan">Sets the pan to play back. (-1.0 left - 1.0 right)</param>
        public void Pan(Cue cue, float pan)
        {
            // Pan must stay within -1..1, otherwise the square root below is NaN. For pan 0.6 the
            // emitter sits at (0.6, 0, -0.8), still one unit away.
            if (mbMusic)
                return; // No action for music

            // An emitter one unit away, pan units to the right of a listener facing forward.
            cue.Apply3D(new AudioListener(), new AudioEmitter { Position = new Vector3(pan, 0, -(float)Math.Sqrt(1 - pan * pan)) });
        }
    }
}
