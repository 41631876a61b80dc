/*
 * Sets the looping sound's volume from the rigidbody's spin about the x axis, and plays a stop
 * sound when the rigidbody hits something on the seesaw layer.
 */
using UnityEngine;

public class SlabSeesawSounds : MonoBehaviour
{

    public AudioSource m_stopSound;
    public AudioSource m_soundLoop;

    private Rigidbody m_rigidbody;

    public float m_soundLoopVolumeFactor = 1f;

    private void Start()
    {
        m_rigidbody = GetComponent<Rigidbody>();
    }

    void Update()
    {
        // For example, 0.5 rad/s with a factor of 2 gives a volume of 1.
        m_soundLoop.volume = Mathf.Abs(m_rigidbody.angularVelocity.x) * m_soundLoopVolumeFactor;
    }

    public virtual void OnCollisionEnter(Collision col)
    {
        if (col.gameObject.layer == Constants.LayerSeesaw)
        {
            m_stopSound.Play();
        }
    }
}
