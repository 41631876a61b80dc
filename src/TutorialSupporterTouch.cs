/*
 * Counts contacts with slab layers. While any contact lasts, it fades the m_uiToShow canvas in at
 * 1 alpha per second, and otherwise fades it out. The optional animator gets State 1 on the first
 * contact and State 2 when the last one ends.
 */
using UnityEngine;

public class TutorialSupporterTouch : MonoBehaviour {

    public Transform m_uiToShow;

    private CanvasGroup m_canvasGroup;

    private int m_touchCount;
    private Animator m_animator;

	void Start () {
        // The UI is activated but starts at alpha 0, so it stays invisible until a contact fades
        // it in.
        m_uiToShow.gameObject.SetActive(true);
        m_canvasGroup = m_uiToShow.GetComponent<CanvasGroup>();
        // The animator may be missing, which is why both collision handlers check it for null.
        m_animator = m_uiToShow.GetComponentInChildren<Animator>();
        m_canvasGroup.alpha = 0.0f;
	}
	
	void Update () {
        if (m_touchCount > 0) {
            // During these two character states the fade-in is held, so alpha stays where it is.
            if ((GameManager.Instance.m_character.CurrentState() == Character.eStates.JUMP_OFF) || 
                (GameManager.Instance.m_character.CurrentState() == Character.eStates.PICK_JEWEL)) {
                return;
            }

            m_canvasGroup.alpha = Mathf.Clamp01(m_canvasGroup.alpha + Time.deltaTime);
        }
        else {
            m_canvasGroup.alpha = Mathf.Clamp01(m_canvasGroup.alpha - Time.deltaTime);
        }
	}

    void OnCollisionEnter(Collision collisionInfo) {
        if (collisionInfo.gameObject.layer == Constants.LayerSlab || collisionInfo.gameObject.layer == Constants.LayerSlabDynamic) {
            // Counting contacts rather than using a flag keeps the UI shown while the object rests
            // on overlapping slabs, and triggers the animator only on the change from 0 to 1.
            m_touchCount++;
            if (m_touchCount == 1 && m_animator != null) {
                m_animator.SetInteger("State", 1);
            }
        }
    }

    void OnCollisionExit(Collision collisionInfo) {
        if (collisionInfo.gameObject.layer == Constants.LayerSlab || collisionInfo.gameObject.layer == Constants.LayerSlabDynamic) {
            m_touchCount--;
            if (m_touchCount < 1 && m_animator != null) {
                m_animator.SetInteger("State", 2);
            }
        }
    }
}
