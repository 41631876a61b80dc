/*
 * Shows a fully opaque CanvasGroup, waits m_wait seconds, then lowers its alpha by m_speed per
 * second and destroys the object at zero; a speed of 1 takes one second.
 */
using UnityEngine;

public class GameFadeOut : MonoBehaviour {

	// Use this for initialization
	void Awake () 
    {
        m_canvasGroup = GetComponent<CanvasGroup>();
        m_canvasGroup.alpha = 1f;

        if ( m_showLogo == false && m_logo != null )
        {
            m_logo.SetActive( false );
            m_logoDC.SetActive( false );
        }

        m_showLogo = false;
	}

    /// <summary>
    /// Static, so the logos show only for the first instance awakened in a session; each later
    /// Awake hides them.
    /// </summary>
    private static bool m_showLogo = true;
    private CanvasGroup m_canvasGroup;

    public float m_wait;
    public GameObject m_logo;
    public GameObject m_logoDC;
    public float m_speed =1f;

    // Update is called once per frame
    void Update () 
    {
        m_wait -= Time.deltaTime;

        if ( m_wait > 0f )
            return;

        m_canvasGroup.alpha -= Time.deltaTime * m_speed;

        if ( m_canvasGroup.alpha <= 0f )
        {
            Destroy( gameObject );
        }
	}
}
