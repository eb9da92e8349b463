/*
 * On Awake, hands the win-screen inspector to every listed component as its IHudMatchEnd model,
 * ahead of their Start.
 */
using UnityEngine;

public class WinManager : MonoBehaviour
{
    public HudMatchEndWinInspector mainComponentToAssign;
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
