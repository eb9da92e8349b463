/*
 * Ties one UI element to the tutorial's permission list. When the element is enabled, or the
 * tutorial changes or finishes, it asks the tutorial manager whether elementID is allowed. It then
 * enables, disables, fades or greys the component chosen by typeOfUI and shows or hides targetsGO
 * to match. Subscribing in OnEnable and unsubscribing in OnDisable keeps inactive elements from
 * reacting to events.
 */
using ControlFreak2;
using SpriteParticleEmitter;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TutorialUIElement : MonoBehaviour {
  public string elementID;
  public TypeOfUIElement typeOfUI;
  public GameObject[] targetsGO;

  #region subscribe to events

  void OnEnable() {
    TutorialManager.OnTutorialChanged += OnTutorialUpdate;
    TutorialManager.OnTutorialFinished += OnTutorialUpdate;
    // Applies the current state at once instead of waiting for the next tutorial event.
    OnTutorialUpdate();
  }

  void OnDisable() {
    TutorialManager.OnTutorialChanged -= OnTutorialUpdate;
    TutorialManager.OnTutorialFinished -= OnTutorialUpdate;
  }
  #endregion

  private void OnTutorialUpdate() {
    // While NeedsRealTutorialManager returns true nothing changes, and the element keeps its last
    // state.
    if (gameObject != null && !ServiceLocator.NeedsRealTutorialManager()) {

      bool isAllowed = ServiceLocator.tutorialManager.IsButtonAllowed(elementID);

      switch (typeOfUI) {
        case TypeOfUIElement.Text:
          // Text is set to white at full or half alpha, so any other colour set on it is replaced.
          gameObject.GetComponent<TextMeshProUGUI>().color = isAllowed ? new Color(1, 1, 1, 1)
                                                                       : new Color(1, 1, 1, 0.5f);
          break;
        case TypeOfUIElement.Button:
          gameObject.GetComponent<Button>().interactable = isAllowed;
          break;
        // Both the Button and the HudMainMenuComponent follow the permission.
        case TypeOfUIElement.HudMainMenuComponent:
          gameObject.GetComponent<Button>().interactable = isAllowed;
          gameObject.GetComponent<HudMainMenuComponent>().enabled = isAllowed;
          break;
        case TypeOfUIElement.UIBehaviour:
          gameObject.GetComponent<UIBehaviour>().enabled = isAllowed;
          break;
        case TypeOfUIElement.Image:
          gameObject.GetComponent<Image>().color = isAllowed ? new Color(1, 1, 1, 1)
                                                             : new Color(1, 1, 1, 0.5f);
          break;
        case TypeOfUIElement.ImageGrayed:
          // Greyed images keep full alpha and are tinted to 0.76 grey rather than faded.
          gameObject.GetComponent<Image>().color = isAllowed ? new Color(1, 1, 1, 1)
                                                             : new Color(0.760f, 0.760f, 0.760f, 1f);
          break;
        case TypeOfUIElement.TouchButton:
          gameObject.GetComponent<TouchButton>().enabled = isAllowed;
          break;
        case TypeOfUIElement.GoToBattleButton:
          gameObject.GetComponent<GoToBattleButton>().enabled = isAllowed;
          break;
        case TypeOfUIElement.UIParticleRenderer:
          gameObject.GetComponent<UIParticleRenderer>().enabled = isAllowed;
          break;
        // Unlisted types change no component, but targetsGO below still follows the permission.
        default:
          break;
      }

      if (targetsGO != null && targetsGO.Length > 0) {
        for (int i = 0; i < targetsGO.Length; i++) {
          targetsGO[i].SetActive(isAllowed);
        }
      }
    }
  }
}
