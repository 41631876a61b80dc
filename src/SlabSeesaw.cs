/*
 * Rocks a seesaw slab with two hinge motors. One motor pushes while the other is released, and the
 * active side flips every m_pushInterval seconds until the tyre enters the slab's trigger. Start
 * must call Init on both motors before the first Push, because Push writes into the stored motor
 * copy. m_currentSide records which motor is active so Update knows which way to flip.
 */
using UnityEngine;

public class SlabSeesaw : Slab
{
    [System.Serializable]
    public class SeesawMotor
    {
        public HingeJoint m_joint;
        [HideInInspector]
        public JointMotor m_motor;
        public float m_velocity = 10f;
        public float m_force = 10f;

        public void Init()
        {
            m_motor = m_joint.motor;
        }

        public void Push()
        {
            m_motor.force = m_force;
            m_motor.targetVelocity = m_velocity;
            m_joint.motor = m_motor;
            m_joint.useMotor = true;
        }

        public void Stop()
        {
            m_joint.useMotor = false;
        }
    }

    public Transform m_pushPoint;
    public Rigidbody m_rigidbody;
    public SeesawMotor[] m_motors;
    
    private Constants.eSide m_currentSide;

    public bool m_push = true;
    public float m_pushInterval = 4f;
    public float m_pushIntensity = 20f;

    public Constants.eSide m_startSide = Constants.eSide.DOWN;
    private float m_counter = 0f;

    public override void Start()
    {
        base.Start();
        // Only the first two entries are used: index 0 drives the UP side and index 1 the DOWN
        // side.
        m_motors[0].Init();
        m_motors[1].Init();

        Push(m_startSide);
    }

    private void Push(Constants.eSide side)
    {
        if (side == Constants.eSide.UP)
        {
            m_motors[0].Push();
            m_motors[1].Stop();

            m_currentSide = side;
        }
        else if (side == Constants.eSide.DOWN)        
        {
            m_motors[1].Push();
            m_motors[0].Stop();

            m_currentSide = side;
        }
        else
        {
            Debug.LogError("Wrong side passed");
        }
    }

    public override void Update()
    {        
        m_counter += Time.deltaTime;
        // With the default interval of 4 the side flips at 4 s, 8 s, 12 s and so on. The counter
        // keeps running after m_push turns false, but it no longer causes a flip.
        if (m_counter >= m_pushInterval && m_push)
        {
            m_counter = 0f;
            if (m_currentSide == Constants.eSide.UP)
            {
                Push(Constants.eSide.DOWN);
            }
            else
            {
                Push(Constants.eSide.UP);
            }
        }        
    }

    public override void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.layer == Constants.LayerTyre)
        {
            // This only stops future flips; the motor that is currently pushing stays on.
            m_push = false;
        }
    }
}
