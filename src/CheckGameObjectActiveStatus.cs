/*
 * Copies another object's active-in-hierarchy state onto this object each frame.
 */
using UnityEngine;

public class CheckGameObjectActiveStatus : MonoBehaviour
{
    public GameObject targetGO;

    void Update()
    {
        gameObject.SetActive(targetGO.activeInHierarchy);
    }
}
