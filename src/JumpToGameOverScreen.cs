/*
 * On click, switches to the gameplay screen group and then fires a win, lose or tie transition,
 * keeping this object's whole hierarchy alive across a scene load until the transition has been
 * sent, then destroying it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
public class JumpToGameOverScreen : MonoBehaviour, IPointerClickHandler
{
    public enum ScreenToGoTo
    {
        Random,
        Win,
        Lose,
        Tie
    }

    public ScreenToGoTo desiredEnd;


    public void OnPointerClick(PointerEventData eventData)
    {
        StartCoroutine(SwitchToEnd());
    }

    System.Collections.IEnumerator SwitchToEnd()
    {
        PreserveGameObject(transform);
        ScreenManager.StartChangeToScreenGroup(GameScreenGroup.GamePlayScreens);
        // Waits one frame so the screen group change has started before the transition is invoked.
        yield return null;
        // Relies on ScreenToGoTo and ScreenTransitionEvent sharing integer values, since the cast
        // keeps the number, not the name.
        ScreenTransitionEvent transition = (ScreenTransitionEvent)desiredEnd;

        if (desiredEnd == ScreenToGoTo.Random)
        {
            // The int overload of Random.Range excludes its upper bound, so this yields 1 or 2,
            // the values at Win and Lose.
            transition = (ScreenTransitionEvent)Random.Range(1, 3);
        }
        ServiceLocator.screenManager.InvokeTransition(transition);
        DestroyGameObject(transform);
    }

    void PreserveGameObject(Transform obj)
    {
        DontDestroyOnLoad(GetRootParent(obj).gameObject);
    }

    void DestroyGameObject(Transform obj)
    {
        Destroy(GetRootParent(obj).gameObject);
    }

    Transform GetRootParent(Transform self)
    {
        Transform current = self;
        while (current.parent != null)
        {
            current = current.parent;
        }
        return current;
    }
}
