/*
 * Drives a scripted tutorial match as a fixed updater that reacts to TutorialManager step changes.
 * Steps switch match states, start the battle with the player's units, show and hide tutorial
 * canvases, and spawn practice enemies. ExtendedUpdate caches the controller and client game;
 * after the battle starts it ticks the client game and, when a step arms them, checks for dead
 * enemies or fake player and for the local player's death. A win or results step ends the tutorial
 * game, clears TutorialManager's shared fields and unsubscribes. Step changes are ignored until
 * ExtendedUpdate has cached the client game.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


[CreateAssetMenu(fileName = "TutorialMatchFlowExtendedUpdater", menuName = "Extenders/Fixed Updaters/Tutorial Match Flow", order = 1)]
public class TutorialControlExtendedUpdater : UscxUpdater
{
    
    public Vector3 playerStartingPosition;
    
    /// <summary>
    /// One position for each equipped AI unit, in the order
    /// GetIndicesOfAllEquippedUnitsWithoutPlayer returns them, so it needs at least that many
    /// entries.
    /// </summary>
    public Vector3[] playerAIsStartingPosition;

    /// <summary>
    /// Spawned on the first practice spawn step, or on every such step when spawning is not
    /// separated.
    /// </summary>
    public CharacterSpawnData[] firstEnemiesSpawnData;
    /// <summary>
    /// Spawned on each practice spawn step after the first, when
    /// mustSpawnPlayerAndEnemiesSeparately is true.
    /// </summary>
    public CharacterSpawnData[] secondEnemiesSpawnData;

    TutorialGameplayScreenGroup screenGroup;
    UnifiedSimulationController controller;
    UnifiedNetworkClientGame clientGame;

    /// <summary>
    /// Set when the battle starts and cleared by Deactivate; it gates both ticking and the death
    /// checks.
    /// </summary>
    bool canTick = false;

    /// <summary>
    /// Canvas prefabs looked up by their relatedTutorialAction; at most one instance is shown at a
    /// time, held in currentTutorialCanvas.
    /// </summary>
    public TutorialCanvas[] allTutoriaCanvas;

    TutorialCanvas currentTutorialCanvas;

    /// <summary>
    /// Armed by KILL_AI and WIN_OR_LOSE_MATCH steps and cleared once its check advances the
    /// tutorial.
    /// </summary>
    bool checkForKilledAIs = false;
    /// <summary>
    /// Armed by WIN_OR_LOSE_MATCH steps and cleared after the local player's death advances the
    /// tutorial.
    /// </summary>
    bool checkForPlayerDeath = false;

    public SpellType specificSpellTypeAllowed;

    public float playerStartingOrientation = -80f;
    public bool mustSpawnPlayerAIs = true;
    public float playerAIsOrientation = -80f;

    /// <summary>
    /// When true, the battle starts with the placement manager's unit data instead of the fixed
    /// start positions.
    /// </summary>
    public bool usePlacementPositions;
    public bool mustSpawnPlayerAndEnemiesSeparately = true;
    /// <summary>
    /// Tracks whether the first enemy batch is still due, so separated spawning can pick the batch.
    /// </summary>
    private bool needfirstEnemySpawn = true;

    /// <summary>
    /// Subscribes to step changes, first dropping any subscription left by a previous play that
    /// never reached a win or results step (where Deactivate would have unsubscribed).
    /// </summary>
    public override void SetupPrivateVariables()
    {
        TutorialManager.OnTutorialChanged -= OnTutorialChanged;
        TutorialManager.OnTutorialChanged += OnTutorialChanged;
        TutorialManager.specificSpellTypeAllowed = specificSpellTypeAllowed;

        // Every per-play flag and cached reference is reset, because the asset object and its
        // field values outlive a single tutorial play.
        needfirstEnemySpawn = true;
        canTick = false;

        checkForKilledAIs = false;
        checkForPlayerDeath = false;
        
        screenGroup = null;
        controller = null;
        clientGame = null;

        TutorialManager.currentFakePlayer = null;
    }

    /// <summary>
    /// Builds local-team spawn data for the player and, if enabled, each equipped AI unit; for
    /// example two AI indexes give three entries, with the AIs at playerAIsStartingPosition[0] and
    /// [1].
    /// </summary>
    private CharacterSpawnData[] SpawnOnlyPlayerUnits()
    {
        CardDatabase cardDatabase = ServiceLocator.cardDatabase;
        int[] aiIndexes = null;

        if (mustSpawnPlayerAIs)
            aiIndexes = cardDatabase.GetIndicesOfAllEquippedUnitsWithoutPlayer();

        List<CharacterSpawnData> charactersToSpawnDatas = new List<CharacterSpawnData>();


        CharacterSpawnData characterSpawnPlayerDataLocal = new CharacterSpawnData();
        // The player entry carries the current character index negated, with the save system's
        // player level instead of a card level.
        characterSpawnPlayerDataLocal.cardIndex = -cardDatabase.GetCurrentCharacter;
        characterSpawnPlayerDataLocal.cardLevel = ServiceLocator.SaveSystem.GetPlayerLevel();
        characterSpawnPlayerDataLocal.team = Team.Local;
        characterSpawnPlayerDataLocal.position = playerStartingPosition;
        characterSpawnPlayerDataLocal.orientation = playerStartingOrientation;
        charactersToSpawnDatas.Add(characterSpawnPlayerDataLocal);

        if (aiIndexes != null)
        {
            for (int i = 0; i < aiIndexes.Length; i++)
            {
                CharacterSpawnData characterSpawnPlayerDataLocal2 = new CharacterSpawnData();
                characterSpawnPlayerDataLocal2.cardIndex = aiIndexes[i];
                characterSpawnPlayerDataLocal2.cardLevel = cardDatabase[aiIndexes[i]].currentLevel;
                characterSpawnPlayerDataLocal2.team = Team.Local;
                characterSpawnPlayerDataLocal2.position = playerAIsStartingPosition[i];
                characterSpawnPlayerDataLocal2.orientation = playerAIsOrientation;
                charactersToSpawnDatas.Add(characterSpawnPlayerDataLocal2);
            }
        }

        return charactersToSpawnDatas.ToArray();
    }

    /// <summary>
    /// Builds the same player and AI entries as SpawnOnlyPlayerUnits, appends every second-batch
    /// enemy, and re-reads the screen group from the cached controller.
    /// </summary>
    private CharacterSpawnData[] SpawnAllUnits()
    {
        CardDatabase cardDatabase = ServiceLocator.cardDatabase;
        int[] aiIndexes = null;

        if (mustSpawnPlayerAIs)
            aiIndexes = cardDatabase.GetIndicesOfAllEquippedUnitsWithoutPlayer();

        List<CharacterSpawnData> charactersToSpawnDatas = new List<CharacterSpawnData>();


        CharacterSpawnData characterSpawnPlayerDataLocal = new CharacterSpawnData();
        characterSpawnPlayerDataLocal.cardIndex = -cardDatabase.GetCurrentCharacter;
        characterSpawnPlayerDataLocal.cardLevel = ServiceLocator.SaveSystem.GetPlayerLevel();
        characterSpawnPlayerDataLocal.team = Team.Local;
        characterSpawnPlayerDataLocal.position = playerStartingPosition;
        characterSpawnPlayerDataLocal.orientation = playerStartingOrientation;
        charactersToSpawnDatas.Add(characterSpawnPlayerDataLocal);

        if (aiIndexes != null)
        {
            for (int i = 0; i < aiIndexes.Length; i++)
            {
                CharacterSpawnData characterSpawnPlayerDataLocal2 = new CharacterSpawnData();
                characterSpawnPlayerDataLocal2.cardIndex = aiIndexes[i];
                characterSpawnPlayerDataLocal2.cardLevel = cardDatabase[aiIndexes[i]].currentLevel;
                characterSpawnPlayerDataLocal2.team = Team.Local;
                characterSpawnPlayerDataLocal2.position = playerAIsStartingPosition[i];
                characterSpawnPlayerDataLocal2.orientation = playerAIsOrientation;
                charactersToSpawnDatas.Add(characterSpawnPlayerDataLocal2);
            }
        }

        // secondEnemiesSpawnData must not be null, because List.AddRange throws on a null
        // collection.
        charactersToSpawnDatas.AddRange(secondEnemiesSpawnData);
        

         screenGroup = controller.GetComponent<TutorialGameplayScreenGroup>();
      

        return charactersToSpawnDatas.ToArray();
    }


    /// <summary>
    /// Relies on screenGroup having been found by ExtendedUpdate.
    /// </summary>
    private void SpawnEnemies(CharacterSpawnData[] enemiesToSpawn)
    {
        screenGroup.characterSpawner.Spawn(enemiesToSpawn);
    }

    public override void ExtendedUpdate(UnifiedSimulationController _controller)
    {
        // The controller and client game are refreshed on every call; OnTutorialChanged ignores
        // steps until clientGame is set here.
        controller = _controller;
        clientGame = controller.clientGame;

        if (screenGroup == null && controller != null)
        {
            screenGroup = controller.GetComponent<TutorialGameplayScreenGroup>();
        }

        if (canTick)
        {
            // The client game ticks only after START_BATTLE has set canTick.
            clientGame.Tick();

            if (checkForKilledAIs)
            {
                List<GoapAgent> enemies = ServiceLocator.simulation.GetEnemies(true);

                bool allDead = true;
                bool fakePlayerDead = false;

                for (int i = 0; i < enemies.Count; i++)
                {
                    GoapAgent goap = enemies[i];

                    if (goap.isAlive)
                        allDead = false;
                }

                if (TutorialManager.currentFakePlayer != null)
                {
                    fakePlayerDead = !TutorialManager.currentFakePlayer.isAlive;
                }

                // Advances when every enemy is dead and no fake player exists, or when the fake
                // player is dead whatever the other enemies' state. For example, a dead fake
                // player with two live enemies still advances. An empty enemy list with no fake
                // player counts as all dead.
                if ((allDead && TutorialManager.currentFakePlayer == null) || fakePlayerDead)
                {
                    // Both actions are offered because this check is armed by KILL_AI steps as
                    // well as by WIN_OR_LOSE_MATCH steps.
                    ServiceLocator.tutorialManager.TryToAdvanceTutorialWithAction(TutorialActions.KILL_AI);
                    ServiceLocator.tutorialManager.TryToAdvanceTutorialWithAction(TutorialActions.WIN_OR_LOSE_MATCH);


                    checkForKilledAIs = false;
                }

                
               
            }
            if (checkForPlayerDeath)
            {
                PlayerBehaviour localPlayer = ServiceLocator.simulation.GetLocalPlayer();
                // GetLocalPlayer's result is used directly, so a local player must exist once this
                // check is armed.
                if (!localPlayer.isAlive)
                {
                    ServiceLocator.tutorialManager.TryToAdvanceTutorialWithAction(TutorialActions.WIN_OR_LOSE_MATCH);
                    checkForPlayerDeath = false;
                }
            }
        }

    }

    /// <summary>
    /// Scans every GoapAgent in the scene and stores the first one that is not locally owned and
    /// whose stats mark it a fake player. If none is found, currentFakePlayer keeps its previous
    /// value.
    /// </summary>
    private void SearchFakePlayer()
    {
        GoapAgent[] allGoaps = GameObject.FindObjectsOfType<GoapAgent>();
        for(int i = 0; i < allGoaps.Length;i++)
        {
            if(!allGoaps[i].isMine && allGoaps[i].stats.isFakePlayer)
            {
                TutorialManager.currentFakePlayer = allGoaps[i];
                break;
            }
        }
    }

    private void OnTutorialChanged()
    {
        // Step changes raised before the first ExtendedUpdate are dropped, not queued.
        if (clientGame == null)
        {
            return;
        }
        TutorialStep step = ServiceLocator.tutorialManager.GetCurrentTutorialStep();

        if (step != null)
        {
            switch (step.actionToComplete)
            {
                case TutorialActions.PLACE_UNIT:
                    // Both placement steps return the match to waiting for the local player to
                    // place units.
                    clientGame.ChangeMatchStateTo(MatchState.S02_WaitingForLocalPlayerToPlaceUnits);
                    break;
                case TutorialActions.PLACE_PLAYER:
                    clientGame.ChangeMatchStateTo(MatchState.S02_WaitingForLocalPlayerToPlaceUnits);
                    break;
                case TutorialActions.START_BATTLE:

                    // The gameplay transition gets placement-manager data when
                    // usePlacementPositions is set, otherwise the fixed start positions from
                    // SpawnOnlyPlayerUnits.
                    ServiceLocator.screenManager.InvokeTransition(ScreenTransitionEvent.GamePlay, (usePlacementPositions) ?
                                                                    screenGroup.placementManager.GetLocalUnitsData() : SpawnOnlyPlayerUnits());

                    clientGame.ChangeMatchStateTo(MatchState.S05_InGame);
                    ServiceLocator.simulation.InitializeGame();
                    ServiceLocator.simulation.RandomManagerInitialize();
                    // The match state, game initialization and random setup all happen before
                    // StartMatch, and the random manager is seeded with a fixed 0.
                    ServiceLocator.simulation.randomManager.Initialize(0);
                    if(ABTest_SkipTutorial.flag)
                    {
                        ServiceLocator.tutorialManager.skipButton.SetActive(false);
                    }
                    clientGame.StartMatch();
                    ServiceLocator.tutorialManager.TryToAdvanceTutorialWithAction(TutorialActions.START_BATTLE);

                    // canTick is set last, so ticking and the death checks begin on the next
                    // ExtendedUpdate.
                    canTick = true;
                    break;
                case TutorialActions.SHOW_LOOK_TUTORIAL:

                    // GetTutorialRelatedIndex returns -1 when no canvas matches, and
                    // ShowTutorialCanvas then does nothing.
                    int index = GetTutorialRelatedIndex(step.actionToComplete);

                    ShowTutorialCanvas(index);
                
                    break;
                case TutorialActions.HIDE_LOOK_TUTORIAL:

                    StopCurrentTutorialIfAny();
                    
                    break;
                case TutorialActions.SHOW_MOVE_TUTORIAL:

                    int index2 = GetTutorialRelatedIndex(step.actionToComplete);

                    ShowTutorialCanvas(index2);

                    break;
                case TutorialActions.HIDE_MOVE_TUTORIAL:

                    StopCurrentTutorialIfAny();

                    break;
                case TutorialActions.SHOW_SHOOT_TUTORIAL:

                    int index3 = GetTutorialRelatedIndex(step.actionToComplete);

                    ShowTutorialCanvas(index3);

                    break;
                case TutorialActions.HIDE_SHOOT_TUTORIAL:

                    StopCurrentTutorialIfAny();

                    break;
                case TutorialActions.SHOW_KILL_ALL_TUTORIAL:

                    int index4 = GetTutorialRelatedIndex(step.actionToComplete);

                    ShowTutorialCanvas(index4);

                    break;
                case TutorialActions.HIDE_KILL_ALL_TUTORIAL:

                    StopCurrentTutorialIfAny();

                    break;
                case TutorialActions.SHOW_BULLETS_HURT_TUTORIAL:

                    int index5 = GetTutorialRelatedIndex(step.actionToComplete);

                    ShowTutorialCanvas(index5);

                    break;
                case TutorialActions.HIDE_BULLETS_HURT_TUTORIAL:

                    StopCurrentTutorialIfAny();

                    break;
                case TutorialActions.SHOW_SPELL_TUTORIAL:

                    int index6 = GetTutorialRelatedIndex(step.actionToComplete);

                    ShowTutorialCanvas(index6);

                    break;
                case TutorialActions.HIDE_SPELL_TUTORIAL:

                    break;
                case TutorialActions.CAST_SPELL:

                    break;
                case TutorialActions.SHOW_SPELLS_EFFECT_TUTORIAL:

                    // The current canvas is stopped first because ShowTutorialCanvas does nothing
                    // while one is current.
                    StopCurrentTutorialIfAny();

                    int index7 = GetTutorialRelatedIndex(step.actionToComplete);

                    ShowTutorialCanvas(index7);

                    break;
                case TutorialActions.HIDE_SPELLS_EFFECT_TUTORIAL:

                    StopCurrentTutorialIfAny();

                    // This hide step also shows whichever canvas is tied to
                    // HIDE_SPELLS_EFFECT_TUTORIAL, if there is one.
                    int index8 = GetTutorialRelatedIndex(step.actionToComplete);

                    ShowTutorialCanvas(index8);

                    break;
                case TutorialActions.SPAWN_TARGET_PRACTICE_UNITS:

                    // With separated spawning the first such step spawns the first batch and every
                    // later one the second batch; otherwise each step spawns the first batch.
                    // Every path advances the tutorial and then searches for a fake player.
                    if(mustSpawnPlayerAndEnemiesSeparately)
                    {
                        if(needfirstEnemySpawn)
                        {
                            SpawnEnemies(firstEnemiesSpawnData);

                            needfirstEnemySpawn = false;

                            ServiceLocator.tutorialManager.TryToAdvanceTutorialWithAction(TutorialActions.SPAWN_TARGET_PRACTICE_UNITS);
                        }
                        else
                        {
                            SpawnEnemies(secondEnemiesSpawnData);

                            ServiceLocator.tutorialManager.TryToAdvanceTutorialWithAction(TutorialActions.SPAWN_TARGET_PRACTICE_UNITS);
                        }
                    }
                    else
                    {
                         SpawnEnemies(firstEnemiesSpawnData);

                         ServiceLocator.tutorialManager.TryToAdvanceTutorialWithAction(TutorialActions.SPAWN_TARGET_PRACTICE_UNITS);
                    }
                    SearchFakePlayer();
                    break;
                case TutorialActions.SHOW_FINAL_MATCH_TUTORIAL:

                    StopCurrentTutorialIfAny();

                    int index9 = GetTutorialRelatedIndex(step.actionToComplete);

                    ShowTutorialCanvas(index9);

                    break;
                case TutorialActions.HIDE_FINAL_MATCH_TUTORIAL:

                    break;
                case TutorialActions.WIN_OR_LOSE_MATCH:

                    // Arms both checks that ExtendedUpdate runs while ticking.
                    checkForPlayerDeath = true;
                    checkForKilledAIs = true;

                    break;
                case TutorialActions.KILL_AI:

                    checkForKilledAIs = true;

                    break;
                case TutorialActions.END_BATTLE:

                    break;
                case TutorialActions.SHOW_WIN:
                    // Deactivate runs before the transition and reads whether the local player is
                    // alive to choose the tutorial's end state.
                    Deactivate();
                    screenGroup.InvokeTransition(ScreenTransitionEvent.WinGame);
                    ServiceLocator.tutorialManager.SetTutorialGameplay(false);
                    break;
                case TutorialActions.SHOW_RESULTS_SCREEN:
                    Deactivate();
                    // The result screen is skipped only when the Skipped pref is 1; a missing key
                    // or any other value shows a win or a loss depending on whether the local
                    // player is alive.
                    if(!PlayerPrefs.HasKey("Skipped") || (PlayerPrefs.HasKey("Skipped") && PlayerPrefs.GetInt("Skipped") != 1))
                    {
                        PlayerBehaviour localPlayer = ServiceLocator.simulation.GetLocalPlayer();

                        if (localPlayer.isAlive)
                        {
                            screenGroup.InvokeTransition(ScreenTransitionEvent.WinGame);
                        }
                        else
                        {
                            screenGroup.InvokeTransition(ScreenTransitionEvent.LoseGame);
                        }
                    }
                    
                    ServiceLocator.tutorialManager.SetTutorialGameplay(false);
                    
                    break;
            }
        }
    }

    /// <summary>
    /// Linear search where the first matching canvas wins; it returns -1 when none matches.
    /// </summary>
    private int GetTutorialRelatedIndex(TutorialActions relatedAction)
    {
        for (int i = 0; i < allTutoriaCanvas.Length; i++)
        {
            if (allTutoriaCanvas[i].relatedTutorialAction == relatedAction)
                return i;
        }

        return -1;
    }

    /// <summary>
    /// A request made while a canvas is showing is ignored, not queued, and an out-of-range index
    /// does nothing.
    /// </summary>
    private void ShowTutorialCanvas(int index)
    {
        if (index >= 0 && index < allTutoriaCanvas.Length)
        {
            if (currentTutorialCanvas == null)
                currentTutorialCanvas = UnityEngine.Object.Instantiate(allTutoriaCanvas[index]);
        }
    }

    private void StopCurrentTutorialIfAny()
    {
        if (currentTutorialCanvas != null)
        {
            currentTutorialCanvas.FadeAndStop();

            // Clearing the reference right after FadeAndStop lets the next ShowTutorialCanvas
            // create a new instance.
            currentTutorialCanvas = null;
        }
    }

    /// <summary>
    /// Ends the tutorial as a local win if the local player is alive and as a remote win otherwise.
    /// It also stops ticking, clears TutorialManager's shared fields and drops this subscription;
    /// SetupPrivateVariables subscribes again on the next play.
    /// </summary>
    private void Deactivate()
    {
        canTick = false;

        MatchEndState endState = (ServiceLocator.simulation.GetLocalPlayer().isAlive) ? MatchEndState.LocalWins : MatchEndState.RemoteWins;

        ServiceLocator.clientGame.FinishTutorialGame(endState);
        ServiceLocator.simulation.hasGameStarted = false;

        TutorialManager.currentFakePlayer = null;
        TutorialManager.specificSpellTypeAllowed = SpellType.None;

        TutorialManager.OnTutorialChanged -= OnTutorialChanged;
    }
}
