/*
 * Runs one AI character inside a stepped simulation that can be rewound. SettingUp must run once
 * before any Step, because it builds the awareness sensor, the ban arrays, the action list and the
 * attack-cost table. Each Step does the following while the agent is alive: it clears the cached
 * hit boxes and switches to the agent's own random state. It then refreshes bans and senses, picks
 * the cheapest action from possibleActions and executes it. Last, it advances movement and saves
 * the random state. Snapshots, checksums and diagnostics cover the same per-step state, so a
 * rewind can resume and two runs can be compared.
 */
using System;
using System.Text;
using System.Collections.Generic;
using UnityEngine;

public class GoapAgent:MonoBehaviour, IGameCharacter, Steppable, ProvidesChecksumDiagnostics, Snapshotable
{
	/// <summary>
	/// When true, NewExecute still counts down the shot delays and refreshes animation and hit
	/// boxes, but the chosen action's NewExecuteAction is skipped.
	/// </summary>
	public bool stopActions = false;
    [HideInInspector]
    public int costOfCommand;
    [Tooltip("True if the AI is on the team of the local player; basically, true = friend; false = enemy")]
    public bool isMine = false;
    public AiStats stats;
    public Shader diffuseShader;
    public Shader outlineShader;
    public SkinnedMeshRenderer characterMesh;
    public Animator characterAnimator;
    public Transform bulletShootPosition;
    public Transform weaponPosRightHand;
    public Transform weaponPosLeftHand;
    public CharacterWeapon weaponRightHand;
    public CharacterWeapon weaponLeftHand;
    public BulletGraphicType bulletGraphicype;
    public GoapBodyReferences bodyReferences;
    /// <summary>
    /// The same instance is handed to the awareness sensor and to every action's cost calculation
    /// through CostCalcInfo, so whatever the sensor writes is what the costs read.
    /// </summary>
    public AiWorldState worldState = new AiWorldState();
    public string WeaponSoundName;
    public EffectContainer effectsToCall;
    public SpellEffectContainer spellEffectsToCall;
    /// <summary>
    /// Owns the agent's position; the position property and the hit boxes read from it. It is set
    /// up in Awake and again in SettingUp.
    /// </summary>
    public IAiMovementManager movementManager = new GoapMovementEC();
    private AiEnemyAwarenessSensor awarenessSensor;
    public Texture skin;

    [HideInInspector]
    public int cardId;

    //Do not change this after the Agent has already update its checksum, it'll mess it up
    private bool isSetUp = false;
    /// <summary>
    /// CheckIfDieOfFall kills the agent once position.y drops below this value.
    /// </summary>
    private const float minimumYposForDying = -10;

    public PlayerAnimationController animationController = new PlayerAnimationController();
    /// <summary>
    /// Step wraps all decision work between SetMyRandom and SaveMyRandom, and snapshots carry its
    /// state, so random draws replay the same after a rewind.
    /// </summary>
    public RandomManager randomManager = new RandomManager();

    //Banning
    private const int stepsNeededBeforeUnbanned = 200;
    /// <summary>
    /// ChooseAction uses this as its starting lowest cost, so an action is picked only if its cost
    /// is strictly below 1000.
    /// </summary>
    private const int costToEngageWithBannedUnit = 1000;
    /// <summary>
    /// Holds one entry per enemy slot: -1 means not banned and any value of 0 or more is the step
    /// the ban began. UpdateBannedObjective clears a ban once 200 steps have passed.
    /// </summary>
    public int [] bannedEnemiesSteps;

    [Header("Colliders Offsets")]
    public ColliderBoxPerAnimationOffsets standingOffsets;
    public ColliderBoxPerAnimationOffsets covertRunOffsets;
    public ColliderBoxPerAnimationOffsets runOffsets;
    public ColliderBoxPerAnimationOffsets jumpOffsets;

    public AABB characterHeadBox = new AABB(Vector3.zero, Vector3.one);
    public AABB characterBox = new AABB(Vector3.zero, Vector3.one);
    /// <summary>
    /// Step resets these to null. Once computed, they point at characterHeadBox and characterBox,
    /// so the public boxes are changed in place.
    /// </summary>
    private AABB head = null;
    private AABB body = null;

    /// <summary>
    /// Refreshed after each executed action; when the agent is not grounded, the hit boxes use the
    /// jump offsets.
    /// </summary>
    private bool isGrounded = false;

    [Header("Debug Visualizations")]
    public AIDebugVisualizations aiDebugViz;

    /// <summary>
    /// The difference meleeStepsToShoot - stepsToShoot becomes the melee delay when approaching or
    /// engaging.
    /// </summary>
    public int stepsToShoot;
    public int meleeStepsToShoot;

