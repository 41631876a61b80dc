/*
 * Drives a cycle made of a wheel rigidbody and a seat rigidbody that the player keeps balanced by
 * pushing forward or backward. Each physics step reads input, builds a signed force on the wheel,
 * adds a righting torque to the seat, plays movement sounds and checks for a fall. The step is
 * skipped while inactive or while the character jumps off or picks a jewel, and it ends early when
 * falling or won. Tilt is the dot of world up with the direction from the seat to m_pushPoint.
 * Start calls Reset, which leaves physics off until AcitvatePhysics.
 */
using UnityEngine;

public class Cycle : MonoBehaviour
{
    [System.Serializable]
    public class Supporters
    {
        public FixedJoint m_fixedJoint;
        public HingeJoint m_hingeJoint;
        public Rigidbody m_wheelRB;
        public Rigidbody m_beamRB;
        public AudioSource m_audio;
        
        private bool m_broken;

        public bool Enabled()
        {
            if (m_broken)
            {
                return false;
            }

            // Only the wheel object's active flag is checked, not the beam's.
            return m_wheelRB.gameObject.activeSelf;
        }

        public void Enable(bool enable)
        {
            m_wheelRB.gameObject.SetActive(enable);
            m_beamRB.gameObject.SetActive(enable);
        }

        public void DetachFromCycle()
        {
            m_audio.Play();
            m_broken = true;
            m_wheelRB.constraints = RigidbodyConstraints.None;
            m_beamRB.constraints = RigidbodyConstraints.None;
            // A zero break force lets any load break the FixedJoint on the next physics step,
            // freeing the support.
            m_fixedJoint.breakForce = 0;
            // Kicks the wheel with (10, 10, 0) in world space.
            m_wheelRB.AddForce((Vector3.right + Vector3.up) * 10f);
        } 
    }

    [System.Serializable]
    public class Effectors
    {
        public Transform m_leftHand;
        public Transform m_leftShoulder;
        public Transform m_leftFoot;
        public Transform m_rightHand;
        public Transform m_rightShoulder;
        public Transform m_rightFoot;
    }

    [System.Serializable]
    public class PhysicsSettings
    {
        /// <summary>
        /// Compared against a dot product with world up, so it is a cosine: 0.85 allows about 32
        /// degrees of tilt. Awake replaces this default through SetPlayerSetting.
        /// </summary>
        public float m_maxStabilityAngle = 0.85f;
        /// <summary>
        /// Width of the band above m_maxStabilityAngle; with the defaults, dots from 0.85 up to 0.9
        /// take the warning branch of CheckFall.
        /// </summary>
        public float m_stabilityWarning = 0.05f;
        public float m_stabilityFactor = 2.5f;
        public float m_stabilityFactorBackup;
        public float m_stabilityFactorOnDynamic = 50f;

        public Vector3 m_initialForce;
        public Vector3 m_initialTorque;

        public float m_wheelDrag;

        public float m_maxForce;
        
        [HideInInspector]
        public float m_maxForceBackup;
        
        public float m_forceDelta;

        public float m_seatCounterForce;
        public float m_seatCounterForceBack;

        /// <summary>
        /// Awake calls this before taking the backup copies, so the backups hold the GameManager
        /// values rather than the inspector ones.
        /// </summary>
        public void SetPlayerSetting()
        {
            m_maxStabilityAngle = GameManager.Instance.FallArea;
            m_stabilityFactor = GameManager.Instance.StabilityFactor;
            m_seatCounterForce = GameManager.Instance.SeatCounterPush;
            m_seatCounterForceBack = GameManager.Instance.SeatCounterPushBack;
            m_forceDelta = GameManager.Instance.Force;
            m_maxForce = GameManager.Instance.ForceMax;
        }
    }

    public enum eSide
    {
        Center,
        Forward,
        Backwards
    };
    public bool m_won;
    /// <summary>
    /// Set by AcitvatePhysics and cleared by DeactivatePhysics; while false FixedUpdate does
    /// nothing.
    /// </summary>
    public bool m_active;

    public Transform m_wheel;
    public Transform m_seat;
    public Transform m_pushPoint;

    public GameObject m_leftHand;
    public GameObject m_rightHand;

    public PhysicsSettings m_settings;

