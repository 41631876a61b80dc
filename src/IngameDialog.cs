/*
 * A confirmation dialog: the IngamePage button that opens it sets m_type, and Yes restores normal
 * time and then runs the matching immediate action; No just hides the dialog.
 */
using UnityEngine;

public class IngameDialog : IngamePage {

    public enum eDialogType { 
        GoToMenu,
        Restart,
        RestartEndless
    }

    public eDialogType m_type;

    public void OnYesPressed() {
        Time.timeScale = 1.0f;

        switch (m_type) {
            case eDialogType.GoToMenu:
            // Any unrecognised type falls through to returning to the menu.
            default:
                base.OnMenuPressedND();
                break;
            case eDialogType.Restart:
                base.OnRestartPressedND();
                break;
            case eDialogType.RestartEndless:
                base.OnRestartPressedEndlessND();
                break;
        }
    }

    public void OnNoPressed() {
        base.gameObject.SetActive(false);
    }
	void Start () {
	
	}
	
	void Update () {
	
	}
}