    public BotPlayer botPlayer;

    /// <summary>
    /// Built by ReInitializePossibleActions in the same order as stats.actions, so an index here
    /// matches an index in that list.
    /// </summary>
    public IGoapAction[] possibleActions;

    //This is the array with all the costs for attacking each agent
    private int[] attackTriangle;
    /// <summary>
    /// A bool copy of the bans, rebuilt from bannedEnemiesSteps at the start of each ChooseAction.
    /// </summary>
    private bool[] bannedEnemies;
    private AgentDiagnostics _diagnostics = new AgentDiagnostics();
    public AgentDiagnostics diagnostics {
        get { return _diagnostics; }
    }

    /// <summary>
    /// The pairs below record the previous step's choice and the current step's choice; -1 means
    /// none.
    /// </summary>
    private int indexOfActionExecutedLastStep = -1;
    private int indexOfActionToExecuteThisStep = -1;
    private int idOfAgentTargettedLastStep = -1;
    private int idOfAgentToTargetThisStep = -1;

    public bool debugOn;

    /// <summary>
    /// Reports Idle whenever no action was chosen this step (index below zero).
    /// </summary>
    public Action_Types actionInExecution {
        get {
            if (indexOfActionToExecuteThisStep < 0) {
                return Action_Types.Idle;
            } else {
                return possibleActions[indexOfActionToExecuteThisStep].GetType();
            }
        }
    }

    /// <summary>
    /// Looks up the character by the target id that ChooseAction picked for this step.
    /// </summary>
    public IGameCharacter ObjectiveCharacter() {
        return ServiceLocator.simulation.enemyAwarenessManager.GetCharacter(idOfAgentToTargetThisStep);
    }
    public EnemyType GetObjectiveEnemyType() {
        if (idOfAgentToTargetThisStep == -1) return EnemyType.Null;
        return ServiceLocator.simulation.enemyAwarenessManager.GetCharacter(idOfAgentToTargetThisStep).characterType;
    }
    /// <summary>
    /// Groups the three AI enemy types into one AI objective. Both Null and any unlisted type map
    /// to None.
    /// </summary>
    public Objective_Types GetObjectiveType() {
        switch (GetObjectiveEnemyType()) {
            case EnemyType.Player: return Objective_Types.Player;
            case EnemyType.MeleeAi: case EnemyType.RangeAi: case EnemyType.TankAi:
                return Objective_Types.AI;
            case EnemyType.Null: default: return Objective_Types.None;
        }
    }

    /// <summary>
    /// Movement is prepared as early as Awake; SettingUp calls SetUp again with the same speed.
    /// </summary>
    private void Awake() {
        movementManager.SetUp(this, stats.speed);
    }

    /// <summary>
    /// Creates six slots, all set to -1 (not banned), plus the matching bool array used by
    /// ChooseAction.
    /// </summary>
    private void InitializeBannedEnemiesArray()
    {
        bannedEnemiesSteps = new int[6];
        for(int i=0;i<bannedEnemiesSteps.Length;i++)
        {
            bannedEnemiesSteps[i] = -1;
        }
        bannedEnemies = new bool[6];
    }

    /// <summary>
    /// MeleeAi gets the melee controller and every other type gets the ranged one. The method does
    /// nothing if no Animator is assigned.
    /// </summary>
    public void SetAnimationControllerForType(EnemyType type)
    {
        if (characterAnimator == null)
        {
            return;
        }

        string animControllerName = string.Empty;

        switch (type)
        {

            case EnemyType.MeleeAi:
                animControllerName = "MeleePlayerController";
                break;

            default:
                animControllerName = "RangePlayerController";
                break;
        }

        // The loaded controller is copied into a new override controller, then the loaded asset is
        // unloaded. If nothing loads, the animator is left unchanged.
        RuntimeAnimatorController controller = Resources.Load<RuntimeAnimatorController>(animControllerName);

        if (controller != null)
        {
            AnimatorOverrideController overrideController =
                    new AnimatorOverrideController();
            overrideController.name = animControllerName;
            overrideController.runtimeAnimatorController =
                    GameObject.Instantiate<RuntimeAnimatorController>(controller);
            characterAnimator.runtimeAnimatorController = overrideController;
            Resources.UnloadAsset(controller);
        }
    }

