using UnityEngine;

[CreateAssetMenu(
    fileName = "Multiplayer Saved Input Provider Initializer",
    menuName = "Extenders/Initializer/Tests/Multiplayer Saved Input Provider Initializer",
    order = 1)]
public class MultiplayerSavedInputInitializer : UscxInitializer
{
    public override void Initialize(UnifiedSimulationController controller)
    {
        // The GameplayScreenGroup must sit on the same GameObject as the controller. Once found,
        // the local player's input source is switched to the Random type.
        GameplayScreenGroup gameplayGroup = controller.GetComponent<GameplayScreenGroup>();
        gameplayGroup.characterSpawner.SetInputSourceTypeForLocalPlayer(CharacterSpawner.InputSourceTypeForLocalPlayer.Random);
    }
}
