/*
 * Manages the member rows under this object. It shows only the rows that hold a name, and it
 * switches kick buttons on or off for the visible rows.
 */
using UnityEngine;

public class MemberTableLogic : MonoBehaviour
{
   public MemberCellLogic[] cells;

    void Start()
    {
        // Only children active at Start are collected, because GetComponentsInChildren excludes
        // inactive ones by default.
        cells = transform.GetComponentsInChildren<MemberCellLogic>();
    }

    /// <summary>
    /// A row counts as empty when its name text is exactly empty. Such rows are hidden, and all
    /// others are shown.
    /// </summary>
    public void UpdateTable()
    {
        for(int i = 0; i < cells.Length; i++)
        {
            if(cells[i].TeamMember == string.Empty)
            {
                cells[i].gameObject.SetActive(false);
            }
            else
            {
                cells[i].gameObject.SetActive(true);
            }   
        }
    }

    /// <summary>
    /// Hidden rows are skipped, so their kick buttons keep whatever state they had before.
    /// </summary>
    public void EnableKickButtons()
    {
        for(int i = 0; i < cells.Length; i++)
        {
            if(cells[i].gameObject.activeInHierarchy)
            {
                cells[i].EnableKickButton();
            }
        }
    }

    public void DisableKickButtons()
    {
        for(int i = 0; i < cells.Length; i++)
        {
            if(cells[i].gameObject.activeInHierarchy)
            {
                cells[i].DisableKickButton();
            }
        }
    }

}
