// Stand-in for Unity's UnityEngine.AudioSource (engine not available headless): holds its values; a source "plays"
// until its clip's length has passed in game time (for ever when looping). No sound is made.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        float startedAt;
        bool playing;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool isPlaying => playing && (loop || Time.time < startedAt + (clip != null ? clip.length : 0f));
        public void Play() { playing = true; startedAt = Time.time; }
        public void PlayDelayed(float delay) { playing = true; startedAt = Time.time + delay; }
        public void Stop() { playing = false; }
        public void Pause() { playing = false; }
    }
}
