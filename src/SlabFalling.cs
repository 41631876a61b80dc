using UnityEngine;

/// <summary>
/// Makes a slab fall after it is touched. The first tyre hit starts a shake. After m_timeToFall the
/// collider shrinks and physics takes over. Ground hits faster than 2 play a sound.
/// </summary>
public class SlabFalling : Slab {

	public Animator m_animator;
	public float m_timeToFall = 2f;
	public AudioSource m_shaking;
	public AudioSource m_fall;

	protected Rigidbody m_rigidbody;
	protected bool m_aboutToFall;

	public override void Start ()
	{
		m_rigidbody = GetComponent<Rigidbody>();
	}
	
	public override void Update () {
	
	}

	public override void OnCollisionEnter (Collision col)
	{
		// it hits the players
		if (!m_aboutToFall && col.gameObject.layer == Constants.LayerTyre)
		{
			m_aboutToFall = true;
			Invoke("ActivateRigidbody", m_timeToFall);
			m_animator.SetInteger("Shake", 1);
			m_shaking.Play();
		}
		// it hits the ground, make noise
		else if (col.gameObject.layer == Constants.LayerLevel)
		{
			if (col.relativeVelocity.magnitude > 2)
			{
				m_fall.Play();
			}
		}
	}

	private void ActivateRigidbody()
	{
		m_shaking.Stop();
		// The collider's transform is scaled down to 80% when the slab starts to fall.
		m_collider.transform.localScale = m_collider.transform.localScale * 0.8f;
		m_rigidbody.isKinematic = false;
		m_animator.SetInteger("Shake", 0);
	}
}
