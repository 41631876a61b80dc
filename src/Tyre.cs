/*
 * Handles the bicycle wheel's contact with level pieces. Trigger and collision callbacks branch on
 * the other object's layer to collect stars and coins, win on a jewel, enter portals and rotators,
 * and start tracking moving slabs, pendulums and rotators. FixedUpdate uses that tracked state to
 * cut the cycle's max force and blend its stability while on moving ground. It also applies a
 * brief forward torque to the seat and carries the wheel along with the tracked objects' motion.
 * Update detects long, fast falls.
 */
using UnityEngine;

public class Tyre : MonoBehaviour
{
    private Cycle m_cycle;
    /// <summary>
    /// Seconds since the last reset. Forward torque is applied while this is below
    /// m_forwardTorqueFor, so setting it to zero restarts a push lasting 0.5 s by default.
    /// </summary>
    private float m_forwardTorqueTimer = 0f;
    public float m_forwardTorqueFor = 0.5f;
    /// <summary>
    /// Counts moving-surface contacts. Slab collisions raise it, portals set it to 1, Destablize
    /// lowers it, and any value above zero switches FixedUpdate to reduced force.
    /// </summary>
    public int m_stablize = 0;

    /// <summary>
    /// Object whose per-step displacement is turned into a force on the wheel.
    /// </summary>
    private Transform m_matchVelocity;
    /// <summary>
    /// While this is set, the wheel is moved directly with the pendulum.
    /// </summary>
    private Transform m_pendulam;
    /// <summary>
    /// Only its presence matters: it switches FixedUpdate to the reduced-force settings.
    /// </summary>
    private Transform m_rotator;

    private Vector3 m_pendulamLastPos;
    private Vector3 m_matchVelocityLastPos;
    private Vector3 m_matchVelocityLastPosRotator;
    public float m_matchVelocityFactor = 1f;    
    public float m_matchVelocityFactorPendulam = 1f;

    private Rigidbody m_rigidbody;
    /// <summary>
    /// Seconds spent falling faster than 5 units per second.
    /// </summary>
    private float m_falling = 0f;

    private int m_teleporting = 0;