    /// <summary>
    /// Signed push along world forward applied to the wheel each step; positive drives forward, and
    /// UdpateForces clamps it to plus or minus the current cap.
    /// </summary>
    private float m_currentForce;

    public Effectors[] m_charEffectors;
    public Animator m_effectorAnimator;

    private SphereCollider m_wheelCollider;
    private MeshCollider m_wheelMeshCollider;

    private eSide m_inputSide;

    private float m_lastDot;
    private float m_dotAggregate;
    public float m_fallPushForce = 100f;
    public float m_intialCurrentForce = 30f;

    public float m_panicIntensity = 2f;

    /// <summary>
    /// Index 0 of m_supporters is the front support and 1 the rear. Level 0 keeps both, level 1
    /// keeps both and knocks off the front after 2 s, level 2 keeps only the rear and knocks it off
    /// after 2 s, and 3 or more hides both.
    /// </summary>
    public void SetForLevel(int levelNo)
    {
        if (levelNo >= 3)
        {
            m_supporters[0].Enable(false);
            m_supporters[1].Enable(false);
        }
        else if (levelNo == 2)
        {
            m_supporters[0].Enable(false);
            m_supporters[1].Enable(true);
            // Invoke looks the method up by name, so renaming PopRearSupport or PopFrontSupport
            // breaks these calls without a compile error.
            Invoke("PopRearSupport", 2f);
        }
        else if (levelNo == 1)
        {
            m_supporters[0].Enable(true);
            m_supporters[1].Enable(true);
            Invoke("PopFrontSupport", 2f);
        }
        else if (levelNo == 0)
        {
            m_supporters[0].Enable(true);
            m_supporters[1].Enable(true);
        }
    }

    void PopFrontSupport()
    {
        m_supporters[0].DetachFromCycle();
    }

    void PopRearSupport()
    {
        m_supporters[1].DetachFromCycle();
    }

    // Use this for initialization
    void Awake()
    {
        m_settings.SetPlayerSetting();
        m_dot = 1;

        m_settings.m_stabilityFactorBackup = m_settings.m_stabilityFactor;
        m_settings.m_maxForceBackup = m_settings.m_maxForce;

        m_transform = transform;

        GameManager.Instance.m_cycle = this;

        m_seatRigidbody = m_seat.GetComponent<Rigidbody>();
        m_wheelRigidbody = m_wheel.GetComponent<Rigidbody>();
        m_wheelCollider = m_wheel.GetComponent<SphereCollider>();
        m_wheelMeshCollider = m_wheel.GetComponent<MeshCollider>();
        // The scene's constraints, which Reset restores after a fall has cleared them.
        m_rbcSeat = m_seatRigidbody.constraints;
        m_rbcWheel = m_wheelRigidbody.constraints;
    }

    // Use this for initialization
    void Start()
    {
        // UdpateForces and StabalizeSeat read m_tyre; they cannot run before AcitvatePhysics,
        // because Reset turns m_active off.
        m_tyre = m_wheel.GetComponent<Tyre>();
        Reset();
    }

    void Update()
    {
        UpdateMusicVolume();
    }

    // Update is called once per frame
    void FixedUpdate()
    {
        if (m_active == false)
        {
            return;
        }

        var character = GameManager.Instance.m_character;
        if (character.CurrentState() == Character.eStates.JUMP_OFF ||
            character.CurrentState() == Character.eStates.PICK_JEWEL)
        {
            return;
        }

        // A fall takes priority over a win; while falling, the driving steps below are skipped
        // until Reset clears m_falling.
        if (m_falling)
        {
            UpdateFalling();
            return;
        }

        if (m_won)
        {
            return;
        }

        // Input comes first because UdpateForces reads m_inputSide.
        m_inputSide = UpdateInput();
        
        UdpateForces();
        StabalizeSeat();
        UpdateMovementSounds();
        CheckFall();

        if (m_portal)
        {
            UpdatePortal();
        }
    }

    void UpdateMusicVolume()
    {
        Vector3 distanceToJewel = GameManager.Instance.m_lastBlock.m_jewel.position - m_wheel.position;
        // Volume grows with distance to the last block's jewel: 10 units gives 0.5, and 20 units
        // or more gives full volume.
        float val = Mathf.Clamp01(distanceToJewel.magnitude * 0.05f);
        GameManager.Instance.m_audioManager.SetVolume(AudioManager.eAudioTag.Music, val);
    }

