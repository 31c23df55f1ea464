using System.Collections.Generic;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;

namespace ElflandReloaded
{
    /// <summary>
    /// The sounds that are playing. Each Sound value plays at once as the XACT cue of the same name
    /// through Xna.Sounder, at options.sound_volume on the "Default" category; the three songs
    /// play through MediaPlayer at options.music_volume: 0 while the light is on, 1 in the dark,
    /// 2 on winning.
    /// </summary>
    public class sound_list_object
    {
        public const string SOUND_CATEGORY = "Default";
        public const string PITCH_VARIABLE = "Pitch";

        private List<Cue> cues = new List<Cue>();

        public void init()
        {
            Xna.Sounder.SetVolume(SOUND_CATEGORY, Global.options.sound_volume);
            init_music();
        }

        public void init_music()
        {
            MediaPlayer.IsRepeating = true;
            MediaPlayer.Volume = Global.options.music_volume;
        }

        public Cue play(short number)
        {
            Xna.Sounder.SetVolume(SOUND_CATEGORY, Global.options.sound_volume);
            Cue cue = Xna.Sounder.Play(((Sound)number).ToString());
            cues.Add(cue);
            return cue;
        }

        /// <summary>
        /// Plays the sound with the cue's pitch variable set, as the ouch sound is raised for Elfita.
        /// </summary>
        public void play_with_pitch(short number, float pitch)
        {
            play(number).SetVariable(PITCH_VARIABLE, pitch);
        }

        /// <summary>
        /// Per-frame housekeeping: lets go of the cues that have finished.
        /// </summary>
        public void play_all()
        {
            Xna.Sounder.Update();
            for (int c = cues.Count - 1; c >= 0; c--)
            {
                if (cues[c].IsStopped)
                {
                    cues[c].Dispose();
                    cues.RemoveAt(c);
                }
            }
        }

        /// <summary>
        /// Waits until the last sound played has finished.
        /// </summary>
        public void wait()
        {
            if (cues.Count > 0)
            {
                Cue cue = cues[cues.Count - 1];
                while (!cue.IsStopped)
                {
                    Xna.Sounder.Update();
                    System.Threading.Thread.Sleep(10);
                }
            }
        }

        /// <summary>
        /// Nothing plays while the music volume is 0.
        /// </summary>
        public void play_music(short number)
        {
            if (Global.options.music_volume > 0)
            {
                Song song = ElflandReloaded.Instance.LightSong;
                if (number == (short)Music.DARKMUS)
                {
                    song = ElflandReloaded.Instance.DarkSong;
                }
                else if (number == (short)Music.VICTORY)
                {
                    song = ElflandReloaded.Instance.WinSong;
                }
                MediaPlayer.Volume = Global.options.music_volume;
                MediaPlayer.Play(song);
            }
        }

        public void stop_music()
        {
            MediaPlayer.Stop();
        }

        public void restore()
        {
            foreach (Cue cue in cues)
            {
                cue.Stop(AudioStopOptions.Immediate);
                cue.Dispose();
            }
            cues.Clear();
            stop_music();
        }
    }
}
