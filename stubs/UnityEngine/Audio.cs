// Stand-ins for UnityEngine.AudioClip and AudioSource. No sound: a source holds its settings and whether it plays.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        // Clips are placeholders one second long.
        public float length => 1f;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public float time { get; set; }

        // Playing from Play (or PlayDelayed) until Stop; with no clip nothing plays, as in Unity.
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = clip != null; }
        public void PlayDelayed(float delay) { Play(); }
        public void Stop() { isPlaying = false; time = 0f; }
    }
}
