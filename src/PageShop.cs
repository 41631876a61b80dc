/*
 * Binds a page object to GuiManager's Shop state.
 */
using UnityEngine;

public class PageShop : PageState {

    public PageShop(SimpleStateMachineMono sm, Transform page) : base(sm, (int)GuiManager.eState.Shop, page) {
    }
}
