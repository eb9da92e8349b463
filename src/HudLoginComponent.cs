/*
 * Base for login HUD pieces. LoginScene finds each one and injects the IHudLogin model through
 * SetHudLoginModel.
 */
using UnityEngine;

public abstract class HudLoginComponent : MonoBehaviour
{
    #region Public

    public abstract void SetHudLoginModel(IHudLogin hudLoginModel);

    #endregion
}
