/*
 * Samples ControlFreak2 controls every frame and hands them to the simulation once per step.
 * Update overwrites the movement axes with the latest reading, sums look deltas scaled by aim
 * sensitivity, and ORs the button states so a press in any frame since the last step is kept.
 * GetInput copies these into one reused PlayerInput, adds the active spell, and resets the
 * accumulators.
 */
using ControlFreak2;
using UnityEngine;

/************************************************************************************/
public class LocalUserInputComponent : MonoBehaviour, IInputSource
{
    /********************************************************************************/
    bool jump;
    bool shoot;
    bool reload;
    float hAxisLook;
    float vAxisLook;

    /// <summary>
    /// The same object is returned on every call, so callers that keep past steps must copy it.
    /// </summary>
    PlayerInput latestInput = new PlayerInput();

    float aimingSensitivity = 0.5f;
    /********************************************************************************/
    private void Awake()
    {
        // Read once on Awake, with 0.5 as the fallback.
        aimingSensitivity = WhichSettingMethods.GetPreferenceValue(WhichSliderSetting.AimSensitivity, 0.5f);
    }

    /********************************************************************************/
    void Update()
    {
        latestInput.hAxis = CF2Input.GetAxis("Horizontal");
        latestInput.vAxis = CF2Input.GetAxis("Vertical");
        hAxisLook += CF2Input.GetAxis("Mouse X") * aimingSensitivity;
        vAxisLook += CF2Input.GetAxis("Mouse Y") * aimingSensitivity;

        jump |= CF2Input.GetButtonDown("Jump");
        shoot |= CF2Input.GetButton("Fire1") || Input.GetMouseButton(1);
        reload |= CF2Input.GetButtonDown("Fire3");
    }

    /********************************************************************************/
    public PlayerInput GetInput(int step)
    {
        SpellMessage interfaceMessage = ServiceLocator.spellService.GetActiveSpellDataAndSendIt(step);
        latestInput.spell = interfaceMessage.spellType;
        latestInput.spellCurrentLevel = interfaceMessage.levelOfSpell;

        latestInput.jump = jump;
        jump = false;

        latestInput.shoot = shoot;
        shoot = false;

        latestInput.reload = reload;
        reload = false;

        latestInput.hAxisLook = hAxisLook;
        hAxisLook = 0;
        latestInput.vAxisLook = vAxisLook;
        vAxisLook = 0;

        return latestInput;
    }
}
