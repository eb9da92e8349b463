/*
 * Unity component that ties a PlayerBehaviour to its scene object. Start wires the two together in
 * a fixed order: it selects the service location, initializes the player and sets its
 * back-reference, builds the MapWalker from the transform, registers the player with the
 * simulation, and only then assigns mesh and layers. Each Update copies the walker's position and
 * heading onto the transform and eye and drives remote animation, while FixedUpdate plays and
 * drains the effects the simulation queued.
 */
using UnityEngine;
using GameSparks.Api.Responses;
using GameSparks.Core;

/// <summary>
/// Scene objects that PlayerBody and PlayerBehaviour reach into: weapon transforms, eye, mesh,
/// shaders and neck.
/// </summary>
[System.Serializable]
public class TransformReferences {
  public Transform weaponTip;
  public Transform weaponPosition;
	public Transform rightHandWeapon;
	public Transform leftHandWeapon;
	public Transform camera;
  public EyeLocation eye;
  public GameObject mesh;
  public Shader diffuseShader;
  public Shader outlineShader;
  public GameObject tracker;
  public GameObject neck;
}

[System.Serializable]
public class SpellObjects
{
  public GameObject turret;
  public GameObject turretDisappear;
}

public class PlayerBody : MonoBehaviour
{
  public PlayerBehaviour player;
  public Animator animatorComponent;

  public EffectContainer fxContainer;
  public TransformReferences transformReferences;

  public SpellObjects spellObjects;

  /// <summary>
  /// Set once the eye is switched off or the game-end handling has run, so Update disables the
  /// outline only once.
  /// </summary>
  bool didTurnComponentsOffAfterGameEnded = false;
  /// <summary>
  /// Filled by MustSetPlayerSavediInputs and read only in Start.
  /// </summary>
  bool mustSetSavedInputs = false;
  PlayerInput[] playerInputsSaved;

  /// <summary>
  /// Set in Start for Remote players, holding the input provider if it is a RemoteInputProvider and
  /// null otherwise.
  /// </summary>
  RemoteInputProvider remoteInput;

  /// <summary>
  /// Per-pose hit box sizes and offsets used by GetHeadBox and GetBodyBox.
  /// </summary>
  [HeaderAttribute("Colliders Offsets")]
  public ColliderBoxPerAnimationOffsets standingOffsets;
  public ColliderBoxPerAnimationOffsets covertRunOffsets;
  public ColliderBoxPerAnimationOffsets runOffsets;
  public ColliderBoxPerAnimationOffsets jumpOffsets;

  /// <summary>
  /// Walker height and radius; OnValidate pushes edits to an existing walker.
  /// </summary>
  public float height = 2;
  public float radius = .3f;

  [HideInInspector]
  public int serviceLocation;

  /// <summary>
  /// Reused AABB instances that GetHeadBox and GetBodyBox overwrite each step.
  /// </summary>
  public AABB characterHeadBox = new AABB(Vector3.zero, Vector3.one);
  public AABB characterBox = new AABB(Vector3.zero, Vector3.one);

  void Start()
  {
    //this is only because if the player is not yet local enough this might fail
    ServiceLocator.UseLocation(serviceLocation); 

    // Initialize runs before mesh is assigned, which is why SetLayers is called again below once
    // mesh is set.
    player.Initialize();
    player.playerBody = this;

    if (mustSetSavedInputs)
    {
      player.SetInputsFromSavedData(playerInputsSaved);
    }

    ChangeMaterial();

    // The eye is hidden for every non-local player and for any body outside service location 0.
    if (serviceLocation != 0 || player.team != Team.Local)
    {
      TurnOffComponents();
    }

    if (fxContainer != null)
    {
      fxContainer.SetUp();
    }

    player.animationController.Initialize(animatorComponent);

    // The walker is built from this object's transform before AddPlayer, so the simulation
    // receives a player that already has a walker.
    player.mapWalker = new MapWalker(
      height, radius, 
      transform.position, transform.rotation, 
      ServiceLocator.map.model);

    ServiceLocator.simulation.AddPlayer(player, player.team, true);

    // The weapon's local position becomes the offset that ShootBulletAtCenterOfScreen rotates by
    // heading.
    player.weaponOffSet = transformReferences.weaponPosition.localPosition;

    if (player.team == Team.Local)
    {
      gameObject.layer = 8;
    }
    else if (player.team == Team.Remote)
    {
      gameObject.layer = 11;
    }

    player.mesh = transformReferences.mesh;

    player.SetLayers();

    if(player.team == Team.Remote)
    {
      remoteInput = player.inputProvider as RemoteInputProvider;
    }
  }