    /// <summary>
    /// True while the wheel is inside a lean-forward zone; it is set on entering and cleared on
    /// exit.
    /// </summary>
    public bool m_leanForward
    {
        get;
        private set;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == Constants.LayerRotator)
        {
            Rotator r = other.gameObject.GetComponent<Rotator>();
            // A rotator can attach the cycle again only after m_reactivateAfter seconds have
            // passed since its last activation.
            if (Time.time - r.m_lastActivateAt > r.m_reactivateAfter)
            {
                GameManager.Instance.m_cycle.AttachToRotator(r);
            }
        }
        else if (other.gameObject.layer == Constants.LayerStar)
        {
            other.gameObject.GetComponent<Star>().Picked();

            GameManager.Instance.m_hud.GainStar();
        }
        else if (other.gameObject.layer == Constants.LayerJewel)
        {
            // The jewel counts only while riding, so touching it after jumping off or falling does
            // nothing.
            if (GameManager.Instance.m_character.CurrentState() == Character.eStates.RIDE)
            {
                GameManager.Instance.m_cycle.m_won = true;
                GameManager.Instance.m_character.RequestState(Character.eStates.JUMP_OFF);

                GameManager.Instance.m_level.Won();
            }
        }
        else if (other.gameObject.layer == Constants.LayerShocker)
        {
            other.GetComponent<Shocker>().CharIn();
        }
        else if (other.gameObject.layer == Constants.LayerPortal)
        {
            // The count is set, not incremented, so a portal overwrites any count left by slab
            // contacts.
            m_stablize = 1;
            m_cycle.AttachToPortal(other.transform.parent.GetComponent<Portal>());
        }
        else if (other.gameObject.layer == Constants.LayerPortalExit)
        {
            m_stablize = 1;
        }
        else if (other.gameObject.layer == Constants.LayerMatchVelocity)
        {
            m_matchVelocity = other.transform;
            m_matchVelocityLastPos = m_matchVelocity.position;
        }
        else if (other.gameObject.layer == Constants.LayerStopper)
        {
            m_cycle.ApplyBreak();
            // The stopper is destroyed so it brakes the cycle only once.
            GameObject.Destroy(other.gameObject);
        }
        else if (other.gameObject.layer == Constants.LayerCoin)
        {
            other.gameObject.GetComponent<Coin>().Pop();
        }
        else if (other.gameObject.layer == Constants.LayerLeanForward)
        {
            m_leanForward = true;
        }
        else if (other.gameObject.layer == Constants.LayerPendulam)
        {
            // The pendulum trigger sits under its slab, so the slab is searched for up the
            // hierarchy.
            other.gameObject.transform.GetComponentInParent<SlabPendulam>().Activate();
        }
    }

    private void OnTriggerExit(Collider other)
    {

        if (other.gameObject.layer == Constants.LayerShocker)
        {
            // In endless mode, leaving a shocker registers it with the achievement manager.
            if (GameManager.Instance.m_hud.m_endless)
            {
                GameManager.Instance.m_achievementManager.RegisterObject(other.gameObject);
            }
            other.GetComponent<Shocker>().CharOut();
        }
        else if (other.gameObject.layer == Constants.LayerPortalExit)
        {
            // Leaving the portal exit clears the count and restarts the forward torque.
            m_stablize = 0;
            m_forwardTorqueTimer = 0;
        }
        else if (other.gameObject.layer == Constants.LayerMatchVelocity)
        {
            // Tracking stops here without the final push that Destablize gives.
            m_matchVelocity = null;
        }
        else if (other.gameObject.layer == Constants.LayerLeanForward)
        {
            m_leanForward = false;
        }
    }

    private void OnCollisionEnter(Collision collisionInfo)
    {
        if (collisionInfo.gameObject.layer == Constants.LayerLevel)
        {
            // Level geometry hitting the wheel itself counts as a forward fall.
            GameManager.Instance.m_cycle.Fall(Cycle.eSide.Forward, Vector3.zero);
        }
        else if (collisionInfo.gameObject.layer == Constants.LayerRotator)
        {
            m_rotator = collisionInfo.gameObject.transform;
        }
        else if (collisionInfo.gameObject.layer == Constants.LayerSlabDynamic)
        {
            if (GameManager.Instance.m_hud.m_endless)
            {
                GameManager.Instance.m_achievementManager.RegisterObject(collisionInfo.gameObject);
            }
            m_matchVelocity = collisionInfo.gameObject.transform;
            m_matchVelocityLastPos = m_matchVelocity.position;            
            // Each dynamic slab contact adds one, and OnCollisionExit takes it back through
            // Destablize. The latest slab replaces any object already being tracked.
            m_stablize++;
        }
        else if (collisionInfo.gameObject.layer == Constants.LayerPendulam)
        {
            if (GameManager.Instance.m_hud.m_endless)
            {
                GameManager.Instance.m_achievementManager.RegisterObject(collisionInfo.gameObject);
            }
            m_pendulam = collisionInfo.gameObject.transform;
            // Sampling the position now means the first physics step sees only motion since
            // contact.
            m_pendulamLastPos = m_pendulam.position;
        }
    }

    private void OnCollisionExit(Collision collisionInfo)
    {
        if (collisionInfo.gameObject.layer == Constants.LayerSlabDynamic)
        {

            Destablize();
        }
        else if (collisionInfo.gameObject.layer == Constants.LayerRotator)
        {
            m_rotator = null;
        }
        else if (collisionInfo.gameObject.layer == Constants.LayerPendulam)
        {
            m_pendulam = null;
            // Leaving a pendulum restarts the forward torque.
            m_forwardTorqueTimer = 0;
        }
    }

    private void Destablize()
    {
        // For example, with two slab contacts the count goes from 2 to 1 and tracking continues;
        // tracking ends only at zero or below.
        m_stablize--;

        if (m_stablize <= 0)
        {
            // Leaving a layer 24 zone may have stopped the tracking already.
            if (m_matchVelocity != null)
            {
                Vector3 diff = m_matchVelocity.position - m_matchVelocityLastPos;
                // Gives one last force from the tracked object's latest displacement before
                // tracking is cleared.
                m_cycle.m_wheelRigidbody.AddForce(diff * m_matchVelocityFactor);
                m_matchVelocityLastPos = m_matchVelocity.position;
            }
            m_matchVelocity = null;
            m_forwardTorqueTimer = 0f;
        }

        if (m_stablize < 0)
        {
            Debug.LogError("m_stabalize is somehow less than 0, please check");
        }
    }

    private void Update()
    {        
        // A fall is reported only after velocity stays below -5 for more than 1 s; any slower
        // frame resets the timer. Fall is then called every frame while the drop continues.
        if (m_rigidbody.velocity.y < -5f)
        {
            m_falling += Time.deltaTime;           

            if (m_falling > 1f)
            {
                GameManager.Instance.m_cycle.Fall();
            }
        }
        else
        {
            m_falling = 0f;
        }
    }

    private void FixedUpdate()
    {
        // do this in fixed update for consistantcy
        if (m_stablize > 0 || m_pendulam != null || m_rotator!= null)
        {
            // On moving ground, max force drops to 10% of its backup value, so 200 becomes 20.
            // Stability closes a fraction of its gap to the on-dynamic value each step, about 4%
            // when fixedDeltaTime is 0.02.
            m_cycle.m_settings.m_maxForce = m_cycle.m_settings.m_maxForceBackup * 0.1f;
            m_cycle.m_settings.m_stabilityFactor = Mathf.Lerp(m_cycle.m_settings.m_stabilityFactor, m_cycle.m_settings.m_stabilityFactorOnDynamic, Time.fixedDeltaTime * 2f);
        }
        else
        {
            // Off moving ground, max force returns to its backup value at once, while stability
            // eases back gradually.
            m_cycle.m_settings.m_maxForce = m_cycle.m_settings.m_maxForceBackup;            
            m_cycle.m_settings.m_stabilityFactor = Mathf.Lerp(m_cycle.m_settings.m_stabilityFactor, m_cycle.m_settings.m_stabilityFactorBackup, Time.fixedDeltaTime * 2f);
        }

        m_forwardTorqueTimer += Time.fixedDeltaTime;
        if (m_forwardTorqueTimer < m_forwardTorqueFor)
        {            
            // Torque points along m_direction and is scaled by 0.0025, so an initial torque of 400
            // gives 1 per step.
            m_cycle.m_seatRigidbody.AddTorque(m_cycle.m_settings.m_initialTorque * 0.0025f * m_cycle.m_direction);
        }

        if (m_matchVelocity != null)
        {
            // The force equals how far the object moved this step times the factor: a 0.1-unit
            // move with factor 1 gives a force of 0.1.
            Vector3 diff = m_matchVelocity.position - m_matchVelocityLastPos;
            m_cycle.m_wheelRigidbody.AddForce(diff * m_matchVelocityFactor);
            m_matchVelocityLastPos = m_matchVelocity.position;
        }

        if (m_pendulam != null)
        {
            Vector3 diff = m_pendulam.position - m_pendulamLastPos;
            // Upward pendulum motion is dropped, so only sideways and downward moves carry the
            // wheel.
            if (diff.y >= 0)
            {
                diff.y = 0;
            }
            // MovePosition shifts the wheel by the pendulum's displacement instead of pushing it,
            // keeping the wheel locked to the swing.
            m_cycle.m_wheelRigidbody.MovePosition(m_cycle.m_wheel.position + diff * m_matchVelocityFactorPendulam);
            m_pendulamLastPos = m_pendulam.position;
        }
    }

    private void Start()
    {
        m_rigidbody = GetComponent<Rigidbody>();
        // The Cycle is looked up on a parent, so the tyre must sit under a Cycle object.
        m_cycle = GetComponentInParent<Cycle>();
    }  
}
