/*
 * Test spawner whose SpawnAi override builds agents without tutorial or health-bar handling. It
 * ignores spawn orientation, gives both teams stats from GetAiStatsForSpecificLevel and sends no
 * analytics. It creates the simulation's random manager if needed and initializes it with a fixed
 * value before each agent's seed draw. The rest of Spawn comes from CharacterSpawner.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;



public class MockCharacterSpawner : CharacterSpawner
{
    public MockCharacterSpawner() : base() {}

    protected override void SpawnAi(CharacterSpawnData spawnPoint)
    {
        // instantiate ai

        UnitCardData cardData = ServiceLocator.cardDatabase[spawnPoint.cardIndex] as UnitCardData;

    	Team team = spawnPoint.team;

		Transform parentTransform = ParentTransformForTeam(team);

        // Rotation is identity here, so the spawn orientation has no effect.
        GameObject agentGO = Instantiate(aiPrefab, new Vector3(spawnPoint.position.x, spawnPoint.position.y+1, spawnPoint.position.z), Quaternion.identity, parentTransform);
        GoapAgent agent = agentGO.GetComponent<GoapAgent>();


		agent.standingOffsets = cardData.standingOffsets;
	    agent.covertRunOffsets = cardData.covertRunOffsets;
	    agent.runOffsets = cardData.runOffsets;
	    agent.jumpOffsets = cardData.jumpOffsets;


	    agent.isMine = team == Team.Local ? true : false;

		// Remote agents also get card-level stats here; the spawn level is not used.
		agent.stats = levelCalculator.GetAiStatsForSpecificLevel(cardData).DeepClone();
	    agent.stepsToShoot = (int)(agent.stats.fireRate * 20);
	    agent.meleeStepsToShoot = agent.stepsToShoot + (int)(agent.stats.fireMeleeBulletDelay * ServiceLocator.simulation.stepsPerSecond);
	    agent.stats.delayToShoot = 0;

		agent.skin = cardData.skin;
	    agent.cardId = cardData.id;

	    agent.bulletGraphicype = cardData.bulletType;

	    agentGO.name = string.Format("{0} {1}", PlayerForTeam(team), cardData.name);

		// accesories
        SetUnitAccesories(cardData, agent);


		// The random manager is created when missing. Initialize(172) then runs on every AI spawn,
		// in the place where the base class calls SetMyRandom.
		if (ServiceLocator.simulation.randomManager == null)
			ServiceLocator.simulation.RandomManagerInitialize();
	    ServiceLocator.simulation.randomManager.Initialize(172);

		int seed = UnityEngine.Random.Range(0, 10000);
		agent.SettingUp(seed);
		ServiceLocator.simulation.randomManager.SaveMyRandom();


        // game ui inspector
        if (GameUiInspector != null)
        {
            if( agent.isMine)
            {
                GameUiInspector.teamAIs.Add(agent);
            }
            else
            {
                GameUiInspector.enemyAIs.Add(agent);
            }
        }
    }

    

}
