// Stand-in for UnityEngine's AudioSource, ParticleSystem, Animator, Animation and Camera. Nothing
// plays or draws: Animator and Animation keep what they were asked to play, so tests can read it.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float volume { get; set; } = 1;
        public bool mute { get; set; }

        public void Play() { }
        public void PlayOneShot(AudioClip clip) { }
    }

    public class ParticleSystem : Component
    {
        public void Play() { }
    }

    public class Animator : Behaviour
    {
        // The state last asked for (stand-in only).
        public string playedState;

        public void Play(string stateName) { playedState = stateName; }
    }

    public class Animation : Behaviour
    {
        // The clip last asked for (stand-in only).
        public string playedClip;

        public bool Play(string animation)
        {
            playedClip = animation;
            return true;
        }
    }

    // Screen and world coordinates are the same: nothing is projected.
    public class Camera : Behaviour
    {
        static readonly Camera Fallback = new Camera();

        // The scene's first active camera, else a detached one.
        public static Camera main { get { return Object.FindObjectOfType<Camera>() ?? Fallback; } }

        public Vector3 WorldToScreenPoint(Vector3 position) { return position; }
        public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
    }
}
