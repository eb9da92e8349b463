/*
 * Forwards a pointer press to the HUD model as a spell use. The spell index is taken from the
 * button's position among its siblings and is recomputed on each enable.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DarkTonic.MasterAudio;

public class HudButton : MonoBehaviour, IPointerDownHandler
{
    [HideInInspector]
    public int index;

    IHudModel model;

    public EventSounds sound;

    void OnEnable()
    {
        model = ServiceLocator.hudModel;
        FindMyIndex();
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (model != null)
        {
            if (sound != null)
            {
                PlayerBehaviour localPlayer = ServiceLocator.simulation.GetLocalPlayer();
                // Sounds are disabled while spells are blocked, so a refused press makes no button
                // sound; this step needs a local player from the simulation.
                sound.disableSounds = localPlayer.stats.areSpellsBlocked;
            }
            model.PlayerUseSpell(index);
        }
    }

    void FindMyIndex()
    {
        // A parent is required, because the loop reads transform.parent.childCount.
        index = -1;

        // the index is the order of the child inside the parent
        Transform parent = transform.parent;
        for (int i = 0; i < parent.childCount; i++)
        {
            if (parent.GetChild(i) == transform)
            {
                index = i;
                break;
            }
        }
    }
}
