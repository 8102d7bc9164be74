// Stand-in for the Unity engine: the built-in components and assets the scripts use. Nothing is
// drawn or heard; each keeps the values set on it.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Sprite : Object
    {
    }

    public class Material : Object
    {
        public Material(string name)
        {
            this.name = name;
        }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public float pitch = 1;
        public float spatialBlend;
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class ParticleSystem : Component
    {
        public float time;
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }
        public void Pause() { isPlaying = false; }
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) { return bools.TryGetValue(name, out bool value) && value; }
    }

    public class Camera : Behaviour
    {
        public static Camera main
        {
            get { return PlayerLoop.ActiveObjects().Select(go => go.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled); }
        }

        // The screen and the world share one plane here.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return position;
        }
    }

    public class Canvas : Behaviour
    {
        // Layout is not computed; sizes are what was set.
        public static void ForceUpdateCanvases()
        {
        }
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1;
        public bool blocksRaycasts = true;
    }
}
