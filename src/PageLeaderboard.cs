/*
 * Binds a page object to GuiManager's Leaderboard state.
 */
using UnityEngine;

public class PageLeaderboard : PageState {

    public PageLeaderboard(SimpleStateMachineMono sm, Transform page) : base(sm, (int)GuiManager.eState.Leaderboard, page) {
    }
}
