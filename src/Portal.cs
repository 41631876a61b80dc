using UnityEngine;

/// <summary>
/// Moves a teleporter object through a portal. SetState starts each phase. In Attracting it plays a
/// sound and spins both ends. In Teleporting it hides the meshes, freezes the character animation
/// and plays a pop. Update eases the object to the entry and then the exit. At the exit it shows
/// the meshes again, releases the cycle and goes back to Idle at the saved starting position.
/// </summary>
public class Portal : MonoBehaviour {

	public Transform m_entry;
	public Transform m_exit;
	public Transform m_teleporter;
	public RotateAround m_rotateEntry;
	public RotateAround m_rotateExit;

	public AudioSource m_sound;
	public AudioSource m_pop;

	/// <summary>
	/// The state is stored and passed as an int, so callers cast eState values.
	/// </summary>
	public enum eState { Idle, AttractingBike, Teleporting }

	private Vector3 m_originalTeleporterPos;
	private int m_state;

	void Start ()
	{
		// Saved in Start so that Idle can put the teleporter back at this position.
		m_originalTeleporterPos = m_teleporter.position;
	}

	public void SetState(int state)
	{
		switch(state)
		{
		case (int)eState.Idle:
			m_teleporter.position = m_originalTeleporterPos;
			m_rotateEntry.enabled = false;
			m_rotateExit.enabled = false;
			break;
		case (int)eState.AttractingBike:
			m_sound.Play();
			m_rotateEntry.enabled = true;
			m_rotateExit.enabled = true;
			break;
		case (int)eState.Teleporting:
			GameManager.Instance.m_character.SetAnimationSpeed(0);
			m_teleporter.GetComponentInChildren<SkinnedMeshRenderer>().enabled = false;
			MeshRenderer[] meshes = m_teleporter.GetComponentsInChildren<MeshRenderer>();
			for (int i = 0; i < meshes.Length; ++i)
			{
				meshes[i].enabled = false;
			}
			m_pop.Play();
			break;
		}

		m_state = state;
	}

	void Update () {

		switch (m_state)
		{
		case (int)eState.Idle:// nothing;
			break;
		case (int)eState.AttractingBike:// moving to entry
			Vector3 target = m_entry.position + Vector3.up*0.6f;
			// Lerp by deltaTime covers a fraction of the remaining gap each frame, so the motion
			// slows near the target. The 0.3 threshold makes sure the phase ends.
			m_teleporter.position = Vector3.Lerp(m_teleporter.position, target, Time.deltaTime);
			if ((m_teleporter.position-target).magnitude < 0.3f)
			{
				SetState((int)eState.Teleporting);
			}
			break;
		case (int)eState.Teleporting: // moving to exit
			target = m_exit.position + Vector3.up*0.6f;
			m_teleporter.position = Vector3.Lerp(m_teleporter.position, target, Time.deltaTime);
			// A tighter 0.1 threshold is used before everything is shown again and the cycle is
			// released.
			if ((m_teleporter.position-target).magnitude < 0.1f)
			{
				GameManager.Instance.m_character.SetAnimationSpeed(1);
				m_teleporter.GetComponentInChildren<SkinnedMeshRenderer>().enabled = true;
				MeshRenderer[] meshes = m_teleporter.GetComponentsInChildren<MeshRenderer>();
				for (int i = 0; i < meshes.Length; ++i)
				{
					meshes[i].enabled = true;
				}
				// The cycle is detached before SetState(Idle), which moves the teleporter back to
				// its saved position.
				GameManager.Instance.m_cycle.DetachFromPortal(this);
				SetState((int)eState.Idle);
			}
			break;
		default: break;
		}
	}
}