	/// <summary>
	/// Runs only once because of the isSetUp guard. The seed starts randomManager so that each
	/// agent's random draws can be reproduced.
	/// </summary>
	public void SettingUp(int _randomSeed)
	{
		if (isSetUp)
			return;
		
        SetAnimationControllerForType(stats.type);
        animationController.Initialize(characterAnimator);
        InitializeBannedEnemiesArray();

        randomManager.Initialize(_randomSeed);
        awarenessSensor = new AiEnemyAwarenessSensor(worldState,
            stats.rangeOfView,stats.rangeOfAttack,stats.rangeForEngage);

        // Both hp and recent hp start full.
        stats.hp = stats.maxHp;
        stats.recentHitPoints = stats.maxHp;
        costOfCommand = costToEngageWithBannedUnit;
        movementManager.SetUp(this, stats.speed);
        worldState.ownerName = name;

        if(effectsToCall != null)
        {
            effectsToCall.SetUp();
        }

        // Each action's goal list is emptied before the actions are rebuilt from these attributes.
        for (int i = 0; i < stats.actions.Count; i++)
        {
            stats.actions[i].goals = new List<GoapObjective>();
        }
        // Builds possibleActions and the attack-cost table; Step needs both.
        ReInitializePossibleActions();

        // Only non-player agents are registered with the simulation, under their team flag.
        if (stats.type != EnemyType.Player)
            ServiceLocator.simulation.AddAI(isMine, this);

        if (botPlayer != null)
            botPlayer.FixedUpdate();

        // Set last, so a second call returns before doing any of the work above.
        isSetUp = true;
	}

    /// <summary>
    /// Friendly agents go on layer 9 with the diffuse shader. Enemies go on layer 10 with an
    /// outline that is magenta for fake players and red otherwise. The mesh object gets the same
    /// layer and the skin texture.
    /// </summary>
    void Start()
    {
        // Reading renderer.material gives this renderer its own material instance, so the shader
        // and colour changes below affect only this agent.
        Material m = GetMaterial();
        if (isMine)
        {
            gameObject.layer = 9;
            if (m.shader != diffuseShader)
                m.shader = diffuseShader;
        }
        else
        {
            gameObject.layer = 10;
            m.shader = outlineShader;
            m.SetFloat("_Outline", 0.009f);
            m.SetColor("_OutlineColor", stats.isFakePlayer ? Color.magenta : Color.red);
        }

        GameObject mesh = GetMeshObject();
        mesh.layer = gameObject.layer;
        m.mainTexture = skin;

        // Reports the agent to the HUD and subscribes to the end of the simulation; OnGameEnd
        // removes the subscription.
        UpdateAgentInHUD();
        Simulation.OnSimulationEnded += OnGameEnd;
    }

    public void SetTeamLayer()
    {
        if (isMine)
        {
            gameObject.layer = 9;
        }
        else
        {
            gameObject.layer = 10;
        }

    }

    /// <summary>
    /// If a ban began at step 50, it is cleared at step 250 or any later step. Slots holding -1 are
    /// left unchanged.
    /// </summary>
    public void UpdateBannedObjective(int index)
    {
        if (bannedEnemiesSteps[index] >= 0 &&
            bannedEnemiesSteps[index] + stepsNeededBeforeUnbanned <= ServiceLocator.simulation.currentStep)
        {
            bannedEnemiesSteps[index] = -1;
        }
    }

    public void UpdateAllBannedObjectives()
    {
        for(int i=0;i< bannedEnemiesSteps.Length;i++)
        {
            UpdateBannedObjective(i);
        }
    }

    /// <summary>
    /// Only checks the stored step; it does not expire old bans. Expiry happens in
    /// UpdateAllBannedObjectives.
    /// </summary>
    public bool IsUnitBanned(int index)
    {
        return (bannedEnemiesSteps[index] >= 0);
    }

    private Material GetMaterial()
    {
        return GetRenderer().material;
    }
    private GameObject GetMeshObject()
    {
        return GetRenderer().gameObject;
    }
    /// <summary>
    /// If no mesh renderer is assigned, one is looked up on this GameObject and kept for later
    /// calls.
    /// </summary>
    private SkinnedMeshRenderer GetRenderer()
    {
        if (characterMesh == null)
            characterMesh = GetComponent<SkinnedMeshRenderer>();

        return characterMesh;
    }

    /// <summary>
    /// Bans are expired before sensing, so a target unbanned this step is already eligible when
    /// ChooseAction runs.
    /// </summary>
    private void UpdateSensors()
    {
        //Update Banned
        UpdateAllBannedObjectives();
        awarenessSensor.Sensate();
        awarenessSensor.SensateAllies();
    }

