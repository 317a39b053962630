// Stand-in for the Unity engine's animation, sound and rendering: state holders that draw and play
// nothing. Only what the project's scripts call.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Loop = 2 }

    public class AnimationClip : Object
    {
        public float length = 1;
    }

    public class AnimationState
    {
        public string name;
        public AnimationClip clip;
        public float speed = 1;
    }

    // A clip plays for its length / speed, then the queued one starts.
    public class Animation : Behaviour
    {
        public WrapMode wrapMode;
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        AnimationState playing;
        string queued;
        float time;

        public void AddClip(AnimationClip clip, string newName) { states[newName] = new AnimationState { name = newName, clip = clip }; }
        public AnimationState this[string name] { get { AnimationState s; return states.TryGetValue(name, out s) ? s : null; } }
        public string playingClip { get { return playing == null ? null : playing.name; } }

        public bool Play(string animation)
        {
            if (this[animation] == null)
            {
                Debug.LogWarning("Animation " + name + " has no clip " + animation);
                return false;
            }
            queued = null;
            if (playing != this[animation]) time = 0;
            playing = this[animation];
            return true;
        }

        /// <summary>
        /// Unlike Unity, which blends into the new clip over a fade time, this stub switches to it
        /// at once through Play.
        /// </summary>
        public void CrossFade(string animation) { Play(animation); }

        public void CrossFadeQueued(string animation)
        {
            if (playing == null) Play(animation);
            else queued = animation;
        }

        public bool IsPlaying(string name) { return playing != null && playing.name == name; }

        internal void Advance(float deltaTime)
        {
            if (playing == null) return;
            time += deltaTime * playing.speed;
            if (time < playing.clip.length) return;
            playing = null;
            if (queued != null) Play(queued);
        }
    }

    public class Animator : Behaviour
    {
        public float speed = 1;
        /// <summary>
        /// Empty in this stub; Unity sets the named trigger parameter on the animator.
        /// </summary>
        public void SetTrigger(string name) { }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;
        public bool playOnAwake = true;
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void Pause() { isPlaying = false; }
        /// <summary>
        /// Empty in this stub, so nothing is played; Unity plays the clip once.
        /// </summary>
        public void PlayOneShot(AudioClip clip) { }
    }

    public class Texture : Object
    {
    }

    public class Material : Object
    {
        public Texture mainTexture;

        public void SetTexture(string propertyName, Texture texture)
        {
            if (propertyName == "_MainTex") mainTexture = texture;
        }
    }

    public class Renderer : Component
    {
        public Material[] materials = new Material[0];
    }
}
