/*
 * Runs the menu GUI as a state machine. Each eState value indexes m_stateObjects and gets a page
 * object built in Awake before AwakeStates is called. Start opens Help on the first launch and
 * MainMenu after that. Each frame, Update fades the previous page out, deactivating it once its
 * fade reaches zero, and fades the current page in.
 */
using UnityEngine;

public class GuiManager : SimpleStateMachineMono {

    /// <summary>
    /// The order of these values must match m_stateObjects, because each value is cast to int and
    /// used as an array index.
    /// </summary>
    public enum eState {
        MainMenu,
        Shop,
        Coins,
        Levels,
        About,
        Leaderboard,
        Loading,
        Hats,
        Help
    }

	public Transform[] m_stateObjects;

    public float m_fadeSpeed = 1.0f;

    public void RequestState(eState state) {
        base.RequestState((int)state);
    }

    public void OnBackPressed() {
        // Back does nothing when there is no previous state.
        if (m_lastState != null) {
            RequestState(m_lastState);
        }
    }

    public override void Awake() {
        base.Awake();

        GameManager.Instance.m_guiManager = this;

        // Each page receives this manager and the root object at its enum index.
        new PageMainMenu(this, m_stateObjects[(int)eState.MainMenu]);
        new PageShop(this, m_stateObjects[(int)eState.Shop]);
        new PageCoins(this, m_stateObjects[(int)eState.Coins]);
        new PageLevels(this, m_stateObjects[(int)eState.Levels]);
        new PageAbout(this, m_stateObjects[(int)eState.About]);
        new PageLeaderboard(this, m_stateObjects[(int)eState.Leaderboard]);
        new PageLoading(this, m_stateObjects[(int)eState.Loading]);
        new PageHats(this, m_stateObjects[(int)eState.Hats]);
        new PageHelp(this, m_stateObjects[(int)eState.Help]);

        AwakeStates();
    }

    public override void Start() {
        base.Start();

        // Zero launches means this is the first run, so the help page is shown. The counter is
        // incremented afterwards.
        if (GameManager.Instance.LaunchedTimes == 0) {
            RequestState(eState.Help);
        }
        else {
            RequestState(eState.MainMenu);
        }

        GameManager.Instance.LaunchedTimes++;
        // Assigning Language to itself runs the property's setter once with the stored value.
        GameManager.Instance.Language = GameManager.Instance.Language;
    }

    public override void Update() {
        base.Update();

        if (m_lastState != null) {
            PageState last = m_lastState as PageState;
            last.FadeOut(m_fadeSpeed);
            // The page is deactivated only after it has fully faded out, so it stays visible
            // during the transition.
            if (last.Fade() <= Mathf.Epsilon) {
                last.m_object.gameObject.SetActive(false);
            }
        }

        if (m_currentState != null) {
            (m_currentState as PageState).FadeIn(m_fadeSpeed);
        }
	}
}