    /// <summary>
    /// Every action is costed against the shared world state, the attack-cost table and the bans.
    /// The strictly cheapest action below 1000 wins, and on a tie the earlier index wins. For
    /// example, costs of 40, 25 and 25 select index 1. If every cost is 1000 or more, the index
    /// stays -1 and the target id from the previous choice is left as it was.
    /// </summary>
    private void ChooseAction()
    {
        //Update IsBanned array
        for (int i = 0; i < bannedEnemies.Length; i++)
        {
            bannedEnemies[i] = IsUnitBanned(i);
        }

        indexOfActionToExecuteThisStep = -1;
        float lowestCost = costToEngageWithBannedUnit;
        CostCalcInfo info = new CostCalcInfo {
            worldState = worldState,
            attackTriangleCosts = attackTriangle,
            bannedEnemies = bannedEnemies,
            performedThisActionLastStep = false,
        };
        for (int i = 0; i < possibleActions.Length; i++)
        {
            // This tells each action whether it was the one run last step, so its cost can take
            // that into account.
            info.performedThisActionLastStep = (i == indexOfActionExecutedLastStep);
            // Each action starts from last step's target and may change it through ref. Only the
            // winning action's target is kept.
            int target = idOfAgentTargettedLastStep;
            int cost = possibleActions[i].CalculateCost(info, ref target);
            if (cost < lowestCost)
            {
                lowestCost = cost;
                indexOfActionToExecuteThisStep = i;
                idOfAgentToTargetThisStep = target;
            }
        }
    }

    private void CheckThatNewResultsAreSameAsOldResults() { return; }
    /// <summary>
    /// Step calls this only when an action was chosen. The order is: delay countdown, then the
    /// action, then animation and hit boxes, then recording this step's choice.
    /// </summary>
    public void NewExecute() {
        CalculationsToRefactorBeforeExecutingAction();
        if (!stopActions) {
            ExecuteActionInfo info = new ExecuteActionInfo() {
                enemyAwarenessManager = ServiceLocator.simulation.enemyAwarenessManager,
                targetId = (byte)idOfAgentToTargetThisStep,
            };
            possibleActions[indexOfActionToExecuteThisStep].NewExecuteAction(info);
        }
        AnimationAndHitBoxUpdatingAfterExecutingAction();
        // Saved so that the next ChooseAction can mark which action ran last step and start from
        // the same target.
        indexOfActionExecutedLastStep = indexOfActionToExecuteThisStep;
        idOfAgentTargettedLastStep = idOfAgentToTargetThisStep;
    }

    /// <summary>
    /// Both shot delays count down by one per executed step, stopping at zero. Approaching or
    /// engaging then resets the melee delay; with meleeStepsToShoot 30 and stepsToShoot 10 it
    /// becomes 20.
    /// </summary>
    private void CalculationsToRefactorBeforeExecutingAction() {
        if(stats.delayToShoot > 0) stats.delayToShoot--;
        if(stats.meleeDelayToShoot > 0) stats.meleeDelayToShoot--;
        switch (possibleActions[indexOfActionToExecuteThisStep].GetType()) {
            case Action_Types.ApproachTarget:
                stats.meleeDelayToShoot = meleeStepsToShoot - stepsToShoot;
                break;
            case Action_Types.EngageTarget:
                stats.meleeDelayToShoot = meleeStepsToShoot - stepsToShoot;
                break;
            default: break;
        }
    }

    /// <summary>
    /// The boxes computed here use the position before movementManager.Step runs, and they stay
    /// cached until the next Step clears them.
    /// </summary>
    private void AnimationAndHitBoxUpdatingAfterExecutingAction() {
        // The animator is given the negation of the grounded state.
        isGrounded = movementManager.IsGrounded();

        if(animationController.IsInitialized()) {
            animationController.Jump(!isGrounded);
        }

        GetHeadBox();
        GetBodyBox();
    }

    /// <summary>
    /// The attacker's strength against this agent's type is a percentage, and it stays at 100 for
    /// types that are not listed. For example, a baseStr of 40 with a strength of 150 gives 60
    /// damage before armour.
    /// </summary>
    public void TakeDamage(StrStats _damage)
    {
        int strength = 100;
        switch (stats.type)
        {
            case EnemyType.MeleeAi:
                strength = _damage.strAgainstMeleeAI;
                break;

            case EnemyType.RangeAi:
                strength = _damage.strAgainstRangeAI;
                break;

            case EnemyType.TankAi:
                strength = _damage.strAgainstTankAI;
                break;
        }

        float baseStr = _damage.baseStr * (strength / 100f);

        TakeDamage(baseStr);
    }

    public void TakeDamage(int _amount)
    {
        TakeDamage((float) _amount);
    }