    /// <summary>
    /// Lets the wheel tumble after a fall: the mesh collider replaces the sphere collider, the
    /// wheel spins about its own forward axis, and both bodies may rotate freely.
    /// </summary>
    public void LeaveCycle()
    {
        m_wheelCollider.enabled = false;
        m_wheelMeshCollider.enabled = true;
        m_wheelRigidbody.AddTorque(m_wheelRigidbody.transform.forward * 10f);
        m_wheelRigidbody.freezeRotation = false;
        m_seatRigidbody.freezeRotation = false;
    }

    void UpdateMovementSounds()
    {
        Vector3 normalDir = (m_pushPoint.position - m_seat.position).normalized;
        float d = Vector3.Dot(Vector3.up, normalDir);

        // Inside FixedUpdate, Time.deltaTime equals the fixed step, so with 0.02 s the total
        // decays by 10% per step; once it exceeds 0.04, the sound plays each step until the total
        // decays below that.
        m_dotAggregate += Mathf.Abs(m_lastDot - d);

        if (m_dotAggregate > 0.04f)
        {
            GameManager.Instance.m_character.PlayMovementSound();
        }

        m_dotAggregate = Mathf.Lerp(m_dotAggregate, 0f, Time.deltaTime * 5f);
        m_lastDot = d;
    }

    /// <summary>
    /// Forward component of the seat-to-push-point direction, from -1 to 1; positive means leaning
    /// forward.
    /// </summary>
    public float LeanDot()
    {
        Vector3 normalDir = (m_pushPoint.position - m_seat.position).normalized;
        return Vector3.Dot(Vector3.forward, normalDir);
    }

    public eSide LeanSide()
    {
        Vector3 normalDir = (m_pushPoint.position - m_seat.position).normalized;
        return Vector3.Dot(Vector3.forward, normalDir) > 0.0f ? eSide.Forward : eSide.Backwards;
    }

    /// <summary>
    /// Below m_maxStabilityAngle the cycle falls toward its lean side. In the other bands the
    /// animator speed is (1 - dot) / (1 - max) * m_panicIntensity: with max 0.85 and intensity 2, a
    /// dot of 0.9 gives about 1.33, and an upright dot of 1 gives 0.
    /// </summary>
    void CheckFall()
    {
        Vector3 normalDir = (m_pushPoint.position - m_seat.position).normalized;

        m_dot = Vector3.Dot(Vector3.up, normalDir);


        if (m_dot < m_settings.m_maxStabilityAngle)
        {
            Fall(LeanSide(), Vector3.zero);
            m_leftHand.SetActive(false);
            m_rightHand.SetActive(false);
        }
        else if (m_dot < m_settings.m_maxStabilityAngle + m_settings.m_stabilityWarning)
        {
            float i = (1f - m_dot) / (1f - m_settings.m_maxStabilityAngle) * m_panicIntensity;

            m_effectorAnimator.speed = i;
            if (LeanSide() == eSide.Backwards)
            {
                if (!m_supporters[1].Enabled())
                {
                    if (GameManager.Instance.m_character.CurrentState() == Character.eStates.JUMP_OFF ||
                        GameManager.Instance.m_character.CurrentState() == Character.eStates.PICK_JEWEL)
                    {
                        m_leftHand.SetActive(false);
                    }
                    else
                    {
                    }
                }
            }
            else
            {
                if (!m_supporters[0].Enabled())
                {
                    if (GameManager.Instance.m_character.CurrentState() == Character.eStates.JUMP_OFF ||
                        GameManager.Instance.m_character.CurrentState() == Character.eStates.PICK_JEWEL)
                    {
                        m_rightHand.SetActive(false);
                    }
                    else
                    {
                    }
                }
            }
        }
        else
        {
            float i = (1f - m_dot) / (1f - m_settings.m_maxStabilityAngle) * m_panicIntensity;
            m_effectorAnimator.speed = i;

            m_leftHand.SetActive(false);
            m_rightHand.SetActive(false);
        }
    }

    public void Fall()
    {
        Fall(LeanSide(), Vector3.zero);
    }

