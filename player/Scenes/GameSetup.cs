/*
 * Builds the match scene in code. RegisterPrefabs assembles inactive prefab roots, wires their
 * components and registers each one by name with EngineHost. Build and Spawner later load several
 * of them back through Resources.Load under those same names. Build keeps the Simulation object
 * inactive until its UnifiedSimulationController has its initializers, fixed updaters and editor
 * references, and activates it last. In between it builds the HUD, the placement screen and
 * GameplayScreenGroup. The one HudOutput that Hud returns is shared by the simulation references
 * and the CharacterSpawner.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    // "Game": the match. UnifiedSimulationController runs its initializers in the order a match needs (map, path finding,
    // bullet pool, then TypicalClientGameInitializer with the "ConnectionManager" prefab: PhotonObject, bots allowed) and the
    // match-flow updater; GameplayScreenGroup swaps the placement UI for the HUD and spawns through CharacterSpawner.
    public static class GameSetup
    {
        // Seconds a lone client waits in its room before it gets the bot (ConnectionManager.timeToConnectToBot).
        public static float timeToConnectToBot = 5f;

        // The prefabs the match instantiates, as Unity keeps them in the project; registered once by Scenes.RegisterAll.
        public static void RegisterPrefabs()
        {
            GameObject connection = Prefab("PhotonConnection");
            // The PhotonConnection component is created in the same call that adds it to
            // ObservedComponents, so the view observes exactly the instance on this prefab;
            // UnreliableOnChange sends its state only when it changes, without guaranteed
            // delivery.
            PhotonView view = connection.AddComponent<PhotonView>();
            view.synchronization = ViewSynchronization.UnreliableOnChange;
            view.ObservedComponents.Add(connection.AddComponent<PhotonConnection>());
            Register("PhotonConnection", connection);

            GameObject hands = Prefab("Hero Hands");
            CharacterWeaponAnimation weapon = hands.AddComponent<CharacterWeaponAnimation>();
            // Child parents with worldPositionStays false and no position is set, so the tip sits
            // at the hands' own origin.
            weapon.weaponTip = Child(hands, "WeaponTip").transform;
            Register("Hero Hands", hands);

            // ConnectionManagerPrefab copies timeToConnectToBot at this moment, so changing the
            // static field after registration leaves the registered prefab at the old value.
            Register("ConnectionManager", ConnectionManagerPrefab());
            Register("Hero", HeroPrefab());
            Register("Unit", UnitPrefab());
            // Build loads this prefab back as a BulletBody for the bullet pool, which is why the
            // component goes on the root.
            GameObject bullet = Prefab("Bullet");
            bullet.AddComponent<BulletBody>();
            Register("Bullet", bullet);
            GameObject endEffect = Prefab("Spell End Effect");
            endEffect.AddComponent<ParticleEffect_AutoDestroy>();
            Register("Spell End Effect", endEffect);
            GameObject bar = Prefab("Health Bar");
            // The Image sits on the "Fill" child rather than on the bar's root; AgentHealthBar
            // gets that child Image as its healthBar.
            bar.AddComponent<AgentHealthBar>().healthBar = Child(bar, "Fill").AddComponent<Image>();
            Register("Health Bar", bar);
        }

        public static void Build()
        {
            BlockPalette palette = Resources.Load<BlockPalette>("Battle Block Palette");
            StandardMapInitializer map = ScriptableObject.CreateInstance<StandardMapInitializer>();
            // The developer's map picker ("Dev-Map") or map 1, the one map the rooms offer.
            map.mapSourceMethod = StandardMapInitializer.MapSource.MapListUsingPlayerPrefs;
            map.mapList = Resources.Load<MapList>("MapList");
            map.palette = palette;
            StandardBulletPoolInitializer bullets = ScriptableObject.CreateInstance<StandardBulletPoolInitializer>();
            bullets.bulletPrefab = Resources.Load<BulletBody>("Bullet");
            TypicalClientGameInitializer client = ScriptableObject.CreateInstance<TypicalClientGameInitializer>();
            client.managerPrefab = Resources.Load<ConnectionManager>("ConnectionManager");
            MatchFlowControlExtended flow = ScriptableObject.CreateInstance<MatchFlowControlExtended>();
            flow.botHeroData = ScriptableObject.CreateInstance<BotHeroData>();
            // Seven indexes, taken as given; the bot data is a fresh instance, so this list is set
            // only here.
            flow.botHeroData.indexesOfAIsToUse = new[] { 0, 1, 2, 3, 5, 8, 10 };

            GameObject simulation = new GameObject("Simulation");
            simulation.SetActive(false);
            UnifiedSimulationController controller = simulation.AddComponent<UnifiedSimulationController>();
            controller.extendedInitializers = new UscxInitializer[]
            {
                map, ScriptableObject.CreateInstance<StandardPathFindingInitializer>(), bullets, client
            };
            // The match flow is a fixed updater, so it advances on physics steps. The per-frame
            // list is an empty array rather than null.
            controller.extendedFixedUpdaters = new UscxUpdater[] { flow };
            controller.extendedUpdaters = new UscxUpdater[0];

            GameObject camera = new GameObject("Placement Camera");
            // The camera sits 60 units up and is pitched 90 degrees to look straight down. An
            // orthographic size of 18 is half the view's height, so it shows 36 world units
            // vertically, or about 64 across on a 16:9 screen.
            camera.transform.position = new Vector3(8f, 60f, 16f);
            camera.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
            Camera placementCamera = camera.AddComponent<Camera>();
            placementCamera.orthographic = true;
            placementCamera.orthographicSize = 18f;

            // The HUD the screen group shows once the battle starts (its spell bar unpressable while the units are placed),
            // on a canvas whose HudOutput is awake from the start (the client game hands it the rival's hero and units).
            GameObject hud = Child(new GameObject("Gameplay Canvas"), "GameplayHud");
            // hud is a child of "Gameplay Canvas", so hud.transform.root is the canvas, and
            // HudOutput is added there.
            HudOutput output = Hud(hud);
            // This must follow Hud. GameHudSetup.Build fetches HudOutput from the root and
            // reparents the spell buttons Hud created; run first, it would find no HudOutput and
            // no buttons.
            HangHud(hud);
            hud.SetActive(false);

            GameObject placement = new GameObject("PlaceUnitsSystem");
            // The placement UI gets the top-down placement camera as its selfCam.
            PlaceUnitsSystemUIManager ui = PlacementUi(placement, placementCamera);

            GameObject group = new GameObject("GameplayScreenGroup");
            GameplayScreenGroup screens = group.AddComponent<GameplayScreenGroup>();
            screens.placeUnitSystem = placement;
            screens.gameplayHud = hud;
            // The spawner goes on the group object and receives the same HudOutput as the
            // simulation references.
            screens.characterSpawner = Spawner(group, output);

            // This is set before activation, together with the initializers, so the controller
            // sees the placement UI and the HUD output when it wakes.
            controller.editorReferences = new SimulationReferences { placeUnitSystemUI = ui, gameplayOutput = output };
            simulation.SetActive(true);
        }

        // The HUD slots the client game and the match write to: clock, ammo, health bars, faces, spell buttons, unit faces
        // (HudOutput on the HUD's root).
        internal static HudOutput Hud(GameObject hud)
        {
            // The component lives on the root, not on hud itself, so deactivating hud later does
            // not deactivate HudOutput.
            HudOutput output = hud.transform.root.gameObject.AddComponent<HudOutput>();
            output.clockText = Child(hud, "Clock").AddComponent<Text>();
            output.ammoText = Child(hud, "Ammo").AddComponent<Text>();
            output.playerHealthBar = Child(hud, "Player Health").AddComponent<Image>();
            output.enemyHealthBar = Child(hud, "Enemy Health").AddComponent<Image>();
            output.player1Face = Child(hud, "Player Face").AddComponent<Image>();
            output.player2Face = Child(hud, "Enemy Face").AddComponent<Image>();
            output.HeroesFaceImages = new Sprite[] { new Sprite(), new Sprite(), new Sprite() };
            // Five slots named "Spell 1" to "Spell 5", one higher than their array index. Each has
            // an "Icon" child Image that is not stored anywhere.
            output.spellButtons = new Image[5];
            for (int i = 0; i < output.spellButtons.Length; i++)
            {
                output.spellButtons[i] = Child(hud, "Spell " + (i + 1)).AddComponent<Image>();
                Child(output.spellButtons[i].gameObject, "Icon").AddComponent<Image>();
            }
            // Eight player unit slots and five enemy slots, named "Unit 1" to "Unit 8" and "Enemy
            // 1" to "Enemy 5".
            output.playerAIelements = AiElements(hud, "Unit ", 8);
            output.enemyrAIelements = AiElements(hud, "Enemy ", 5);
            output.teamAIs = new List<GoapAgent>();
            output.enemyAIs = new List<GoapAgent>();
            return output;
        }

        static HudAIElements[] AiElements(GameObject hud, string name, int count)
        {
            // HudAIElements and its characterSprite Image share one object. Each element starts
            // inactive, and GameHudSetup later adds a "Card" background child to it.
            HudAIElements[] elements = new HudAIElements[count];
            for (int i = 0; i < count; i++)
            {
                GameObject element = Child(hud, name + (i + 1));
                elements[i] = element.AddComponent<HudAIElements>();
                elements[i].characterSprite = element.AddComponent<Image>();
                element.SetActive(false);
            }
            return elements;
        }

        // H8 hangs the gameplay HUD's content here (HudOutput's bars, faces, spell buttons, clock).
        static void HangHud(GameObject gameplayHud)
        {
            GameHudSetup.Build(gameplayHud);
        }

        internal static CharacterSpawner Spawner(GameObject group, HudOutput output)
        {
            // Returned so Build can hand it to GameplayScreenGroup.
            CharacterSpawner spawner = group.AddComponent<CharacterSpawner>();
            spawner.GameUiInspector = output;
            spawner.playerPrefab = Resources.Load<GameObject>("Hero");
            spawner.aiPrefab = Resources.Load<GameObject>("Unit");
            // Both team parents are new root objects in the scene, not children of the group.
            spawner.localTeamParent = new GameObject("Local Team").transform;
            spawner.remoteTeamParent = new GameObject("Remote Team").transform;
            // A single "Health Bar" prefab serves allies, enemies and the enemy player.
            GameObject bar = Resources.Load<GameObject>("Health Bar");
            spawner.allyCanvasPrefab = bar;
            spawner.enemyCanvasPrefab = bar;
            spawner.enemyPlayerCanvasPrefab = bar;
            return spawner;
        }

        // The placement screen: the hero's card (slot 0) and a card per unit, a pointer for each, the timer and "Start".
        static PlaceUnitsSystemUIManager PlacementUi(GameObject placement, Camera camera)
        {
            // One hero card plus five unit cards. Arrays that hold only units have slots - 1
            // entries, indexed by unit = i - 1; for example, i = 3 builds "Card 3", which fills
            // charSelectedBG[2].
            const int slots = 6;
            PlaceUnitsSystemUIManager ui = placement.AddComponent<PlaceUnitsSystemUIManager>();
            ui.selfCam = camera;
            ui.charFaces = new Image[slots];
            ui.charLevel = new Text[slots];
            ui.charSelectedBG = new Image[slots - 1];
            ui.pointers = new CharacterPointer[slots];
            ui.remotePlayerAiImages = new Image[slots - 1];
            for (int i = 0; i < slots; i++)
            {
                GameObject card = Child(placement, i == 0 ? "Card Hero" : "Card " + i);
                // Only the hero card starts visible.
                card.SetActive(i == 0);
                GameObject face = Child(card, "Face");
                ui.charFaces[i] = face.AddComponent<Image>();
                Button button = face.AddComponent<Button>();
                // This copy is needed because a C# for loop shares one i across all lambdas.
                // Without it, every unit button would call GetAiUnitReady with 5, the value of i -
                // 1 once the loop ends at 6.
                int unit = i - 1;
                if (i == 0)
                {
                    button.onClick.AddListener(ui.GetPlayerUnitReady);
                }
                else
                {
                    button.onClick.AddListener(() => ui.GetAiUnitReady(unit));
                    ui.charSelectedBG[unit] = Child(card, "Placed").AddComponent<Image>();
                    ui.remotePlayerAiImages[unit] = Child(placement, "Enemy Unit " + i).AddComponent<Image>();
                }
                ui.charLevel[i] = Child(card, "Level").AddComponent<Text>();
                GameObject pointer = Child(placement, "Pointer " + i);
                pointer.AddComponent<RectTransform>();
                ui.pointers[i] = pointer.AddComponent<CharacterPointer>();
                ui.pointers[i].characterImage = pointer.AddComponent<Image>();
                Child(pointer, "Label").AddComponent<Text>().text = i == 0 ? "Hero" : "Unit " + i;
                pointer.SetActive(false);
            }
            ui.highlightOfSelectableUnit = Child(placement, "Highlight").AddComponent<RectTransform>();
            ui.timerText = Child(placement, "Timer").AddComponent<Text>();
            GameObject start = Child(placement, "Start Battle");
            start.AddComponent<Image>();
            // The Start Battle button's click is wired to RandomizeUnitsNotPlaced.
            start.AddComponent<Button>().onClick.AddListener(ui.RandomizeUnitsNotPlaced);
            ui.startBattleButton = start;
            ui.waitinfForPlayer = Child(placement, "Waiting For Player");
            ui.waitinfForPlayer.SetActive(false);
            // An empty array, not null, and the map height stays a fixed 12.
            ui.charactersToInstantiate = new GameObject[0];
            ui.normalMapHeight = 12f;
            return ui;
        }

        static GameObject ConnectionManagerPrefab()
        {
            GameObject manager = Prefab("ConnectionManager");
            ConnectionManager connection = manager.AddComponent<ConnectionManager>();
            connection.allowToConnectToBots = true;
            // This reads the static field on each call.
            connection.timeToConnectToBot = timeToConnectToBot;
            manager.AddComponent<PhotonObject>();
            return manager;
        }

        // The hero: PlayerBody with its PlayerBehaviour, the user's input (ControlFreak2 axes and buttons), mesh, eye and weapon slots.
        static GameObject HeroPrefab()
        {
            GameObject hero = Prefab("Hero");
            PlayerBody body = hero.AddComponent<PlayerBody>();
            body.player = new PlayerBehaviour();
            body.animatorComponent = Child(hero, "Model").AddComponent<Animator>();
            body.fxContainer = Effects(hero);
            body.fxContainer.hitScreen = Child(hero, "Hit Screen").AddComponent<HitEffectController>();
            // An empty list, so the hit screen has no images to drive.
            body.fxContainer.hitScreen.hitEffect = new RawImage[0];
            body.fxContainer.stunScreen = Child(hero, "Stun Screen").AddComponent<StunEffectController>();
            body.fxContainer.spellsBlockedScreen = Child(hero, "Spells Blocked Screen");
            TransformReferences refs = body.transformReferences = new TransformReferences();
            refs.mesh = Child(hero, "Mesh");
            refs.mesh.AddComponent<SkinnedMeshRenderer>();
            refs.rightHandWeapon = Child(hero, "RightHand").transform;
            refs.leftHandWeapon = Child(hero, "LeftHand").transform;
            refs.tracker = Child(hero, "Tracker");
            refs.tracker.SetActive(false);
            refs.neck = Child(hero, "Neck");
            GameObject eye = Child(hero, "Eye");
            // Eye is 1.6 units up. Camera and WeaponPosition are its children, so the weapon's
            // offset of (0.3, -0.3, 0.5) puts it at (0.3, 1.3, 0.5) in the hero's space.
            eye.transform.localPosition = new Vector3(0f, 1.6f, 0f);
            refs.eye = eye.AddComponent<EyeLocation>();
            refs.eye.outlineSystem = eye.AddComponent<OutlineSystem>();
            refs.camera = Child(eye, "Camera").transform;
            refs.weaponPosition = Child(eye, "WeaponPosition").transform;
            refs.weaponPosition.localPosition = new Vector3(0.3f, -0.3f, 0.5f);
            // The tip is the same transform as the weapon position, not a separate point.
            refs.weaponTip = refs.weaponPosition;
            // Both turret objects start inactive. GameHudSetup.RegisterSpellObjects later gives
            // the turret loaded from "Hero" a shoot point and a TurretObject.
            body.spellObjects = new SpellObjects { turret = Child(hero, "Turret"), turretDisappear = Child(hero, "Turret Disappear") };
            body.spellObjects.turret.SetActive(false);
            body.spellObjects.turretDisappear.SetActive(false);
            Child(hero, "Input").AddComponent<LocalUserInputComponent>();
            return hero;
        }

        // A unit: GoapAgent (its movement, sensors and actions come from the card) with mesh, animator and weapon slots.
        static GameObject UnitPrefab()
        {
            GameObject unit = Prefab("Unit");
            GameObject model = Child(unit, "Model");
            GoapAgent agent = unit.AddComponent<GoapAgent>();
            agent.characterAnimator = model.AddComponent<Animator>();
            agent.characterMesh = Child(model, "Mesh").AddComponent<SkinnedMeshRenderer>();
            agent.bulletShootPosition = Child(model, "ShootPosition").transform;
            agent.weaponPosRightHand = Child(model, "RightHand").transform;
            agent.weaponPosLeftHand = Child(model, "LeftHand").transform;
            // A chained assignment: both hands get the same position relative to the model.
            agent.weaponPosRightHand.localPosition = agent.weaponPosLeftHand.localPosition = new Vector3(0f, 1.2f, 0.4f);
            // The walker takes the prefab's speed (GoapAgent.Awake sets the movement up inside Instantiate, before the card's stats).
            agent.stats = new AiStats { speed = 40 };
            // bodyReferences points at the same hand transforms as the weapon slots, so moving one
            // moves the other.
            agent.bodyReferences = new GoapBodyReferences { handR = agent.weaponPosRightHand, handL = agent.weaponPosLeftHand };
            agent.effectsToCall = Effects(unit);
            agent.spellEffectsToCall = new SpellEffectContainer();
            agent.aiDebugViz = new AIDebugVisualizations();
            return unit;
        }

        // The particle slots of a character (blank, inactive) and their pools.
        static EffectContainer Effects(GameObject owner)
        {
            // Four particle slots but only three pools; death particles have none. The hero and
            // the unit each get their own container.
            EffectContainer effects = new EffectContainer();
            effects.shootParticles = Child(owner, "Shoot Particles");
            effects.meleeParticles = Child(owner, "Melee Particles");
            effects.hitParticles = Child(owner, "Hit Particles");
            effects.deathParticles = Child(owner, "Death Particles");
            foreach (GameObject particles in new[] { effects.shootParticles, effects.meleeParticles, effects.hitParticles, effects.deathParticles })
            {
                particles.SetActive(false);
            }
            effects.hitParticlesPool = new List<GameObject>();
            effects.shootParticlesPool = new List<GameObject>();
            effects.meleeParticlesPool = new List<GameObject>();
            return effects;
        }

        // A prefab root: built inactive so nothing wakes, then kept as an asset.
        static GameObject Prefab(string name)
        {
            GameObject go = new GameObject(name);
            go.SetActive(false);
            return go;
        }

        static GameObject Register(string path, GameObject prefab)
        {
            // The prefab is registered while still inactive and activated only afterwards, so its
            // components wake on an object already registered under the path.
            EngineHost.RegisterResource(path, prefab);
            prefab.SetActive(true);
            return prefab;
        }

        internal static GameObject Child(GameObject parent, string name)
        {
            GameObject child = new GameObject(name);
            // Passing false gives the child an identity local pose under the parent, wherever the
            // parent stands, so later localPosition values are relative to the parent.
            child.transform.SetParent(parent.transform, false);
            return child;
        }
    }
}
