/*
 * Base for menu widgets that receive the shared IHudMainMenu model through SetHudMainMenuModel.
 */
using UnityEngine;

public abstract class HudMainMenuComponent : MonoBehaviour
{
    public abstract void SetHudMainMenuModel(IHudMainMenu hudModel);
}