    /// <summary>
    /// forceMultiplier is added to the push, not multiplied: falling forward with m_fallPushForce
    /// 100 and a zero vector pushes the wheel with (0, 0, 100).
    /// </summary>
    public void Fall(eSide side, Vector3 forceMultiplier)
    {
        LeaveCycle();
        if (side == eSide.Forward)
        {
            m_fallDirection = eSide.Forward;
            m_wheelRigidbody.AddForce(Vector3.forward * m_fallPushForce + forceMultiplier);
        }
        else
        {
            m_fallDirection = eSide.Backwards;
            m_wheelRigidbody.AddForce(-Vector3.forward * m_fallPushForce + forceMultiplier);
        }

        m_falling = true;
        GameManager.Instance.m_character.RequestState(Character.eStates.FALL);
    }

    void OnTriggerEnter(Collider other)
    {
    }

    /// <summary>
    /// Clears the stored push and the wheel's linear velocity; its spin and the seat's motion are
    /// left as they are.
    /// </summary>
    public void ApplyBreak()
    {
        m_currentForce = 0f;
        m_wheelRigidbody.velocity = Vector3.zero;
    }

    /// <summary>
    /// A second attach is ignored. The constraints saved here replace the ones from Awake for every
    /// later restore, and clearing them lets the kinematic children follow the rotator.
    /// </summary>
    public void AttachToRotator(Rotator rotator)
    {
        if (m_rotator != null)
        {
            return;
        }

        m_rotator = rotator;
        m_wheelRigidbody.isKinematic = true;
        m_seatRigidbody.isKinematic = true;
        m_wheel.parent = rotator.transform;
        m_seat.parent = rotator.transform;

        m_rbcSeat = m_seatRigidbody.constraints;
        m_rbcWheel = m_wheelRigidbody.constraints;
        m_wheelRigidbody.constraints = RigidbodyConstraints.None;
        m_seatRigidbody.constraints = RigidbodyConstraints.None;

        var comps = m_wheel.GetComponentsInChildren<AlwayLookUp>();
        for (int i = 0; i < comps.Length; i++)
        {
            comps[i].enabled = false;
        }
        rotator.Activate();
        
    }

    public void DetachFromRotator(Rotator rotator)
    {
        m_wheelRigidbody.isKinematic = false;
        m_seatRigidbody.isKinematic = false;
        // Constraints return 0.25 s after the bodies turn dynamic again, so for that time they
        // move unconstrained.
        Invoke("ResetRigidbodyConstraints", 0.25f);
        m_wheel.parent = m_transform;
        m_seat.parent = m_transform;
        m_rotator = null;
        // Each detach flips the sign, which reverses the seat torques in UdpateForces and
        // StabalizeSeat and is written to each AlwayLookUp axis.
        m_direction *= -1f;

        var comps = m_wheel.GetComponentsInChildren<AlwayLookUp>();
        for (int i = 0; i < comps.Length; i++)
        {
            comps[i].m_axis.z = m_direction;
            comps[i].enabled = true;
        }
    }

    void ResetRigidbodyConstraints()
    {
        m_wheelRigidbody.constraints = m_rbcWheel;
        m_seatRigidbody.constraints = m_rbcSeat;
    }

    /// <summary>
    /// A second attach is ignored; unlike AttachToRotator, this leaves the constraints as they are.
    /// </summary>
    public void AttachToPortal(Portal portal)
    {
        if (m_portal != null)
        {
            return;
        }

        m_portal = portal;
        m_wheelRigidbody.isKinematic = true;
        m_seatRigidbody.isKinematic = true;
        m_wheel.parent = portal.m_teleporter;
        m_seat.parent = portal.m_teleporter;
        GameManager.Instance.m_character.m_intertia.enabled = false;
        m_portal.SetState((int)Portal.eState.AttractingBike);
    }

    public void DetachFromPortal(Portal portal)
    {
        m_portal = null;
        m_wheelRigidbody.isKinematic = false;
        m_seatRigidbody.isKinematic = false;
        m_wheel.parent = m_transform;
        m_seat.parent = m_transform;
    }

