using UnityEngine;

/// <summary>
/// Runs a timed lightning cycle. Over m_lightingInterval seconds the light and the loop volume
/// rise. The bolts then flash for m_lightingFor seconds. A character inside at the end makes the
/// cycle fall, and the timer starts again.
/// </summary>
public class Shocker : MonoBehaviour {

	public Transform[] m_lightning;
	public float m_lightingFor = 0.1f;
	public float m_lightingInterval = 5;
	public Light m_light;
	public AudioSource m_soundLoop;
	public AudioSource m_zap;
	private float m_lightingCastedAt;
	private bool m_onOff;
	private bool m_zapped;
	private bool m_charIn;

	void Start () {
		for (int i = 0; i < m_lightning.Length; ++i)
		{
			m_lightning[i].gameObject.SetActive(false);
		}
		m_lightingCastedAt = 0;
		m_zapped = false;
	}

	/// <summary>
	/// CharIn and CharOut keep m_charIn, which is read only when a discharge ends.
	/// </summary>
	public void CharIn()
	{
		m_charIn = true;
	}

	public void CharOut()
	{
		m_charIn = false;
	}

	void Update () {
		if (Time.time - m_lightingCastedAt >= m_lightingInterval)
		{
			// The zap sound plays once per discharge, and m_zapped is cleared when the discharge
			// ends.
			if (!m_zapped)
			{
				m_zapped = true;
				m_zap.Play();
			}

			for (int i = 0; i < m_lightning.Length; ++i)
			{
				if (m_onOff)
				{
				m_onOff = false;
					m_lightning[i].gameObject.SetActive(true);
				}
				else
				{
				m_onOff = true;
					m_lightning[i].gameObject.SetActive(false);
				}
			}

			// With an interval of 5 and a duration of 0.1, this runs from 5.1 seconds after the
			// last reset. It also resets the light and hides the bolts.
			if (Time.time - m_lightingCastedAt >= m_lightingInterval + m_lightingFor)
			{
				if (m_charIn)
				{
					GameManager.Instance.m_cycle.Fall();
				}
				m_zapped = false;
				m_light.intensity = 0;
				m_lightingCastedAt = Time.time;
				for (int i = 0; i < m_lightning.Length; ++i)
				{
					m_lightning[i].gameObject.SetActive(false);
				}
			}
		}
		else
		{
			// The light rises from 0 to 2 and the volume from 0 to 1. With an interval of 5, at
			// 2.5 seconds they are 1 and 0.5.
			m_light.intensity = (Time.time - m_lightingCastedAt)/m_lightingInterval*2;
			m_soundLoop.volume = (Time.time - m_lightingCastedAt)/m_lightingInterval;
		}
	}
}
