using UnityEngine;

/// <summary>
/// Same fade as LoadingPage, but always continues to the level loader.
/// </summary>
public class LoadingPageTutorial : MonoBehaviour {

    CanvasGroup m_canvasGroup;
    float m_timer;

    void OnEnable() {
        m_timer = 0;
    }

	// Use this for initialization
	void Awake () {
        m_canvasGroup = GetComponent<CanvasGroup>();
	}
	
	// Update is called once per frame
	void Update () {
        m_timer += Time.unscaledDeltaTime;
        m_canvasGroup.alpha = m_timer;
        if (m_timer >= 1.0f) {
            Application.LoadLevel("GameLoader");
        }
	}
}
