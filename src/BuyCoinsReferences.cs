/*
 * Reference holder for the purchase-feedback prefab: the coin and medal tier objects, the
 * congratulation text and two fly-to-currency animations. DisableAllElements resets it by stopping
 * pending coroutines and hiding everything. ShowAnimationToCurrencies plays the coin or the medal
 * animation, as chosen by showCoinsAnimation, starts the matching HUD count animation, and hides
 * the animation object once its final state has played.
 */
using System.Collections;
using TMPro;
using UnityEngine;

public class BuyCoinsReferences : MonoBehaviour {
  public TextMeshProUGUI congratulationText;
  public GameObject[] coinsTiersGameobjects;
  public GameObject[] medalsTiersGameobjects;
  public GameObject AnimationsContainer;
  public GameObject coinsToCurrencyAnimationObject;
  public string coinsAnimationNameToStop;
  public GameObject medalsToCurrencyAnimationObject;
  public string medalsAnimationNameToStop;

  [ReadOnly] public bool showCoinsAnimation;

  private HudMainMenuOutputV2 hud;


  private void Start() {
    // Needs an object named "MainMenuManager" carrying HudMainMenuOutputV2 in the scene when Start
    // runs.
    hud = GameObject.Find("MainMenuManager").GetComponent<HudMainMenuOutputV2>();
  }

  public void DisableAllElements() {
    // Stops any wait from an earlier show, so it cannot hide an animation object after a new one
    // starts.
    StopAllCoroutines();
    for (int i = 0; i < coinsTiersGameobjects.Length; i++) {
      coinsTiersGameobjects[i].SetActive(false);
    }
    for (int i = 0; i < medalsTiersGameobjects.Length; i++) {
      medalsTiersGameobjects[i].SetActive(false);
    }
    coinsToCurrencyAnimationObject.SetActive(false);
    medalsToCurrencyAnimationObject.SetActive(false);
  }

  public void ShowAnimationToCurrencies() {
    if (showCoinsAnimation) {
      coinsToCurrencyAnimationObject.SetActive(true);
      hud.ExecuteCountAnimation(true);
      StartCoroutine(WaitForAnimationAndDisable(coinsToCurrencyAnimationObject, coinsAnimationNameToStop));
    }
    else {
      medalsToCurrencyAnimationObject.SetActive(true);
      hud.ExecuteCountAnimation(false);
      StartCoroutine(WaitForAnimationAndDisable(medalsToCurrencyAnimationObject, medalsAnimationNameToStop));
    }
  }

  /// <summary>
  /// Polls every frame until layer 0 is in the named state or the object is deactivated. If it is
  /// still active, waits one more state length, then hides it. For example, a 1.5 s final clip
  /// keeps the object up 1.5 s after entering that state.
  /// </summary>
  private IEnumerator WaitForAnimationAndDisable(GameObject _gameObject, string _lastAnimation) {
    Animator animator = _gameObject.GetComponent<Animator>();
    while (!animator.GetCurrentAnimatorStateInfo(0).IsName(_lastAnimation) && _gameObject.activeInHierarchy) {
      yield return 0;
    }
    if (_gameObject.activeInHierarchy) {
      yield return new WaitForSeconds(animator.GetCurrentAnimatorStateInfo(0).length);
    }
    _gameObject.SetActive(false);
  }
}
