/*
 * Turns this object every frame to face m_target, which is assigned from code because it is hidden
 * in the inspector.
 */
using UnityEngine;

public class SlabMovingArrow : MonoBehaviour
{
    [HideInInspector]
    public Vector3 m_target;    
    private Transform m_transform;

    private void Start()
    {
        m_transform = transform;
    }

    private void Update()
    {
        m_transform.LookAt(m_target, Vector3.up);
    }
}
