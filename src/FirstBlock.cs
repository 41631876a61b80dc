using UnityEngine;

public class FirstBlock : MonoBehaviour
{
    public Transform[] m_charRunPoints;
    public Transform[] m_charJumpPoints;
    public Transform m_charSpawnPoint;

    public Transform m_cycleSpawnPoint;

    void Awake()
    {
        // Registered in Awake so the GameManager holds it before any Start runs.
        GameManager.Instance.m_firstBlock = this;
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