    /// <summary>
    /// Pulls local x and z toward zero while keeping y; with a 0.02 s step, each call closes 8% of
    /// the gap.
    /// </summary>
    void UpdatePortal()
    {
        float d = m_wheel.transform.localPosition.y;
        m_wheel.localPosition = Vector3.Lerp(m_wheel.localPosition, Vector3.up * d, Time.deltaTime * 4f);
        d = m_seat.transform.localPosition.y;
        m_seat.localPosition = Vector3.Lerp(m_seat.localPosition, Vector3.up * d, Time.deltaTime * 4f);
    }

    /// <summary>
    /// A force on the wrong side of zero snaps to zero, so reversing acts at once. For example,
    /// from 30 with backward input, m_forceDelta 10 and a 0.02 s step, the force becomes 29.8,
    /// which is still positive and is set to 0. With no accepted input, the force eases toward zero
    /// at m_wheelDrag.
    /// </summary>
    void UdpateForces()
    {
        if (m_inputSide == eSide.Backwards && LeanDot() <= 0.3f)
        {
            m_currentForce -= m_settings.m_forceDelta * Time.fixedDeltaTime;
            if (m_currentForce > 0f)
            {
                m_currentForce = 0f;
            }

            // The seat counter-torque is skipped while the tyre leans forward; m_direction picks
            // which magnitude is used and sets the torque's sign.
            if (!m_tyre.m_leanForward)
            {
                if (m_direction > 0)
                    m_seatRigidbody.AddTorque(m_wheel.right * m_settings.m_seatCounterForceBack * m_direction);
                else
                    m_seatRigidbody.AddTorque(m_wheel.right * m_settings.m_seatCounterForce * m_direction);
            }
        }
        else if (m_inputSide == eSide.Forward && LeanDot() >= -0.3f)
        {
            m_currentForce += m_settings.m_forceDelta * Time.fixedDeltaTime;
            if (m_currentForce < 0f)
            {
                m_currentForce = 0f;
            }

            if (!m_tyre.m_leanForward)
            {
                if (m_direction > 0)
                    m_seatRigidbody.AddTorque(-m_wheel.right * m_settings.m_seatCounterForce * m_direction);
                else
                    m_seatRigidbody.AddTorque(-m_wheel.right * m_settings.m_seatCounterForceBack * m_direction);
            }
        }
        else
        {
            m_currentForce = Mathf.Lerp(m_currentForce, 0f, Time.fixedDeltaTime * m_settings.m_wheelDrag);
        }

        float maxForce = m_settings.m_maxForce;

        if (m_tyre.m_leanForward)
        {
            // Leaning forward cuts the cap to a quarter, for example from 40 to 10.
            maxForce *= 0.25f;
        }

        m_currentForce = Mathf.Clamp(m_currentForce, -maxForce, maxForce);
        m_wheelRigidbody.AddForce(Vector3.forward * m_currentForce);
    }

    /// <summary>
    /// While mouse button 0 is held, the right half of the screen gives Forward, the left half
    /// gives Backwards, and the exact middle gives Center. Otherwise, left keys are checked first,
    /// so they win when both sides are held.
    /// </summary>
    public eSide UpdateInput()
    {
        eSide side = eSide.Center;

        if (Input.GetMouseButton(0))
        {
            Vector2 pos = Vector2.zero;

            if (Input.GetMouseButton(0))
            {
                pos = Input.mousePosition;
            }

            if (pos.x > Screen.width * 0.5f)
            {
                side = eSide.Forward;
            }
            else if (pos.x < Screen.width * 0.5f)
            {
                side = eSide.Backwards;
            }
        }
        else
        {
            if (Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.A))
            {
                side = eSide.Backwards;
            }
            else if (Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.D))
            {
                side = eSide.Forward;
            }

