/*
 * Makes the local player on this side use random input. Location 0 sets this on the first
 * character spawner, and any other location on the second.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Player Saved Input Provider Initializer", menuName = "Extenders/Initializer/Tests/Player Saved Input Provider Initializer", order = 1)]
public class PlayerSavedInputProvider : UscxInitializer
{
    public override void Initialize(UnifiedSimulationController controller) 
    {
        // Needs a FakeGameplayScreenGroup on the controller's object; despite its name, the
        // variable holds that component.
        var fixedUpdate = controller.GetComponent<FakeGameplayScreenGroup>();
        if (ServiceLocator.location == 0)
            fixedUpdate.characterSpawner.SetInputSourceTypeForLocalPlayer(CharacterSpawner.InputSourceTypeForLocalPlayer.Random);
        else
            fixedUpdate.characterSpawner2.SetInputSourceTypeForLocalPlayer(CharacterSpawner.InputSourceTypeForLocalPlayer.Random);
    } 

}
