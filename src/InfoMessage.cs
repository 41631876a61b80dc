/*
 * Shows a one-off hint for the current level. SetLevelMessage activates the entry whose m_levelNo
 * matches, or destroys this object if none does. Update then fades the canvas in, holds it, fades
 * it out and destroys the object. Level 0 is different: its message appears at full alpha with
 * time frozen until OnPressedLevel0 resumes play.
 */
using UnityEngine;

public class InfoMessage : MonoBehaviour {

    [System.Serializable]
    public class LevelMessage {
        public int m_levelNo;
        public GameObject m_message;
    }

    public LevelMessage[] m_messages;

    private CanvasGroup m_canvasGroup;

    private float m_showMessage;

    public float m_showMessageFor = 5.0f;
    private int m_faderState;

	void Start () {

    }

    public void SetLevelMessage(int levelNo) {
        // The level number doubles as the fader state. Any nonzero level lets Update fade, while 0
        // keeps the message static until OnPressedLevel0 sets it to 1.
        m_faderState = levelNo;

        m_canvasGroup = GetComponent<CanvasGroup>();
        m_canvasGroup.alpha = 0.0f;
        for (int i = 0; i < m_messages.Length; i++) {
            m_messages[i].m_message.SetActive(false);
        }

        bool found = false;
        for (int i = 0; i < m_messages.Length; i++) {
            if (m_messages[i].m_levelNo == levelNo) {
                found = true;
                m_showMessage = 0.0f;
                m_messages[i].m_message.SetActive(true);
                break;
            }
        }

        if (!found) {
            Destroy(gameObject);
            return;
        }

        if (m_faderState == 0) {
            // Starting the timer at m_showMessageFor means that once the button is pressed, Update
            // skips the fade-in and hold and goes straight to the one-second fade-out.
            m_showMessage = m_showMessageFor;
            m_canvasGroup.alpha = 1.0f;
            Time.timeScale = 0;
        }
    }

    public void OnPressedLevel0() {
        m_faderState = 1;
        Time.timeScale = 1;
    }

    void Update() {
        m_showMessage += Time.deltaTime;
        if (m_faderState != 0) {
            // With m_showMessageFor = 5: alpha rises from 0 to 1 over 0..1 s, holds until 5 s,
            // falls from 1 to 0 over 5..6 s, and the object is destroyed at 6 s.
            if (m_showMessage >= m_showMessageFor + 1.0f) {
                Destroy(gameObject);
            }
            else if (m_showMessage >= m_showMessageFor) {
                m_canvasGroup.alpha = Mathf.Clamp01(1.0f - (m_showMessage - m_showMessageFor));
            }
            else {
                m_canvasGroup.alpha = Mathf.Clamp01(m_showMessage);
            }
        }
    }
}
