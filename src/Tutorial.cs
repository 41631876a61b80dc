/*
 * Switches tutorial pages and registers itself with GameManager. SetState hides every page and
 * shows the one indexed by the enum value, so m_statePages must be ordered like eState. Start
 * applies whatever state is set in the inspector.
 */
using UnityEngine;

public class Tutorial : MonoBehaviour {
    public enum eState {
        Welcome,
        Falling,
        Completed,
        Loading
    }

    public eState m_state;
    public Transform[] m_statePages;

    public void SetState(eState state) {
        m_state = state;

        for (int i = 0; i < m_statePages.Length; i++) {
            m_statePages[i].gameObject.SetActive(false);
        }

        // A state whose value is beyond the array length would throw here.
        m_statePages[(int)state].gameObject.SetActive(true);
    }

	// Use this for initialization
	void Awake () {
        GameManager.Instance.m_tutorial = this;
	}

    void Start() {
        SetState(m_state);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
