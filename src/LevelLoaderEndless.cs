/*
 * Builds an endless track from pooled prefab pieces. Each difficulty has a Patches pool, prepared
 * in Start. The loader then lays alternating filler and easy pieces end to end. Each frame, when
 * the last piece is close ahead of the character, one challenge piece and one filler piece are
 * attached. Harder pools are chosen more often the further the character has gone. The oldest
 * pieces go back to their pools, and two floor objects move forward by turns to stay under the
 * character.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class LevelLoaderEndless : MonoBehaviour
{
	public bool m_debug;
	public bool m_dontLoadLevel;
	public Character.eCharacterType m_charToLoad;
	public InfoMessage m_infoMessage;
	/// <summary>
	/// These are z distances of the character. Below m_disMedium only Easy pieces come. Past it, a
	/// piece is Medium 79% of the time and Easy 21%. Past m_disHard, it is Hard 59%, Medium 30% and
	/// Easy 11%.
	/// </summary>
	public float m_disEasy = 30;
	public float m_disMedium = 90;
	public float m_disHard = 150;

	[Serializable]
	public class PatchPrefabInfo
	{
		public GameObject m_prefab;
		public int m_count = 1; // ideally your level will reaquire not more than count pieces in a row to avoid instanciating more pieces
	}

	/// <summary>
	/// The enum values are used as indices into m_patches, so that array must be ordered Filler,
	/// Easy, Medium, Hard.
	/// </summary>
	public enum ePatchTypes
	{
		Filler,
		Easy,
		Medium,
		Hard
	}

	[Serializable]
	public class Patches
	{
		public ePatchTypes m_type;
		public PatchPrefabInfo[] m_prefabs;

		/// <summary>
		/// There is one free list and one used list for each prefab index. A patch's m_index says
		/// which pair it belongs to.
		/// </summary>
		private List<Patch>[] m_freePatches;
		private List<Patch>[] m_usedPatches;
		private LevelLoaderEndless m_loader;
		private Transform m_folder;

		/// <summary>
		/// The patch is always deactivated. A patch with a negative index is only hidden and goes
		/// into no list.
		/// </summary>
		public void Recycle(Patch patch)
		{
			patch.gameObject.SetActive(false);
			if (patch.m_index < 0)
			{
				return;
			}

			m_freePatches[patch.m_index].Add(patch);

			// The patch is already on the free list at this point, so it stays pooled even when it
			// was not on the used list.
			if (!m_usedPatches[patch.m_index].Remove(patch))
			{
				Debug.LogError("Recycling unused patch " + patch.name);
			}
		}

		public Patch Clone(int index)
		{
			// When the pool is empty it grows by one instance, which Create puts on the free list.
			if (m_freePatches[index].Count < 1)
			{
				Debug.LogWarning("Increase clone count for " + (m_type));
				Create(index);
			}

			// The front free instance moves to the used list and is activated before it is
			// returned.
			Patch retval = m_freePatches[index][0];
			m_freePatches[index].RemoveAt(0);
			m_usedPatches[index].Add(retval);
			retval.gameObject.SetActive(true);
			return retval;
		}

		public Patch CloneRandom()
		{
			// The integer Random.Range excludes its upper bound, so every prefab index from 0 to
			// Length - 1 can be picked.
			return Clone(UnityEngine.Random.Range(0, m_prefabs.Length));
		}

		/// <summary>
		/// Must run before Clone or Recycle, because it allocates the lists. It also makes a folder
		/// under the loader named after the type and creates m_count inactive instances of each
		/// prefab.
		/// </summary>
		public void Prepare(LevelLoaderEndless loader)
		{
			m_loader = loader;

			// create structures
			m_freePatches = new List<Patch>[m_prefabs.Length];
			m_usedPatches = new List<Patch>[m_prefabs.Length];
			for (int i = 0; i < m_prefabs.Length; ++i)
			{
				m_freePatches[i] = new List<Patch>();
				m_usedPatches[i] = new List<Patch>();
			}

			// create folder
			GameObject folder = new GameObject(m_type.ToString());
			m_folder = folder.transform;
			m_folder.parent = m_loader.transform;

			// init pools
			for (int i = 0; i < m_prefabs.Length; ++i)
			{
				for (int j = 0; j < m_prefabs[i].m_count; ++j)
				{
					Create(i);
				}
			}
		}

		/// <summary>
		/// New instances start inactive under the folder. They are tagged with their prefab index
		/// and pool type so that Recycle and SpawnPatches can send them back to this pool.
		/// </summary>
		private Patch Create(int index)
		{
			GameObject newObj = GameObject.Instantiate(m_prefabs[index].m_prefab);
			Patch retval = newObj.GetComponent<Patch>();
			newObj.SetActive(false);

			if (retval == null)
			{
				Debug.LogError("Prefab has no Patch Component");
				return null;
			}

			retval.transform.parent = m_folder;
			retval.m_index = index;
			retval.m_type = m_type;
			m_freePatches[index].Add(retval);
			return retval;
		}
	}

	/// <summary>
	/// The z the character must pass before the next floor moves. It rises by 100 after each move.
	/// </summary>
	private float m_moveFloorAfter = 100;
	/// <summary>
	/// Only entries 0 and 1 are ever moved, in turn, each jumping 200 ahead.
	/// </summary>
	public Transform[] m_floors;
	private int m_floorToMove = 0;

	public Patches[] m_patches;
	/// <summary>
	/// The last piece placed. It must already be set when Start runs, because the first AddPatch
	/// attaches to its m_end.
	/// </summary>
	public Patch m_currentPatch;

	private List<Patch> m_loadedPatches;
	private float m_bestDistance;
	private Character m_character;

	/// <summary>
	/// Puts the piece at the current piece's end marker, records it and makes it the new current
	/// piece. Its coins are then reset, because a pooled piece may have been used before.
	/// </summary>
	private void AddPatch(Patch patch)
	{
		if (patch.m_rotationRange != 0)
		{
			// Each use of a pooled patch draws a new tilt within the range, in place of the last one.
			patch.transform.localRotation = Quaternion.Euler(UnityEngine.Random.Range(-patch.m_rotationRange, patch.m_rotationRange), 0, 0);
		}

		patch.transform.position = m_currentPatch.m_end.position;

		m_loadedPatches.Add(patch);

		m_currentPatch = patch;

		patch.Reset();
	}

	void Start()
	{
		m_character = GameManager.Instance.m_character;
		m_bestDistance = GameManager.Instance.BestDistance;
		m_loadedPatches = new List<Patch>();

		for( int i=0; i < m_patches.Length; i++)
		{
			// The pools are prepared before InitialSpawnPatches, because that step clones from
			// them.
			m_patches[i].Prepare(this);
		}

		InitialSpawnPatches();

		string charFolder;
		switch (GameManager.Instance.CurrentCharacter)
		{
		case Character.eCharacterType.Horse:
		default:
			charFolder = "CartoonHorse";
			break;
		case Character.eCharacterType.Cow:
			charFolder = "CartoonCow";
			break;
		case Character.eCharacterType.Pig:
			charFolder = "CartoonPig";
			break;
		case Character.eCharacterType.Sheep:
			charFolder = "CartoonSheep";
			break;
		case Character.eCharacterType.Bull:
			charFolder = "CartoonBull";
			break;
		}

		if (m_debug)
		{
			switch (m_charToLoad)
			{
			case Character.eCharacterType.Horse:
			default:
				charFolder = "CartoonHorse";
				break;
			case Character.eCharacterType.Cow:
				charFolder = "CartoonCow";
				break;
			case Character.eCharacterType.Pig:
				charFolder = "CartoonPig";
				break;
			case Character.eCharacterType.Sheep:
				charFolder = "CartoonSheep";
				break;
			case Character.eCharacterType.Bull:
				charFolder = "CartoonBull";
				break;
			}
		}

		GameObject character = Instantiate(Resources.Load("Characters/" + charFolder, typeof(GameObject))) as GameObject;
		character.transform.parent = null;
		character.transform.position = Vector3.zero;

		// cycles scale with the levels
		GameManager.Instance.m_cycle.SetForLevel(4);
	}

	void Update()
	{
		GameManager game = GameManager.Instance;

		// Triggers 0.5 units before the stored best distance is actually reached.
		if (game.m_character.m_transform.position.z > (m_bestDistance-0.5f))
		{
			game.m_bestSign.DistanceBeat();
		}

		if (game.m_cycle.m_falling)
		{
			game.m_bestSign.GameOver();
		}

		// When the last piece's start is less than 12 units ahead of the character, a new pair is
		// added.
		float dist = m_currentPatch.transform.position.z - game.m_character.m_transform.position.z;
		if (dist < 12)
		{
			SpawnPatches();
		}

		// With m_floors at z 0 and 100: when the character passes z 100, floor 0 moves to 200 and
		// the threshold becomes 200. Past z 200, floor 1 moves to 300.
		if (game.m_character.m_transform.position.z > m_moveFloorAfter)
		{
			Vector3 pos = m_floors[m_floorToMove].transform.position;
			pos.z += 200;
			m_floors[m_floorToMove].transform.position = pos;
			m_floorToMove++;
			if (m_floorToMove > 1)
			{
				m_floorToMove = 0;
			}

			m_moveFloorAfter += 100;
		}
	}

	private void SpawnPatches()
	{
		GameManager game = GameManager.Instance;
		Patches p;

		// r is an integer from 0 to 99.
		int r = UnityEngine.Random.Range(0,100);

		if(game.m_character.m_transform.position.z > m_disHard)
		{
			// spawn one pipe
			if( r > 40)
			{
				p = m_patches[(int)ePatchTypes.Hard];
			} else if(r > 10)
			{
				p = m_patches[(int)ePatchTypes.Medium];
			} else {
				p = m_patches[(int)ePatchTypes.Easy];
			}
		} else if(game.m_character.m_transform.position.z > m_disMedium){

			// spawn one pipe
			if( r > 20)
			{
				p = m_patches[(int)ePatchTypes.Medium];
			} else {
				p = m_patches[(int)ePatchTypes.Easy];
			}

		} else {
			p = m_patches[(int)ePatchTypes.Easy];
		}

		AddPatch(p.CloneRandom());

		// spawn one platform
		AddPatch(m_patches[(int)ePatchTypes.Filler].CloneRandom());

		// Two pieces are removed from the front, which is the oldest pair. Each call adds two, so
		// the count settles at 8. If the initial spawn made the list longer, it stays at that
		// length.
		if (m_loadedPatches.Count > 8)
		{
			for (int i = 0; i < 2; ++i)
			{
				// The piece's own type picks the pool it goes back to, which relies on the enum
				// order of m_patches.
				m_patches[(int)m_loadedPatches[0].m_type].Recycle(m_loadedPatches[0]);
				m_loadedPatches.RemoveAt(0);
			}
		}
	}

	// spawn patches till the depth so that the screen is filled with platforms
	private void InitialSpawnPatches()
	{
		// Adds filler and easy pairs until their lengths add up to 15 units, with at most 20
		// pairs. With pieces 5 long, depth goes from 15 to 10 to 5 in the first pass and to -5 in
		// the second, so four pieces are placed.
		float depth = 15;
		for (int i = 0; i < 20; ++i)
		{
			// spawn one platform
			AddPatch(m_patches[(int)ePatchTypes.Filler].CloneRandom());
			depth -= m_currentPatch.m_length;

			AddPatch(m_patches[(int)ePatchTypes.Easy].CloneRandom());
			depth -= m_currentPatch.m_length;

			if (depth <= 0)
			{
				break;
			}
		}
	}
}