  public void TurnOffComponents()
  {
    if (transformReferences.eye != null)
    {
      transformReferences.eye.gameObject.SetActive(false);
      didTurnComponentsOffAfterGameEnded = true;
    }
  }

  /// <summary>
  /// Takes effect only when called before Start, since Start is where the flag is read.
  /// </summary>
  public void MustSetPlayerSavediInputs(PlayerInput[] _playerInputs)
  {
    mustSetSavedInputs = true;
    playerInputsSaved = _playerInputs;
  }
  
  void Update()
  {
    // Remote players are animated here from the last received input, because MoveCharacterByInput
    // animates only the local player.
    if (player.team == Team.Remote && remoteInput != null)
    {
      player.SetAnimationActions(remoteInput.GetLastInputGotten());
    }

    // The transform follows the simulation every frame; the body gets heading only, while the eye
    // gets heading plus pitch.
    transform.position = player.mapWalker.position;
    transform.localRotation = player.mapWalker.rotationFromHeading();

    if (transformReferences.eye != null)
    {
      transformReferences.eye.transform.rotation = player.mapWalker.rotationFromHeadingAndPitch();
    }

    // simulated effects ------

    if (!didTurnComponentsOffAfterGameEnded && ServiceLocator.simulation.hasGameEnded)
    {
      didTurnComponentsOffAfterGameEnded = true;
      // This is skipped when no eye exists. TurnOffComponents sets the flag first whenever it disables the
      // eye, which skips this line.
      if (transformReferences.eye != null) transformReferences.eye.outlineSystem.enabled = false;
    }
  }

  private void FixedUpdate()
  {
    CallEffects();
  }

  void CallEffects()
  {
    if (fxContainer != null) 
    {
      // Iterates backwards so RemoveAt(i) never shifts an unvisited entry; effects therefore play
      // newest first, and entries are consumed only when an fxContainer exists.
      for (int i = player.effectToCall.Count - 1; i >= 0; i--)
      {
        switch (player.effectToCall[i])
        {
          case Effects.Death:
            Instantiate<GameObject>(fxContainer.deathParticles, transform.position, transform.rotation);
            break;
          case Effects.Hit:
            fxContainer.GetHitParticle();
            fxContainer.hitScreen.Active();
            break;
          case Effects.StunOn:
            fxContainer.stunScreen.SetActive(true);
            break;
          case Effects.StunOff:
            fxContainer.stunScreen.SetActive(false);
            break;
          case Effects.SpellBlock:
            fxContainer.spellsBlockedScreen.SetActive(true);
            break;
          case Effects.SpellBlockOff:
            fxContainer.spellsBlockedScreen.SetActive(false);
            break;
          case Effects.Shoot:
            fxContainer.GetShootParticles(transformReferences.weaponTip.transform.position, transformReferences.weaponPosition.transform);
            break;
          default:
            break;
        }

        player.effectToCall.RemoveAt(i);
      }
    }
  }

  /// <summary>
  /// Editor callback run when inspector values change; it keeps an existing walker and the eye in
  /// line with height, radius and cameraHeight.
  /// </summary>
  void OnValidate()
  {
    if (player.mapWalker != null)
    {
      player.mapWalker.radius = radius;
      player.mapWalker.height = height;
    }

    if (transformReferences.eye != null)
    {
      transformReferences.eye.transform.position = transform.position + Vector3.up * player.cameraHeight;
    }
  }

  private void ChangeMaterial()
  {
    // Renderer.material returns this renderer's own material instance, so the shader change
    // affects only this player.
    Material material = transformReferences.mesh.GetComponent<SkinnedMeshRenderer>().material;

    if (player.team == Team.Local)
    {      
      if (material.shader != transformReferences.diffuseShader) material.shader = transformReferences.diffuseShader;
    }
    else
    {
      // Every non-local player gets the outline shader with a fixed width and a magenta colour.
      material.shader = transformReferences.outlineShader;

      material.SetFloat("_Outline",0.009f);
      material.SetColor("_OutlineColor", Color.magenta);
    }
  }
}
