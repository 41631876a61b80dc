/*
 * Drives a pendulum slab through an Animator. At start it hides the trigger renderer and every
 * mesh on the end block and its children. Activate sets the Animator's State integer to 1. The
 * tyre calls Activate when it enters a pendulum-layer trigger.
 */
using UnityEngine;

public class SlabPendulam : Slab
{
    public Transform m_endBlock;
    public MeshRenderer m_triggerRenderer = null;
    public Animator m_animator;

    public override void Start()
    {
        base.Start();
        m_triggerRenderer.enabled = false;
        MeshRenderer mr = m_endBlock.gameObject.GetComponent<MeshRenderer>();
        if (mr != null)
        {
            mr.enabled = false;
        }
        // GetComponentsInChildren also returns the end block's own renderer, which was already
        // disabled just above.
        MeshRenderer[] mrs = m_endBlock.gameObject.GetComponentsInChildren<MeshRenderer>();
        for (int i=0; i<mrs.Length; i++)
        {
            mrs[i].enabled = false;
        }
    }

    public void Activate()
    {
        m_animator.SetInteger("State", 1);
    }

    public override void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.layer == Constants.LayerTyre) {}
    }
}
