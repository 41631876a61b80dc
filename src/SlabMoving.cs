using UnityEngine;

/// <summary>
/// The green slab: once triggered it moves to its target at m_speed; its arrow points there.
/// </summary>
public class SlabMoving : Slab {

    public Transform m_target;
    public SlabMovingArrow m_arrow;
    public float m_speed = 1.0f;

    private Vector3 m_targetPosition;
    private bool m_moving;

    public override void Start() {
        base.Start();
        m_targetPosition = m_target.position;
        m_arrow.m_target = m_targetPosition;
    }

    public void Trigger() {
        m_moving = true;
    }

    public override void Update() {
        if (m_moving) {
            m_transform.position = Vector3.MoveTowards(m_transform.position, m_targetPosition, m_speed * Time.deltaTime);
        }
    }
}
