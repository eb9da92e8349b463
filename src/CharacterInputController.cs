using UnityEngine;

public class CharacterInputController : MonoBehaviour
{
    private CharacterMotor movementMotor; // Reference to the movement motor
    private CharacterMotorSwimming swimmingMotor; // Reference to the swimming motor

    // Use this for initialization
    void Awake()
    {
        movementMotor = GetComponent<CharacterMotor>();
        swimmingMotor = GetComponent<CharacterMotorSwimming>();
    }

    // Update is called once per frame
    void Update()
    {
        // Get the input vector from kayboard or analog stick
        Vector3 directionVector = new Vector3(ControlFreak2.CF2Input.GetAxis("Horizontal"), 0, ControlFreak2.CF2Input.GetAxis("Vertical"));
        // Keeps diagonal input from being faster: (1, 0, 1) becomes about (0.71, 0, 0.71).
        directionVector = Vector3.ClampMagnitude(directionVector, 1);
        // Checked every frame so exactly one motor is enabled. Input is passed only to the
        // swimming motor, converted to world space.
        if (swimmingMotor.IsInWater())
        {
            swimmingMotor.enabled = true;
            movementMotor.enabled = false;
            swimmingMotor.inputEmersion = ControlFreak2.CF2Input.GetButton("Jump");
            swimmingMotor.inputMoveDirection = transform.TransformDirection(directionVector);
        }
        else
        {
            // Switch back to the movement motor
            swimmingMotor.enabled = false;
            movementMotor.enabled = true;
        }
    }
}
