/*
 * Controls the scene's sound by tag: each TaggedSource pairs a tag with an AudioSource, and Play,
 * SetVolume and StopAllMusic act on every source that has the matching tag.
 */
using UnityEngine;

/// <summary>
/// Plays the scene's AudioSources by tag.
/// </summary>
public class AudioManager : MonoBehaviour {

    public enum eAudioTag {
        Music,
        Error,
        Pop,
        Coin
    }

    [System.Serializable]
    public class TaggedSource {
        public eAudioTag m_tag;
        public AudioSource m_source;
    }

    /// <summary>
    /// Several sources can share a tag; a tag with no sources makes the calls do nothing.
    /// </summary>
    public TaggedSource[] m_sources;

    void Awake() {
        // Registers itself with the game-wide singleton so that other code can reach the sounds of
        // the current scene.
        GameManager.Instance.m_audioManager = this;
    }

    public void Play(eAudioTag tag) {
        for (int i = 0; i < m_sources.Length; i++) {
            if (m_sources[i].m_tag == tag) {
                m_sources[i].m_source.Play();
            }
        }
    }

    public void SetVolume(eAudioTag tag, float value) {
        for (int i = 0; i < m_sources.Length; i++) {
            if (m_sources[i].m_tag == tag) {
                m_sources[i].m_source.volume = value;
            }
        }
    }

    public void StopAllMusic() {
        for (int i = 0; i < m_sources.Length; i++) {
            if (m_sources[i].m_tag == eAudioTag.Music) {
                m_sources[i].m_source.Stop();
            }
        }
    }
}
