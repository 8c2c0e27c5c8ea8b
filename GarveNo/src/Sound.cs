using System;
using System.Collections.Generic;

#if iWindowsForms
using System.Windows.Forms;
#endif



using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;

using GarveNo;

namespace GarveNo
{
    public class Sound
    {
        public static int soundsCreated = 0;

        private const int maxSounds = 10;
        private static bool freeChannels = true;
        private static Sound.Channel[] channelBuffer = new Sound.Channel[maxSounds];
        private static int bufferIndex = 0;
        public static AudioEngine audioEngine;
        public static WaveBank waveBank;
        public static SoundBank soundBank;
        private static int miChannelsFinishedCount;

        public static void Init(string audioEngineName, string waveBankName, string soundBankName)
        {
            string path = BliXNA.gmContent.RootDirectory + "//" + audioEngineName;
            audioEngine = new AudioEngine(path);
            waveBank = new WaveBank(audioEngine, BliXNA.gmContent.RootDirectory + "//" + waveBankName);
            soundBank = new SoundBank(audioEngine, BliXNA.gmContent.RootDirectory + "//" + soundBankName);
        }

        static bool musicLoaded = false;
        static int soundInstanceCount = 0;
        const int kiMaxSoundInstances = 290;
        static int miDefaultSoundInstance = 8;

        static Dictionary<int, sound> mdSounds = new Dictionary<int, sound>();
        static int soundsCreatedCount = 0;
        internal static void update()
        {
            miChannelsFinishedCount = 0;
            foreach (KeyValuePair<int, Channel> c in mdChannels)
            {
                if (c.Value.Update())
                {
                    maChannelsFinished[miChannelsFinishedCount] = c.Key;
                    miChannelsFinishedCount++;
                }
            }
            if (miChannelsFinishedCount > 0)
            {
                int i;
                int ichannel;
                Sound.Channel c;
                for (i = 0; i < miChannelsFinishedCount; i++)
                {
                    ichannel = maChannelsFinished[i];
                    c = mdChannels[ichannel];
                    c.Dispose();
                    mdChannels.Remove(ichannel);
                }
            }

            if (audioEngine != null)
            {
                audioEngine.Update();
            }
        }

        public static int DefaultInstanceCount
        {
            set
            {
                miDefaultSoundInstance = value;
            }
        }

        public static int Load(string filename)
        {
            return Load(filename, false, false, miDefaultSoundInstance);
        }

        public static int Load(string filename, bool loop)
        {
            return Load(filename, loop, false, miDefaultSoundInstance);
        }

        public static int Load(string filename, bool loop, bool music)
        {
            return Load(filename, loop, music, miDefaultSoundInstance);
        }

        public static int Load(string filename, bool loop, bool music, int soundInstances)
        {
            sound s = new sound(BliXNA.contentPathAdd() + BliXNA.removeFileExtension(filename), loop, music, soundInstances);
            if (music)
            {
                //Don't load multiple music
                if (!musicLoaded)
                {
                    musicLoaded = true;
                    soundInstanceCount++;
                }
            }
            else
            {
                soundInstanceCount += soundInstances;
            }

            if (soundInstanceCount > kiMaxSoundInstances)
            {
                int over = soundInstanceCount;
                soundInstanceCount -= music ? 0 : soundInstances; // not loaded, so later loads still fit
                throw new Exception("Max possible sound instances is over the limit (" + over + "/" + kiMaxSoundInstances + "). You must reduce the amount of sound effect instances allowed when loading.");
            }
            assignSoundID(s);

            return s.index;
        }

        internal static void assignSoundID(sound sound)
        {
            int index = soundsCreatedCount;
            soundsCreatedCount++;
            mdSounds.Add(index, sound);
            sound.index = index;
        }

        internal static void assignChannelID(Channel channel)
        {
            int index = channelsCreatedCount;
            channelsCreatedCount++;
            mdChannels.Add(index, channel);
            channel.Index = index;
        }

        public static void Loop(int sound_variable)
        {
            sound s = mdSounds[sound_variable];
            s.Loop = true;
        }

        public static void Volume(int sound_variable, float volume)
        {
            sound s = mdSounds[sound_variable];
            s.VolumeDefault = volume;
        }

        static Dictionary<int, Sound.Channel> mdChannels = new Dictionary<int, Sound.Channel>();
        static int channelsCreatedCount = 0;
        static int[] maChannelsFinished = new int[256];
        public class Channel
        {
            internal sound sound;
            Cue cue;
            bool playing;
            float volume = 1;
            float pitch;
            float pan;
            float depth = 1;
            bool paused;
            int index;

            public int Index
            {
                get { return index; }
                set { index = value; }
            }

            public Channel(sound sound)
            {
                this.sound = sound;
                cue = sound.getCue();
            }

            public void Dispose()
            {
                if (cue != null)
                {
                    cue.Dispose();
                }
            }

            public void SetSound(sound sound)
            {
                this.sound = sound;
                cue = sound.getCue();

                pitch = 0;
                pan = 0;
                volume = 1;
                depth = 1;
            }

            public void Play()
            {
                sound.Play(cue, volume, pitch, pan);
                soundsCreated++;
                playing = true;
            }

            public void Resume()
            {
                if (!paused)
                {
                    Play();
                }
                else
                {
                    sound.Resume(cue);
                }
                paused = false;
            }
            
