/*
 * Forwards each pointer press on this object to the assigned looking-for-match panel's
 * ManageLookingForMatchCanvas.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class GoToBattleButton : MonoBehaviour, IPointerDownHandler
{
	public LookingForMatchPanel lookingForMatchObject;

	void IPointerDownHandler.OnPointerDown(PointerEventData eventData)
	{
		lookingForMatchObject.ManageLookingForMatchCanvas();
	}


}
