/*
 * Reports a tutorial action to the tutorial manager when pressed; AdvanceToNextFunction can also
 * be called directly with any other action.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TutorialAdvanceTo : MonoBehaviour, IPointerDownHandler
{
    public TutorialActions actionToAdvance;

    public void AdvanceToNextFunction(TutorialActions _actionToAdvance)
    {
        ServiceLocator.tutorialManager.TryToAdvanceTutorialWithAction(_actionToAdvance);
    }

    void IPointerDownHandler.OnPointerDown(PointerEventData eventData)
    {
        AdvanceToNextFunction(actionToAdvance);
    }
}
