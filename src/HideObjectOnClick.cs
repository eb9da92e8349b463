/*
 * Deactivates a target object on pointer down or pointer up, whichever pressType selects, but only
 * after the saved tutorial is completed.
 */
using UnityEngine;
using UnityEngine.EventSystems;


/// <summary>
/// Selects which pointer event triggers hiding; the other event is ignored.
/// </summary>
public enum IpointerHandlerType
{
    PointerUp,
    PointerDown
}


public class HideObjectOnClick : MonoBehaviour, IPointerUpHandler, IPointerDownHandler
{
    public IpointerHandlerType pressType;
    public GameObject objectToHide;

    public void OnPointerDown(PointerEventData eventData)
    {
        if (pressType == IpointerHandlerType.PointerDown)
        {
            // While the tutorial is unfinished, presses leave the object visible.
            if (ServiceLocator.SaveSystem.IsTutorialCompleted())
            {
                objectToHide.SetActive(false);
            }
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (pressType == IpointerHandlerType.PointerUp)
        {
            if (ServiceLocator.SaveSystem.IsTutorialCompleted())
            {
                objectToHide.SetActive(false);
            }
        }
    }

   

}
