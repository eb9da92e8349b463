/*
 * Runs one player's per-step simulation: each Step reads that step's input, moves the character
 * through its MapWalker with gravity and jumping, applies fall damage, handles shooting and
 * reloading, and refreshes the head and body hit boxes. Health and ammo changes are mirrored into
 * the HUD model, and visual and audio effects are queued in effectToCall for PlayerBody to play,
 * with most of them suppressed while the simulation rewinds. CreateSnapshot and RestoreSnapshot
 * save and restore the stats, the walker state, the vertical velocity and the fall start height so
 * that steps can be replayed. CreateChecksum summarises the walker and the stats as a single
 * number.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class PlayerBehaviour : Steppable, IGameCharacter, Snapshotable {
	public MapWalker mapWalker;
  public IInputSource inputProvider;
  public int currentCharacter;
  public OurPlayerStats stats;

  public Vector3 weaponOffSet;
  /// <summary>
  /// Local or Remote decides which HUD fields UpdateHP writes, whether ammo reaches the HUD, the
  /// render and bullet layers, whether inputs are sent to the client game, and which hit and shot
  /// effects play.
  /// </summary>
  public Team team;

  public GameObject mesh;

  /// <summary>
  /// Movement axes of the current step after diagonal correction; every MoveCharacterByInput call
  /// overwrites them.
  /// </summary>
  public float hAxis;
  public float vAxis;

  // physics
  public float forceOfGravity = -9.81f;
  public float forwardSpeed = 4;
  public float backwardSpeed = 3;
  public float strafingSpeed = 4;
  public float multiplierSpeed = 1;
  public int rotationSpeed = 90;
  public int rotationSpeedY = 90;
  public int jumpingForce = 6;


  public PlayerBody playerBody;

  public PlayerAnimationController animationController = new PlayerAnimationController();

  /// <summary>
  /// Vertical speed fed into movement.y: gravity lowers it each step down to a floor of -10, a jump
  /// sets it to jumpingForce, and Step zeroes it whenever the walker is grounded.
  /// </summary>
  private float verticalVelocity;
  /// <summary>
  /// Highest y seen while airborne; negative infinity means no fall is being tracked, so the next
  /// landing deals no damage.
  /// </summary>
  private float fallStartHeight = float.NegativeInfinity;
  public float minimumYposForDying = -10f;


  public CharacterWeaponAnimation characterWeapon;

  private const float maxShootDistance = 100;

  /// <summary>
  /// When the two axes together exceed length 1, true divides them by magnitude times
  /// correctionValue instead of by plain magnitude, so diagonals end up slightly longer than a unit
  /// vector.
  /// </summary>
  public bool diagonalCorrection = true;
  public float correctionValue = 0.85f;

  private bool CanJump() { return mapWalker.IsGrounded(); }
  private bool isGroundedForAnimations;

  [Tooltip("The camera will this high above the player's feet")]
  public float cameraHeight = 1.8f;
  /// <summary>
  /// Set by SetInputsFromSavedData; lets local inputs be queued for sending even while the
  /// simulation is rewinding.
  /// </summary>
  private bool sendInputsAlways;

  public bool isBotPlayer;

  /// <summary>
  /// Effects queued by the simulation; PlayerBody.CallEffects plays and removes them in
  /// FixedUpdate.
  /// </summary>
  [HideInInspector]
  public List<Effects> effectToCall = new List<Effects>();

  public PlayerBehaviour() { }

	/// <summary>
	/// stats is created before Initialize because Initialize reads reloadTime, maxHp and maxAmmo
	/// from it.
	/// </summary>
	public PlayerBehaviour(MapWalker _mapWalker, IInputSource _inputProvider) {
		mapWalker = _mapWalker;
		inputProvider = _inputProvider;
    stats = new OurPlayerStats();
    Initialize();
  }

  /// <summary>
  /// PlayerBody.Start calls this before assigning mesh, so SetLayers returns early there, and Start
  /// calls SetLayers again once mesh is set.
  /// </summary>
  public void Initialize()
  {
    // Reload progress is counted in simulation steps, so reloadTime in seconds is converted once
    // here.
    stats.reloadTimeInSteps = ServiceLocator.simulation.SecondsToSteps(stats.reloadTime);

    stats.hp = stats.maxHp;
    stats.recentHitPoints = stats.maxHp;
    stats.ammo = stats.maxAmmo;
    UpdateAmmo();
    SetLayers();
    UpdateHP();
  }

  public void SetInputsFromSavedData(PlayerInput[] _inputs)
  {
    sendInputsAlways = true;
  }

  public void SetLayers()
  {
    if (mesh == null)
    {
      return;
    }

    // Layer 8 unless the team is Remote, then 11; PlayerBody.Start and the bullet layer in
    // ShootBulletAtCenterOfScreen use the same pair.
    var layer = 8;

    if (team == Team.Remote)
    {
      layer = 11;
    }

    mesh.layer = layer;
  }

  bool meshesAreOn = true;

  /// <summary>
  /// Compares against meshesAreOn so the SetActive calls run only when the alive state flips, not
  /// every step; it expects playerBody, its neck and hand weapons, and characterWeapon to be
  /// assigned.
  /// </summary>
  void TurnMeshComponents(bool _active)
  {
    if (meshesAreOn != _active)
    {
      meshesAreOn = _active;
      mesh.SetActive(_active);
      playerBody.transformReferences.neck.SetActive(_active);
      characterWeapon.gameObject.SetActive(_active);
      playerBody.transformReferences.rightHandWeapon.gameObject.SetActive(_active);
      playerBody.transformReferences.leftHandWeapon.gameObject.SetActive(_active);
    }
  }

  public void Step(int step, float _deltaTime)
  {
    // Bots skip movement, input sending, fall handling and hit box updates; while alive, only
    // their recent hit points advance.
    if (isBotPlayer)
    {
      if (!isAlive) return;

      stats.UpdateRecentHp();
      return;
    }

    // Runs before the alive check so that a dead player's meshes get hidden and a revived player's
    // get shown again.
    TurnMeshComponents(isAlive);

    if (!isAlive) return;

    // Clearing the cached boxes makes the GetHeadBox and GetBodyBox calls in SetColliderOffsets
    // rebuild them from this step's position and pose.
    head = null;
    body = null;

    MoveCharacterByInput(_deltaTime, step);

    if (mapWalker.IsGrounded())
    {
      // Landing converts the tracked peak height into damage before vertical velocity is reset.
      TakeFallingDamage();
      verticalVelocity = 0;

      isGroundedForAnimations = true;
    }
    else
    {
      // Keeps the highest y since leaving the ground, so a jump's fall is measured from its apex
      // rather than from the take-off point.
      fallStartHeight = Mathf.Max(fallStartHeight, mapWalker.position.y);

      isGroundedForAnimations = mapWalker.IsGroundedForAnimations();

      if (mapWalker.position.y < minimumYposForDying)
      {
        Die(isAlive); //to make sure im dead even if inputs are saved
      }
    }

    // Runs after the move and the grounded checks so the hit boxes use the new position and
    // isGroundedForAnimations.
    SetColliderOffsets(inputProvider.GetInput(step));

    if(playerBody != null)
      playerBody.transform.position = mapWalker.position;

    stats.UpdateRecentHp();
  }

  private void MoveCharacterByInput(float _deltaTime, int step)
  {
    // Once the step passes the match length, movement, input sending and shooting stop unless
    // tutorial gameplay is running.
    if (step > ServiceLocator.simulation.GetMatchLengthInSteps() && !ServiceLocator.tutorialManager.IsTutorialGameplayRunning())
    {
      return;
    }

    var input = inputProvider.GetInput(step);

    if (stats.isStunt)
    {
      // While stunned, the received input is replaced with a new PlayerInput, so whatever the
      // player pressed is ignored this step.
      input = new PlayerInput();
    }

    if (ServiceLocator.clientGame != null)
    {
      //if is not rewinding or game dont have saved inputs
      if (!ServiceLocator.simulation.isRewinding() || sendInputsAlways)
      {
        //only send inputs from p1
        if(team == Team.Local)
        {
          // Each input is sent paired with its step number, cast to ushort.
          var inputs = new PlayerInput[] { input };
          var steps = new ushort[] { (ushort)step };
          var msg = new PlayerInputMessage(inputs, steps);
          ServiceLocator.clientGame.messageQueue.Queue(msg);
        }
      }
    }

    hAxis = input.hAxis;
    vAxis = input.vAxis;
    
    Vector3 movement;
    
    // Squared length of the stick; only values above 1 are rescaled. Example: hAxis = vAxis = 1
    // gives 2, with a magnitude of about 1.414.
    float inputMagnitude = hAxis * hAxis + vAxis * vAxis;
    
    if (inputMagnitude > 1f)
    {
      float magnitude = Mathf.Sqrt(inputMagnitude);

      if (diagonalCorrection)
      {
        // With correctionValue 0.85 the example divides by about 1.202, giving about 0.832 per
        // axis; for hAxis 1 and vAxis 0.2, hAxis becomes about 1.154 and the cap below brings it
        // back to 1.
        hAxis /= magnitude * correctionValue;
        vAxis /= magnitude * correctionValue;

        if (vAxis > 1) vAxis = 1;
        if (hAxis > 1) hAxis = 1;
      }
      else
      {
        hAxis /= magnitude;
        vAxis /= magnitude;
      }
    }

    // Forward and backward use different speeds: vAxis 1 with forwardSpeed 4 gives z = 4, while
    // vAxis -1 with backwardSpeed 3 gives z = -3.
    if (vAxis >= 0)
    {
      movement.z = vAxis * forwardSpeed;
    }
    else
    {
      movement.z = vAxis * backwardSpeed;
    }

    movement.x = hAxis * strafingSpeed;

    // Gravity is applied before the jump check, so a grounded jump overwrites any accumulated
    // downward speed.
    verticalVelocity += forceOfGravity * _deltaTime;
    verticalVelocity = Mathf.Max(-10f, verticalVelocity); //caps the fall speed
    
    //Actions
    if (CanJump() && input.jump)
    {
      verticalVelocity = jumpingForce;

      if (playerBody != null)
      {
        ServiceLocator.audioManager.PlaySound("Jump", playerBody.transform);
      }
    }

    movement.y = verticalVelocity;

    Vector2 look;

    look = new Vector2();

    look.x = input.hAxisLook * rotationSpeed;
    look.y = input.vAxisLook * rotationSpeedY;
    
    // Speeds and look rates are per second; multiplying by the step's delta time turns them into
    // this step's displacement and rotation.
    Vector3 velocity = movement * _deltaTime;
    Vector2 rads = look * _deltaTime;

    mapWalker.Move(rads.x, rads.y, velocity);

    // Only the local player is animated from here; PlayerBody.Update drives remote animation from
    // the last received input.
    if(team == Team.Local)
      SetAnimationActions(input);
    
    //Reload
    if (input.reload)
    {
      // Reload starts before ShootingEvents runs, so a reload press in the same step as a shot
      // blocks that shot.
      BeginReload();
    }
    
    //Shooting
    ShootingEvents(input);
  }
  /// <summary>
  /// The shoot animation is left untouched during a reload, because BeginReload has already
  /// switched it off.
  /// </summary>
  public void SetAnimationActions(PlayerInput input)
  {
    animationController.Run(input.hAxis, input.vAxis);
    animationController.Jump(isGroundedForAnimations);

    if (!stats.isReloading)
    {
      animationController.Shoot(input.shoot, stats.fireRate, false);
    }
  }

  public void SetColliderOffsets(PlayerInput input)
  {
    // Forward needs vAxis above 0.95 and backward needs vAxis below -0.45; sideways counts only
    // when neither holds and hAxis is beyond ±0.45. For example, vAxis 0.5 with hAxis 0.8 is
    // sideways.
    isRunningTowards = input.vAxis > 0.95f;
    isRunningBackwards = input.vAxis < -0.45f;
    isRunningSides = !isRunningTowards &&  !isRunningBackwards && ( input.hAxis < -0.45f || input.hAxis > 0.45f);

    GetHeadBox();
    GetBodyBox();
  }

  /// <summary>
  /// Discards the tracked peak, so the next landing deals no fall damage.
  /// </summary>
  public void ResetFallingHeight() {
    fallStartHeight = float.NegativeInfinity;
  }

  void TakeFallingDamage() {
    // Nothing is tracked if the player has not left the ground since the last landing or reset.
    if (float.IsNegativeInfinity(fallStartHeight)) return;

    float fallHeight = fallStartHeight - mapWalker.position.y;

    // Reset before any damage so that a single landing is counted only once.
    fallStartHeight = float.NegativeInfinity;


    if (fallHeight>0.5f && playerBody != null)
    {
      ServiceLocator.audioManager.PlaySound("JumpLand", playerBody.transform);
    }

    float percentage = 0;

    // Falls of 4 units or less only play the landing sound. Example: 4.5 units gives 0.5 * 10 = 5
    // percent, and 6 units gives 1 * 20 = 20 percent.
    if (fallHeight > 4)
    {
      if (fallHeight > 5)
      {
        percentage = (fallHeight - 5) * 20;
      }
      else 
      {
        percentage = (fallHeight - 4) * 10;
      }

      // maxShootDistance, 100, serves as the divisor that turns the percentage into a fraction: 20
      // percent of maxHp 200 is 40 damage, before armour.
      TakeDamage((stats.maxHp * percentage) / maxShootDistance); //take a percentage of your maxHealth
    }
  }

  // Healing + Status ----------

  public void HealPlayer(int _amount)
  {
    // Healing is capped at maxHp before the HUD update.
    stats.hp += _amount;
    if(stats.hp > stats.maxHp)
    {
      stats.hp = stats.maxHp;
    }

    UpdateHP();
  }

  /// <summary>
  /// Outside the ending step, ammo is set to maxAmmo + 2, above the cap, so BeginReload's full-ammo
  /// check prevents reloads; the ending step drops it back to maxAmmo.
  /// </summary>
  public void UnlimitedAmmo(bool isEndingStep)
  {
    if (isEndingStep)
    {
      stats.ammo = stats.maxAmmo;
      UpdateAmmo();
    }
    else
    {
      stats.ammo = stats.maxAmmo + 2;
      UpdateAmmo();
    }
  }

  public void SetShield(bool _active)
  {
    stats.hasShield = _active;
  }

  public void SetStun(bool _active)
  {
    // The stun flag is set before the rewind check, so replayed steps still apply the stun.
    stats.isStunt = _active;

    //if is rewinding then dont make paticles whatever
    if (ServiceLocator.simulation.isRewinding()) { return; }

    if (_active)
    {
      effectToCall.Add(Effects.StunOn);
    }
    else
    {
      effectToCall.Add(Effects.StunOff);
    }
  }

  public void SetSpellBlock(bool _active)
  {
    stats.areSpellsBlocked = _active;

    //if is rewinding then dont make paticles whatever
    if (ServiceLocator.simulation.isRewinding()) { return; }

    if (_active)
    {
      effectToCall.Add(Effects.SpellBlock);
    }
    else
    {
      effectToCall.Add(Effects.SpellBlockOff);
    }
  }

  // Taking Damage ----------

  public void TakeDamage(StrStats _damage)
  {
    // strAgainstPlayer acts as a percentage: baseStr 20 with strAgainstPlayer 50 gives 10 damage.
    var damage = _damage.baseStr * (_damage.strAgainstPlayer / maxShootDistance);

    TakeDamage(damage);
  }

  public void TakeDamage(int _amount)
  {
    TakeDamage((float)_amount);
  }

  public void TakeDamage(float _amount)
  {
    // Zero or negative damage and an active shield both leave hp untouched and queue nothing.
    if (_amount <= 0f || stats.hasShield) { return; }

    var wasAlive = isAlive;

    // Damage is rounded, reduced by armour and floored at 1: 10.4 with armour 3 deals 7, and 2
    // with armour 5 still deals 1.
    int amount = Mathf.RoundToInt(_amount);

    amount -= stats.armour;

    if (amount < 1)
    {
      amount = 1;
    }

    // Damage
    stats.hp -= amount;

    UpdateHP(); //super IMPORTANT

    //Keep here so that if game ends it will not play a hit sound
    if (stats.hp <= 0)
    {
      // Where the tutorial forbids dying, hp is restored to a third of maxHp instead.
      if (!ServiceLocator.tutorialManager.IsAllowedToDieInThisTutorialStep())
      {
        stats.hp = stats.maxHp / 3;
      }
      else
      {
        Die(wasAlive);
      }
    }
    else
    {
      // Play Effect
      if (ServiceLocator.simulation.isRewindingCloseBy())
      {
        // A hit the player survives queues the hit effect when isRewindingCloseBy is true; hits
        // that kill queue nothing here.
        effectToCall.Add(Effects.Hit);
      }

      // Play Sound
      if ((ServiceLocator.simulation.isRewindingCloseBy() && (team == Team.Remote)) || (team == Team.Local && !ServiceLocator.simulation.isRewinding()))
      {
        // Hit animation and sound play for a remote player only when isRewindingCloseBy is true,
        // and for the local player only outside a rewind.
        animationController.Hit();
        if (playerBody != null)
        {
          ServiceLocator.audioManager.PlaySound("Hit", playerBody.transform);
        }
      }
    }
  }

  /// <summary>
  /// Setting hp to 0 makes isAlive false, so the next Step hides the meshes and skips all movement.
  /// </summary>
  private void Die(bool _allowParticles) {
		stats.hp = 0;
    UpdateHP();
  }

  /// <summary>
  /// Queues the Death effect, which PlayerBody spawns as particles at its own position, and plays
  /// the death sound when a body exists.
  /// </summary>
  public void ScheduleDeathParticlesAndSound()
  {
    effectToCall.Add(Effects.Death);

    if (playerBody != null)
    {
      ServiceLocator.audioManager.PlaySound("Die", playerBody.transform);
    }
  }

  /// <summary>
  /// While reloading, each step counts toward reloadTimeInSteps and shooting is skipped; the early
  /// return also stops the fire cooldown from ticking, and Reload clears it anyway.
  /// </summary>
  private void ShootingEvents(PlayerInput input)
  {
    if (stats.isReloading)
    {
      stats.reloadAccomplishedSteps++;

      if (stats.reloadAccomplishedSteps >= stats.reloadTimeInSteps)
      {
        Reload();
      }
      return;
    }
    else
    {
      if (input.shoot)
      {
        Shoot();
      }
    }

    // A shot's cooldown is decremented in the same step it is set, so a cooldown of N steps puts
    // shots exactly N steps apart: N = 3 fired at step 10 counts 2, 1, 0, and the next shot comes
    // at step 13.
    if (stats.stepsToFireNextShot > 0)
    {
      stats.stepsToFireNextShot--;
    }
  }

  private void Shoot()
  {
    if (stats.isReloading) { return; }

	  // An empty magazine turns a shoot press into the start of a reload.
	  if (stats.ammo > 0)
    {
			if (stats.stepsToFireNextShot <= 0)
      {
        ShootBulletAtCenterOfScreen();

        if(characterWeapon != null)
          characterWeapon.Fire();

		//Sound with timing
    if (((team == Team.Remote) && (ServiceLocator.simulation.isRewindingCloseBy())) || (team == Team.Local && !ServiceLocator.simulation.isRewinding()))
    {
      // Shot effect and sound follow the same local and remote rewind rules as the hit sound in
      // TakeDamage.
      effectToCall.Add(Effects.Shoot);

      if (playerBody != null)
      {
        ServiceLocator.audioManager.PlayPlayerShoot(currentCharacter,playerBody.transform);
      }
        }
      }
    }
		else
    {
			BeginReload();
    }

	}

	private void BeginReload()
  {
		// A reload already in progress or a full magazine makes this a no-op, which also keeps the
		// above-cap ammo from UnlimitedAmmo from being reloaded.
		if (stats.isReloading || stats.ammo >= stats.maxAmmo) { return; }

		stats.isReloading = true;
		animationController.Shoot(false, 1, false);
		animationController.Reload(stats.reloadTime);
		if (characterWeapon != null)
		{
			characterWeapon.Reload();
		}
	}

	/// <summary>
	/// Called by ShootingEvents once enough steps have passed; it refills ammo and clears the
	/// cooldown so the next shot can fire at once.
	/// </summary>
	private void Reload()
  {
		stats.ammo = stats.maxAmmo;
    UpdateAmmo();
    stats.stepsToFireNextShot = 0;
    stats.isReloading = false;
		stats.reloadAccomplishedSteps = 0;
	}

  /// <summary>
  /// Aims at whatever the crosshair sees. A ray from eye height along heading and pitch finds the
  /// map point up to 100 units away, and the bullet then flies from the weapon toward that point,
  /// converging on the crosshair target despite the weapon offset.
  /// </summary>
  private void ShootBulletAtCenterOfScreen()
  {

    Quaternion heading = mapWalker.rotationFromHeadingAndPitch();

    Vector3 cameraForward = heading * Vector3.forward;

    Vector3 shootDirection = cameraForward;

    // cameraHeight above the feet, matching where PlayerBody.OnValidate places the eye.
    Vector3 rayOrigin = mapWalker.position + cameraHeight * Vector3.up;

    Vector3 playerWeaponPosition = rayOrigin + heading * weaponOffSet;

    MapModel map = ServiceLocator.mapModel;

    Ray ray = new Ray(rayOrigin, shootDirection);

    float dist = maxShootDistance;

    // dist starts at 100 and is passed by reference so Raycast can shorten it to the first map
    // hit.
    MapRayIntersection.Raycast(map, ray, ref dist);

    Vector3 rayObstacle = ray.origin + ray.direction * dist;

    Vector3 actualShootingDir = (rayObstacle - playerWeaponPosition).normalized;

    Quaternion rotation = Quaternion.LookRotation(actualShootingDir, Vector3.up);

    bool isLocal = team == Team.Local;

    // The bullet layer mirrors the shooter's own layer from SetLayers: 8 for Local, 11 otherwise.
    int bulletLayer = 11;

    if (isLocal)
    {
      bulletLayer = 8;
    }
    
    StrStats damage = new StrStats(stats.baseStr, 100, 100, 100, 100, bulletLayer, GetName());

    ServiceLocator.bulletPool.CreateBullet(playerWeaponPosition, rotation, actualShootingDir, stats.bulletSpeed, isLocal, damage, EnemyType.Player, BulletGraphicType.RangeStandard);
    
    // Ammo
    stats.ammo--;
    UpdateAmmo();

    // Check if valid
    stats.stepsToFireNextShot = ServiceLocator.simulation.SecondsToSteps(1f / stats.fireRate);
  }


  /// <summary>
  /// The local player's values go to the player HUD fields and any other player's values to the
  /// enemy fields; without a HUD model this does nothing.
  /// </summary>
  private void UpdateHP()
  {
    if (ServiceLocator.hudModel == null) return;

    if (team == Team.Local)
    {
      ServiceLocator.hudModel.playerHp = stats.hp;
      ServiceLocator.hudModel.playerMaxHealth = stats.maxHp;
    }
    else
    {
      ServiceLocator.hudModel.enemyHp = stats.hp;
      ServiceLocator.hudModel.enemyMaxHealth = stats.maxHp;
    }

    ServiceLocator.hudModel.redraw = true;
  }

  private void UpdateAmmo()
  {
		// Only the local player's ammo is shown.
		if (team == Team.Remote || ServiceLocator.hudModel == null) { return; }

    ServiceLocator.hudModel.playerAmmo = stats.ammo;
    ServiceLocator.hudModel.redraw = true;
  }

	// Snapshot -------------

	public Snapshot CreateSnapshot() {
		// Only stats, walker state, vertical velocity and fall start height are captured; stats
		// goes through DeepClone rather than being stored by reference.
		return new PlayerBehaviourSnapshot() {
			stats = stats.DeepClone(),
			walkerSnapshot = mapWalker.CreateSnapshot(),
			verticalVelocity = verticalVelocity,
			fallStartHeight = fallStartHeight,
		};
	}

	public void RestoreSnapshot(Snapshot _snapshot, int _step) {
		var snap = _snapshot as PlayerBehaviourSnapshot;
		// Cloned again on restore so the stored snapshot can serve another rewind; a snapshot of
		// any other type makes snap null and this line throws.
		stats = snap.stats.DeepClone();
    mapWalker.RestoreSnapshot(snap.walkerSnapshot, _step);
		verticalVelocity = snap.verticalVelocity;
    fallStartHeight = snap.fallStartHeight;
	}

	// Checksum -------------

	public int CreateChecksum() {
    // The quick variant combines the walker checksum and the stats quick checksum with fixed
    // multipliers.
    return QuickChecksum();
	}

	private int NormalChecksum() {
		int checksum = 1033;

		checksum += 587 * verticalVelocity.Checksum();
		checksum += 1181 * mapWalker.CreateChecksum();

		checksum += 1109 * stats.CreateChecksum();

		return checksum;
	}

	private int QuickChecksum() {
		int checksum = 1033;
		checksum += 181 * mapWalker.CreateChecksum();
		checksum += 109 * stats.QuickChecksum();

		return checksum;
	}

  /// <summary>
  /// Names follow the match's perspective: on player 1's client the local player is Player 1, and
  /// on the other client the remote player is, so both clients assign the same names.
  /// </summary>
  public string GetName()
  {
    if (ServiceLocator.isPlayer1)
    {
      if(team == Team.Local) return "Player 1";
      else return "Player 2";
    }
    else
    {
      if(team == Team.Remote) return "Player 1";
      else return "Player 2";
    }
  }

  public void TeleportTo(Vector3 position) {
    mapWalker.TeleportTo(position);
  }

  public override string ToString() {
    return $"[PlayerBehaviour {mapWalker}, {stats}, vvel = {verticalVelocity}, fstart = {fallStartHeight} AnimState: [Jump:{isGroundedForAnimations} RunCovert: {isRunningBackwards || isRunningSides} Run:{isRunningTowards}]";
  }

  #region IGameCharacter Implementation
  /// <summary>
  /// Dead means hp at or below 0; Step and TakeDamage key off this.
  /// </summary>
  public bool isAlive { get { return stats.hp > 0; } }
  public EnemyType characterType { get { return EnemyType.Player; } }
  /// <summary>
  /// Players have no enemy awareness, so sensor always returns this shared null object.
  /// </summary>
  IEnemyAware nullSensor = new NullEnemyAwareness();
  public byte gameCharacterId { get; set; }
  public Vector3 position { get { return mapWalker.position; } }
  public IEnemyAware sensor { get { return nullSensor; } }
  public bool isSteppable { get { return true; } }
    #endregion

  /// <summary>
  /// Aim point for other characters, 1.5 units above the feet.
  /// </summary>
  public Vector3 GetShootingAtPosition() {
    return position + Vector3.up * 1.5f;
  }

  bool isRunningTowards;
  bool isRunningBackwards;
  bool isRunningSides;

  AABB head;
  AABB body;

  //get Head Box used by playerbody class. This is cached.
  public AABB GetHeadBox() {

    // Cached until Step clears it, so repeated calls within a step return the same box.
    if (head != null) return head;

    //We try calculation using player body
    if (playerBody != null)
    {
      //player body headbox is a placeholder because we need to change only the extents and position
      //otherwise we will get allocation issues.
      head = playerBody.characterHeadBox;
      // head is playerBody's own AABB instance, so the writes below change that shared box in
      // place.
      var offset = Vector3.zero;

      // Poses are checked in order: with per-animation offsets disabled, standing; then airborne,
      // jump; then running forward; then sideways or backward, covert run; otherwise standing.
      if (!EnemyAwarenessManager.USE_COLLIDER_OFFSETS_PER_ANIMATION)
      {
        head.extents = playerBody.standingOffsets.headSize;
        offset = playerBody.standingOffsets.headOffset;
      } 
      else if (!isGroundedForAnimations)
      {
        head.extents = playerBody.jumpOffsets.headSize;
        offset = playerBody.jumpOffsets.headOffset;
      }
      else if (isRunningTowards)
      {
        head.extents = playerBody.runOffsets.headSize;
        offset = playerBody.runOffsets.headOffset;
      }
      else if (isRunningSides || isRunningBackwards)
      {
        head.extents = playerBody.covertRunOffsets.headSize;
        offset = playerBody.covertRunOffsets.headOffset;
      }
      else 
      {
        head.extents = playerBody.standingOffsets.headSize;
        offset = playerBody.standingOffsets.headOffset;
      }

      // Offset x and z follow the body's right and forward axes while y follows world up, so the
      // box turns with the character.
      head.position = position + playerBody.transform.right * offset.x + Vector3.up * offset.y + playerBody.transform.forward * offset.z;
    }
    //Well... on last scenario we just calculate a default position.
    else
    {
      // Without a PlayerBody, a new box is allocated 2 units above the feet, with 0.7 on each axis
      // as the second argument.
      head = new AABB(position + Vector3.up * 2f, Vector3.one * .7f);
    }

    return head;
  }

  public AABB GetBodyBox() {
    // Uses the same caching, shared instance and pose order as GetHeadBox, with the body sizes and
    // offsets.
    if (body != null) return body;
    if (playerBody != null)
    {
      body = playerBody.characterBox;
      var offset = Vector3.zero;

      if (!EnemyAwarenessManager.USE_COLLIDER_OFFSETS_PER_ANIMATION)
      {
        body.extents = playerBody.standingOffsets.bodySize;
        offset = playerBody.standingOffsets.bodyOffset;
      }
      else if (!isGroundedForAnimations)
      {
        body.extents = playerBody.jumpOffsets.bodySize;
        offset = playerBody.jumpOffsets.bodyOffset;
      }
      else if (isRunningTowards)
      {
        body.extents = playerBody.runOffsets.bodySize;
        offset = playerBody.runOffsets.bodyOffset;
      }
      else if (isRunningSides || isRunningBackwards)
      {
        body.extents = playerBody.covertRunOffsets.bodySize;
        offset = playerBody.covertRunOffsets.bodyOffset;
      }
      else
      {
        body.extents = playerBody.standingOffsets.bodySize;
        offset = playerBody.standingOffsets.bodyOffset;
      }

      body.position = position + playerBody.transform.right * offset.x + Vector3.up * offset.y + playerBody.transform.forward * offset.z;
    }
    else {
      // Fallback box centred 0.8 units above the feet.
      body = new AABB(position + Vector3.up * .8f, new Vector3(.6f, 1.6f, .6f));
    }

    return body;
  }

  public IGameCharacterStats unitStats { get { return stats; } }
}
