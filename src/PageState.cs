using UnityEngine;

/// <summary>
/// A menu page: shown on enter, its CanvasGroup alpha faded by GuiManager.
/// </summary>
public class PageState : SimpleState {

    public Transform m_object;
    private CanvasGroup m_canvasGroup;

    public PageState(SimpleStateMachineMono sm, int index, Transform page) : base(sm, index) {
        m_object = page;
        m_canvasGroup = page.GetComponent<CanvasGroup>();
    }

    public override void Awake() {
        // Every page starts hidden and transparent; the first request shows one.
        m_canvasGroup.alpha = 0.0f;
        m_object.gameObject.SetActive(false);
    }

    public override void OnEnter() {
        base.OnEnter();
        m_object.gameObject.SetActive(true);
    }

    public void FadeIn(float speed) {
        m_canvasGroup.alpha = Mathf.Clamp01(m_canvasGroup.alpha + Time.deltaTime * speed);
    }

    public void FadeOut(float speed) {
        m_canvasGroup.alpha = Mathf.Clamp01(m_canvasGroup.alpha - Time.deltaTime * speed);
    }

    public float Fade() {
        return m_canvasGroup.alpha;
    }
}