    /// <summary>
    /// The damage is rounded, armour is subtracted, and the result is never less than 1. For
    /// example, 7.6 rounds to 8 and armour 3 leaves 5; armour 10 would still leave 1.
    /// </summary>
    public void TakeDamage(float _amount)
    {
        if(!ServiceLocator.simulation.isRewinding())
            ServiceLocator.audioManager.EnqueueSound("AIHit", transform, false);

        int damage = Mathf.RoundToInt(_amount);
        damage -= stats.armour;
        if (damage < 1)
            damage = 1;

        // Captured before hp is reduced, so death effects play only if the agent was alive before
        // this hit. Reading isAlive also sets whether the GameObject is active.
        bool canCallParticles = isAlive;

        stats.hp -= damage;

        if (stats.hp <= 0)
        {
            Die(canCallParticles);
        }
        else
        {
            CallEffects(Effects.Hit, new Vector3());
            animationController.Hit();
        }
    }

    /// <summary>
    /// The HUD is told first; hp is already at or below zero, so the agent is reported as dead.
    /// During a rewind, the sound, effects, kill counter and bot update are all skipped.
    /// </summary>
    private void Die(bool _canCallParticles)
    {
        // Update the agent in the HUD
        UpdateAgentInHUD();

        stats.hp = 0;
        if (ServiceLocator.simulation.isRewinding())
            return;

        if (_canCallParticles)
        {
            ServiceLocator.audioManager.EnqueueSound("AIDie", transform, false);
            CallEffects(Effects.Death, new Vector3());
        }

        //Show the counter
        if (AIsKilledCounter.instance != null)
            AIsKilledCounter.instance.IncreaseCounter();

        if (botPlayer != null)
            botPlayer.FixedUpdate();
    }

    /// <summary>
    /// Nothing is spawned while rewinding. Death spawns its particles at the agent; hit, shoot and
    /// melee are handed to the effect container.
    /// </summary>
    public void CallEffects(Effects _fx, Vector3 position = new Vector3())
    {
        if (ServiceLocator.simulation.isRewinding())
            return;

        if (effectsToCall != null)
        {
            switch (_fx)
            {
                case Effects.Death:
                    GameObject.Instantiate(effectsToCall.deathParticles, transform.position, transform.rotation);
                    break;

                case Effects.Hit:
                    effectsToCall.GetHitParticle();
                    break;
                case Effects.Shoot:
                    effectsToCall.GetShootParticles(position, transform);
                    break;
                case Effects.Melee:
                    effectsToCall.GetMeleeParticles(position, transform);
                    break;
            }
        }
    }

    /// <summary>
    /// Dead agents are skipped. The forced damage is hp + armour + maxHp, which is still hp + maxHp
    /// after armour is taken off, so hp always ends at or below zero. For example, hp 20, armour 5
    /// and maxHp 100 give 125 damage, minus 5, which leaves hp at -100.
    /// </summary>
    private void CheckIfDieOfFall()
    {
        if (!isAlive)
            return;

        if (position.y < minimumYposForDying)
        {
            // Make sure the AI is dead by sending enough damage
            TakeDamage(stats.hp + stats.armour + stats.maxHp);
            UpdateAgentInHUD();
        }
    }

    /// <summary>
    /// EagleEye passes the power to the sensor when on and 0 when off. Haste applies haste stats
    /// when on and restores the normal stats when off. Each one also toggles its visual effect if
    /// that effect is assigned.
    /// </summary>
    public void SetSpellEffect(SpellType _spell, bool _on, int _power)
    {
        switch (_spell)
        {
            case SpellType.EagleEye:
                if (!_on)
                    awarenessSensor.UpdateSenses(0);
                else
                    awarenessSensor.UpdateSenses(_power);

                if (spellEffectsToCall.EagleEyeFx != null)
                    spellEffectsToCall.EagleEyeFx.SetActive(_on);
            break;

            case SpellType.Haste:
                if (_on)
                    movementManager.UpdateHasteStats(stats, _power);
                else
                    movementManager.UpdateStats(stats);
                
                if(spellEffectsToCall.HasteFx != null)
                    spellEffectsToCall.HasteFx.SetActive(_on);
            break;
        }
    }

    /// <summary>
    /// Runs every rendered frame and moves the scene transform to match the movement manager; the
    /// fixed-step logic lives in Step.
    /// </summary>
    void Update()
    {
        movementManager.UpdateAgentInScene(transform);
    }

    /// <summary>
    /// Adds an entry to the HUD queue only when a HUD model exists.
    /// </summary>
    private void UpdateAgentInHUD()
    {		
        Team myTeam = isMine? Team.Local: Team.Remote;

        if (ServiceLocator.hudModel != null)
        {
            ServiceLocator.hudModel.AgentsToBeUpdated.Add(new AiHudData(myTeam, isAlive, cardId));
        }
    }

