/*
 * Binds a page object to GuiManager's Hats state.
 */
using UnityEngine;

public class PageHats : PageState {

    public PageHats(SimpleStateMachineMono sm, Transform page) : base(sm, (int)GuiManager.eState.Hats, page) {
    }
}
