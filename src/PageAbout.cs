/*
 * Binds a page object to GuiManager's About state.
 */
using UnityEngine;

public class PageAbout : PageState {

    public PageAbout(SimpleStateMachineMono sm, Transform page) : base(sm, (int)GuiManager.eState.About, page) {
    }
}
