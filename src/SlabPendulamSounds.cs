/*
 * Exposes two methods, one playing the swing audio source and one the swing-back source.
 */
using UnityEngine;

public class SlabPendulamSounds : MonoBehaviour
{
    public AudioSource m_swing;
    public AudioSource m_swingBack;

    public void PlaySwing()
    {
        m_swing.Play();
    }

    public void PlaySwingBack()
    {
        m_swingBack.Play();
    }
}
