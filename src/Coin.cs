using UnityEngine;

/// <summary>
/// Endless-mode coin: the wheel pops it once; Reset brings it back when its patch is reused.
/// </summary>
public class Coin : MonoBehaviour {

    private bool m_popped;

    public void Pop() {
        if (m_popped) {
            return;
        }
        m_popped = true;
        GetComponent<Renderer>().enabled = false;
        GetComponent<Collider>().enabled = false;
        HUD hud = GameManager.Instance.m_hud;
        hud.AddCoin();
        // In the engine the coin animation's event calls this; it shows the new count.
        hud.UpdateCoins();
    }

    public void Reset() {
        m_popped = false;
        GetComponent<Renderer>().enabled = true;
        GetComponent<Collider>().enabled = true;
    }
}
