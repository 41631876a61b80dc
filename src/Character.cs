using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The rider. From Reset it runs along the first block's points and jumps onto the seat, then rides
/// until it falls (the lost page shows) or reaches the jewel, jumps off and picks it (the win page
/// shows).
/// </summary>
public class Character : SimpleStateMachineMono {

    /// <summary>
    /// Shop and GuiLevel index their characters in this order.
    /// </summary>
    public enum eCharacterType {
        Horse,
        Cow,
        Pig,
        Sheep,
        Bull
    }

    public enum eStates {
        RUN,
        JUMP_ON,
        RIDE,
        FALL,
        JUMP_OFF,
        PICK_JEWEL
    }

    /// <summary>
    /// Moves the character through a list of points, then requests the next state.
    /// </summary>
    private class MoveState : SimpleState {
        private Character m_character;
        private eStates m_next;
        private List<Vector3> m_points = new List<Vector3>();
        private int m_point;

        public MoveState(Character character, eStates state, eStates next) : base(character, (int)state) {
            m_character = character;
            m_next = next;
        }

        public override void OnEnter() {
            base.OnEnter();
            m_character.m_transform.parent = null;
            m_character.m_animator.SetInteger("State", m_index);
            m_points.Clear();
            m_point = 0;
            Transform[] points;
            if (m_index == (int)eStates.RUN) {
                points = GameManager.Instance.m_firstBlock.m_charRunPoints;
            }
            else if (m_index == (int)eStates.JUMP_ON) {
                points = GameManager.Instance.m_firstBlock.m_charJumpPoints;
            }
            else {
                points = GameManager.Instance.m_lastBlock.m_charJumpOffPoints;
            }
            for (int i = 0; i < points.Length; i++) {
                m_points.Add(points[i].position);
            }
            // The jump on ends on the seat.
            if (m_index == (int)eStates.JUMP_ON) {
                m_points.Add(GameManager.Instance.m_cycle.m_seat.position);
            }
        }

        public override void OnUpdate() {
            while (m_point < m_points.Count && (m_character.m_transform.position - m_points[m_point]).magnitude < 0.01f) {
                m_point++;
            }
            if (m_point >= m_points.Count) {
                m_character.RequestState(m_next);
                return;
            }
            m_character.m_transform.position = Vector3.MoveTowards(m_character.m_transform.position, m_points[m_point], m_character.m_runSpeed * Time.deltaTime);
        }
    }

    /// <summary>
    /// Riding: sits on the seat and starts the cycle's physics.
    /// </summary>
    private class RideState : SimpleState {
        private Character m_character;

        public RideState(Character character) : base(character, (int)eStates.RIDE) {
            m_character = character;
        }

        public override void OnEnter() {
            base.OnEnter();
            m_character.m_animator.SetInteger("State", m_index);
            Cycle cycle = GameManager.Instance.m_cycle;
            m_character.m_transform.parent = cycle.m_seat;
            m_character.m_transform.localPosition = Vector3.zero;
            m_character.m_transform.localRotation = Quaternion.identity;
            cycle.AcitvatePhysics();
            cycle.ApplyInitialForce();
        }
    }

    /// <summary>
    /// Falling or picking the jewel: after m_showPageAfter seconds the HUD's lost or win page shows.
    /// </summary>
    private class EndState : SimpleState {
        private Character m_character;

        public EndState(Character character, eStates state) : base(character, (int)state) {
            m_character = character;
        }

        public override void OnEnter() {
            base.OnEnter();
            m_character.m_animator.SetInteger("State", m_index);
            m_character.m_transform.parent = null;
        }

        public override void OnUpdate() {
            if (Time.time - m_stateSetTime < m_character.m_showPageAfter) {
                return;
            }
            HUD hud = GameManager.Instance.m_hud;
            if (m_index == (int)eStates.FALL) {
                hud.m_lostPage.gameObject.SetActive(true);
            }
            else {
                hud.m_winPage.gameObject.SetActive(true);
            }
        }
    }

    public Vector3 m_charOffset;
    public Behaviour m_intertia;
    public Animator m_animator;
    public AudioSource m_movementSound;
    public float m_runSpeed = 2.0f;
    public float m_showPageAfter = 1.5f;

    public Transform m_transform { get; private set; }

    public override void Awake() {
        base.Awake();
        m_transform = transform;
        GameManager.Instance.m_character = this;

        new MoveState(this, eStates.RUN, eStates.JUMP_ON);
        new MoveState(this, eStates.JUMP_ON, eStates.RIDE);
        new RideState(this);
        new EndState(this, eStates.FALL);
        new MoveState(this, eStates.JUMP_OFF, eStates.PICK_JEWEL);
        new EndState(this, eStates.PICK_JEWEL);

        AwakeStates();
    }

    public override void Start() {
        base.Start();
        // A level resets the rider from Level.Start; endless mode has no Level, so it starts here.
        if (m_currentState == null) {
            Reset();
        }
    }

    public void Reset() {
        m_currentState = null;
        RequestState(eStates.RUN);
    }

    public eStates CurrentState() {
        return (eStates)m_currentState.m_index;
    }

    public void RequestState(eStates state) {
        base.RequestState((int)state);
    }

    public void PlayMovementSound() {
        if (!m_movementSound.isPlaying) {
            m_movementSound.Play();
        }
    }

    public void SetAnimationSpeed(float speed) {
        m_animator.speed = speed;
    }
}
