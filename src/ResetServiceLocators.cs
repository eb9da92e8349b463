using UnityEngine;


/// <summary>
/// This resets the current service locators.
/// </summary>
public class ResetServiceLocators : MonoBehaviour
{
    void Awake()
    {
        // Runs in Awake so the references are cleared before any Start or OnEnable in the scene
        // reads them.
        ServiceLocator.ResetAllServiceLocatorReferences();
    }
}
