using UnityEngine;

[CreateAssetMenu(
    fileName = "Spawn Units Initializer",
    menuName = "Extenders/Initializer/Tests/Spawn Units Initializer For GameplayScreenGroup",
    order = 1)]
public class SpawnUnitsInitializerForGameplayScreenGroup : UscxInitializer
{
    public override void Initialize(UnifiedSimulationController controller)
    {
        GameplayScreenGroup gameplayGroup = controller.GetComponent<GameplayScreenGroup>();
        // Sets InvertByDevice on the spawner of the GameplayScreenGroup, which must be on the
        // controller's GameObject.
        gameplayGroup.characterSpawner.InvertByDevice = true;
    }
}
