/*
 * Runs the pre-match unit placement screen. It fills a roster with the hero and the equipped unit
 * faces, lets the player pick one, and places it on the map by click or by drag, showing each
 * spawn spot with a pointer. GetPlayerUnitReady or GetAiUnitReady choose the unit by setting the
 * ready flags and numberOfAi, which Update then reads through DraggingAndSelectingPosition and
 * CastRay. Pointer slot 0 is the hero, and slot n+1 belongs to AI unit n, while charSelectedBG
 * uses n directly. When the countdown ends or testing starts, unplaced pointers get random spots,
 * isReadyToSpawn stops Update, and GetLocalUnitsData turns the pointers into spawn data.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using FluentAssertions;

/// <summary>
/// Marks which side a unit belongs to; the spawn data built here is only ever tagged Local.
/// </summary>
public enum Team
{
    Local, Remote
}

public class PlaceUnitsSystemUIManager : MonoBehaviour
{
    public Camera selfCam;
    public PlaceUnitsSystem placeSystem;
    public Image[] charFaces;
    public Text[] charLevel;

    public Image[] charSelectedBG;
    public Material noIndexMaterial;

    [Header("Player/Opponent names & lvls")]
    public Text localPlayerName;
    public Text localPlayerLevel;
    public Text remotePlayerName;    
    public Text remotePlayerLevel;

    [Header("Remote Player Ai images")]
    public Image[] remotePlayerAiImages;
    public Image remoteCharacterSelectedImage;
    public Text remoteCharacterSelectedText;

    [Header("Waiting for other player UI")]
    public GameObject waitinfForPlayer;
    public GameObject startBattleButton;
    public Image timerBG;
    public Text timerText;
    public Image timerCircle;

    public Image CharacterSelectedImage;
    public Text CharacterSelectedText;
    public Image CharacterSelectedBackground;

    public CharacterPointer[] pointers;
    public RectTransform highlightOfSelectableUnit;
    public GameObject tutorialObject;

    /// <summary>
    /// At most one of these two flags is true at a time. Each selection method sets one and clears
    /// the other, and NoSelectables clears both.
    /// </summary>
    private bool isPlayerReady = false;
    private bool isAiReady = false;

    private Ray ray;

    /// <summary>
    /// Set by both selection calls. In drag mode the pointer follows the cursor after a short hold,
    /// and the flag is cleared on release.
    /// </summary>
    private bool isForDragging = false;
    /// <summary>
    /// Seconds the button has been held since the selection; 0.1 is the line between a tap and a
    /// drag.
    /// </summary>
    private float timerForDragging;

    private int numberOfUnits;

    CardDatabase cardDB;

    [HideInInspector]
    public bool isReadyToSpawn = false;

    /// <summary>
    /// Countdown in seconds. The label truncates, so starting at 31 makes it read 30 for the first
    /// second.
    /// </summary>
    private float timer = 31;

    /// <summary>
    /// -10 means no unit has been chosen yet, and GetPlayerUnitReady uses -1 for the hero. Only
    /// values of 0 or more index charSelectedBG, while numberOfAi + 1 indexes pointers and
    /// charFaces.
    /// </summary>
    private int numberOfAi = -10;

    public GameObject[] charactersToInstantiate;

    public bool isConnected;

    /// <summary>
    /// Passed to PlaceUnitsSystem when Start creates it.
    /// </summary>
    public float normalMapHeight = 27;
    /// <summary>
    /// Maximum length of the map ray, and also how far ahead of the camera the pointer sits when
    /// the ray hits nothing.
    /// </summary>
    public float rayLength = 180;

    IEnumerator Start ()
    {
        // Waits in real time before reading the card database from the service locator, so a zero
        // timeScale doesn't stall it.
        yield return new WaitForSecondsRealtime(0.3f);
        cardDB = ServiceLocator.cardDatabase;

        placeSystem = new PlaceUnitsSystem(normalMapHeight, 4, 4);
        placeSystem.allowDebugs = false;

        localPlayerLevel.text = string.Format("LV.{0}", ServiceLocator.SaveSystem.GetPlayerLevel().ToString());
        localPlayerName.text = ServiceLocator.SaveSystem.GetPlayerName();
        StartCoroutine(SetupFaces());

    }

    private IEnumerator SetupFaces()
    {
        // the index 0 it's reserved to the player info
        int unit = cardDB.GetCurrentCharacter - 1;

        // Pass in the current selected hero
        ServiceLocator.AnalyticsDispatcher.DispatchAnalytics<int>("ChosenHero", "chosenHero", unit);

        CharacterSelectedImage.sprite = cardDB.GetHeroCard(unit).avatarImage;
        pointers[0].characterImage.sprite = cardDB.GetHeroCard(unit).avatarImage;
        // Stores the hero as a negative index. With current character 3, unit is 2 and the index
        // is -3. GetLocalUnitsData treats any index of -1 or below as the hero.
        pointers[0].index = (unit + 1) * (-1);
        CharacterSelectedText.text = cardDB.GetHeroCard(cardDB.GetCurrentCharacter - 1).name;

        yield return new WaitForFixedUpdate();

        int[] unitCards = cardDB.GetIndicesOfAllEquippedUnitsIncludingPlayer();

        // The slot count is the shortest of the three arrays, so a roster longer than the UI is
        // cut off.
        numberOfUnits = Mathf.Min(Mathf.Min(charFaces.Length, unitCards.Length), pointers.Length);

        // Starts at 1 because slot 0 is the hero set up above. One face is revealed per physics
        // step.
        for (int i = 1; i < numberOfUnits; i++)
        {
            yield return new WaitForFixedUpdate();

            charFaces[i].transform.parent.gameObject.SetActive(true);
            charLevel[i].gameObject.SetActive(true);

            // A slot whose card index is -1 stays empty, with no picture, level or pointer index
            // set.
            if (unitCards[i] != -1)
            {
                Sprite img = cardDB[unitCards[i]].cardPicture;
                charFaces[i].sprite = img;
                charLevel[i].text = string.Format("LV.{0}", cardDB[unitCards[i]].currentLevel.ToString());
                pointers[i].characterImage.sprite = img;
                pointers[i].index = unitCards[i];
            }
        }
    }

    public void UpdateRemoteCharacterInformation(PlayerDataToSend _playerInfo)
    {
        // HudMatchEndWinOutputV2 needs to know the enemy name to announce it in the results screen.

        //We hope this won't be called a lot in the scene, and the remote player should always exist. 
        if (remotePlayerName == null)
        {
            return;
        }

        remotePlayerName.text = _playerInfo.playerName;
        remotePlayerLevel.text = "Lv. " + _playerInfo.playerLevel;
        HudMatchEndWinOutputV2.enemyName = _playerInfo.playerName;

        // ai
        for (int i = _playerInfo.amountOfAi; i < remotePlayerAiImages.Length; i++)
        {
            remotePlayerAiImages[i].gameObject.SetActive(false);
        }

        // character / hero
        int characterIndex = _playerInfo.selectedHero;
        // Hero numbers are one-based, so 0 or less falls back to the first hero, and the minus one
        // below gives the zero-based card.
        if (characterIndex <= 0)
            characterIndex = 1;
        remoteCharacterSelectedImage.sprite = cardDB.GetHeroCard(characterIndex-1).avatarImage;
        remoteCharacterSelectedText.text = cardDB.GetHeroCard(characterIndex-1).name;
    }

    public void GetAiUnitReady(int _unit)
    {
        // AI unit n uses pointer and face slot n + 1, since slot 0 is the hero.
        numberOfAi = _unit;
        isAiReady = true;
        isPlayerReady = false;
        isForDragging = true;
    }

    public void GetPlayerUnitReady()
    {
        isPlayerReady = true;
        // -1 keeps every numberOfAi >= 0 branch, which handles the AI-only background and
        // material, from running for the hero.
        numberOfAi = -1;
        isAiReady = false;
        isForDragging = true;
    }

    Vector3 CastRayNoTerrainDetection()
    {
        Vector3 mouse = Input.mousePosition;
        // The camera's own z is the depth handed to ScreenToWorldPoint.
        mouse.z = selfCam.transform.position.z;
        Vector3 point = selfCam.ScreenToWorldPoint(mouse);

        ray = new Ray(point, selfCam.transform.forward);

        Vector3i destination; Vector3i waterTileHit;

        // With no map hit, the pointer is placed rayLength along the camera's forward, so it keeps
        // following the cursor off the map while dragging.
        if (MapRayIntersection.Raycast(ServiceLocator.mapModel, ray, rayLength, out destination, out waterTileHit, true).IsEmpty())
        {
            return point + selfCam.transform.forward * rayLength;
        }
        else
        {
            return destination;
        }
    }

    void CastRay()
    {
        if (isPlayerReady || isAiReady)
        {
            Vector3 mouse = Input.mousePosition;
            mouse.z = selfCam.transform.position.z;
            Vector3 point = selfCam.ScreenToWorldPoint(mouse);

            ray = new Ray(point, selfCam.transform.forward);

            Vector3i destination; Vector3i waterTileHit;

            // When not dragging, a click that misses the map does nothing. A hit, or any release
            // during a drag, snaps the pointer.
            if (MapRayIntersection.Raycast(ServiceLocator.mapModel, ray, rayLength, out destination, out waterTileHit, true).IsEmpty() && !isForDragging)
            {
            }
            else
            {
                // Any placement counts as having played the tutorial, which is stored in
                // PlayerPrefs, and its hint is hidden.
                PlayerPrefs.SetInt("tutorialPlayed", 1);
                if(tutorialObject != null)
                    tutorialObject.SetActive(false);

                Vector3 tilePointedPosition;

                if (isPlayerReady)
                {
                    // GetSpawnPoint turns the tile under the cursor into the spawn position for
                    // that slot.
                    tilePointedPosition = placeSystem.GetSpawnPoint(destination, 0);
                    pointers[0].gameObject.SetActive(true);
                    pointers[0].ImageRectTransform.position = tilePointedPosition;
                    // Greys the hero's face and name to show it has been placed; dragging it again
                    // turns them white.
                    charFaces[0].color = Color.gray;
                    CharacterSelectedBackground.color = Color.gray;
                    CharacterSelectedText.color = Color.gray;
                }
                if (isAiReady)
                {
                    tilePointedPosition = placeSystem.GetSpawnPoint(destination, (numberOfAi + 1));
                    pointers[numberOfAi + 1].gameObject.SetActive(true);
                    pointers[numberOfAi + 1].ImageRectTransform.position = tilePointedPosition;
                }
            }
        }
    }

    void DebugRay()
    {
    }

    void DraggingAndSelectingPosition()
    {
        if (isForDragging)
        {
            HighlightSelectedUnit();

            // The AI's selected background is hidden while the unit is being moved and shown again
            // after release.
            if (numberOfAi >= 0)
                charSelectedBG[numberOfAi].gameObject.SetActive(false);

            // Under 0.1 seconds of hold the input still counts as a tap. Releasing then ends drag
            // mode, and the next release, in the else branch below, places the unit by click.
            if (timerForDragging > 0.1f)
            {
                if (isPlayerReady || isAiReady)
                {
                    if (isPlayerReady)
                    {
                        charFaces[0].color = Color.white;
                        CharacterSelectedText.color = Color.white;
                        CharacterSelectedBackground.color = Color.white;
                        if(!pointers[0].gameObject.activeInHierarchy)
                        {
                            pointers[0].gameObject.SetActive(true);
                            highlightOfSelectableUnit.gameObject.SetActive(false);
                        }
                        
                        pointers[0].ImageRectTransform.position = CastRayNoTerrainDetection();

                    }
                    if (isAiReady)
                    {
                        if (!pointers[numberOfAi + 1].gameObject.activeInHierarchy)
                            pointers[numberOfAi + 1].gameObject.SetActive(true);
                        pointers[numberOfAi + 1].ImageRectTransform.position = CastRayNoTerrainDetection();
                    }
                    // Release snaps the pointer to a tile through CastRay. The ready flags stay
                    // set, so later clicks move the same unit again until another one is chosen.
                    if (Input.GetMouseButtonUp(0))
                    {
                        CastRay();
                        timerForDragging = 0;
                        isForDragging = false;
                        if (numberOfAi >= 0)
                        {
                            charFaces[numberOfAi + 1].material = null;
                            charSelectedBG[numberOfAi].gameObject.SetActive(true);
                            highlightOfSelectableUnit.gameObject.SetActive(false);
                        }
                    }
                }
            }
            else
            {
                timerForDragging += Time.deltaTime;
                if (Input.GetMouseButtonUp(0))
                {
                    timerForDragging = 0;
                    isForDragging = false;
                }
            }
        }
        else
        {
            // Click-to-place path: any release casts the ray, and CastRay does nothing when no
            // unit is selected.
            if (Input.GetMouseButtonUp(0))
            {
                CastRay();
                if (numberOfAi >= 0)
                {
                    charFaces[numberOfAi + 1].material = null;
                    charSelectedBG[numberOfAi].gameObject.SetActive(true);
                    highlightOfSelectableUnit.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Inactive pointers are the units not yet placed, and each gets a random spawn point for its
    /// slot. isReadyToSpawn then stops Update, which ends input handling and the countdown.
    /// </summary>
    public void RandomizeUnitsNotPlaced()
    {
        Vector3 randomPoint;
        for (int i = 0; i < numberOfUnits; i++)
        {
            if (!pointers[i].gameObject.activeInHierarchy)
            {
                randomPoint = placeSystem.GetRandomSpawnPoint(i);
                pointers[i].gameObject.SetActive(true);
                pointers[i].ImageRectTransform.position = randomPoint;
            }
        }
        NoSelectables();
        isReadyToSpawn = true;
    }

    /// <summary>
    /// Re-randomises every slot, placed or not. It leaves isReadyToSpawn unchanged, so placement
    /// can go on.
    /// </summary>
    public void RandomizeUnits()
    {
        Vector3 randomPoint;
        for (int i = 0; i < numberOfUnits; i++)
        {
            randomPoint = placeSystem.GetRandomSpawnPoint(i);
            pointers[i].gameObject.SetActive(true);
            pointers[i].ImageRectTransform.position = randomPoint;
        }
        NoSelectables();
    }

    void HighlightSelectedUnit()
    {
        if (isPlayerReady)
        {
            if (!highlightOfSelectableUnit.gameObject.activeInHierarchy)
                highlightOfSelectableUnit.gameObject.SetActive(true);

            highlightOfSelectableUnit.position = charFaces[0].rectTransform.position;
            // The selected face gets noIndexMaterial; for AI units it is set back to null after
            // placement.
            charFaces[0].material = noIndexMaterial;
        }
        else if (isAiReady)
        {
            if (!highlightOfSelectableUnit.gameObject.activeInHierarchy)
                highlightOfSelectableUnit.gameObject.SetActive(true);

            highlightOfSelectableUnit.position = charFaces[numberOfAi + 1].rectTransform.position;
            charFaces[numberOfAi + 1].material = noIndexMaterial;
        }
    }

    void NoSelectables()
    {
        highlightOfSelectableUnit.gameObject.SetActive(false);

        isPlayerReady = false;
        isAiReady = false;
    }

    public void ResetPointers()
    {
        NoSelectables();
        // Back to 31 for the same reason as the field's starting value.
        timer = 31;
        for (int i = 0; i < pointers.Length; i++)
        {
            pointers[i].gameObject.SetActive(false);
        }
    }

    public void StartGameForTestingMaps()
    {
        RandomizeUnitsNotPlaced();
        // ShutDown turns this object off, but the pointers keep their positions, so
        // GetLocalUnitsData below can still read them.
        ShutDown();

        if(Camera.main!=null)
            Camera.main.gameObject.SetActive(false);

        //Player selected tutorial. spawn units, pass reference to manager.
        ServiceLocator.screenManager.InvokeTransition(ScreenTransitionEvent.GamePlay, GetLocalUnitsData());
    }

    public void WaitingForOtherPlayer()
    {
        waitinfForPlayer.SetActive(true);
        startBattleButton.SetActive(false);
        timerBG.gameObject.SetActive(false);
        timerText.gameObject.SetActive(false);
        timerCircle.gameObject.SetActive(false);
    }

    private void TimerUpdate()
    {
        if (timer > 0)
        {
            timer -= Time.deltaTime;
        }
        else
        {
            // At zero the unplaced units get random spots, which sets isReadyToSpawn, so Update
            // stops calling this.
            RandomizeUnitsNotPlaced();
        }
        int time = (int)timer;
        timerText.text = time.ToString();
        // The ring fills from timer / 30; with 15 seconds left it is half full.
        timerCircle.fillAmount = timer / 30f;
    }

    /// <summary>
    /// This is only for inactivating all the UI while a match is taking place, (visual)
    /// </summary>
    public void ShutDown()
    {
        // instantiate unity characters  that were switch off really early
        for (int i = 0; i < charactersToInstantiate.Length; i++)
        {
            charactersToInstantiate[i].SetActive(true);
        }
        // Deactivating this object also stops its Update.
        gameObject.SetActive(false);
    }

    public CharacterSpawnData[] GetLocalUnitsData()
    {
        CharacterSpawnData[] cardsFromDB = new CharacterSpawnData[numberOfUnits];
        for (int i = 0; i < numberOfUnits; i++)
        {
            int index = pointers[i].index;
            // Spawn positions are the pointer's world position, rounded.
            cardsFromDB[i].position = pointers[i].ImageRectTransform.position.Rounded();
            cardsFromDB[i].cardIndex = index;
            // A negative index is the hero. The card index becomes minus the current character,
            // matching pointers[0].index, and the level is the player level instead of a card
            // level.
            if (index <= -1)
            {
                cardsFromDB[i].cardIndex = -cardDB.GetCurrentCharacter;
                cardsFromDB[i].cardLevel=ServiceLocator.SaveSystem.GetPlayerLevel();
            }
            else
            {
                cardsFromDB[i].cardLevel = cardDB[index].currentLevel;
            }

            cardsFromDB[i].team = Team.Local;
        }
        return cardsFromDB;
    }

    void Update ()
    {
        if (isReadyToSpawn)
            return;

        DraggingAndSelectingPosition();

        // The countdown only runs while isConnected is set.
        if (isConnected)
            TimerUpdate();
	}

}
