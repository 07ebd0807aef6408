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
        internal AnimationState(float length) { this.length = length; }
        public float length { get; }
        public bool enabled
        {
            get => on;
            set { if (on == value) return; baseTime = time; since = Time.timeD; on = value; }
        }
        public float time
        {
            get => (float)(on ? baseTime + (Time.timeD - since) : baseTime);
            set { baseTime = value; since = Time.timeD; }
        }
    }

    /// <summary>Clips are placeholders: any name plays, for its AddClip length or DefaultClipLength seconds; isPlaying until then.</summary>
    public sealed class Animation : Behaviour
    {
        /// <summary>Host-facing: the length of a clip nobody gave (seconds).</summary>
        public static float DefaultClipLength = 1f;
        [NonSerialized] Dictionary<string, AnimationState> states;
        [NonSerialized] Dictionary<string, float> lengths;

        public AnimationState this[string name]
        {
            get
            {
                states ??= new Dictionary<string, AnimationState>();
                // Any unknown name gets a new state here, with its AddClip length or
                // DefaultClipLength. Unity's indexer gives null for a clip the Animation does not
                // have.
                if (!states.TryGetValue(name, out AnimationState s))
                {
                    float length = lengths != null && lengths.TryGetValue(name, out float l) ? l : DefaultClipLength;
                    states[name] = s = new AnimationState(length);
                }
                return s;
            }
        }
        public void AddClip(AnimationClip clip, string newName) { (lengths ??= new Dictionary<string, float>())[newName] = clip.length; states?.Remove(newName); }
        public bool Play() => Play("");
        public bool Play(string animation)
        {
            foreach (AnimationState s in AllStates()) s.enabled = false;
            AnimationState st = this[animation];
            st.time = 0f;
            st.enabled = true;
            // This always reports success, even for an unknown name. In Unity, Play returns false
            // when no clip of that name exists.
            return true;
        }
        /// <summary>
        /// fadeLength is ignored, and the clip starts at once as with Play. Unity blends into the
        /// clip over fadeLength seconds.
        /// </summary>
        public void CrossFade(string animation, float fadeLength = 0.3f) => Play(animation);
        public void Stop() { foreach (AnimationState s in AllStates()) { s.enabled = false; s.time = 0f; } }
        public bool isPlaying => AllStates().Any(s => s.enabled && s.time < s.length);
        /// <summary>Nothing to draw.</summary>
        public void Sample() { }
        IEnumerable<AnimationState> AllStates() => states == null ? Enumerable.Empty<AnimationState>() : states.Values.ToArray();
    }

    /// <summary>Plays nothing; no state machine.</summary>
    public sealed class Animator : Behaviour
    {
        public void Play(string stateName) { }
    }

    public enum TextureFormat { DXT1 = 10 }

    public class Texture2D : Object
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }
        public int width { get; }
        public int height { get; }
    }

    public class Sprite : Object
    {
        public Rect rect { get; private set; }
        public Texture2D texture { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
            => new Sprite { rect = rect, texture = texture, name = texture != null ? texture.name : "" };
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite { get; set; }
        public string sortingLayerName { get; set; } = "Default";
    }

    public class BoxCollider2D : Behaviour { }

    public class AudioClip : Object { }

    /// <summary>Plays nothing; keeps its settings.</summary>
    public class AudioSource : Behaviour
    {
        public bool mute { get; set; }
        public void PlayOneShot(AudioClip clip) { }
    }
}