    /// <summary>
    /// Reading this property has a side effect: it deactivates the GameObject when hp is at or
    /// below zero and reactivates it when hp is above zero.
    /// </summary>
    public bool isAlive
    {
        get {
            bool isAlive = stats.hp > 0;
            
            if (gameObject.activeInHierarchy && !isAlive)
                gameObject.SetActive(false);

            if (!gameObject.activeInHierarchy && isAlive)
                gameObject.SetActive(true);
            
            return isAlive;
        }
    }

    public EnemyType characterType
    {
        get { return stats.type; }
    }

    public byte gameCharacterId {
        get;
        set;
    }

    public Vector3 position
    {
        get { return movementManager.position; }
    }

    public void TeleportTo(Vector3 newPosition) {
        movementManager.Teleport(newPosition);
    }

    public IEnemyAware sensor 
    { get { return awarenessSensor; } }
    public bool isSteppable { get { return true; }}
    /// <summary>
    /// The point other characters aim at is 1.5 units above the agent's position.
    /// </summary>
    public Vector3 GetShootingAtPosition() {
        return position + Vector3.up * 1.5f;
    }
    /// <summary>
    /// Computed once per step and then returned from the cache. If per-animation offsets are off,
    /// standing offsets are used. Otherwise, forward movement picks run offsets, airborne picks
    /// jump offsets, and anything else picks standing offsets; running takes precedence over
    /// jumping. The offset's x and z follow the agent's right and forward axes, while y is world
    /// up.
    /// </summary>
    public AABB GetHeadBox()
    {
        if (head != null)
            return head;

        head = characterHeadBox;
        Vector3 currentOffsetVector = Vector3.zero;
        if (!EnemyAwarenessManager.USE_COLLIDER_OFFSETS_PER_ANIMATION) {
            head.extents = standingOffsets.headSize;
            currentOffsetVector = standingOffsets.headOffset;
        } else if (movementManager.FrontMovingVelocity() > 0) {
            head.extents = runOffsets.headSize;
            currentOffsetVector = runOffsets.headOffset;
        } else if (!isGrounded) {
            head.extents = jumpOffsets.headSize;
            currentOffsetVector = jumpOffsets.headOffset;
        } else {
            head.extents = standingOffsets.headSize;
            currentOffsetVector = standingOffsets.headOffset;
        }
        head.position = position + transform.right * currentOffsetVector.x + Vector3.up * currentOffsetVector.y + transform.forward * currentOffsetVector.z;

        return head;
    }

    /// <summary>
    /// Uses the same selection and caching as GetHeadBox, applied to the body size and offset.
    /// </summary>
    public AABB GetBodyBox()
    {
        if (body != null)
            return body;

        body = characterBox;
        Vector3 currentOffsetVector = Vector3.zero;
        if (!EnemyAwarenessManager.USE_COLLIDER_OFFSETS_PER_ANIMATION) {
            body.extents = standingOffsets.bodySize;
            currentOffsetVector = standingOffsets.bodyOffset;
        } else if (movementManager.FrontMovingVelocity() > 0) {
            body.extents = runOffsets.bodySize;
            currentOffsetVector = runOffsets.bodyOffset;
        } else if (!isGrounded) {
            body.extents = jumpOffsets.bodySize;
            currentOffsetVector = jumpOffsets.bodyOffset;
        } else {
            body.extents = standingOffsets.bodySize;
            currentOffsetVector = standingOffsets.bodyOffset;
        }
        body.position = position + transform.right * currentOffsetVector.x + Vector3.up * currentOffsetVector.y + transform.forward * currentOffsetVector.z;
        return body;
    }

    public IGameCharacterStats unitStats { get { return stats; } }


    public string GetName()
    {
        return this.name;
    }
    /// <summary>
    /// Once the game has ended, Step only resets animations. The fall check runs before the alive
    /// check, so a fall death skips this step's logic. UpdateRecentHp runs even for dead agents.
    /// </summary>
    public void Step(int _step, float _dt) {
        if (ServiceLocator.simulation.hasGameEnded) {
            animationController.ResetAnimations();
            return;
        }

        CheckIfDieOfFall();

        if (isAlive)
        {
            // Clearing the caches makes this step's hit boxes be computed again after the action
            // runs.
            head = null;
            body = null;
            randomManager.SetMyRandom();
            UpdateSensors();
            ChooseAction();
            if (indexOfActionToExecuteThisStep >= 0) {
                NewExecute();
            }
            movementManager.Step(_step, _dt);
            randomManager.SaveMyRandom();
        }
        stats.UpdateRecentHp();
    }

