using UnityEngine;

// Components are bound to a game object.
// Each component must inherit from this or similar classes in order to have access to the
// global MVC inspector field.
public abstract class HudMatchEndComponent : MonoBehaviour {
    /// <summary>
    /// Each component keeps the model passed here for its later calls.
    /// </summary>
    public abstract void SetHudMatchEndModel (IHudMatchEnd hudModel);
}
