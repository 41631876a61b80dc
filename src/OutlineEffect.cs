using UnityEngine;
using UnityEngine.UI;

public class OutlineEffect : MonoBehaviour
{

	private Outline m_outline;
	private float m_timer;

	public float m_delay = 0.25f;

	// Use this for initialization
	void Start ()
	{
		m_outline = GetComponent<Outline>();
	}
	
	// Update is called once per frame
	void Update ()
	{
		m_timer += Time.deltaTime;

		// Toggles the outline every m_delay seconds, which makes it blink.
		if (m_timer > m_delay)
		{
			m_timer = 0;
			m_outline.enabled = !m_outline.enabled;
		}
	}
}
