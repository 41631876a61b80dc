/*
 * Base class for the states of a MonoBehaviour-driven state machine. Each state must be built with
 * its machine and an index, and registers itself with that machine on construction. Subclasses
 * override the empty virtual lifecycle hooks.
 */
using UnityEngine;

public class SimpleState
{
    private SimpleState() {}

    public SimpleState(SimpleStateMachineMono sm, int index)
    {
        m_stateMachine = sm;
        m_index = index;
        m_stateMachine.RegisterState(this);
    }

    public virtual void Awake()
    {
    
    }

    public virtual void Start()
    {
    
    }

    public virtual void Update()
    {
    
    }

    public virtual void OnEnter()
    {
        // Records the entry time so subclasses can measure how long the state has run. An override
        // that skips base.OnEnter leaves this value unchanged.
        m_stateSetTime = Time.time;
    }

    public virtual void OnExit()
    {
    
    }

    public virtual void OnUpdate()
    {
    
    }

    public virtual void OnFixedUpdate()
    {
    
    }

    protected SimpleStateMachineMono m_stateMachine;
    protected float m_stateSetTime;

    public int m_index
    {
        get;
        private set;
    }
}
