/*
 * Stores an entry prefab, a grid layout and a count, defaulting to ten.
 */
using UnityEngine;
using UnityEngine.UI;
public class LeaderboardGird : MonoBehaviour
{
	public LeaderboardGird()
	{ }
	void Start()
	{

	}
	void Update()
	{

	}
	public GameObject m_entryPrefab;
	public GridLayoutGroup m_grid;
	public int count = 10;
}