            public void Pause()
            {
                sound.Pause(cue);
                paused = true;
            }

            public void Stop()
            {
                sound.Stop(cue);
                paused = false;
                playing = false;
            }

            public bool Playing
            {
                get { return playing; }
            }

            public bool Paused
            {
                get { return paused; }
            }

            public float Pitch
            {
                get { return (pitch); }
                set
                {
                    pitch = value;
                    sound.Pitch(cue, pitch);
                    
                }
            }

            public float Pan
            {
                get { return (pan); }
                set
                {
                    pan = value;
                    sound.Pan(cue, pan);
                }
            }

            public float Volume
            {
                get { return (volume); }
                set
                {
                    volume = value;
                    sound.Volume(cue, volume);
                }
            }

            public float Depth
            {
                get { return (depth); }
                set { depth = value; }
            }

            /// <summary>
            /// Needed to check if a channel has finished playing and free it up.
            /// </summary>
            /// <returns>Return if the sound has finished playing</returns>
            public bool Update()
            {
                if (sound.Loop && playing) // a stopped loop is finished
                {
                    return (false);
                }
                if (cue == null)
                {
                    return (false);
                }
                if (cue.IsPlaying)
                {
                    return (false);
                }
                return (true);
            }
        }

        // Function related to providing a Sound Channel object

        public static void ChannelVolume(int channel, float volume)
        {
            Channel c = mdChannels[channel];
            c.Volume = volume;
        }

        public static void ChannelPitch(int channel, int pitch)
        {
            Channel c = mdChannels[channel];

            //XNA pitch is represented -1.0f to 1.0f, with c.Pitch 0f being no pitch modification.

            int basePitch = 22000;
            int minPitch = basePitch / 2;
            int maxPitch = basePitch * 2;

            float newpitch = 0;

            //Don't allow the pitch to go too low.
            if (pitch < minPitch)
            {
                pitch = minPitch;
            }

            //Don't allow the pitch to go too high.
            if (pitch > maxPitch)
            {
                pitch = maxPitch;
            }

            //When the pitch val is equal to basePitch, the result is c.Pitch at 0f, which is no pitch modification.
            if (pitch < basePitch)
            {
                //When the pitch val is equal to minPitch, the result is c.Pitch at -1.0f, which is the lowest pitch.
                newpitch = ((pitch - minPitch * 1f) / (basePitch - minPitch * 1f));
                newpitch -= 1f;
            }
            else if (pitch > basePitch)
            {
                //When the pitch val is equal to maxPitch, the result is c.Pitch at 1.0f, which is the highest pitch.
                newpitch = ((pitch - basePitch * 1f) / (maxPitch - basePitch * 1f));
            }

            c.Pitch = newpitch;
        }

        public static void ChannelPitch(int channel, float pitch)
        {
            Channel c = mdChannels[channel];
            c.Pitch = pitch;
        }

        public static int Play(int pSound)
        {
            Channel c = new Channel(mdSounds[pSound]);

            assignChannelID(c);
            c.Play();

            return c.Index;
        }

        public static int Play(int pSound, int channel)
        {
            sound s = mdSounds[pSound];
            Channel c = mdChannels[channel];
            c.SetSound(s);
            c.Play();

            return channel;
        }

        public static void Stop(int pSound)
        {
            foreach (Channel c in mdChannels.Values)
            {
                if (c.sound == mdSounds[pSound])
                {
                    c.Stop();
                }
            }
        }

        /// <summary>
        /// Prepares a channel for the sound without playing it, reusing a small ring of channels. 
        /// Call Play() on the returned channel later on.
        /// </summary>
        public static Channel CueSound(int pSound)
        {
            sound s = mdSounds[pSound];

            Channel c;
            if (freeChannels)
            {
                c = new Channel(s);
                channelBuffer[bufferIndex] = c;
                bufferIndex++;
            }
            else
            {
                c = channelBuffer[bufferIndex];
                c.SetSound(s);
                bufferIndex++;
            }
            if (bufferIndex == maxSounds)
            {
                bufferIndex = 0;
                freeChannels = false;
            }

            return (c);
        }

        public static void StopChannel(int channel)
        {
            Channel c = mdChannels[channel];
            c.Stop();
        }

        public static void PauseChannel(int channel)
        {
            Channel c = mdChannels[channel];
            c.Pause();
        }

        public static void Free(int sound)
        {
            Stop(sound);
            if (mdSounds[sound].song == null) soundInstanceCount -= mdSounds[sound].instances; // music is counted once for all
            mdSounds.Remove(sound);
        }

        public static bool ChannelPlaying(Channel channel)
        {
            return (channel.Playing);
        }

        public static void SetChannelRate(Channel channel, float rate)
        {
            if (rate < 1.0f)
            {
                if (rate < .5)
                {
                    rate = .5f;
                }
                channel.Pitch = -1f + ((rate - .5f) * 2); ;
                return;
            }

            if (rate > 2.0f)
            {
                rate = 2;
            }
            channel.Pitch = rate - 1;
        }

        public static void SetChannelPan(Channel channel, float pan)
        {
            channel.Pan = pan;
        }

        public static void SetChannelVolume(Channel channel, float volume)
        {
            channel.Volume = volume;
        }

        public static void SetChannelDepth(Channel channel, float depth)
        {
            channel.Depth = depth;
        }

        public static void ChannelResume(Channel channel)
        {
            channel.Resume();
        }
    }
}
