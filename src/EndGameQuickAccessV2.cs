/*
 * Button handler that reads per-level gold and ether from a PlayerLeveling asset, applies them
 * through UpdateRewards, shows the result and refreshes the main menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class EndGameQuickAccessV2 : MonoBehaviour
{
    private PostGameReward gameReward;
    public bool isWin;

    private int lastRewardCoins, lastRewardEther;

    public Text uiText;
    public GameObject uiTextHolder;

    public PlayerLeveling goldPerArenaData;
    
    private void Awake()
    {
        gameReward = new PostGameReward();
        uiTextHolder.SetActive(false);
    }

    public void OnButtonPressed()
    {
        uiTextHolder.SetActive(true);

        if (!isWin)
        {
            lastRewardCoins = 0;
            // The loss amount is shown as a positive figure but is passed to UpdateRewards
            // negated.
            lastRewardEther = goldPerArenaData.EtherToLosePerArena(ServiceLocator.SaveSystem.GetPlayerLevel());
            gameReward.UpdateRewards(lastRewardCoins, -lastRewardEther);
            uiText.text = "Lose the game \n Loses: " + lastRewardCoins + "Coins" + " / " + lastRewardEther + " Ether";

            MainMenuV2.UpdateUI();
        }
        else
        {
            // The random kill count (0 to 5) appears only in the shown text; the rewards depend
            // only on player level.
            int randomEnemiesKilled = UnityEngine.Random.Range(0, 6);

            lastRewardCoins = goldPerArenaData.GoldPerArena(ServiceLocator.SaveSystem.GetPlayerLevel());
            lastRewardEther = goldPerArenaData.EtherToWinPerArena(ServiceLocator.SaveSystem.GetPlayerLevel());
            
            gameReward.UpdateRewards(lastRewardCoins, lastRewardEther);

            uiText.text = "Win the game, with " + randomEnemiesKilled +
                          " enemies Killed, \nAwards: " + lastRewardCoins + "Coins" + " / " + lastRewardEther + " Ether";

            MainMenuV2.UpdateUI();
        }
    }
}
