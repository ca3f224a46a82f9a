// Stand-in for the Unity engine: audio (plays nothing, keeps its state) and Animator (keeps parameters, plays no clips).
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        // Seconds; 0 = unknown, a playing source then plays until stopped.
        public float length { get; set; }
    }

    public sealed class AudioSource : Behaviour
    {
        private bool _playing;
        private float _startTime;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool mute { get; set; }
        public bool loop { get; set; }
        public bool ignoreListenerVolume { get; set; }

        public bool isPlaying => _playing && (loop || clip == null || clip.length <= 0f || Time.realtimeSinceStartup < _startTime + clip.length);

        public void Play()
        {
            _playing = true;
            _startTime = Time.realtimeSinceStartup;
        }

        public void Stop()
        {
            _playing = false;
        }

        public void PlayOneShot(AudioClip clip)
        {
        }
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
    }

    // No clips play, so no state is ever current.
    public struct AnimatorStateInfo
    {
        public bool IsName(string name) => false;
    }

    public class Animator : Behaviour
    {
        private readonly HashSet<string> _triggers = new HashSet<string>();
        private readonly Dictionary<string, float> _floats = new Dictionary<string, float>();
        private readonly Dictionary<int, float> _layerWeights = new Dictionary<int, float>();

        public IReadOnlyCollection<string> Triggers => _triggers;
        public string LastTrigger { get; private set; }

        public void SetTrigger(string name)
        {
            _triggers.Add(name);
            LastTrigger = name;
        }

        public void SetFloat(string name, float value) => _floats[name] = value;
        public float GetFloat(string name) => _floats.TryGetValue(name, out float v) ? v : 0f;
        public void SetLayerWeight(int layerIndex, float weight) => _layerWeights[layerIndex] = weight;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => default;
    }
}
