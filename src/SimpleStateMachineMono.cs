/*
 * Holds SimpleStates in a list indexed by each state's m_index and forwards the MonoBehaviour
 * callbacks to them. AwakeStates and Start reach every registered state in index order and skip
 * empty slots. RequestState exits the current state, keeps it as m_lastState and enters the new
 * one. Update and FixedUpdate reach only the current state.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Runs SimpleStates registered under their index; one state is current, the one before it is kept
/// as m_lastState.
/// </summary>
public class SimpleStateMachineMono : MonoBehaviour {

    protected List<SimpleState> m_states = new List<SimpleState>();
    protected SimpleState m_currentState;
    protected SimpleState m_lastState;

    public void RegisterState(SimpleState state) {
        // Pads with null so any index can be set; registering index 3 into an empty list adds four
        // slots, and a later state with the same index replaces the earlier one.
        while (m_states.Count <= state.m_index) {
            m_states.Add(null);
        }
        m_states[state.m_index] = state;
    }

    protected void AwakeStates() {
        for (int i = 0; i < m_states.Count; i++) {
            if (m_states[i] != null) {
                m_states[i].Awake();
            }
        }
    }

    public void RequestState(int index) {
        RequestState(m_states[index]);
    }

    /// <summary>
    /// Requesting the current state again changes nothing.
    /// </summary>
    public void RequestState(SimpleState state) {
        if (state == m_currentState) {
            return;
        }
        if (m_currentState != null) {
            m_currentState.OnExit();
        }
        m_lastState = m_currentState;
        m_currentState = state;
        m_currentState.OnEnter();
    }

    public virtual void Awake() {
    }

    public virtual void Start() {
        for (int i = 0; i < m_states.Count; i++) {
            if (m_states[i] != null) {
                m_states[i].Start();
            }
        }
    }

    public virtual void Update() {
        if (m_currentState != null) {
            m_currentState.OnUpdate();
        }
    }

    public virtual void FixedUpdate() {
        if (m_currentState != null) {
            m_currentState.OnFixedUpdate();
        }
    }
}
