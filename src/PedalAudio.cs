/*
 * Plays the attached AudioSource whenever a collider on layer 13 enters this trigger.
 */
using UnityEngine;

public class PedalAudio : MonoBehaviour
{
	private AudioSource m_pedalSound;

	// Use this for initialization
	void Start ()
	{
		m_pedalSound = GetComponent<AudioSource>();
	}

	private void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.layer == 13)
		{
			m_pedalSound.Play();
		}
	}
}
