/*
 * Store button that trades medals for coins using the CoinsPerMedalsData entry picked by
 * transactionId. Start writes that entry's coin and medal amounts into the labels. The press
 * handler checks the medal balance, credits the coins, spends the medals, records the reward for
 * the HUD, and asks the feedback manager to show the tier matching the id.
 */
using TMPro;
using UnityEngine;

public class BuyCoinsWithMedals : MonoBehaviour {
  public CoinsPerMedalsData transactionsData;
  public TextMeshProUGUI coinsToGive;
  public TextMeshProUGUI medalsToAsk;
  public GameObject noEnoughMedalsPopUp;
  public BuyCurrenciesFeedbackManager currenciesFeedback;

  /// <summary>
  /// -1 means unset; Start and the press handler both do nothing while this is negative.
  /// </summary>
  public int transactionId = -1;

  public void Start() {
    if (transactionId >= 0 && transactionsData != null) {
      CoinsPerMedalTransaction transaction = transactionsData.GetTransactionById(transactionId);
      // A returned transaction with a negative id is treated as not found.
      if (transaction.transactionId >= 0) {
        coinsToGive.text = transaction.coinsToGive + " coins";
        medalsToAsk.text = transaction.medalsToAsk.ToString();
      }
    }
  }

  public void OnBuyCoinsWithMedalsPressed() {
    if (transactionId >= 0 && transactionsData != null) {
      CoinsPerMedalTransaction transaction = transactionsData.GetTransactionById(transactionId);

      if (transaction.transactionId >= 0) {
        if (ServiceLocator.SaveSystem.GetMedals() >= transaction.medalsToAsk) {

          ServiceLocator.SaveSystem.SaveCoinsGained(transaction.coinsToGive);
          ServiceLocator.SaveSystem.SaveMedals(-transaction.medalsToAsk);
          HudMainMenuOutputV2.coinsToReward = transaction.coinsToGive;
          MainMenuV2.UpdateUI();
          // transactionId also serves as the index of the coin tier object to show.
          currenciesFeedback.ShowCoinsTier(transactionId, transaction.coinsToGive);
        }
        else {
          noEnoughMedalsPopUp.SetActive(true);
        }
      }
    }
  }
}