    /// <summary>
    /// Removes its own subscription so that the handler runs at most once per subscription.
    /// </summary>
    public void OnGameEnd()
    {
        animationController.ResetAnimations();
        Simulation.OnSimulationEnded -= OnGameEnd;
    }

    /// <summary>
    /// Captures hp, delays, bans, movement, random state and the previous step's action and target.
    /// The current step's choice is not stored, because ChooseAction recomputes it.
    /// </summary>
    public Snapshot CreateSnapshot()
    {
        return new GoapAgentSnapshot(stats.hp,stats.recentHitPoints, bannedEnemiesSteps, movementManager.CreateSnapshot(), (RandomManagerSnapshot)randomManager.CreateSnapshot(),
            stats.delayToShoot, stats.meleeDelayToShoot, indexOfActionExecutedLastStep, idOfAgentTargettedLastStep);
    }

    /// <summary>
    /// The incoming snapshot must be a GoapAgentSnapshot.
    /// </summary>
    public void RestoreSnapshot(Snapshot _snapshot, int step)
    {
        var snapshot = _snapshot as GoapAgentSnapshot;

        stats.hp = snapshot.hp;
        stats.recentHitPoints = snapshot.recentHp;
        stats.delayToShoot = snapshot.delayToShoot;
        stats.meleeDelayToShoot = snapshot.meleeDelayToShoot;
        
        // Copies into a new array so that later bans cannot alter the stored snapshot.
        bannedEnemiesSteps = new int[snapshot.bannedEnemies.Length];
        for(int i=0;i<snapshot.bannedEnemies.Length;i++)
        {
            bannedEnemiesSteps[i] = snapshot.bannedEnemies[i];
        }

        movementManager.RestoreSnapshot(snapshot.movementManagerSnapshot, step);

        // A new sensor is built from the current ranges, so whatever the old sensor held is
        // dropped.
        awarenessSensor = new AiEnemyAwarenessSensor(worldState,
                stats.rangeOfView, stats.rangeOfAttack,stats.rangeForEngage);

        randomManager.RestoreSnapshot(snapshot.randomManagerSnapshot, step);

        indexOfActionExecutedLastStep = snapshot.indexOfActionExecutedLastStep;
        idOfAgentTargettedLastStep = snapshot.indexOfAgentTargettedLastStep;
        UpdateAgentInHUD();
    }

    /// <summary>
    /// A dead agent contributes only a value derived from its name, so its leftover state does not
    /// affect the comparison.
    /// </summary>
    public int CreateChecksum() {
        if (!isAlive) return name.GetHashCode() * 23;
        else return QuickChecksum();
    }

    private int QuickChecksum()
    {
        // Reads the action chosen this step; a step that picked none adds nothing for it.
        int checksum = stats.GetUltraQuickChecksum() + position.GetHashCode() + awarenessSensor.GetHashCode()
        + (indexOfActionToExecuteThisStep >= 0 ? possibleActions[indexOfActionToExecuteThisStep].CreateChecksum() : 0);
        return checksum;
    }

    /// <summary>
    /// A fuller variant of QuickChecksum that also includes the movement manager checksum and the
    /// quick stats checksum.
    /// </summary>
    private int NormalChecksum()
    {
        int checksum = stats.GetQuickChecksum() + position.GetHashCode() + awarenessSensor.GetHashCode() + movementManager.CreateChecksum() + possibleActions[indexOfActionToExecuteThisStep].CreateChecksum();
        return checksum;
    }

    /// <summary>
    /// Writes one indented line per part of the state, nesting each sub-report one level deeper.
    /// The action entry is written only when an action was chosen this step.
    /// </summary>
    public string ProvideChecksumDiagnostics(int indentationLevel) {
        var indent = indentationLevel.ToIndent();
        StringBuilder sb = new StringBuilder();
        sb.AppendFormat("{0}WorldState: (#{1})\n{2}", indent, worldState.GetHashCode(), worldState.ProvideChecksumDiagnostics(indentationLevel+1));
        sb.AppendFormat("{0}Stats: (#{1})\n{2}", indent, stats.GetChecksum(), stats.ProvideChecksumDiagnostics(indentationLevel+1));
        sb.AppendFormat("{0}Position: <{1}, {2}, {3}> (#{4})\n", indent, position.x, position.y, position.z, position.GetHashCode());
        if (indexOfActionToExecuteThisStep >= 0)
            sb.AppendFormat("{0}Action to exec this step: {1} (#{2})\n{3}", indent, possibleActions[indexOfActionToExecuteThisStep].GetType(),
            possibleActions[indexOfActionToExecuteThisStep].CreateChecksum(),
            possibleActions[indexOfActionToExecuteThisStep].ProvideChecksumDiagnostics(indentationLevel+1));
        sb.AppendFormat("{0}Banned Enemies Array: {1}\n", indent, bannedEnemiesSteps.ArrayToString());
        sb.AppendFormat("{0}Colliders: Head:({1}) Body:({2})\n", indent, characterHeadBox.ToString(), characterBox.ToString());
        sb.AppendFormat("{0}Movement Manager: (#{1})\n", indent, movementManager.CreateChecksum());
        sb.AppendFormat("{0}", movementManager.ProvideChecksumDiagnostics(indentationLevel+1));
        sb.AppendFormat("{0}RandomManager checksum: #{1}\n", indent, randomManager.CreateChecksum());
        return sb.ToString();
    }

