/*
 * Acts as one card slot in the main menu, taking its index from its position among the parent's
 * children each time it is enabled. A click opens and fills the hud's info panel for that slot or,
 * in select mode, asks the model to swap this slot with the hud's swapIndex.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;
using TMPro;

public class HudMainMenuButton : HudMainMenuComponent, IPointerClickHandler
{

    public int index;
    private IHudMainMenu model;
    public Image image;

    private Animator _animator;

    public bool onSelectMode;
    public HudMainMenuOutput hud;

    /// <summary>
    /// Fetches the Animator lazily, calling GetComponent again only while the cached value is null.
    /// </summary>
    public Animator animator
    {
        get
        {
            if(_animator == null)
            {
                _animator = GetComponent<Animator>();
            }
            return _animator;
        }
    }

    void OnEnable()
    {
        FindMyIndex();
    }

    public override void SetHudMainMenuModel(IHudMainMenu hudModel)
    {
        this.model = hudModel;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (!onSelectMode)
        {
            hud.activateInfoPanel(true);
            hud.UpdateInfoPanel(index, true);
        }
        else
        {
            model.SwapAIInformation(index, hud.swapIndex);
        }
    }


    #region Private Methods
    /// <summary>
    /// As the third child of its parent, the loop stops at i = 2, so index becomes 2.
    /// </summary>
    void FindMyIndex()
    {
        index = -1;
        Transform parent = transform.parent;
        for (int i = 0; i < parent.childCount; i++)
        {
            if(parent.GetChild(i) == transform)
            {
                index = i;
                break;
            }
        }
    }

    #endregion
}
