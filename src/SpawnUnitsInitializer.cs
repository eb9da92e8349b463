/*
 * Spawns the configured characters on this side. Location 0 passes spawnData to the first spawner.
 * Any other location builds a mirrored array with teams swapped and passes it to the second
 * spawner.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Spawn Units Initializer", menuName = "Extenders/Initializer/Tests/Spawn Units Initializer", order = 1)]
public class SpawnUnitsInitializer : UscxInitializer {
    public override void Initialize(UnifiedSimulationController controller)
    {
        // Applied before spawning, on every location.
        if (setRemotePlayerInputAsDefault)
        {
            ServiceLocator.simulation.SetRemotePlayerInputAsDefault();
        }
        var fixedUpdate = controller.GetComponent<FakeGameplayScreenGroup>();
        if (ServiceLocator.location == 0) {
            
            fixedUpdate.characterSpawner.Spawn(spawnData);
        }
        else {
            CharacterSpawnData[] mirroredSpawnData = new CharacterSpawnData[spawnData.Length];

            // One entry is mirrored for each spawnData entry, so both arrays have the same length.
            for (int i = 0; i < mirroredSpawnData.Length; i++) {
                //Remake it with a copy of the original parameters
                mirroredSpawnData[i] = spawnData[i];

                //Then set it for the opposing team, so there is no conflict of team in the network
                if (mirroredSpawnData[i].team == Team.Local)
                {
                    // Only Local becomes Remote; every other team, not just Remote, becomes Local.
                    mirroredSpawnData[i].team = Team.Remote;
                }else
                {
                    mirroredSpawnData[i].team = Team.Local;
                }
            }
            fixedUpdate.characterSpawner2.Spawn(mirroredSpawnData);
        }
    }

    /// <summary>
    /// Read at the start of Initialize.
    /// </summary>
    public bool setRemotePlayerInputAsDefault;
    public CharacterSpawnData[] spawnData;
}
