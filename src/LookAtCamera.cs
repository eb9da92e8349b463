/*
 * Turns the object each frame to face the main camera horizontally; leveling the target to the
 * object's own height means it only yaws and stays upright.
 */
using UnityEngine;

public class LookAtCamera : MonoBehaviour
{
    void LateUpdate()
    {
        Vector3 camPosition = Camera.main.transform.position;
        camPosition.y = transform.position.y;
        transform.LookAt(camPosition);
    }
}
