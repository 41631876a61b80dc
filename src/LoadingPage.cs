/*
 * Fades its canvas in over one second of real time, then loads a scene chosen by m_loadLevel:
 * MainMenu for values of 0 or less, GameEndless for the endless index, and GameLoader otherwise.
 */
using UnityEngine;

public class LoadingPage : MonoBehaviour {

    CanvasGroup m_canvasGroup;
    float m_timer;
    public int m_loadLevel;

    void OnEnable() {
        m_timer = 0;
    }

	// Use this for initialization
	void Awake () {
        m_canvasGroup = GetComponent<CanvasGroup>();
	}
	
	// Update is called once per frame
	void Update () {
        // Unscaled time keeps the fade running even when timeScale is 0, and the timer value is
        // used directly as alpha.
        m_timer += Time.unscaledDeltaTime;
        m_canvasGroup.alpha = m_timer;
        if (m_timer >= 1.0f) {
            if (m_loadLevel <= 0) {
                Application.LoadLevel("MainMenu");
            }
            else if (m_loadLevel == Constants.EndlessLevelIndex) {
                Application.LoadLevel("GameEndless");
            }
            else {
                Application.LoadLevel("GameLoader");
            }
        }
	}
}
