/*
 * Moves the attached object like a scene-editor camera. Dragging with the right mouse button turns
 * it, dragging with the middle button pans it, and the scroll wheel moves it along its forward
 * axis. The movement axes, plus Q and E, fly it, faster while Shift is held.
 */
using UnityEngine;


using UnityEngine;

public class EditorLikeCameraMovement : MonoBehaviour {
    private float yaw = 0.0f;
    private float pitch = 0.0f;
    public float lookSpeedH = 2.0f;
    public float lookSpeedV = 2.0f;
    public float zoomSpeed = 2f;
    public float dragSpeed = 6f;

    public float movementSpeed = 2;
    public float shiftedSpeed = 5;

    void Update() {
        if (Input.GetMouseButton(1)) {
            yaw += lookSpeedH * Input.GetAxis("Mouse X");
            pitch -= lookSpeedV * Input.GetAxis("Mouse Y");

            // The angles are rebuilt from the accumulated yaw and pitch, which both start at zero.
            // Any rotation set elsewhere is therefore replaced on the next right-button drag.
            transform.eulerAngles = new Vector3(pitch, yaw, 0.0f);
        }

        if (Input.GetMouseButton(2)) {
            transform.Translate(-Input.GetAxisRaw("Mouse X") * Time.deltaTime * dragSpeed, -Input.GetAxisRaw("Mouse Y") * Time.deltaTime * dragSpeed, 0);
        }
        // Unlike the other moves, the zoom is not scaled by deltaTime, so each scroll step moves a
        // fixed distance.
        transform.Translate(0, 0, Input.GetAxis("Mouse ScrollWheel") * zoomSpeed, Space.Self);



        float xMovementFactor = Input.GetAxis("Horizontal");
        // Q gives -1 and E gives +1, so holding both cancels out to 0.
        float yMovementFactor = (Input.GetKey(KeyCode.Q) ? -1 : 0) + (Input.GetKey(KeyCode.E) ? 1 : 0);
        float zMovementFactor = Input.GetAxis("Vertical");

        Vector3 movement = new Vector3(xMovementFactor, yMovementFactor, zMovementFactor);
        if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift)) {
            movement *= shiftedSpeed;
        } else {
            movement *= movementSpeed;
        }

        // Scaling by deltaTime makes the speeds units per second; at 50 fps, a shifted speed of 5
        // moves 0.1 per frame on a full axis.
        movement *= Time.deltaTime;
        transform.Translate(movement, Space.Self);
    }
}
