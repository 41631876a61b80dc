/*
 * Automatically scrolls a ScrollRect downward by lowering its vertical scrollbar every frame once
 * m_waitFor seconds have passed since OnEnable, holding the bar at the top until then.
 */
using UnityEngine;
using UnityEngine.UI;

public class AutoScroller : MonoBehaviour
{

    public ScrollRect m_scrollRect;

    public float m_speed = 5f;
    public float m_waitFor = 4f;
    private float m_time;

    void OnEnable()
    {
        m_time = 0f;
        m_scrollRect.verticalScrollbar.value = 100f;
    }

    // Use this for initialization
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        m_time += Time.deltaTime;

        if (m_time >= m_waitFor && Input.touches.Length == 0)
        {
            m_scrollRect.verticalScrollbar.value -= Time.deltaTime * m_speed;
        }
        else if ( Input.touches.Length == 0 )
        {
            m_scrollRect.verticalScrollbar.value = 100f;
        }

        // Touching during the wait ends it, so scrolling resumes as soon as touches stop.
        if (m_time < m_waitFor && Input.touches.Length > 0)
        {
            m_time = m_waitFor;
        }
    }
}
