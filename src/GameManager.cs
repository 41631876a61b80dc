/*
 * Holds game-wide state in a lazily created plain object, so it is not destroyed when a scene
 * loads. Scene components store themselves in its fields during Awake, which lets other components
 * reach them. m_levelNumber carries the chosen level into the loading page. Each setting is a
 * property that reads and writes PlayerPrefs on every access and falls back to its Default value
 * when the key is unset.
 */
using UnityEngine;

/// <summary>
/// Game-wide singleton: the scene objects that register themselves, the level to load (kept across
/// scene loads) and the stored settings, each kept in PlayerPrefs.
/// </summary>
public class GameManager {

    public enum eLanguage {
        English,
        German
    }

    private static GameManager s_instance;

    /// <summary>
    /// The instance is created on first access and kept for the life of the process.
    /// </summary>
    public static GameManager Instance {
        get {
            if (s_instance == null) {
                s_instance = new GameManager();
            }
            return s_instance;
        }
    }

    /// <summary>
    /// These fields are set by the components' own Awake methods, for example AudioManager and
    /// BestSign, and keep whatever reference was last assigned.
    /// </summary>
    public Cycle            m_cycle;
    public Character        m_character;
    public FirstBlock       m_firstBlock;
    public LastBlock        m_lastBlock;
    public Level            m_level;
    public HUD              m_hud;
    public GuiManager       m_guiManager;
    public GuiLevel         m_guiLevel;
    public AudioManager     m_audioManager;
    public CameraFollow     m_cameraFollow;
    public Tutorial         m_tutorial;
    public BestSign         m_bestSign;
    public EndlessAchievemnetManager m_achievementManager;

    /// <summary>
    /// PageLoading copies this value into LoadingPage when the loading page opens.
    /// </summary>
    public int m_levelNumber;

    /// <summary>
    /// These are the fallback values returned by the tuning properties below when nothing is
    /// stored.
    /// </summary>
    public float FallAreaDefault { get { return 0.85f; } }
    public float StabilityFactorDefault { get { return 2.5f; } }
    public float SeatCounterPushDefault { get { return 1.0f; } }
    public float SeatCounterPushBackDefault { get { return 1.0f; } }
    public float ForceDefault { get { return 20.0f; } }
    public float ForceMaxDefault { get { return 10.0f; } }

    public float FallArea {
        get { return PlayerPrefs.GetFloat("FallArea", FallAreaDefault); }
        set { PlayerPrefs.SetFloat("FallArea", value); }
    }

    public float StabilityFactor {
        get { return PlayerPrefs.GetFloat("StabilityFactor", StabilityFactorDefault); }
        set { PlayerPrefs.SetFloat("StabilityFactor", value); }
    }

    public float SeatCounterPush {
        get { return PlayerPrefs.GetFloat("SeatCounterPush", SeatCounterPushDefault); }
        set { PlayerPrefs.SetFloat("SeatCounterPush", value); }
    }

    public float SeatCounterPushBack {
        get { return PlayerPrefs.GetFloat("SeatCounterPushBack", SeatCounterPushBackDefault); }
        set { PlayerPrefs.SetFloat("SeatCounterPushBack", value); }
    }

    public float Force {
        get { return PlayerPrefs.GetFloat("Force", ForceDefault); }
        set { PlayerPrefs.SetFloat("Force", value); }
    }

    public float ForceMax {
        get { return PlayerPrefs.GetFloat("ForceMax", ForceMaxDefault); }
        set { PlayerPrefs.SetFloat("ForceMax", value); }
    }

    public Character.eCharacterType CurrentCharacter {
        // The stored value is an int cast to eCharacterType, so 0 means Horse.
        get { return (Character.eCharacterType)PlayerPrefs.GetInt("CurrentCharacter", 0); }
        set { PlayerPrefs.SetInt("CurrentCharacter", (int)value); }
    }

    public bool AutoSwitchHats {
        // The bool is stored as 1 or 0 and defaults to true when unset.
        get { return PlayerPrefs.GetInt("AutoSwitchHats", 1) == 1; }
        set { PlayerPrefs.SetInt("AutoSwitchHats", value ? 1 : 0); }
    }

    public int LaunchedTimes {
        get { return PlayerPrefs.GetInt("LaunchedTimes", 0); }
        set { PlayerPrefs.SetInt("LaunchedTimes", value); }
    }

    public eLanguage Language {
        get { return (eLanguage)PlayerPrefs.GetInt("Language", 0); }
        set { PlayerPrefs.SetInt("Language", (int)value); }
    }

    public float BestDistance {
        // BestSign places itself at this distance and raises it when a run ends further along.
        get { return PlayerPrefs.GetFloat("BestDistance", 0.0f); }
        set { PlayerPrefs.SetFloat("BestDistance", value); }
    }
}
