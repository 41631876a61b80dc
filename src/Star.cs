/*
 * A collectable star with a countdown. While it is unpicked, its timer image drains from full to
 * empty and shifts from white to red. When time runs out, the star pops: it tells the HUD, turns
 * off its particles, glow and sound, becomes a non-kinematic body flung at random, and is
 * destroyed 9 seconds later. Picked, which the tyre calls on contact, makes the star fly up and
 * shrink, then destroys it after 0.3 seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class Star : MonoBehaviour
{
    public Image m_timerImage;
    public Image m_timerBackdrop;
    public Transform m_glow;
    public EllipsoidParticleEmitter m_particles;

    private bool m_picked = false;
    public float m_time = 15f;
    private float m_counter = 0;
    private Animator m_animator;
    private bool m_popped = false;

    private Transform m_transform;

    private void Start()
    {
        m_transform = transform;
        // The countdown starts full, so counterFactor begins at 1.
        m_counter = m_time;
        m_animator = GetComponent<Animator>();        
    }

    public void Picked()
    {        
        m_picked = true;
        Destroy(gameObject, 0.3f);
    }

    private void Update()
    {
        if (m_picked)
        {
            // The scale shrinks by 3 per second, so over the 0.3 s before destruction a unit scale
            // falls to about 0.1.
            m_transform.position += new Vector3(0, 12, 8) * Time.deltaTime;
            m_transform.localScale -= Vector3.one * Time.deltaTime * 3f;
        }

        // A picked star's countdown stops, so it cannot pop while flying off.
        if (!m_popped && !m_picked)
        {
            m_counter -= Time.deltaTime;                

            // For example, with m_time 15, after 6 s the counter is 9 and the factor 0.6, so the
            // image is 60% filled.
            float counterFactor = m_counter / m_time;
            m_timerImage.fillAmount = Mathf.Clamp01(counterFactor);
            if (counterFactor <= 0)
            {
                // m_popped makes this block run only once.
                Destroy(gameObject, 9f);
                m_popped = true;

                if (GameManager.Instance.m_hud != null)
                {
                    GameManager.Instance.m_hud.PopStar();
                }

                m_particles.emit = false;
                m_timerBackdrop.gameObject.SetActive(false);
                m_glow.gameObject.SetActive(false);
                GetComponent<SphereCollider>().isTrigger = false;
                GetComponent<AudioSource>().enabled = false;

                Rigidbody rb = GetComponent<Rigidbody>();
                rb.isKinematic = false;
                rb.AddForce(new Vector3(Random.Range(0.5f, 1f), Random.Range(0.5f, 1f), Random.Range(0f, 1f)) * 220f);
            }

            // Green and blue follow the factor, so the colour goes from white at 1 to red at 0.
            m_timerImage.color = new Color(1f, counterFactor, counterFactor);
        }
    }
}
