/*
 * Binds a page object to GuiManager's Levels state.
 */
using UnityEngine;

public class PageLevels : PageState {

    public PageLevels(SimpleStateMachineMono sm, Transform page) : base(sm, (int)GuiManager.eState.Levels, page) {
    }
}
