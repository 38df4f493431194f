// A plain stand-in for the Unity engine, its UI and TextMesh Pro: assets and the components that the scripts in src/
// use. Nothing is drawn or heard: sounds and animation triggers print a line, and UI parts hold what is set.
using System;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) => this.text = text;
    }

    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
        public float length { get; }

        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public float volume = 1;
        private double playingUntil;

        public bool isPlaying => Engine.clock < playingUntil;

        public void Play()
        {
            playingUntil = Engine.clock + clip.length;
            Console.WriteLine("sound: " + clip.name + " (volume " + volume + ")");
        }
    }

    public class Animator : Component
    {
        /// <summary>
        /// The state that the scene gives it; no animation plays, so triggers leave it as it is.
        /// </summary>
        public string state;
        public void SetTrigger(string name) => Console.WriteLine("animation: " + name + " on " + gameObject.name);
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { state = state };
    }

    public struct AnimatorStateInfo
    {
        internal string state;
        public bool IsName(string name) => name == state;
    }

    public class BoxCollider2D : Component
    {
        public Vector2 size;
        public bool OverlapPoint(Vector2 point) =>
            Math.Abs(point.x - transform.position.x) <= size.x / 2 && Math.Abs(point.y - transform.position.y) <= size.y / 2;
    }

    public class Canvas : Component
    {
    }
}

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Sprite sprite;
    }

    public class Slider : Component
    {
        public float value;
        public float maxValue = 1;
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Component
    {
        public string text = "";
    }
}
