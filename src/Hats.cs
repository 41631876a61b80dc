/*
 * Holds hat settings. The toggle mirrors GameManager.AutoSwitchHats, and CurrentHat is saved in
 * PlayerPrefs, returning -1 when nothing has been stored.
 */
using UnityEngine;
using UnityEngine.UI;

public class Hats : MonoBehaviour {
    public Toggle m_autoSwitch;

    void Start () {
        m_autoSwitch.isOn = GameManager.Instance.AutoSwitchHats;
	}

    public void OnToggleAutoSwitch() {
        GameManager.Instance.AutoSwitchHats = m_autoSwitch.isOn;
    }

    public int CurrentHat {
        get { return PlayerPrefs.GetInt("CurrentHat", -1); }
        set { PlayerPrefs.SetInt("CurrentHat", value); }
    }
}
