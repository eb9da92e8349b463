/*
 * Card slot button for HudMainMenuOutputV2 whose index is never assigned in this class, so it
 * keeps its serialized value. A click shows that slot's AI information through the model or, in
 * select mode, swaps it with the hud's swapIndex and may advance the tutorial.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;
using TMPro;

public class HudMainMenuButtonV2 : HudMainMenuComponent, IPointerClickHandler
{

    public int index;
    private IHudMainMenu model;
    public Image image;

    private Animator _animator;

    public bool onSelectMode;
    public HudMainMenuOutputV2 hud;

    public Animator animator
    {
        get
        {
            if (_animator == null)
            {
                _animator = GetComponent<Animator>();
            }
            return _animator;
        }
    }

    public override void SetHudMainMenuModel(IHudMainMenu hudModel)
    {
        this.model = hudModel;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        Debug.Log("enter hudMainMenuButtonV2 IpointerDown");
        if (!onSelectMode)
        {
            model.ShowAIInformation(index, true);
            
        }
        else
        {
            model.SwapAIInformation(index, hud.swapIndex);

            // Only the slot at index 0 completes the SELECT_USE_IN_BATTLE step, and only after its
            // swap has been requested.
            if (index == 0 && ServiceLocator.tutorialManager.GetCurrentTutorialAction() == TutorialActions.SELECT_USE_IN_BATTLE)
            {
                ServiceLocator.tutorialManager.TryToAdvanceTutorialWithAction(TutorialActions.SELECT_USE_IN_BATTLE);
            }
        }
    }


}
