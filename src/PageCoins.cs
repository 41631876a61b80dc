/*
 * Binds a page object to GuiManager's Coins state.
 */
using UnityEngine;

public class PageCoins : PageState {

    public PageCoins(SimpleStateMachineMono sm, Transform page) : base(sm, (int)GuiManager.eState.Coins, page) {
    }
}
