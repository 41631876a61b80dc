/*
 * Shows the in-game HUD and registers it with GameManager. Pausing sets timeScale to 0 and swaps
 * to the pause page, while OnEnable restores timeScale to 1 whenever the HUD comes back. In
 * endless mode it counts coins and shows distance travelled from the character's z position. In
 * level mode it shows three stars: PopStar removes them from the highest index down, and GainStar
 * restores them from the lowest up. After a pop, coroutines slide the remaining star bases toward
 * even spacing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class HUD : IngamePage {
    public Image    m_leftButton;
    public Image    m_rightButton;
    public Text     m_distanceLabel;
    public Text     m_distanceDecimalLabel;
    public GameObject   m_bestLabel;
    float           m_time;

    public GameObject m_starsGO;
    public RectTransform[] m_stars;
    public RectTransform[] m_starsBase;

    public Text     m_coins;
    public Animator m_coinsAnimator;
    /// <summary>
    /// Incremented by AddCoin. The text is refreshed only by UpdateCoins, and only in endless mode.
    /// </summary>
    public int      m_coinsCollected {get; private set;}
    public Transform    m_coinFallTaget;

    /// <summary>
    /// Only z is used, as the start offset subtracted from the character's z for the distance
    /// display.
    /// </summary>
    Vector3         m_charOriginalPos;

    void OnApplicationPause(bool status) {
        // Losing the app to the background behaves exactly like pressing the pause button.
        if (status) {
            OnPausePressed();
        }
    }

    void OnApplicationFocus(bool status) {
        if (!status) {
        }
    }

	void Awake () {
        GameManager.Instance.m_hud = this;
        m_leftButton.gameObject.SetActive(false);
        m_rightButton.gameObject.SetActive(false);
	}

    public void OnPausePressed() {
        // Scaled time stops here. HUD.OnEnable resets it to 1 when the HUD is reactivated, for
        // example by OnContinuePressed.
        Time.timeScale = 0.0f;
        gameObject.SetActive(false);
        m_pausePage.gameObject.SetActive(true);
    }

    /// <summary>
    /// Runs for 5 seconds after the start time. Each frame it moves base 0 toward x = -23 and base
    /// 1 toward x = 23 by a deltaTime fraction, so they ease in rather than landing exactly.
    /// </summary>
    IEnumerator Move2Stars(float time)
    {
        while (Time.time - time < 5)
        {
            m_starsBase[0].localPosition = Vector3.Lerp(m_starsBase[0].localPosition, new Vector3(-23, m_starsBase[0].localPosition.y, m_starsBase[0].localPosition.z), Time.deltaTime);
            m_starsBase[1].localPosition = Vector3.Lerp(m_starsBase[1].localPosition, new Vector3(23, m_starsBase[1].localPosition.y, m_starsBase[1].localPosition.z), Time.deltaTime);
            yield return null;
        }
    }

    /// <summary>
    /// Eases base 0 toward x = 0 for 5 seconds, centering the single remaining star.
    /// </summary>
    IEnumerator Move1Stars(float time)
    {

        while (Time.time - time < 5)
        {
            m_starsBase[0].localPosition = Vector3.Lerp(m_starsBase[0].localPosition, new Vector3(0, m_starsBase[0].localPosition.y, m_starsBase[0].localPosition.z), Time.deltaTime);
            yield return null;
        }
    }

    public void PopStar()
    {
        // Unity cannot start coroutines on an inactive object, so popping is skipped while the HUD
        // is hidden.
        if (!m_hud.gameObject.activeSelf) {
            return;
        }
        // Hides the parent of the highest star that is still shown. Popping star 2 spreads the
        // remaining two to ±23, popping star 1 centers the last one, and popping star 0 starts no
        // movement.
        for (int i = 2; i >= 0; i--)
        {
            if (m_stars[i].parent.gameObject.activeSelf)
            {
                m_stars[i].parent.gameObject.SetActive(false);
                GameManager.Instance.m_audioManager.Play(AudioManager.eAudioTag.Pop);

                if (i == 2)
                {
                    StartCoroutine(Move2Stars(Time.time));
                }
                else if (i == 1)
                {
                    StartCoroutine(Move1Stars(Time.time));
                }

                break;
            }
        }
    }

    public void GainStar() {
        for (int i = 0; i < 3; i++) {
            // This checks the star object itself, not its parent, which is what PopStar
            // deactivates.
            if (!m_stars[i].gameObject.activeSelf) {
                GameManager.Instance.m_audioManager.Play(AudioManager.eAudioTag.Coin);
                m_stars[i].gameObject.SetActive(true);
                break;
            }
        }
    }

    void OnEnable()
    {
        Time.timeScale = 1.0f;
    }

	void Start () {
        m_coinsCollected = 0;
        m_charOriginalPos = new Vector3(0.0f, 0.0f, 0.2f);

        if (m_endless) {
            m_bestLabel.SetActive(false);
            m_distanceLabel.transform.parent.gameObject.SetActive(true);
            m_starsGO.SetActive(false);
        }
        else {
            m_starsGO.SetActive(true);
        }

        UpdateCoins();
	}

    public void AddCoin() {
        ++m_coinsCollected;
        // Animator State 1 marks a pickup. UpdateCoins sets it back to 0 when it refreshes the
        // text.
        m_coinsAnimator.SetInteger("State", 1);
    }

    public void UpdateCoins() {
        if (m_endless) {
            m_coins.text = m_coinsCollected.ToString();
            m_coinsAnimator.SetInteger("State", 0);
        }
    }

    public void EnableBestLabel() {
        if (m_endless) m_bestLabel.SetActive(true);
    }


	void Update () {
        if (m_endless)
        {
            // Example: f = 12.37 shows "12" and dec = 0.37, so the decimal label is "." +
            // floor(3.7) = ".3".
            float f = GameManager.Instance.m_character.m_transform.position.z - m_charOriginalPos.z;
            float dec = f - Mathf.Floor(f);
            m_distanceLabel.text = Mathf.Floor(f).ToString();
            m_distanceDecimalLabel.text = "." + Mathf.Floor(dec * 10.0f).ToString("0.");
        }
	}

    public void MoveToTouch(Image image, Vector3 pos)
    {
        image.rectTransform.position = new Vector3(pos.x, pos.y);
    }
}
