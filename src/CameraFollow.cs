using UnityEngine;

/// <summary>
/// Keeps the camera at m_offset from the rider, easing toward it every frame.
/// </summary>
public class CameraFollow : MonoBehaviour {

    public Vector3 m_offset = new Vector3(-6.0f, 1.5f, 0.0f);
    public float m_speed = 5.0f;

    void Awake() {
        GameManager.Instance.m_cameraFollow = this;
    }

    public void Reset(Vector3 position) {
        transform.position = position + m_offset;
    }

    void LateUpdate() {
        Character character = GameManager.Instance.m_character;
        if (character == null) {
            return;
        }
        transform.position = Vector3.Lerp(transform.position, character.m_transform.position + m_offset, Time.deltaTime * m_speed);
    }
}
