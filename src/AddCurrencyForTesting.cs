/*
 * Adds coins or ether blocks through the save system, then sets the HUD's redraw flag so the main
 * menu shows the new totals.
 */
using UnityEngine;

public class AddCurrencyForTesting : MonoBehaviour {
  public HudMainMenuInspector hud;

  public void AddCoins(int _amount) {
    ServiceLocator.SaveSystem.SaveCoinsGained(_amount);
    hud.redraw = true;
  }
  public void Addether(int _amount) {
    ServiceLocator.SaveSystem.SaveEtherBlocksGained(_amount);
    hud.redraw = true;
  }
}
