// Plain stand-in of Unity's API for running the game without the engine: Animation (timed placeholder clips), Animator, sprites, textures, collider, audio (nothing is drawn or heard).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length { get; set; } = Animation.DefaultClipLength;
    }

    /// <summary>A clip's playback: time advances with scaled time while enabled.</summary>
    public sealed class AnimationState
    {
        double baseTime, since;
        bool on;
        internal AnimationState(string name, float length) { this.name = name; this.length = length; }
        public string name { get; }
        public float length { get; }
        public float speed { get; set; } = 1f;
        public bool enabled
        {
            get => on;
            set { if (on == value) return; baseTime = time; since = Time.timeD; on = value; }
        }
        public float time
        {
            get => (float)(on ? baseTime + (Time.timeD - since) * speed : baseTime);
            set { baseTime = value; since = Time.timeD; }
        }
        public float normalizedTime { get => length > 0 ? time / length : 0f; set => time = value * length; }
    }

    /// <summary>Clips are placeholders: any name plays, for its AddClip length or DefaultClipLength seconds; isPlaying until then.</summary>
    public sealed class Animation : Behaviour
    {
        /// <summary>Host-facing: the length of a clip nobody gave (seconds).</summary>
        public static float DefaultClipLength = 1f;
        public AnimationClip clip { get; set; }
        [NonSerialized] Dictionary<string, AnimationState> states;
        [NonSerialized] Dictionary<string, float> lengths;

        public AnimationState this[string name]
        {
            get
            {
                states ??= new Dictionary<string, AnimationState>();
                if (!states.TryGetValue(name, out AnimationState s))
                {
                    float length = lengths != null && lengths.TryGetValue(name, out float l) ? l : clip != null && clip.name == name ? clip.length : DefaultClipLength;
                    states[name] = s = new AnimationState(name, length);
                }
                return s;
            }
        }
        public void AddClip(AnimationClip clip, string newName) { (lengths ??= new Dictionary<string, float>())[newName] = clip.length; states?.Remove(newName); }
        public bool Play() => Play(clip != null ? clip.name : "");
        public bool Play(string animation)
        {
            foreach (AnimationState s in AllStates()) s.enabled = false;
            AnimationState st = this[animation];
            st.time = 0f;
            st.enabled = true;
            return true;
        }
        public void CrossFade(string animation, float fadeLength = 0.3f) => Play(animation);
        public void Stop() { foreach (AnimationState s in AllStates()) { s.enabled = false; s.time = 0f; } }
        public bool isPlaying => AllStates().Any(s => s.enabled && s.time < s.length);
        /// <summary>Nothing to draw.</summary>
        public void Sample() { }
        IEnumerable<AnimationState> AllStates() => states == null ? Enumerable.Empty<AnimationState>() : states.Values.ToArray();
    }

    /// <summary>Records what it is asked to play; no state machine.</summary>
    public sealed class Animator : Behaviour
    {
        [NonSerialized] public readonly List<string> played = new List<string>();
        public void Play(string stateName) => played.Add(stateName);
    }

    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, DXT1 = 10, DXT5 = 12 }

    public class Texture2D : Object
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }
        public int width { get; }
        public int height { get; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
            => new Sprite { texture = texture, rect = rect, name = texture != null ? texture.name : "" };
    }

    public class SpriteRenderer : Component
    {
        public bool enabled { get; set; } = true;
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public string sortingLayerName { get; set; } = "Default";
    }

    public class BoxCollider2D : Behaviour
    {
        public Vector2 size { get; set; } = Vector2.one;
    }

    public class AudioClip : Object { }

    /// <summary>Plays nothing; keeps its settings.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool mute { get; set; }
        public float volume { get => vol; set => vol = Mathf.Clamp01(value); }
        float vol = 1f;
        public void Play() { }
        public void Stop() { }
        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
    }
}
