/*
 * Reports which inventory item the player tapped. At Start the button takes its position among its
 * parent's children as its index. A click asks the menu model to show information for that index
 * and deck flag. Tapping the first item also advances the tutorial while it waits for the troop
 * selection step.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class HudInventoryButton : HudMainMenuComponent, IPointerClickHandler
{
    /// <summary>
    /// Zero-based sibling position under the parent, filled in at Start by FindMyIndex.
    /// </summary>
    public int index;
    IHudMainMenu model;
    public bool inDeck;
    #region MonoBehaviour
    /// <summary>
    /// Start this instance.
    /// </summary>
    void Start()
    {
        FindMyIndex();
    }
    public override void SetHudMainMenuModel(IHudMainMenu hudModel)
    {
        model = hudModel;
    }

    #region IPointerClickHandler implementation

    /// <summary>
    /// Needs SetHudMainMenuModel to have run before the first click, since model starts out null.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        model.ShowAIInformation(index, inDeck);

        // Only the item at index 0 moves the tutorial on, and only while the current tutorial
        // action is the troop selection.
        if (index == 0 && ServiceLocator.tutorialManager.GetCurrentTutorialAction() == TutorialActions.SHOW_TROOPS_SELECTION)
        {
            ServiceLocator.tutorialManager.TryToAdvanceTutorialWithAction(TutorialActions.SHOW_TROOPS_SELECTION);
        }
    }

    #endregion

    #endregion

    #region internal

    /// <summary>
    /// Scans the parent's children in order and compares each transform with this one. For a button
    /// that is the third child, index becomes 2. The -1 start value stays only if no child matches.
    /// </summary>
    void FindMyIndex()
    {
        index = -1;

        Transform parent = this.transform.parent;

        for (int i = 0; i < parent.childCount; i++)
        {
            if (parent.GetChild(i) == this.transform)
            {
                index = i;
                break;
            }
        }
    }

    #endregion

}
