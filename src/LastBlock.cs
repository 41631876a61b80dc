using UnityEngine;

public class LastBlock : MonoBehaviour
{
	public Transform[] m_charJumpOffPoints;
	/// <summary>
	/// LoadHats hides child 0 of this and adds the unlock hat under it.
	/// </summary>
	public Transform m_jewel;

	// Use this for initialization
	void Awake()
	{
		// Registers itself so Level.LoadHats can reach the jewel; this must run before
		// Level.Start.
		GameManager.Instance.m_lastBlock = this;
	}

	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
