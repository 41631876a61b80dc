using UnityEngine;

/// <summary>
/// Pause screen; its resume and quit buttons come from IngamePage.
/// </summary>
public class PausePage : IngamePage {

    /// <summary>
    /// Opened on top of the pause page without closing it.
    /// </summary>
    public Transform m_settingsPage;

    public void OnSettingsPressed() {
        m_settingsPage.gameObject.SetActive(true);
    }

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
