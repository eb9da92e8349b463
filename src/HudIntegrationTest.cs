/*
 * Spawns the configured characters and passes the card indices of Remote-team characters to the
 * gameplay output as enemy AI indexes. It then checks, in spawn order, that the HUD model lists
 * each non-Local character's card index as the picture ID of the matching enemy entry. The test
 * passes only if every check holds.
 */
using FluentAssertions;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "HUd Test - Spawn Units Initializer",
            menuName = "Extenders/Initializer/Tests/Hud - Spawn Units Initializer",
            order = 1)]
public class HudIntegrationTest : UscxInitializer
{
    public CharacterSpawnData[] spawnData;

    private IHudModel model;

    public override void Initialize(UnifiedSimulationController controller)
    {
        // Spawn some units
        CharacterSpawner spawner = controller.GetComponent<CharacterSpawner>();
        spawner.DirectlySpawnAllCharacters(spawnData);

        List<int> enemyIndices = new List<int>();
        for (int i = 0; i < spawnData.Length; i++)
        {
            if (spawnData[i].team == Team.Remote)
            {
                enemyIndices.Add(spawnData[i].cardIndex);
            }
        }
        controller.editorReferences.gameplayOutput.SetupEnemyAiIndexes(enemyIndices);

        model = ServiceLocator.hudModel;

        int agents = 0;
        int enemies = 0;
        for (int i = 0; i < spawnData.Length; i++)
        {
            if (spawnData[i].team == Team.Local)
            {
                agents++;
            }
            else
            {
                // enemies counts only non-Local entries, so the third non-Local spawn entry is
                // compared with enemyAIs[2].
                spawnData[i].cardIndex.Should().Be(model.enemyAIs[enemies].pictureID);
                enemies++;
            }
        }

        IntegrationTest.Pass();
    }
}
