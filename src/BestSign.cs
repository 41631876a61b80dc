using UnityEngine;

/// <summary>
/// Stands at the best endless distance; shows the HUD's best label once it is near and stores a
/// beaten record when the run ends.
/// </summary>
public class BestSign : MonoBehaviour {

    private bool m_beaten;
    private bool m_gameOver;

    void Awake() {
        GameManager.Instance.m_bestSign = this;
    }

    void Start() {
        Vector3 pos = transform.position;
        pos.z = GameManager.Instance.BestDistance;
        transform.position = pos;
    }

    public void DistanceBeat() {
        if (m_beaten) {
            return;
        }
        m_beaten = true;
        GameManager.Instance.m_hud.EnableBestLabel();
    }

    public void GameOver() {
        if (m_gameOver) {
            return;
        }
        m_gameOver = true;
        float distance = GameManager.Instance.m_character.m_transform.position.z;
        if (distance > GameManager.Instance.BestDistance) {
            GameManager.Instance.BestDistance = distance;
        }
    }
}
