// Stand-in for the game engine (not the engine itself): AudioSource, Animator and the particle emitter.
// No sound, clips or animation: they keep the state the scripts set and read.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        float m_volume = 1f;
        bool playing, wasOn;

        public float volume { get => m_volume; set => m_volume = Mathf.Clamp01(value); }
        public bool playOnAwake { get; set; }
        public bool isPlaying => playing && On;

        bool On => m_enabled && !m_go.held && m_go.activeInHierarchy;

        // A disabled source or one on an inactive object does not play.
        public void Play() { if (On) playing = true; }
        public void Stop() { playing = false; }

        internal override void Refresh()
        {
            bool on = On;
            if (on && !wasOn && playOnAwake) playing = true;
            if (!on) playing = false;
            wasOn = on;
        }

        internal override void ResetCopy() { playing = wasOn = false; }
    }

    public class Animator : Behaviour
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();

        public float speed { get; set; } = 1f;

        public void SetInteger(string name, int value) { parameters[name] = value; }
        public int GetInteger(string name) => parameters.TryGetValue(name, out object v) && v is int i ? i : 0;
    }

    [Obsolete("EllipsoidParticleEmitter is part of the legacy particle system")]
    public class EllipsoidParticleEmitter : Component
    {
        public bool emit { get; set; } = true;
    }
}
