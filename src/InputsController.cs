/*
 * Thin wrapper that reads movement, look, jump and fire from ControlFreak2's CF2Input by axis and
 * button name. The fire checks also consult Unity's Input, so either source counts.
 */
using ControlFreak2;
using UnityEngine;

public class InputsController
{
    public float GetHorizontalAxis()
    {
        float ret = CF2Input.GetAxis("Horizontal");
        return ret;
    }

    public float GetVerticalAxis()
    {
        float ret = CF2Input.GetAxis("Vertical");
        return ret;
    }

    public float GetVerticalMouseAxis()
    {
        float ret = CF2Input.GetAxis("Mouse Y");
        return ret;
    }

    public float GetHorizontalMouseAxis()
    {
        float ret = CF2Input.GetAxis("Mouse X");
        return ret;
    }

    public bool DoJumpActionKeyDown()
    {
        return CF2Input.GetButtonDown("Jump");
    }

    public bool DoJumpActionKey()
    {
        return CF2Input.GetButton("Jump");
    }

    public bool DoJumpActionKeyUp()
    {
        return CF2Input.GetButtonUp("Jump");
    }

    /// <summary>
    /// True while Fire1 is held on the CF2Input side, or on the frame it is pressed on Unity's
    /// Input.
    /// </summary>
    public bool DoFireActionKeyDown()
    {
        return CF2Input.GetButton("Fire1") || Input.GetButtonDown("Fire1");
    }

    public bool DoFireActionKeyUp()
    {
        return CF2Input.GetButtonUp("Fire1") || Input.GetButtonUp("Fire1");
    }
}
