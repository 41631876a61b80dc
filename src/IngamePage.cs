/*
 * Base for the in-game pages, holding shared references to its sibling pages. Methods ending in ND
 * act at once by setting LoadingPage.m_loadLevel and activating it. The others open m_dialog with
 * a type, so IngameDialog calls the ND version only when Yes is pressed.
 */
using UnityEngine;

public class IngamePage : MonoBehaviour {

    public bool         m_endless;
    public IngameDialog m_dialog;
    public HUD          m_hud;
    public PausePage    m_pausePage;
    public LoadingPage  m_loading;
    public WinPage      m_winPage;
    public LostPage     m_lostPage;
    
    public void OnContinuePressed() {
        // Resumes scaled time and swaps this page for the HUD.
        Time.timeScale = 1.0f;

        gameObject.SetActive(false);
        m_hud.gameObject.SetActive(true);
    }

    public void OnRestartPressedEndlessND() {
        // The endless index tells LoadingPage to load the endless scene instead of the level
        // loader.
        m_loading.m_loadLevel = Constants.EndlessLevelIndex;
        m_loading.gameObject.SetActive(true);
    }

    public void OnRestartPressedEndless() {
        m_dialog.gameObject.SetActive(true);
        m_dialog.m_type = IngameDialog.eDialogType.RestartEndless;
    }

    public void OnRestartPressedND() {
        // Reloads the level stored in GameManager.
        m_loading.m_loadLevel = GameManager.Instance.m_levelNumber;
        m_loading.gameObject.SetActive(true);
    }

    public void OnMenuPressedND() {
        m_loading.gameObject.SetActive(true);
    }

    public void OnRestartPressed() {
        m_dialog.gameObject.SetActive(true);
        m_dialog.m_type = IngameDialog.eDialogType.Restart;
    }

    public void OnMenuPressed() {
        m_dialog.gameObject.SetActive(true);
        m_dialog.m_type = IngameDialog.eDialogType.GoToMenu;
    }

    public void OnNextLevel() {
        // The incremented number is stored in GameManager as well as in the loading page, so
        // GameManager also holds the new level.
        GameManager.Instance.m_levelNumber = GameManager.Instance.m_levelNumber + 1;
        m_loading.m_loadLevel = GameManager.Instance.m_levelNumber;
        m_loading.gameObject.SetActive(true);
    }

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
