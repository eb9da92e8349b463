/*
 * Button handler that computes a win or loss reward, shows it in a text panel and refreshes the
 * main menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class EndGameQuickAccess : MonoBehaviour
{
    private PostGameReward gameReward;
    public bool isWin;

    private int lastRewardCoins, lastRewardEther;

    public Text uiText;
    public GameObject uiTextHolder;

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
            // On a loss the coin figure is fixed at zero, and the ether figure comes from
            // CalculatePlayerCoins with the Lose result and no kills for the selected hero.
            lastRewardEther = gameReward.CalculatePlayerCoins(PlayerLastSessionResult.Lose, 0,
                ServiceLocator.cardDatabase.heroesDeck[ServiceLocator.SaveSystem.GetSelectedCharacter()], false);
            uiText.text = "Lose the game \n Loses: " + lastRewardCoins + "Coins" + " / " + lastRewardEther + " Ether";

            MainMenu.UpdateUI();
        }
        else
        {
            // The integer Range excludes 6, so from 0 to 5 enemies are counted as killed. That
            // count feeds both the coin and the ether figures.
            int randomEnemiesKilled = UnityEngine.Random.Range(0, 6);

            lastRewardCoins = gameReward.CalculatePlayerCoins(PlayerLastSessionResult.Win, randomEnemiesKilled,
                ServiceLocator.cardDatabase.heroesDeck[ServiceLocator.SaveSystem.GetSelectedCharacter()], false);
            lastRewardEther = gameReward.GetEtherRewardValueMultipliedByEnemiesKilled(randomEnemiesKilled);
            uiText.text = "Win the game, with " + randomEnemiesKilled +
                          " enemies Killed, \nAwards: " + lastRewardCoins + "Coins" + " / " + lastRewardEther + " Ether";

            MainMenu.UpdateUI();
        }
    }
}
