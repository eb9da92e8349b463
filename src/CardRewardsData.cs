/*
 * Asset listing the ArenaRewards entries that CardRewardsManager searches by player level.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "CardRewardsData", menuName = "Rewards/Card Rewards Data", order = 1)]
public class CardRewardsData : ScriptableObject
{
    public ArenaRewards[] rewardsPerArena;
}
