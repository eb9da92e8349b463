using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// World-space health bar over the enemy hero: fills by the remote player's hit points.
/// </summary>
public class AgentHealthBar : MonoBehaviour
{
    public Image healthBar;

    PlayerBehaviour remotePlayer;

    public void SetRemotePlayer(PlayerBehaviour _player)
    {
        remotePlayer = _player;
        UpdateBar();
    }

    void Update()
    {
        UpdateBar();
    }

    void UpdateBar()
    {
        if (remotePlayer == null || remotePlayer.stats == null || healthBar == null)
        {
            return;
        }
        healthBar.fillAmount = remotePlayer.stats.maxHp > 0 ? Mathf.Clamp01((float)remotePlayer.stats.hp / remotePlayer.stats.maxHp) : 0f;
    }
}
