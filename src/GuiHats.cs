/*
 * Drives one entry of a hat-selection screen. It previews a hat model that shrinks as it slides
 * sideways away from a center point. It shows the entry's button as locked, selected or
 * selectable, and writes the choice to the shared Hats component. The lock flag lives in
 * PlayerPrefs under a key per index, so OnEnable re-reads it each time the entry is shown.
 * Selecting a hat turns auto-switching off before returning to the previous GUI page.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuiHats : MonoBehaviour {

    /// <summary>
    /// Used both as the suffix of this entry's PlayerPrefs lock key and as the value compared with
    /// and written to Hats.CurrentHat.
    /// </summary>
    public int m_index;

    public Transform        m_hatTransform;
    public Transform        m_center;
    public RectTransform    m_locked;
    public Image            m_buttonImage;
    public Text             m_buttonText;

    public Hats             m_hats;

    public MeshRenderer     m_hatRenderer;

    /// <summary>
    /// Zero-based: the locked label shows it plus one, so a value of 2 displays "level3" with no
    /// space between the word and the number.
    /// </summary>
    public int              m_levelToUnlock;

    public float            m_distanceScaleFactor = 1.0f;

    /// <summary>
    /// Captured once in Start so Update always scales from the authored size instead of compounding
    /// its own previous result.
    /// </summary>
    private Vector3         m_originalScale;

	void Start () {
        m_originalScale = m_hatTransform.localScale;
	}

    void OnEnable() {
        if (Locked) {
            m_locked.gameObject.SetActive(true);
            // For example, m_levelToUnlock = 4 gives "Unlocks in" on the first line and "level5"
            // on the second.
            m_buttonText.text = "Unlocks in\nlevel" + (m_levelToUnlock + 1);
        }
        else {
            m_locked.gameObject.SetActive(false);
            if (m_hats.CurrentHat == m_index) {
                m_buttonText.text = "Selected";
                // The selected entry gets an orange tint of RGB (1, 0.4, 0). Unselected entries
                // are reset to white, so a hat that was selected earlier loses its highlight.
                m_buttonImage.color = new Color(255.0f / 255.0f, 102.0f / 255.0f, 0.0f / 255.0f);
            }
            else {
                m_buttonText.text = "Select";
                m_buttonImage.color = new Color(255.0f / 255.0f, 255.0f / 255.0f, 255.0f / 255.0f);
            }
        }
    }

    public void OnSelect() {
        if (Locked) {
            GameManager.Instance.m_audioManager.Play(AudioManager.eAudioTag.Error);
            return;
        }

        // Both the toggle and the GameManager setting are cleared so the screen and the stored
        // preference agree that a manual pick is in effect.
        m_hats.m_autoSwitch.isOn = false;
        m_hats.CurrentHat = m_index;
        GameManager.Instance.AutoSwitchHats = false;
        GameManager.Instance.m_guiManager.OnBackPressed();
        Locked = false;
    }

    public bool Locked {
        // A missing key defaults to 1, so every hat counts as locked until something stores 0 for
        // its index.
        get { return PlayerPrefs.GetInt("HatLock" + m_index, 1) == 0 ? false : true; }
        set { if (value) PlayerPrefs.SetInt("HatLock" + m_index, 1); else PlayerPrefs.SetInt("HatLock" + m_index, 0); }
    }

    public void EnableRenderer(bool enable) {
        m_hatRenderer.enabled = enable;
    }

	void Update ()
    {
        float max = 6.0f;
        // Only the horizontal distance counts, clamped to the range 0..6.
        float f = Mathf.Clamp(Mathf.Abs((m_center.position - m_hatTransform.position).x), 0, max);

        if (f > max)
        {
            m_hatRenderer.enabled = false;
            return;
        }
        else
        {
            m_hatRenderer.enabled = true;
        }

        // The scale falls linearly with distance, and 0.1666 is about 1/6. At f = 0 the hat is
        // near its original size times the factor, at f = 3 it is (6-3)*0.1666 ≈ 0.5 of that, and
        // at f = 6 it is zero.
        m_hatTransform.localScale = m_originalScale * (max - f) * 0.1666f * m_distanceScaleFactor;
	}
}
