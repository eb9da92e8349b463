/*
 * In Awake, takes the HudLoginImplementationInspector on this object as the login model. It hands
 * that model to every HudLoginComponent that Resources.FindObjectsOfTypeAll returns, inactive ones
 * included.
 */
using UnityEngine;

public class LoginScene : MonoBehaviour
{
    IHudLogin model;

    void Awake()
    {
        model = this.GetComponent<HudLoginImplementationInspector>();

        HudLoginComponent[] testComponents = Resources.FindObjectsOfTypeAll<HudLoginComponent>();

        foreach (var component in testComponents)
        {
            component.SetHudLoginModel(model);
        }
    }
}
