/*
 * Resets saved game data through the save system when pressed.
 */
using UnityEngine;

public class ResetGame : MonoBehaviour
{
    public void OnResetPressed()
    {
        ServiceLocator.SaveSystem.Reset();
    }
}
