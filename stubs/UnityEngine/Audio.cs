// A stand-in for the Unity engine: audio clips, and audio sources that hand what they play to the
// stand-in's audio device, a list that the host reads (Host.played).
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip, float volumeScale = 1) => Host.played.Add((clip, volumeScale * AudioListener.volume));
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1;
    }
}