    /// <summary>
    /// While playing, changing values in the inspector rebuilds the actions and the cost table
    /// immediately.
    /// </summary>
    void OnValidate() {
        if (Application.isPlaying) { ReInitializePossibleActions(); }
    }
    /// <summary>
    /// Builds one action per attribute entry in stats.actions through the factory, then rebuilds
    /// the attack-cost table.
    /// </summary>
    public void ReInitializePossibleActions() {
        int size = stats.actions.Count;
        possibleActions = new IGoapAction[size];
        for (int i = 0; i < size; i++) {
            possibleActions[i] = GoapActionFactory.ActionFromAttribute(this, stats.actions[i]);
        }
        CreateAttackTriangleArray();
    }

    /// <summary>
    /// Allocates five slots; any slot not set here stays 0. The player slot is doubled, so a
    /// priority of 3 stores 6.
    /// </summary>
    private void CreateAttackTriangleArray() {
        attackTriangle = new int[5];
        attackTriangle[(int)Objective_Types.MeleeAi] = stats.strAgainstMeleeAI;
        attackTriangle[(int)Objective_Types.RangeAi] = stats.strAgainstRangeAI;
        attackTriangle[(int)Objective_Types.TankAi] = stats.strAgainstTankAI;
        attackTriangle[(int)Objective_Types.Player] = stats.priorityAgainstPlayer*2;
    }
}

//We're sectioning off the animated components of the body to parent with other GameObjects.
[Serializable]
public class GoapBodyReferences {
    public Transform head;
    public Transform shoulderR;
    public Transform shoulderL;
    public Transform forearmR;
    public Transform forearmL;
    public Transform handR;
    public Transform handL;
    public Transform chest;
    public Transform spine;
    public Transform hip;
    public Transform thighR;
    public Transform thighL;
    public Transform shinR;
    public Transform shinL;
    public Transform footR;
    public Transform footL;
}

/// <summary>
/// A copy of the agent state needed to resume after a rewind; RestoreSnapshot reads it field by
/// field.
/// </summary>
public class GoapAgentSnapshot:Snapshot
{
    public int hp;
    public float recentHp;
    public int delayToShoot, meleeDelayToShoot;
    public int[] bannedEnemies;
    public Snapshot movementManagerSnapshot;
    public int indexOfActionExecutedLastStep, indexOfAgentTargettedLastStep;
    public RandomManagerSnapshot randomManagerSnapshot;

    public GoapAgentSnapshot(int _hp, float _recentHp, int[] _bannedEnemies, Snapshot _movementManagerSnapshot, RandomManagerSnapshot _randomManagerSnapshot,
                            int _delayToShoot, int _meleeDelayToShoot,
                            int _indexOfActionExecutedLastStep, int _indexOfAgentTargettedLastStep)
    {
        this.hp = _hp;
        this.recentHp = _recentHp;
        this.delayToShoot = _delayToShoot;
        this.meleeDelayToShoot = _meleeDelayToShoot;
        // The bans are copied element by element, so the snapshot does not share the agent's
        // array.
        this.bannedEnemies = new int[_bannedEnemies.Length];

        for (int i = 0; i < _bannedEnemies.Length; i++)
        {
            this.bannedEnemies[i] = _bannedEnemies[i];
        }

        // The movement and random snapshots are stored as given rather than copied.
        this.movementManagerSnapshot = _movementManagerSnapshot;
        this.randomManagerSnapshot = _randomManagerSnapshot;
        this.indexOfActionExecutedLastStep = _indexOfActionExecutedLastStep;
        this.indexOfAgentTargettedLastStep = _indexOfAgentTargettedLastStep;
    }
}
