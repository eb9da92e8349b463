/*
 * Holds the animation object and text label for each of the three currencies (ether, coins and
 * medals) so other code can reach them, and DisableAllCurrencies hides all three animations in one
 * call.
 */
using TMPro;
using UnityEngine;

public class AddingCurrencyAnimationReferences : MonoBehaviour {
  public GameObject etherCurrencyAnimation;
  public TextMeshProUGUI etherText;
  public GameObject coinCurrencyAnimation;
  public TextMeshProUGUI coinText;
  public GameObject medalCurrencyAnimation;
  public TextMeshProUGUI medalText;

  public void DisableAllCurrencies() {
    etherCurrencyAnimation.SetActive(false);
    coinCurrencyAnimation.SetActive(false);
    medalCurrencyAnimation.SetActive(false);
  }
}
