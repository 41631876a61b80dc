using UnityEngine;

/// <summary>
/// Keeps its object upright, facing m_axis, however the wheel under it turns.
/// </summary>
public class AlwayLookUp : MonoBehaviour {

    public Vector3 m_axis = Vector3.forward;

    void LateUpdate() {
        transform.rotation = Quaternion.LookRotation(m_axis, Vector3.up);
    }
}