            if (Input.GetKeyUp(KeyCode.V))
            {
                m_supporters[1].DetachFromCycle();
            }
            if (Input.GetKeyUp(KeyCode.C))
            {
                m_supporters[0].DetachFromCycle();
            }
        }

        return side;
    }

    void UpdateFalling()
    {
    }

    /// <summary>
    /// Returns the cycle to its start: direction 1, push m_intialCurrentForce, and wheel and seat
    /// at the local origin with the seat pitched 5 degrees about x. It ends with physics off.
    /// </summary>
    public void Reset()
    {
        m_direction = 1f;
        m_currentForce = m_intialCurrentForce;
        m_wheel.localPosition = Vector3.zero;
        m_wheel.localRotation = Quaternion.identity;
        m_seat.localPosition = Vector3.zero;
        m_seat.localRotation = Quaternion.Euler(5f, 0f, 0f);
        m_wheelRigidbody.velocity = Vector3.zero;
        m_seatRigidbody.angularVelocity = Vector3.zero;
        // Undoes LeaveCycle: the sphere collider rolls again and rotation is constrained again.
        m_wheelCollider.enabled = true;
        m_wheelMeshCollider.enabled = false;
        ResetRigidbodyConstraints();
        DeactivatePhysics();

        m_falling = false;
    }

    public void AcitvatePhysics()
    {
        m_active = true;
        m_seatRigidbody.isKinematic = false;
        m_wheelRigidbody.isKinematic = false;
    }

    public void DeactivatePhysics()
    {
        m_active = false;
        m_seatRigidbody.isKinematic = true;
        m_wheelRigidbody.isKinematic = true;
    }

    /// <summary>
    /// AddForce and AddTorque do nothing to kinematic bodies, so this acts only after
    /// AcitvatePhysics.
    /// </summary>
    public void ApplyInitialForce()
    {
        m_wheelRigidbody.AddForce(m_settings.m_initialForce);
        m_seatRigidbody.AddTorque(m_settings.m_initialTorque);
    }

    public Rigidbody m_seatRigidbody { get; private set; }
    public Rigidbody m_wheelRigidbody { get; private set; }

    public float WheelVeloctiy
    {
        get { return m_wheelRigidbody.velocity.magnitude; }
    }

    /// <summary>
    /// Torque is (d1 - 1) * factor * m_direction * |leanCorrection - d2|, with the sign flipped
    /// below leanCorrection, so it opposes the lean and is zero when upright. With factor 2.5,
    /// direction 1 and no correction, d1 0.95 with d2 0.3 gives -0.0375, and d2 -0.3 gives +0.0375.
    /// </summary>
    void StabalizeSeat()
    {
        if (m_rotator != null)
        {
            float d = m_wheel.transform.localPosition.y;
            m_wheel.localPosition = Vector3.Lerp(m_wheel.localPosition, Vector3.up * d, Time.deltaTime * 5f);
            d = m_seat.transform.localPosition.y;
            m_seat.localPosition = Vector3.Lerp(m_seat.localPosition, Vector3.up * d, Time.deltaTime * 5f);
            return;
        }

        Vector3 normalDir = (m_pushPoint.position - m_seat.position).normalized;

        float d1 = Vector3.Dot(Vector3.up, normalDir);
        if (d1 < m_settings.m_maxStabilityAngle)
        {
            return;
        }

        float leanCorrection = 0.0f;
        float factor = m_settings.m_stabilityFactor;

        if (m_tyre.m_leanForward)
        {
            leanCorrection = 0.4f;
            // Leaning forward moves the balance point to a forward dot of 0.4 and uses a factor of
            // 900.
            factor = 25f * 36;
        }

        d1 -= 1.0f;

        float d2 = Vector3.Dot(Vector3.forward, normalDir);
        if (d2 < leanCorrection)
        {
            d1 *= -factor * m_direction * Mathf.Abs(leanCorrection - d2);
        }
        else
        {
            d1 *= factor * m_direction * Mathf.Abs(leanCorrection - d2);
        }

        Vector3 force = m_seat.right * d1;
        m_seatRigidbody.AddTorque(force);
    }

    private Transform m_transform;
    /// <summary>
    /// Non-null while attached; it blocks a second attach and switches StabalizeSeat to recentring.
    /// </summary>
    private Rotator m_rotator;
    private Portal m_portal;
    private Tyre m_tyre;

    public bool m_falling { get; private set; }

    public eSide m_fallDirection { get; private set; }

    /// <summary>
    /// Needs at least two entries: 0 is the front support, 1 the rear.
    /// </summary>
    public Supporters[] m_supporters;
    private RigidbodyConstraints m_rbcWheel;
    private RigidbodyConstraints m_rbcSeat;

    public float m_dot { get; private set; }
    public float m_direction { get; private set; }
}
