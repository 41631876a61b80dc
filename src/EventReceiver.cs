/*
 * Button handlers that route UI presses to GameManager. Most of them request a GuiManager state,
 * while the level and endless presses first store a level number and then request Loading.
 */
using UnityEngine;

public class EventReceiver : MonoBehaviour
{
    public void OnPlayPressed()
    {
        GameManager.Instance.m_guiManager.RequestState(GuiManager.eState.Levels);
    }

    public void OnEndlessPressed()
    {
        // Endless mode uses the same m_levelNumber field, marked by Constants.EndlessLevelIndex.
        GameManager.Instance.m_levelNumber = Constants.EndlessLevelIndex;
        GameManager.Instance.m_guiManager.RequestState(GuiManager.eState.Loading);
    }

    public void OnLevelPressed(int level)
    {
        GameManager.Instance.m_levelNumber = level;
        GameManager.Instance.m_guiManager.RequestState(GuiManager.eState.Loading);
    }

    public void OnLeadboardPressed()
    {
        GameManager.Instance.m_guiManager.RequestState(GuiManager.eState.Leaderboard);
    }

    public void OnShopPressed()
    {
        GameManager.Instance.m_guiManager.RequestState(GuiManager.eState.Shop);
    }

    public void OnCoinPressed()
    {
        GameManager.Instance.m_guiManager.RequestState(GuiManager.eState.Coins);
    }

    public void OnHatsPressed()
    {
        GameManager.Instance.m_guiManager.RequestState(GuiManager.eState.Hats);
    }

    public void OnHelpPressed()
    {
        GameManager.Instance.m_guiManager.RequestState(GuiManager.eState.Help);
    }

    public void OnGotItPressed()
    {
        GameManager.Instance.m_guiManager.RequestState(GuiManager.eState.MainMenu);
    }

    public void OnLanguagePressed()
    {
        // Advances the language by enum index; a result of 2 or more resets to English, so the
        // press after index 1 always gives English.
        int languageIndex = (int)GameManager.Instance.Language;
        languageIndex++;
        if ( languageIndex >= 2 )
        {
            GameManager.Instance.Language = GameManager.eLanguage.English;
        }
        else
        {
            GameManager.Instance.Language = (GameManager.eLanguage)languageIndex;
        }
    }

}
