/*
 * Builds a numbered level at startup, either from GameManager's level number or from inspector
 * debug settings. It then shows that level's message and spawns the chosen character from
 * Resources. Finally it scales the cycle for that level.
 */
using UnityEngine;

public class LevelLoader : MonoBehaviour
{
	public bool m_debug;
	public bool m_dontLoadLevel;
	public int m_loadLevel;
	public Character.eCharacterType m_charToLoad;
	public int m_hatIndex;
	public InfoMessage m_infoMessage;

	private GameObject m_level;

	// Use this for initialization
	void Start ()
	{
		int level = 0;

		// In debug mode with loading on, the inspector's level is built. In debug mode with
		// loading off, nothing is built, but that level number is still used for the message and
		// the cycle. Outside debug mode, the level comes from GameManager.
		if (m_debug && !m_dontLoadLevel)
		{
			level = m_loadLevel;
			m_level = Instantiate(Resources.Load("Levels/Level"+ m_loadLevel, typeof(GameObject))) as GameObject;
			m_level.transform.parent = transform;
			m_level.transform.localPosition = Vector3.zero;

			// set hat
			PlayerPrefs.SetInt("CurrentHat", m_hatIndex);
		}
		else if (m_debug && m_dontLoadLevel)
		{
			level = m_loadLevel;

			// set hat
			PlayerPrefs.SetInt("CurrentHat", m_hatIndex);
		}
		else
		{
			level = GameManager.Instance.m_levelNumber;

			m_level = Instantiate(Resources.Load("Levels/Level"+ GameManager.Instance.m_levelNumber, typeof(GameObject))) as GameObject;
			m_level.transform.parent = transform;
			m_level.transform.localPosition = Vector3.zero;
		}

		// Runs in all three branches, so the message shows even when no level prefab was
		// instantiated.
		m_infoMessage.SetLevelMessage(level);

		string charFolder;
		// Any character type not listed falls through to the horse folder.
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

		// In debug mode the inspector's m_charToLoad replaces the saved character choice.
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


		// cycles scale with the levels
		GameManager.Instance.m_cycle.SetForLevel(level);
	}
}
