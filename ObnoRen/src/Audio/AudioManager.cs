/*
 * Plays the sound effects and the looping music cues from the content folder "Sounds".
 */
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;

namespace ObnoRen.Audio
{
    public class AudioManager
    {
        /// <summary>
        /// The music cues by index.
        /// </summary>
        static readonly string[] cues = { "Music" };

        ContentManager content;
        SoundEffectInstance music;

        public AudioManager(ContentManager content)
        {
            this.content = content;
        }

        public void PlayEffect(string name)
        {
            content.Load<SoundEffect>("Sounds/" + name).Play();
        }

        /// <summary>
        /// Plays one music cue in a loop, in place of the one playing.
        /// </summary>
        public void PlayCue(int index)
        {
            StopMusic();
            music = content.Load<SoundEffect>("Sounds/" + cues[index]).CreateInstance();
            music.IsLooped = true;
            music.Play();
        }

        public void StopMusic()
        {
            if (music != null)
            {
                music.Stop();
            }
        }
    }
}
