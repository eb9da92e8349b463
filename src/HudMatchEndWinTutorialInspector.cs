/*
 * Supplies win-screen coin and ether amounts from a PostTutorialGameReward calculation.
 */
using UnityEngine;
using TMPro;

public class HudMatchEndWinTutorialInspector : HudMatchEndWinInspector
{
    PostTutorialGameReward gameReward = new PostTutorialGameReward();

    public override int coinText
    {
        get
        {
            // Each read recalculates the coin reward and stores it in lastReward as a side effect.
            lastReward = gameReward.CalculatePlayerCoins(PlayerLastSessionResult.Win, 0, null, false);
            return lastReward;
        }
    }

    public override int etherText
    {
        get
        {
            return gameReward.GetEtherRewardValue;
        }
    }
}
