/*
 * Acts on a list of GameObjects as a group: it can flip each one, or turn them all off or all on.
 */
using UnityEngine;

public class PanelSwitch : MonoBehaviour
{
    public GameObject[] toSwitch;

    /// <summary>
    /// Each object is flipped on its own. So if one is on and another is off, afterwards the first
    /// is off and the second is on.
    /// </summary>
    public void switchGameObjects()
    {
        foreach(GameObject go in toSwitch)
        {
            go.SetActive(!go.activeSelf);
        }
    }

    public void disableGameObjects()
    {
        foreach(GameObject go in toSwitch)
        {
            go.SetActive(false);
        }
    }

    public void enableGameObjects()
    {
        foreach(GameObject go in toSwitch)
        {
            go.SetActive(true);
        }
    }

}
