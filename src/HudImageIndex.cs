/*
 * Records this object's position among its parent's children each time it is enabled. For example,
 * the third child gets 2; the index stays 0 if no match is found, and a parent is required.
 */
using UnityEngine;

public class HudImageIndex : MonoBehaviour
{
    public int index;

    void OnEnable()
    {
        FindMyIndex();
    }

    void FindMyIndex()
    {
        index = 0;
        Transform parent = transform.parent;
        for(int i = 0; i < parent.childCount; i++)
        {
            if (parent.GetChild(i) == transform)
            {
                index = i;
                break;
            }
        }
    }
}
