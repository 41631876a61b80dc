using UnityEngine;

/// <summary>
/// Hands the level to load to the page's LoadingPage, which loads the scene after its fade.
/// </summary>
public class PageLoading : PageState {

    public PageLoading(SimpleStateMachineMono sm, Transform page) : base(sm, (int)GuiManager.eState.Loading, page) {
    }

    public override void OnEnter() {
        base.OnEnter();
        m_object.GetComponent<LoadingPage>().m_loadLevel = GameManager.Instance.m_levelNumber;
    }
}
