/*
 * Calls Trigger on the assigned SlabMoving when a collider on the tyre layer enters this trigger.
 */
using UnityEngine;

public class SlabMovingTrigger : MonoBehaviour
{
    public SlabMoving m_slabToTrigger;


    public virtual void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.layer == Constants.LayerTyre)
        {
            m_slabToTrigger.Trigger();
        }
    }
}
