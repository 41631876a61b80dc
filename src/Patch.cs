/*
 * Holds one track piece. Awake takes its length from the local z of its end marker, and Reset
 * resets every child Coin when the piece is reused.
 */
using UnityEngine;

public class Patch : MonoBehaviour {

	public LevelLoaderEndless.ePatchTypes m_type;
	public float m_rotationRange;
	public int m_index;
	public float m_length;
	public Transform m_end;

	void Awake()
	{
		m_length = m_end.localPosition.z;
	}

	public void Reset()
	{
		Coin[] coins = gameObject.GetComponentsInChildren<Coin>();
		for (int i = 0; i < coins.Length; ++i)
		{
			coins[i].Reset();
		}
	}

	void Update () {
	}
}
