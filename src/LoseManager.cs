/*
 * On Awake, hands the lose-screen inspector to every listed component as its IHudMatchEnd model,
 * ahead of their Start.
 */
using UnityEngine;

public class LoseManager : MonoBehaviour
{
    public HudMatchEndLoseInspector mainComponentToAssign;
    public HudMatchEndComponent[] objectsToAssignModel;

    void Awake()
    {
        IHudMatchEnd ihud = mainComponentToAssign;
        for(int i = 0; i < objectsToAssignModel.Length; i++)
        {
            objectsToAssignModel[i].SetHudMatchEndModel(ihud);
        }
    }
}
