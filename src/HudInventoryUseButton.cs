/*
 * On pointer down, closes the info panel and opens the mode panel for this button's index, but
 * only while its Button is interactable. The Button component is looked up once and then cached,
 * and SetInteractable toggles it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class HudInventoryUseButton : MonoBehaviour,IPointerDownHandler
{
    public int index;
    public bool inDeck;
    private Button _button;
    Transform parent;
    public HudMainMenuOutput hud;

    #region external

    public Button button
    {
        get
        {
            if (_button == null)
            {
                _button = this.GetComponent<Button>();
            }

            return _button;
        }
    }

    /// <summary>
    /// Takes index from the HUD's swapIndex rather than from the button's sibling position.
    /// </summary>
    void FindMyIndex()
    {
        index = hud.swapIndex;
    }

    public void SetInteractable(bool _status)
    {
        button.interactable = _status;
    }

    #endregion

    #region IPointerDownHandler implementation

    public void OnPointerDown (PointerEventData eventData)
    {
        if (button.IsInteractable())
        {
            hud.activateInfoPanel(false);
            hud.SelectModePanel(index);
        }
    }

    #endregion
}
