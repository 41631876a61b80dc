/*
 * Ties a level's scene objects to the game state. Awake registers the level with GameManager.
 * Start caches the character and cycle, adds a floor, puts both at the first block's spawn points
 * and swaps in the unlockable hat. Won writes the hat unlock and the best star count to
 * PlayerPrefs. Reset can run again later to put the character and cycle back at the start.
 */
using UnityEngine;

public class Level : MonoBehaviour
{
	public int m_levelNo;
	/// <summary>
	/// A value of -1, or any value outside 0 to Constants.HatCount - 1, makes both Won and LoadHats
	/// skip all hat handling.
	/// </summary>
	public int m_hatToUnlock = -1;
	public GameObject m_characterGO;
	public GameObject m_cycleGO;

	private GameObject m_floor;

	// Use this for initialization
	void Awake ()
	{
		// Done in Awake so that other components can reach this level through GameManager during
		// their own Start.
		GameManager.Instance.m_level = this;
	}

	void Start ()
	{
		m_characterGO = GameManager.Instance.m_character.gameObject;
		m_cycleGO = GameManager.Instance.m_cycle.gameObject;

		// One of five floor prefabs is picked from the level number, so level 12 loads Floor2 and
		// level 5 loads Floor0.
		m_floor = Instantiate(Resources.Load("Floors/Floor" + (m_levelNo%5), typeof(GameObject))) as GameObject;
		m_floor.transform.parent = transform;
		m_floor.transform.localPosition = Vector3.zero;

		// Reset reads m_characterGO and m_cycleGO, so it has to run after they are assigned above.
		Reset();
		LoadHats();
	}

	public void Won()
	{
		if (m_hatToUnlock >= 0 && m_hatToUnlock < Constants.HatCount)
		{
			PlayerPrefs.SetInt("HatLock" + m_hatToUnlock, 0);
			if (GameManager.Instance.AutoSwitchHats)
			{
				PlayerPrefs.SetInt("CurrentHat", m_hatToUnlock);
			}
		}

		// Keep track on the stars gained for every level
		int currentStars = 0;
		HUD hud = GameManager.Instance.m_hud;
		if (!hud.m_endless)
		{
			// Counts the star icons that are still active on the HUD. In endless mode the count
			// stays 0.
			for (int i = 0; i < 3; ++i)
			{
				if (hud.m_stars[i].gameObject.activeSelf)
				{
					currentStars++;
				}
			}
		}
		// Only a better result is stored. With 2 stars saved and 1 earned now, the saved value
		// stays 2.
		if (PlayerPrefs.GetInt("StarsGained"+m_levelNo, 0) < currentStars)
		{
			PlayerPrefs.SetInt("StarsGained"+m_levelNo, currentStars);
		}
	}
	
	private void LoadHats()
	{
		if (m_hatToUnlock < 0 || m_hatToUnlock >= Constants.HatCount)
		{
			return;
		}

		// remove the hat that was spawned inside the level prefab
		GameManager.Instance.m_lastBlock.m_jewel.GetChild(0).gameObject.SetActive(false);

		GameObject newHat = Instantiate(Resources.Load("hats/Hat"+m_hatToUnlock, typeof(GameObject))) as GameObject;
		newHat.transform.parent = GameManager.Instance.m_lastBlock.m_jewel;
		newHat.transform.localPosition = new Vector3(0,1.3f,0.2f);
		newHat.transform.localScale = new Vector3(4f,4f,4f);
		newHat.transform.localRotation = Quaternion.identity;
	}

	public void Reset()
	{
		// Parenting to the spawn point and then clearing the parent leaves the cycle at the spawn
		// point's world position and rotation, lifted by the wheel radius. Unity keeps the world
		// pose when the parent is cleared.
		m_cycleGO.transform.parent = GameManager.Instance.m_firstBlock.m_cycleSpawnPoint;
		m_cycleGO.transform.localPosition = Vector3.zero + new Vector3(0f,Constants.WheelRadius,0f);
		m_cycleGO.transform.localRotation = Quaternion.identity;

		m_cycleGO.transform.parent = null;

		m_characterGO.transform.parent = GameManager.Instance.m_firstBlock.m_charSpawnPoint;
		m_characterGO.transform.localPosition = Vector3.zero + GameManager.Instance.m_character.m_charOffset;
		m_characterGO.transform.localRotation = Quaternion.identity;

		m_characterGO.transform.parent = null;

		// The components are reset only after both objects have been placed, and the camera is
		// reset to the cycle spawn point.
		GameManager.Instance.m_cycle.Reset();
		GameManager.Instance.m_character.Reset();
		GameManager.Instance.m_cameraFollow.Reset(GameManager.Instance.m_firstBlock.m_cycleSpawnPoint.position);
	}

	// Update is called once per frame
	void Update ()
	{
	
	}
}
