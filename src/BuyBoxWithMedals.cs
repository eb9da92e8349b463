/*
 * Store entry that sells one chest rarity for medals. Start fills the title and price from the
 * chest manager and shows only the art tied to that rarity. Pressing buy either spends the medals,
 * builds a store chest for the player's level and deck and opens it in the chest screen with its
 * content given, or shows the not-enough-medals pop-up.
 */
using TMPro;
using UnityEngine;

public class BuyBoxWithMedals : MonoBehaviour {
  public ChestRarity chestToGive;
  public TextMeshProUGUI titleName;
  public TextMeshProUGUI medalsToAsk;
  public GameObject noEnoughMedalsPopUp;

  public ChestRelatedGameObjects[] chests;

  public void Start() {
    titleName.text = ServiceLocator.chestManager.GetChestName(chestToGive);
    medalsToAsk.text = ServiceLocator.chestManager.GetChestStorePriceInMEdals(chestToGive).ToString();
    SwitchChest(true, chestToGive);
  }

  public void OnBuyChestWithMedalsPressed() {
    // The check uses >=, so a balance exactly equal to the price is enough to buy.
    if (ServiceLocator.SaveSystem.GetMedals() >= ServiceLocator.chestManager.GetChestStorePriceInMEdals(chestToGive)) {
      // Medals are spent by passing the negative price to SaveMedals.
      ServiceLocator.SaveSystem.SaveMedals(-ServiceLocator.chestManager.GetChestStorePriceInMEdals(chestToGive));
      Chest chest = ServiceLocator.chestManager.GetChest(chestToGive, ServiceLocator.SaveSystem.GetPlayerLevel(), ServiceLocator.cardDatabase.GetDeck(), true, ChestOrigin.Store);

      ServiceLocator.chestOpeningUIManager.SwitchScreen(true, chest, true);
      MainMenuV2.UpdateUI();
    }
    else {
      noEnoughMedalsPopUp.SetActive(true);
    }
  }

  /// <summary>
  /// Sets the visibility state of related chest objects
  /// </summary>
  /// <param name="rarity">The rarity of the chest to active all its assets</param>
  private void SwitchChest(bool enable,ChestRarity rarity) {
    // With enable true each group shows or hides by whether it lists the rarity; with false every
    // group is hidden and the rarity is ignored.
    if (enable) {
      for (int i = 0; i < chests.Length; i++) {
        chests[i].Switch(rarity);
      }
    }
    else {
      for (int i = 0; i < chests.Length; i++) {
        chests[i].Switch(enable);
      }
    }
  }
}
