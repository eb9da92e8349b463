/*
 * Plays a configured clip from a sound group through the shared audio manager, either when the
 * object is enabled or when it is pressed, whichever eventToTriggerSound selects.
 */
using UnityEngine;
using GameSparks.Script.GameSparks;
using GameSparksStruct;
using UnityEngine.EventSystems;

public class TriggerAudioInUIEvent : MonoBehaviour, IPointerDownHandler
{
    public EventToTriggerSound eventToTriggerSound;
    public string soundGroup;
    public string clipSound;

    void OnEnable()
    {
        if (eventToTriggerSound == EventToTriggerSound.OnEnable)
        {
            PlaySound(soundGroup, clipSound);
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (eventToTriggerSound == EventToTriggerSound.OnClick)
        {
            PlaySound(soundGroup, clipSound);
        }
    }

    public void PlaySound(string _groupName, string _clipName)
    {
        // Needs ServiceLocator.audioManager already set, which RealAudioManager does in its Awake.
        ServiceLocator.audioManager.PlaySound(_groupName, _clipName, transform);
    }
}
