/*
 * Runs the falling step of the tutorial. When the cycle's m_dot comes within the stability
 * threshold, FixedUpdate freezes time and shows a hint for the side the cycle leans. Update polls
 * the cycle's input and, once the player leans that way, resumes time and hides the hints. Unity
 * does not call FixedUpdate while timeScale is 0, so only Update can end the pause. Separately,
 * the on-screen arrow buttons fade out over time and brighten and follow the pointer when pressed
 * in the lower part of the screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialFalling : MonoBehaviour {

    public Image m_leftButton;
    public Image m_rightButton;

    public Transform m_rightSide;
    public Transform m_leftSide;

    private Cycle m_cycle;
    /// <summary>
    /// The side the player must lean to resume. Center means play is running.
    /// </summary>
    private Cycle.eSide m_paused;

    void OnEnable() {
        m_paused = Cycle.eSide.Center;
        // The cycle is cached from GameManager each time the step is enabled, and both hints start
        // hidden.
        m_cycle = GameManager.Instance.m_cycle;
        m_leftSide.gameObject.SetActive(false);
        m_rightSide.gameObject.SetActive(false);
    }

	void Update () {
        Cycle.eSide side = m_cycle.UpdateInput();

        // Forward pairs with the right-hand hint and Backwards with the left, matching what
        // FixedUpdate shows.
        if (m_paused == Cycle.eSide.Forward) { // lean right
            if (side == Cycle.eSide.Forward) { // leaning right 
                Time.timeScale = 1;
                m_paused = Cycle.eSide.Center;
                m_leftSide.gameObject.SetActive(false);
                m_rightSide.gameObject.SetActive(false);
            }
        }
        else if (m_paused == Cycle.eSide.Backwards) { // lean left
            if (side == Cycle.eSide.Backwards) { // leaning left
                Time.timeScale = 1;
                m_paused = Cycle.eSide.Center;
                m_leftSide.gameObject.SetActive(false);
                m_rightSide.gameObject.SetActive(false);
            }
        }

        UpdateArrowButtons();
	}

    public void MoveToTouch(Image image, Vector3 pos) {
        image.rectTransform.position = new Vector3(pos.x, pos.y);
    }

    void UpdateArrowButtons() {
        Color c = m_leftButton.color;
        // Alpha falls by 0.1 per second down to a floor of 0.2. Going from 1 to 0.2 takes 8
        // seconds. While timeScale is 0, deltaTime is 0, so neither fading nor brightening happens
        // during the pause.
        c.a -= Time.deltaTime * 0.1f;
        c.a = Mathf.Clamp(c.a, 0.2f, 1.0f);
        m_leftButton.color = c;

        c = m_rightButton.color;
        c.a -= Time.deltaTime * 0.1f;
        c.a = Mathf.Clamp(c.a, 0.2f, 1.0f);
        m_rightButton.color = c;

        if (Input.GetMouseButton(0)) {
            // Only presses in the lower 80% of the screen count, and the left half drives the left
            // button.
            if (Input.mousePosition.y < Screen.height * 0.8f) {
                if (Input.mousePosition.x < Screen.width * 0.5f) {
                    c = m_leftButton.color; 
                    // Combined with the constant fade, a held press raises alpha by a net 0.9 per
                    // second.
                    c.a += Time.deltaTime * 1.0f;
                    c.a = Mathf.Clamp01(c.a);
                    m_leftButton.color = c;
                    MoveToTouch(m_leftButton, Input.mousePosition);
                }
                else {
                    c = m_rightButton.color;
                    c.a += Time.deltaTime * 1.0f;
                    c.a = Mathf.Clamp01(c.a);
                    m_rightButton.color = c;
                    MoveToTouch(m_rightButton, Input.mousePosition);
                }
            }
        }

        // Only the first touch is used. It is handled the same way as the mouse press above.
        if (Input.touchCount > 0) {
            Vector3 pos = Input.touches[0].position;
            if (pos.y < Screen.height * 0.8f) {
                if (pos.x < Screen.width * 0.5f) {
                    c = m_leftButton.color;
                    c.a += Time.deltaTime * 1.0f;
                    c.a = Mathf.Clamp01(c.a);
                    m_leftButton.color = c;
                    MoveToTouch(m_leftButton, pos);
                }
                else {
                    c = m_rightButton.color;
                    c.a += Time.deltaTime * 1.0f;
                    c.a = Mathf.Clamp01(c.a);
                    m_rightButton.color = c;
                    MoveToTouch(m_rightButton, pos);
                }
            }
        }
    }

    void FixedUpdate() {
        // Adding 0.05 to the stability angle widens the trigger zone. Inside it, LeanSide decides
        // which side, if any, must be pressed.
        if (m_cycle.m_dot <= m_cycle.m_settings.m_maxStabilityAngle + 0.05f) {
            m_paused = m_cycle.LeanSide();
        }
        // Center resumes time. Any other side freezes it and shows the matching hint.
        if (m_paused == Cycle.eSide.Center) {
            Time.timeScale = 1;
        }
        else {
            Time.timeScale = 0;

                if (m_paused == Cycle.eSide.Forward) {
                    m_rightSide.gameObject.SetActive(true);
                    m_leftSide.gameObject.SetActive(false);
                }
                else {
                    m_leftSide.gameObject.SetActive(true);
                    m_rightSide.gameObject.SetActive(false);
                }
            
        }
    }
}
