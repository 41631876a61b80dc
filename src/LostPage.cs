using UnityEngine;

/// <summary>
/// On losing, music stops and the listed objects are hidden.
/// </summary>
public class LostPage : IngamePage {

    public GameObject[] m_hideOnEnable;

    void OnEnable() {
        GameManager.Instance.m_audioManager.StopAllMusic();
        for (int i = 0; i < m_hideOnEnable.Length; i++) {
            m_hideOnEnable[i].SetActive(false);
        }
    }

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
