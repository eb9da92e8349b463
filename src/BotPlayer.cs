/*
 * Each physics step copies the agent's hp into the player stats and the HUD, and sets the agent's
 * stopActions from the player's isStunt flag.
 */
using UnityEngine;

public class BotPlayer : MonoBehaviour
{
    public GoapAgent agent;
    public PlayerBehaviour playerBehaviour;
    
    public void FixedUpdate()
    {
        playerBehaviour.stats.hp = agent.stats.hp;
        agent.stopActions = playerBehaviour.stats.isStunt;
        ServiceLocator.hudModel.enemyHp = agent.stats.hp;
        ServiceLocator.hudModel.enemyMaxHealth = agent.stats.maxHp;
    }
}
