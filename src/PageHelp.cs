/*
 * Binds a page object to GuiManager's Help state.
 */
using UnityEngine;

public class PageHelp : PageState {

    public PageHelp(SimpleStateMachineMono sm, Transform page) : base(sm, (int)GuiManager.eState.Help, page) {
    }
}
