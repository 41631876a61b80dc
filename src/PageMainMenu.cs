/*
 * Binds a page object to GuiManager's MainMenu state.
 */
using UnityEngine;

public class PageMainMenu : PageState {

    public PageMainMenu(SimpleStateMachineMono sm, Transform page) : base(sm, (int)GuiManager.eState.MainMenu, page) {
    }
}
