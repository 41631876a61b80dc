/*
 * Rotates its object about m_axis by m_speed degrees every frame, so the spin rate depends on
 * frame rate.
 */
using UnityEngine;

public class HelpWheelRotate : MonoBehaviour {

    public Vector3 m_axis;
    public float m_speed = 1.0f;

	void Start () {
	}
	
	void Update () {
        transform.Rotate(m_axis, m_speed);
	}
}
