using UnityEngine;

/// <summary>
/// Turns the object 180 degrees at m_speed degrees per second when activated, then releases the
/// cycle. It stays inactive for m_reactivateAfter seconds, sinking slowly and without a collider.
/// </summary>
public class Rotator : MonoBehaviour {

	public float m_speed = 1;
	public Vector3 m_axis = Vector3.up;
	public float m_lastActivateAt = -100;
	public float m_reactivateAfter = 30;
	/// <summary>
	/// The degrees still to turn in the current activation.
	/// </summary>
	private float m_rotateBy = 180;
	private SphereCollider m_collider;
	private Transform m_transform;
	private AudioSource m_rotateSound;
	private bool m_rotate;
	private Vector3 m_originalPosition;

	public void Activate()
	{
		m_lastActivateAt = Time.time;
		m_rotate = true;
		m_rotateBy = 180;
		m_rotateSound.Play();
	}

	void Start ()
	{
		m_collider = GetComponent<SphereCollider>();
		m_lastActivateAt = -100;
		m_transform = transform;
		m_originalPosition = transform.position;
		m_rotateSound = GetComponent<AudioSource>();
	}
	
	void Update () {

		if (m_rotate)
		{
			float r = Time.deltaTime * m_speed;
			m_rotateBy -= r;
			if (m_rotateBy <= 0)
			{
				m_rotateSound.Stop();
				GameManager.Instance.m_cycle.DetachFromRotator(this);
				m_rotate = false;
				// Cuts the last step so the total is exactly 180. With 5 degrees left and a step
				// of 8, m_rotateBy becomes -3 and r becomes 5.
				r += m_rotateBy;
			}
			m_transform.Rotate(m_axis, r);
		}

		// go down
		if (Time.time - m_lastActivateAt > m_reactivateAfter || m_rotate)
		{
			m_collider.enabled = true;
			m_transform.position = Vector3.Lerp(m_transform.position, m_originalPosition, Time.deltaTime);
		}
		else
		{
			m_collider.enabled = false;
			m_transform.position = Vector3.Lerp(m_transform.position, m_originalPosition - Vector3.up, Time.deltaTime*0.1f);
		}
	}
}
