// Stand-in for Unity's audio (AudioSource, AudioClip): no sound is made; what was asked is recorded so it can be read back.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        [SerializeField] private float m_Length;

        public float length => m_Length;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, m_Length = frequency > 0 ? (float)lengthSamples / frequency : 0f };
        }
    }

    public sealed class AudioSource : Behaviour
    {
        [SerializeField] private float m_Volume = 1f;
        [NonSerialized] private List<AudioClip> _played;
        [NonSerialized] private bool _isPlaying;

        public float volume { get => m_Volume; set => m_Volume = Math.Clamp(value, 0f, 1f); }
        public bool isPlaying => _isPlaying;
        public IReadOnlyList<AudioClip> PlayedClips => _played ?? (IReadOnlyList<AudioClip>)Array.Empty<AudioClip>();

        /// <summary>
        /// Unlike Unity, no sound plays: volumeScale is ignored and a non-null clip is only added
        /// to PlayedClips.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (clip == null) return;
            (_played ??= new List<AudioClip>()).Add(clip);
            _isPlaying = true;
        }

        public void Stop() => _isPlaying = false;
    }
}
