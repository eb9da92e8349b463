/*
 * Builds every character of a match from an array of CharacterSpawnData entries and wires each one
 * into the simulation. Spawn walks the entries. Negative card indexes go to SpawnPlayer, which
 * builds the human hero or, against a connected bot, hands off to SpawnBotPlayer. Other indexes go
 * to SpawnAi. Each path instantiates a prefab under the parent for its team and fills stats,
 * offsets, weapons and health-bar canvases from card or hero data. GOAP agents are seeded between
 * the random manager's SetMyRandom and SaveMyRandom calls. DirectlySpawnAllCharacters calls the
 * simulation's InitializeGame last, after all spawning is done.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

using UnityEngine.Assertions;


public class CharacterSpawner : MonoBehaviour
{
    /// <summary>
    /// Chooses how SpawnPlayer feeds input to the local hero. User reads the IInputSource found on
    /// the spawned object, Random uses a PlayerRandomInputProvider and SinglePlayer uses a
    /// TutorialPlayerInput. User and Random are wrapped in an InputRememberer.
    /// </summary>
    public enum InputSourceTypeForLocalPlayer
    {
        User,
        Random,
        SinglePlayer
    }

    /// <summary>
    /// Optional. When set, Spawn asks it to update at the end, and SpawnAi adds each agent to its
    /// ally or enemy list.
    /// </summary>
    public HudOutput GameUiInspector;

    public GameObject playerPrefab;
    public GameObject aiPrefab;
    public Transform localTeamParent;
    public Transform remoteTeamParent;

  	/// <summary>
  	/// Fetched from the ServiceLocator on the first DirectlySpawnAllCharacters call and reused
  	/// afterwards.
  	/// </summary>
  	AudioManager audioManager;

    /// <summary>
    /// Hero entries indexed by the capped player id in SpawnPlayer. This array and cardDb are
    /// filled together on the first Spawn.
    /// </summary>
    HeroeData[] heroesData;
    CardDatabase cardDb;

    public GameObject allyCanvasPrefab;
    public GameObject enemyCanvasPrefab;
    public GameObject enemyPlayerCanvasPrefab;

    /// <summary>
    /// Starts as User. SpawnPlayer switches it to SinglePlayer during tutorial gameplay, and it
    /// stays that way for later spawns on this component.
    /// </summary>
    InputSourceTypeForLocalPlayer inputSourceType = InputSourceTypeForLocalPlayer.User;

    PlayerInput[] playerInputsSaved;

    /// <summary>
    /// Shared by SpawnAi, SpawnBotPlayer and the mock subclass to turn a card and level into stats.
    /// </summary>
    protected AILevelCalculator levelCalculator = new AILevelCalculator();

    /// <summary>
    /// Height, in local units, of each health-bar canvas above its character.
    /// </summary>
    public float teamCanvasOffsetY = 3.5f;

    [Tooltip("this is only for testing scenes, normal ones will be spawned with the correct data")]
    public bool InvertByDevice = true;

    public CharacterSpawner()
    {
       
    }

    public void SetInputSourceTypeForLocalPlayer(InputSourceTypeForLocalPlayer _sourceType)
    {
        inputSourceType  = _sourceType;
    }

    public void SpawnAllCharacters()
    {
      	// The screen manager's transition parameter must hold a CharacterSpawnData array. Any
      	// other value makes the as-cast give null, and Spawn then fails when it reads Length.
      	CharacterSpawnData[] spawnData = ServiceLocator.screenManager.transitionParameter as CharacterSpawnData[];

		DirectlySpawnAllCharacters(spawnData);
    }

    public void DirectlySpawnAllCharacters(CharacterSpawnData[] spawnData)
    {
        // Characters are created before the gameplay song starts and before InitializeGame runs.
        Spawn(spawnData);

      	if (audioManager == null)
      	    audioManager = ServiceLocator.audioManager;
      	audioManager.RandomSongFromPlaylist(PlaylistType.Gameplay);

        ServiceLocator.simulation.InitializeGame();
    }

    public void Spawn(CharacterSpawnData[] spawnData)
    {
        // Filled once; heroesData is read from the card database only at this point.
        if (cardDb == null)
        {
            cardDb = ServiceLocator.cardDatabase;
            heroesData = cardDb.heroesDeck;
        }

        if (ServiceLocator.checksumLogger != null)
        {
            // Logs the same swap condition that the loop below tests, so the checksum log records
            // whether teams were swapped on this device.
            ServiceLocator.checksumLogger.Append(string.Format(
                "SPAWNING; InvertByDevice = {0}; isP1 = {1}; swap = {2}",
                InvertByDevice,
                ServiceLocator.isPlayer1,
                ((InvertByDevice && !ServiceLocator.isPlayer1) ? true : false)
                ));
        }

        for (int i = 0; i < spawnData.Length; ++i)
        {
            CharacterSpawnData c = spawnData[i];
            // With InvertByDevice on, any device that is not player 1 passes every entry's team
            // through TeamMethods.Swap before spawning.
            if ((InvertByDevice && !ServiceLocator.isPlayer1)) // REALLY hacky thing that I'd like to get rid of, but don't have time
            {

                c.team = TeamMethods.Swap(c.team);
            }
            // Positions are rounded here, so both the hero path and the AI path spawn from the
            // rounded value.
            c.position = c.position.Rounded();

            // A negative card index marks a hero slot, which SpawnPlayer may still turn into a
            // bot. Zero and above index the card database for SpawnAi.
            if (c.cardIndex < 0)
            {
                SpawnPlayer(c);
            }
            else
            {
                SpawnAi(c);
            }
        }

        if (GameUiInspector != null)
        {
            GameUiInspector.AskForUpdate();
        }
    }

    protected Transform ParentTransformForTeam(Team team)
    {
        // Only Team.Local maps to localTeamParent; every other team value gets remoteTeamParent.
        return ((int)team == (int)Team.Local) ? localTeamParent : remoteTeamParent;
    }

    //---------------------------------------------------
    //                 PLAYER SPAWN
    //---------------------------------------------------

	void SpawnPlayer(CharacterSpawnData spawnPoint)
    {
        // we spawn a bot if:
        //      we are in a multiplayer game against a bot
        //      and the team is the remote team
		if ((spawnPoint.team == Team.Remote) &&
			ServiceLocator.connectionManager.isConnectedToBot)
		{
			// spawn bot
			SpawnBotPlayer(spawnPoint);
			// The bot stands in for the remote human completely, so none of the hero setup below
			// runs for it.
			return;
		}        

        // During tutorial gameplay the local hero uses tutorial input. This changes the stored
        // field, not just this one spawn.
        if (ServiceLocator.tutorialManager.IsTutorialGameplayRunning())
        {
            SetInputSourceTypeForLocalPlayer(InputSourceTypeForLocalPlayer.SinglePlayer);
        }


        Transform parentTransform = ParentTransformForTeam(spawnPoint.team);

        // Spawned one unit above the rounded position, under its team parent. Its rotation is set
        // at the end of the method.
        GameObject characterGO = Instantiate(playerPrefab, spawnPoint.position + Vector3.up, Quaternion.identity, parentTransform);
        PlayerBody player = characterGO.GetComponent<PlayerBody>();

		int playerId = 0;
        // Local heroes and their hand weapons use layer 8; the remote branch below changes this to
        // 11.
        int playerLayer = 8;

        player.player.team = spawnPoint.team;

        playerId = CardDatabase.PlayerIdFromCardId(spawnPoint.cardIndex);
        
        var matchLengthInSteps = ServiceLocator.simulation.GetMatchLengthInSteps();

        characterGO.name = string.Format("{0} Player", PlayerForTeam(player.player.team));

        // Ids above 2 are capped at 2 before indexing heroesData, so 5 becomes 2. Negative ids are
        // not adjusted.
        if (playerId > 2)
        {
            playerId = 2;
        }
        // Stats
        HeroeData heroeData = heroesData[playerId];
        player.player.stats = new OurPlayerStats(heroeData.heroStats);


        // Only in the scene named GameTutorial_3, the hero gets 500 max hp and starts at full
        // health.
        if (SceneManager.GetActiveScene().name == "GameTutorial_3") // HACK
        {
            player.player.stats.maxHp = 500;
            player.player.stats.hp = player.player.stats.maxHp;
        }


        player.player.currentCharacter = playerId;

        if (player.player.team == Team.Local)
        {
            switch (this.inputSourceType)
            {
                case InputSourceTypeForLocalPlayer.User:
                {
                    // The input source is taken from the spawned prefab's children. An
                    // InputRememberer sized to the match length in steps wraps it.
                    IInputSource inputSource = characterGO.GetComponentInChildren<IInputSource>();

                    player.player.inputProvider = new InputRememberer(inputSource, matchLengthInSteps);
                    break;
                }
                case InputSourceTypeForLocalPlayer.Random:
                {
                    player.player.inputProvider = new InputRememberer(new PlayerRandomInputProvider(), matchLengthInSteps);
                    break;
                }
                case InputSourceTypeForLocalPlayer.SinglePlayer:
                {
                    IInputSource inputSource = characterGO.GetComponentInChildren<IInputSource>();
                    // Tutorial input is used directly, without an InputRememberer.
                    player.player.inputProvider = new TutorialPlayerInput(inputSource);
                    break;
                }
            }

        }
        else
        {
            playerLayer = 11;
            // The remote hero's input comes from a RemoteInputProvider sized to the match length
            // in steps.
            player.player.inputProvider = new RemoteInputProvider(matchLengthInSteps);

            // enemyPlayerCanvasPrefab must be assigned. Without it, InstantiateHealthBarCanvas
            // returns null, and outside tutorial gameplay the GetComponent call below would throw.
            GameObject canvas = InstantiateHealthBarCanvas(enemyPlayerCanvasPrefab, characterGO.transform);

            if (ServiceLocator.tutorialManager == null || !ServiceLocator.tutorialManager.IsTutorialGameplayRunning()) {
                // Outside tutorial gameplay the bar receives the remote player through
                // SetRemotePlayer.
                AgentHealthBar health = canvas.GetComponent<AgentHealthBar>();
                health.SetRemotePlayer(player.player);
            }
        }

        player.standingOffsets = heroeData.standingOffsets;// Here we can decide if we use normal positions or covert profile
        player.covertRunOffsets = heroeData.covertRunOffsets;
        player.runOffsets = heroeData.runOffsets;
        player.jumpOffsets = heroeData.jumpOffsets;

		CharacterWeaponAnimation tempWeapon = heroeData.handsModelPrefab;
		// The hands model is parented to the camera reference, and its weapon tip becomes the
		// body's weaponTip.
		player.player.characterWeapon = Instantiate(tempWeapon, spawnPoint.position + Vector3.up, Quaternion.identity, player.transformReferences.camera);
		player.transformReferences.weaponTip = player.player.characterWeapon.weaponTip;

        // After parenting, the local position and the world rotation are copied from the prefab
        // asset.
        player.player.characterWeapon.transform.localPosition =  tempWeapon.transform.localPosition;
        player.player.characterWeapon.transform.rotation =  tempWeapon.transform.rotation;

		var material = player.transformReferences.mesh
            .GetComponent<SkinnedMeshRenderer>()
            .material;
        
        material.mainTexture = heroeData.skin;

        // Hand weapons are optional per hero. Each one gets the body's animator and the layer
        // chosen above.
        if (heroeData.rightHandWeaponPrefab != null)
        {
            GameObject weapon_R = Instantiate(heroeData.rightHandWeaponPrefab, player.transformReferences.rightHandWeapon);
            weapon_R.GetComponent<CharacterWeapon>().aiAnimator = player.animatorComponent;
            weapon_R.layer = playerLayer;

        }
        if (heroeData.LeftHandWeaponPrefab != null)
        {
            GameObject weapon_L = Instantiate(heroeData.LeftHandWeaponPrefab, player.transformReferences.leftHandWeapon);
            weapon_L.GetComponent<CharacterWeapon>().aiAnimator = player.animatorComponent;
            weapon_L.layer = playerLayer;

        }


        // Orientation is a yaw in degrees about the world up axis.
        characterGO.transform.rotation = Quaternion.AngleAxis(spawnPoint.orientation, Vector3.up);

        player.serviceLocation = ServiceLocator.location;
    }

    //---------------------------------------------------
    //                 BOT SPAWN
    //---------------------------------------------------

    void SpawnBotPlayer(CharacterSpawnData spawnPoint)
    {
		// Hero slots carry negative card indexes, which are mapped back to a bot card id. For
		// example, -1 gives 0 and -3 gives 2.
		int botCardId = -1 * (spawnPoint.cardIndex+1);
		UnitCardData botCard = ServiceLocator.cardDatabase.GetHeroBotCard(botCardId) as UnitCardData;

    	Team team = spawnPoint.team;

		// instantiate AI
        Transform parentTransform = ParentTransformForTeam(team);
        // The agent is placed one unit above the spawn point, already rotated and under its team
        // parent.
        GameObject agentGO = Instantiate(aiPrefab, new Vector3(spawnPoint.position.x, spawnPoint.position.y+1, spawnPoint.position.z), Quaternion.AngleAxis(spawnPoint.orientation, Vector3.up), parentTransform);
        GoapAgent agent = agentGO.GetComponent<GoapAgent>();



        var matchLengthInSteps = ServiceLocator.simulation.GetMatchLengthInSteps();
        // The bot's player side moves with the agent's walker and takes its input through a
        // RemoteInputProvider.
        PlayerBehaviour playerBehaviour = new PlayerBehaviour(agent.movementManager.GetWalker(), new RemoteInputProvider(matchLengthInSteps));

        // BotPlayer and GoapAgent hold references to each other, and the player behaviour shares
        // the agent's mesh.
        BotPlayer botPlayer = agentGO.AddComponent<BotPlayer>();
        botPlayer.agent = agent;
        botPlayer.playerBehaviour = playerBehaviour;

        botPlayer.playerBehaviour.mesh = agent.characterMesh.gameObject;
        agent.botPlayer = botPlayer;

        playerBehaviour.isBotPlayer = true;
        playerBehaviour.team = team;

		// The bot is registered both as a player and as an AI agent; only the agent is a character
		// the others see and hit.
		ServiceLocator.simulation.AddPlayer(playerBehaviour, team, false);
		ServiceLocator.simulation.AddAI(false, agent);


		agent.standingOffsets = botCard.standingOffsets;
	    agent.covertRunOffsets = botCard.covertRunOffsets;
	    agent.runOffsets = botCard.runOffsets;
	    agent.jumpOffsets = botCard.jumpOffsets;


	    // A bot is never on the local side.
	    agent.isMine = false;

		// Stats are looked up by bot card id and spawn level, with false and true as the last two
		// flags. SpawnAi passes its tutorial flag and false in those positions instead.
		agent.stats = levelCalculator.GetAiStatsByIndexAndLevel(botCardId, spawnPoint.cardLevel, false, true).DeepClone();
		// Here the looked-up fireRate is inverted before use, so 4 becomes 0.25. SpawnAi uses the
		// value as it is.
		agent.stats.fireRate = 1.0f / agent.stats.fireRate;

		// Armour comes from the bot card. maxHp is copied into the player behaviour before
		// Initialize runs.
		agent.stats.armour = botCard.stats.armour;
		playerBehaviour.stats.maxHp = agent.stats.maxHp;

		playerBehaviour.Initialize();

		GameObject canvas = null;
		// Fake-player stats get the enemy-player canvas; all other stats get the plain enemy
		// canvas.
		if(!agent.stats.isFakePlayer) {
			canvas = InstantiateHealthBarCanvas(enemyCanvasPrefab, agent.transform);
		}
		else if(agent.stats.isFakePlayer) {
			canvas = InstantiateHealthBarCanvas(enemyPlayerCanvasPrefab, agent.transform);
		}

	    // The shot interval in steps is fireRate times 20, truncated, so 0.25 gives 5. The melee
	    // interval adds fireMeleeBulletDelay converted to steps: 0.5 seconds at 30 steps per
	    // second adds 15, giving 20.
	    agent.stepsToShoot = (int)(agent.stats.fireRate * 20);
	    agent.meleeStepsToShoot = agent.stepsToShoot + (int)(agent.stats.fireMeleeBulletDelay * ServiceLocator.simulation.stepsPerSecond);
	    agent.stats.delayToShoot = 0;

		agent.skin = botCard.skin;
	    agent.cardId = botCard.id;

	    agent.bulletGraphicype = botCard.bulletType;

	    agentGO.name = string.Format("{0} {1}", PlayerForTeam(team), botCard.name);
		// accesories
        SetUnitAccesories(botCard, agent);


		// The seed draw and SettingUp sit between SetMyRandom and SaveMyRandom. The int overload
		// of Range(0, 10000) yields a value from 0 to 9999.
		ServiceLocator.simulation.randomManager.SetMyRandom();
		int seed = UnityEngine.Random.Range(0, 10000);
		agent.SettingUp(seed);
		ServiceLocator.simulation.randomManager.SaveMyRandom();

    }

    //---------------------------------------------------
    //                   BASE AI SPAWN
    //---------------------------------------------------


    protected virtual void SpawnAi(CharacterSpawnData spawnPoint)
    {
        // True only for remote-team spawns during tutorial gameplay. It selects the tutorial card
        // lookup and is passed on to the level calculator, while local tutorial allies still read
        // the normal card database.
        bool isTutorialGameplayRunning = ServiceLocator.tutorialManager.IsTutorialGameplayRunning() &&
                                         spawnPoint.team == Team.Remote;

        UnitCardData cardData = null;
        if (isTutorialGameplayRunning)
        {
            // Both lookups use an as-cast, so a card that is not a UnitCardData gives null, and
            // the offset reads below throw.
            cardData = ServiceLocator.cardDatabase.GetTutorialCard(spawnPoint.cardIndex) as UnitCardData;;
        }
        else
        {
            cardData = ServiceLocator.cardDatabase[spawnPoint.cardIndex] as UnitCardData;
        }

    	Team team = spawnPoint.team;
		Transform parentTransform = ParentTransformForTeam(team);

        // instantiate AI
        GameObject agentGO = Instantiate(aiPrefab, new Vector3(spawnPoint.position.x, spawnPoint.position.y+1, spawnPoint.position.z), Quaternion.AngleAxis(spawnPoint.orientation, Vector3.up), parentTransform);
        GoapAgent agent = agentGO.GetComponent<GoapAgent>();

		agent.standingOffsets = cardData.standingOffsets;
	    agent.covertRunOffsets = cardData.covertRunOffsets;
	    agent.runOffsets = cardData.runOffsets;
	    agent.jumpOffsets = cardData.jumpOffsets;


	    // Local-team agents get card-level stats, an ally canvas and an analytics event.
	    agent.isMine = team == Team.Local ? true : false;
		
		if(agent.isMine)
		{
			agent.stats = levelCalculator.GetAiStatsForSpecificLevel(cardData).DeepClone();

			// When the tutorial requires friendly AIs to only idle, the action list is replaced by
			// a single Idle action with base cost 500, no goals and no precondition.
			if (ServiceLocator.tutorialManager.IsTutorialGameplayRunning() &&
                ServiceLocator.tutorialManager.MustFriendlyAIsOnlyIdle())
			{
				//-> alter the stats.actions with a list we make
				agent.stats.actions.Clear();
				GoapAttributes idleGoapAttribute = new GoapAttributes();
				idleGoapAttribute.baseCost = 500;
				idleGoapAttribute.goals = new List<GoapObjective>();
				idleGoapAttribute.type = Action_Types.Idle;
				idleGoapAttribute.precondition = AiWorldStateProperties.None;
				agent.stats.actions.Add(idleGoapAttribute);
			}


			GameObject canvas = InstantiateHealthBarCanvas(allyCanvasPrefab, agent.transform);

		    // Only cards on the local team are reported as used.
		    ServiceLocator.AnalyticsDispatcher.DispatchAnalytics<string>("DeckCard_used", "Card name", cardData.name);
		}
		else
		{
			// Remote agents get stats from the card index and spawn level, and the tutorial flag
			// is passed along.
			agent.stats = levelCalculator.GetAiStatsByIndexAndLevel(spawnPoint.cardIndex, spawnPoint.cardLevel, isTutorialGameplayRunning, false).DeepClone();

			GameObject canvas = null;
			if(!agent.stats.isFakePlayer)
				canvas = InstantiateHealthBarCanvas(enemyCanvasPrefab, agent.transform);
			else if(agent.stats.isFakePlayer)
				canvas = InstantiateHealthBarCanvas(enemyPlayerCanvasPrefab, agent.transform);
		}



	    // This is the same step conversion as for bots, except that fireRate is not inverted
	    // first. For example, 0.25 gives 5 steps and 0.37 gives 7.
	    agent.stepsToShoot = (int)(agent.stats.fireRate * 20);
	    agent.meleeStepsToShoot = agent.stepsToShoot + (int)(agent.stats.fireMeleeBulletDelay * ServiceLocator.simulation.stepsPerSecond);
	    agent.stats.delayToShoot = 0;

		agent.skin = cardData.skin;
	    agent.cardId = cardData.id;

	    agent.bulletGraphicype = cardData.bulletType;

	    agentGO.name = string.Format("{0} {1}", PlayerForTeam(team), cardData.name);
		// accesories
        SetUnitAccesories(cardData, agent);

		// Uses the same seeding bracket as the bot path.
		ServiceLocator.simulation.randomManager.SetMyRandom();
		int seed = UnityEngine.Random.Range(0, 10000);
		agent.SettingUp(seed);

		ServiceLocator.simulation.randomManager.SaveMyRandom();

        // game ui inspector
        if (GameUiInspector != null)
        {
            // Each agent goes into the inspector's teamAIs or enemyAIs list, depending on isMine.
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

    /// <summary>
    /// Labels a team for object names. On player 1's device, team 0 is "p1" and any other team is
    /// "p2"; on the other device the labels flip.
    /// </summary>
    protected string PlayerForTeam(Team team)
	{
		int player = 0;
		if(ServiceLocator.isPlayer1)
		{
			player = (int)team == 0 ? 1 : 2;
		}
		else
		{
			player = (int)team == 0 ? 2 : 1;
		}
		return string.Format("p{0}", player);
	}

    void SetMaterialAndLayerForObject(GameObject _go, GoapAgent _goap)
    {
        // Only the first child's renderer is changed, so an accessory prefab needs a child with a
        // Renderer at index 0. GetChild throws if the object has no children.
        Material material = _go.transform.GetChild(0).GetComponent<Renderer>().material;

        //the player can't have an ally card equip so here only is checking agents.
        if(_goap.isMine)//if it is my team I have to put the mat with the diffuse shader and the material to the layer team 0
        {
            _go.transform.GetChild(0).gameObject.layer = 9;

            if(material.shader != _goap.diffuseShader)
            {
                material.shader = _goap.diffuseShader;
            }
        }
        else // if it's the opponent team I have to put the outline shader and the material to layer team 1
        {
            _go.transform.GetChild(0).gameObject.layer = 10;

            material.shader = _goap.outlineShader;
            // The outline width is fixed. The outline is magenta for fake players and red for
            // everyone else.
            material.SetFloat("_Outline",0.009f);
            material.SetColor("_OutlineColor", _goap.stats.isFakePlayer ? Color.magenta : Color.red);
        }
    }

    GameObject InstantiateHealthBarCanvas(GameObject prefab, Transform parent)
    {
        // A missing prefab gives no canvas and a null return, which each caller must handle.
        if(prefab == null)
            return null;

        GameObject canvas = Instantiate(prefab);
       
        // The canvas is parented after instantiation, then placed teamCanvasOffsetY units straight
        // above the parent's origin in local space (3.5 by default).
        canvas.transform.SetParent(parent);
        canvas.transform.localPosition = Vector3.up * teamCanvasOffsetY;
        return canvas;
    }

    /// <summary>
    /// Hand weapons are handled first. Each is instantiated under its hand bone, given the agent's
    /// animator and stored on the agent, then takes its scale from the prefab's local scale and its
    /// position and rotation from the prefab's transform. After that, every non-null accessory slot
    /// is instantiated under its matching bone, reset locally and passed to
    /// SetMaterialAndLayerForObject. Weapons do not go through that call.
    /// </summary>
    protected void SetUnitAccesories(UnitCardData unitCard, GoapAgent goap)
    {
        if (unitCard.weaponPrefabRightHand != null)
        {
            GameObject weapon_r = Instantiate(unitCard.weaponPrefabRightHand, goap.bodyReferences.handR);

            CharacterWeapon characterWeapon = weapon_r.GetComponent<CharacterWeapon>();
            characterWeapon.aiAnimator = goap.characterAnimator;
            goap.weaponRightHand = characterWeapon;

            weapon_r.transform.localScale = unitCard.weaponPrefabRightHand.transform.localScale;
            weapon_r.transform.localPosition = unitCard.weaponPrefabRightHand.transform.position;
            weapon_r.transform.localRotation = unitCard.weaponPrefabRightHand.transform.rotation;
        }

        if (unitCard.weaponPrefabLeftHand != null)
        {
            GameObject weapon_l = Instantiate(unitCard.weaponPrefabLeftHand, goap.bodyReferences.handL);
			
            CharacterWeapon characterWeapon = weapon_l.GetComponent<CharacterWeapon>();
            characterWeapon.aiAnimator = goap.characterAnimator;
            // The left-hand weapon is flagged as the second-hand weapon.
            characterWeapon.isSecondHandWeapon = true;
            goap.weaponLeftHand = characterWeapon;



            weapon_l.transform.localScale = unitCard.weaponPrefabLeftHand.transform.localScale;
            weapon_l.transform.localPosition = unitCard.weaponPrefabLeftHand.transform.position;
            weapon_l.transform.localRotation = unitCard.weaponPrefabLeftHand.transform.rotation;
        }



		if (unitCard.accesories.head != null)
		{
			GameObject head = Instantiate(unitCard.accesories.head, goap.bodyReferences.head);
            head.transform.LocalReset();
            SetMaterialAndLayerForObject(head,goap);
        }
        if (unitCard.accesories.handL != null)
        {
			GameObject handL = Instantiate(unitCard.accesories.handL, goap.bodyReferences.handL);
			
            handL.transform.LocalReset();
            SetMaterialAndLayerForObject(handL,goap);
        }
        if (unitCard.accesories.handR != null)
        {
			GameObject handR = Instantiate(unitCard.accesories.handR, goap.bodyReferences.handR);
			
            handR.transform.LocalReset();
            SetMaterialAndLayerForObject(handR,goap);
        }
        if (unitCard.accesories.shoulderL != null)
        {
			GameObject shoulderL = Instantiate(unitCard.accesories.shoulderL, goap.bodyReferences.shoulderL);
			
            shoulderL.transform.LocalReset();
            SetMaterialAndLayerForObject(shoulderL,goap);
        }
        if (unitCard.accesories.shoulderR != null)
        {
			GameObject shoulderR = Instantiate(unitCard.accesories.shoulderR, goap.bodyReferences.shoulderR);
			
            shoulderR.transform.LocalReset();
            SetMaterialAndLayerForObject(shoulderR,goap);
        }
        if (unitCard.accesories.chest != null)
        {
			GameObject chest = Instantiate(unitCard.accesories.chest, goap.bodyReferences.chest);
			
            chest.transform.LocalReset();
            SetMaterialAndLayerForObject(chest,goap);
        }
        if (unitCard.accesories.spine != null)
        {
			GameObject spine = Instantiate(unitCard.accesories.spine, goap.bodyReferences.spine);
			
            spine.transform.LocalReset();
            SetMaterialAndLayerForObject(spine,goap);
        }
        if (unitCard.accesories.hip != null)
        {
			GameObject hip = Instantiate(unitCard.accesories.hip, goap.bodyReferences.hip);
			
            hip.transform.LocalReset();
            SetMaterialAndLayerForObject(hip,goap);
        }
        if (unitCard.accesories.shinL != null)
        {
			GameObject shinL = Instantiate(unitCard.accesories.shinL, goap.bodyReferences.shinL);
			
            shinL.transform.LocalReset();
            SetMaterialAndLayerForObject(shinL,goap);
        }
        if (unitCard.accesories.shinR != null)
        {
			GameObject shinR = Instantiate(unitCard.accesories.shinR, goap.bodyReferences.shinR);
			
            shinR.transform.LocalReset();
            SetMaterialAndLayerForObject(shinR,goap);
        }
        if (unitCard.accesories.footL != null)
        {
			GameObject footL = Instantiate(unitCard.accesories.footL, goap.bodyReferences.footL);
			
            footL.transform.LocalReset();
            SetMaterialAndLayerForObject(footL,goap);
        }
        if (unitCard.accesories.footR != null)
        {
			GameObject footR = Instantiate(unitCard.accesories.footR, goap.bodyReferences.footR);
			
            footR.transform.LocalReset();
            SetMaterialAndLayerForObject(footR,goap);
        }
        if (unitCard.accesories.forearmL != null)
        {
			GameObject forearmL = Instantiate(unitCard.accesories.forearmL, goap.bodyReferences.forearmL);
			
            forearmL.transform.LocalReset();
            SetMaterialAndLayerForObject(forearmL,goap);
        }
        if (unitCard.accesories.forearmR != null)
        {
			GameObject forearmR = Instantiate(unitCard.accesories.forearmR, goap.bodyReferences.forearmR);
			
            forearmR.transform.LocalReset();
            SetMaterialAndLayerForObject(forearmR,goap);
        }
        if (unitCard.accesories.thighL != null)
        {
			GameObject thighL = Instantiate(unitCard.accesories.thighL, goap.bodyReferences.thighL);
			
            thighL.transform.LocalReset();
            SetMaterialAndLayerForObject(thighL,goap);
        }
        if (unitCard.accesories.thighR != null)
        {
			GameObject thighR = Instantiate(unitCard.accesories.thighR, goap.bodyReferences.thighR);
			
            thighR.transform.LocalReset();
            SetMaterialAndLayerForObject(thighR,goap);
        }
        
    }

}
