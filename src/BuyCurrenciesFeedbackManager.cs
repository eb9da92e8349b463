/*
 * Shows the purchase feedback for a coin or medal tier. A single prefab instance is kept in a
 * static field and reused. The first call instantiates it under this transform. Each call then
 * resets it with DisableAllElements, activates its container, turns on the tier object at the
 * given index, writes the congratulation text and sets which currency animation BuyCoinsReferences
 * will play.
 */
using TMPro;
using UnityEngine;

public class BuyCurrenciesFeedbackManager : MonoBehaviour {
  public BuyCoinsReferences prefabToInstantiate;

  /// <summary>
  /// Static, so every manager shares one instance; once that instance is destroyed, Unity's null
  /// check makes the next call create a new one.
  /// </summary>
  public static BuyCoinsReferences instantiatedPrefab;

  public void ShowCoinsTier(int _tier, int _amount) {
    if (instantiatedPrefab == null) {
      instantiatedPrefab = Instantiate(prefabToInstantiate,transform);
      // Copying the prefab name drops the "(Clone)" suffix Unity adds to instances.
      instantiatedPrefab.name = prefabToInstantiate.name;
      instantiatedPrefab = instantiatedPrefab.GetComponent<BuyCoinsReferences>();
      instantiatedPrefab.DisableAllElements();
      // DisableAllElements never touches AnimationsContainer, so activating it before or after the
      // reset gives the same result.
      instantiatedPrefab.AnimationsContainer.SetActive(true);
      // _tier must be a valid index into coinsTiersGameobjects; tier 2 turns on the third coin
      // object.
      instantiatedPrefab.coinsTiersGameobjects[_tier].SetActive(true);
      instantiatedPrefab.congratulationText.text = "You received <color=#ffff00ff>" + _amount + "</color> coins";
      instantiatedPrefab.showCoinsAnimation = true;
    }
    else {
      instantiatedPrefab.AnimationsContainer.SetActive(true);
      instantiatedPrefab = instantiatedPrefab.GetComponent<BuyCoinsReferences>();
      instantiatedPrefab.DisableAllElements();
      instantiatedPrefab.coinsTiersGameobjects[_tier].SetActive(true);
      instantiatedPrefab.congratulationText.text = "You received <color=#ffff00ff>" + _amount + "</color> coins";
      instantiatedPrefab.showCoinsAnimation = true;
    }
  }
  public void ShowMedalsTier(int _tier, int _amount) {
    if (instantiatedPrefab == null) {
      instantiatedPrefab = Instantiate(prefabToInstantiate, transform);
      instantiatedPrefab.name = prefabToInstantiate.name;
      instantiatedPrefab = instantiatedPrefab.GetComponent<BuyCoinsReferences>();
      instantiatedPrefab.DisableAllElements();
      instantiatedPrefab.AnimationsContainer.SetActive(true);
      instantiatedPrefab.medalsTiersGameobjects[_tier].SetActive(true);
      // Medals get a green colour tag where coins get yellow, and showCoinsAnimation false selects
      // the medal fly animation.
      instantiatedPrefab.congratulationText.text = "You received <color=#06BD25FF>" + _amount + "</color> medals";
      instantiatedPrefab.showCoinsAnimation = false;
    }
    else {
      instantiatedPrefab.AnimationsContainer.SetActive(true);
      instantiatedPrefab = instantiatedPrefab.GetComponent<BuyCoinsReferences>();
      instantiatedPrefab.DisableAllElements();
      instantiatedPrefab.medalsTiersGameobjects[_tier].SetActive(true);
      instantiatedPrefab.congratulationText.text = "You received <color=#06BD25FF>" + _amount + "</color> medals";
      instantiatedPrefab.showCoinsAnimation = false;
    }
  }
}
