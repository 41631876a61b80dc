using UnityEngine;

/// <summary>
/// Spins its object about m_axis at m_speed degrees per second while enabled.
/// </summary>
public class RotateAround : MonoBehaviour {

    public Vector3 m_axis = Vector3.forward;
    public float m_speed = 180.0f;

    void Update() {
        transform.Rotate(m_axis, m_speed * Time.deltaTime);
    }
}
