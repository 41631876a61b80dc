using UnityEngine;

/// <summary>
/// The green slab: once triggered it moves to its target at m_speed; its arrow points there.
/// </summary>
public class SlabMoving : Slab {

    public Transform m_target;
    public SlabMovingArrow m_arrow;
    public float m_speed = 1.0f;

    private bool m_moving;

    public void Trigger() {
        m_moving = true;
    }

    public override void Update() {
        m_arrow.m_target = m_target.position;
        if (m_moving) {
            m_transform.position = Vector3.MoveTowards(m_transform.position, m_target.position, m_speed * Time.deltaTime);
        }
    }
}
