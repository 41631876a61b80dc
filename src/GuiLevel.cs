/*
 * Registers itself with GameManager in Awake and, on Start or on request, shows only the character
 * model whose index matches GameManager.CurrentCharacter.
 */
using UnityEngine;

public class GuiLevel : MonoBehaviour {

    public Transform[] m_characters;

	void Awake () {
        GameManager.Instance.m_guiLevel = this;
	}

    void Start() {
        ShowCurrentChar();
    }

    public void ShowCurrentChar() {
        int idx = (int)GameManager.Instance.CurrentCharacter;
        // An out-of-range index changes nothing, so any model that was active stays active.
        if (idx < m_characters.Length) {
            for (int i = 0; i < m_characters.Length; i++) {
                m_characters[i].gameObject.SetActive(false);
            }
            m_characters[idx].gameObject.SetActive(true);
        }
    }

	void Update () {
	}
}
