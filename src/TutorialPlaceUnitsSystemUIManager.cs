/*
 * Runs the pre-battle placement tutorial, in which the player drags each equipped troop and then
 * the hero onto the map in a fixed order, with one glowing card and TutorialCanvas per part. Start
 * waits 0.3 s, builds a PlaceUnitsSystem and fills in the player's name and level.
 * SetupTutorialFaces then fills the face slots and pointers and starts ShowFirstTutorial, which
 * waits for the built map before the first part. UI buttons pick a unit through GetAiUnitReady or
 * GetPlayerUnitReady, and Update drives the drag until release places it and reports to the
 * tutorial manager. GetLocalUnitsData turns the pointers into spawn data.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class TutorialPlaceUnitsSystemUIManager : MonoBehaviour
{
    
    public bool showStartingTutorial = true;
    /// <summary>
    /// Hero card index to display. -1 means the card database's current character minus one.
    /// </summary>
    public int tutorialPlayerUnitIndex = 1;
    public Camera selfCam;
    PlaceUnitsSystem placeSystem;
    /// <summary>
    /// Indexes cardGlows and tutorialCanvases. Troop parts come first, and the hero part is the
    /// last entry of both arrays: AdvanceTutorial jumps to cardGlows.Length - 1, while
    /// GetPlayerUnitReady tests tutorialCanvases.Length - 1.
    /// </summary>
    public int currentTutorialPartIndex = 0;
    public ElementImageColorChangeAC[] cardGlows;
    public TutorialCanvas startingTutorialCanvas;
    public TutorialCanvas endingTutorialCanvas;
    public TutorialCanvas[] tutorialCanvases;
    public GameObject[] aiCardHolders;
    public Image[] charFaces, charSelectedBG;
    public Text[] charLevel;

    [Header("Player name & lvl")]
    public Text localPlayerName;
    public Text localPlayerLevel;
    [Header("Waiting for other player UI")]
    public GameObject startBattleButton;
    public Image CharacterSelectedImage;
    public Text CharacterSelectedText;
    public Image CharacterSelectedBackground;
    /// <summary>
    /// Slot 0 is the hero, with a negative index, and slot k + 1 is troop k. A pointer's position
    /// and index become the spawn data.
    /// </summary>
    public CharacterPointer[] pointers;
    public RectTransform highlightOfSelectableUnit;
    /// <summary>
    /// Which unit is being dragged. The ready methods set at most one of the two.
    /// </summary>
    bool isPlayerReady, isAiReady;
    Ray ray;
    public float normalMapHeight = 27f;
    public float rayLength = 180f;
    bool isForDragging = false;
    float timerForDragging = 0f;
    /// <summary>
    /// Troop being dragged, -1 for the hero and -10 for none. Code tests &gt;= 0 to tell a troop
    /// from the other two cases.
    /// </summary>
    int numberOfAi = -10;
    /// <summary>
    /// Troop count from SetupTutorialFaces. GetLocalUnitsData overwrites it with a count that
    /// includes the hero.
    /// </summary>
    int numberOfUnits;
    public int maxNumberOfAIs = 3;
    public float startingTutorialDuration = 3f;
    CardDatabase cardDB;
    /// <summary>
    /// Set once units are randomized for spawning, after which Update ignores input.
    /// </summary>
    [HideInInspector]
    public bool isReadyToSpawn = false;
    /// <summary>
    /// True while the starting or ending canvas plays; both ready methods ignore clicks then.
    /// </summary>
    bool isPlayingDragBlockingTutorial = false;
    public Material noIndexMaterial;
    public GameObject[] charactersToInstantiate;
    public bool isConnected = false;
    /// <summary>
    /// Also stops the Start and setup coroutines. Unity does not rerun Start on re-enable, so setup
    /// left unfinished stays unfinished.
    /// </summary>
    void OnDisable()
    {
        StopAllCoroutines();
    }
    IEnumerator Start()
    {
        for (int i = 0; i < aiCardHolders.Length; i++)
        {
            aiCardHolders[i].SetActive(false);
        }
        for (int i = 0; i < cardGlows.Length; i++)
        {
            cardGlows[i].Image.enabled = false;
        }

        yield return new WaitForSeconds(0.3f);

        cardDB = ServiceLocator.cardDatabase;
        placeSystem = new PlaceUnitsSystem(normalMapHeight, 4, 4);
        placeSystem.allowDebugs = false;
        localPlayerLevel.text = "LV." + ServiceLocator.SaveSystem.GetPlayerLevel().ToString();
        localPlayerName.text = ServiceLocator.SaveSystem.GetPlayerName();
        currentTutorialPartIndex = 0;
        StartCoroutine(SetupTutorialFaces());
    }

    IEnumerator SetupTutorialFaces()
    {
        int currentCharacterAsUnitIndex = tutorialPlayerUnitIndex;
        if(currentCharacterAsUnitIndex == -1)
        {
            // Example: a current character of 3 gives hero card 2.
            currentCharacterAsUnitIndex = cardDB.GetCurrentCharacter - 1;
        }

        CharacterSelectedImage.sprite = cardDB.GetHeroCard(currentCharacterAsUnitIndex).avatarImage;
        pointers[0].characterImage.sprite = cardDB.GetHeroCard(currentCharacterAsUnitIndex).avatarImage;
        // Encodes the hero as a negative, one-based index, so hero card 0 gives -1.
        // GetLocalUnitsData treats any index <= -1 as the hero.
        pointers[0].index = (currentCharacterAsUnitIndex + 1) * -1;
        CharacterSelectedText.text = cardDB.GetHeroCard(currentCharacterAsUnitIndex).name;
        yield return new WaitForFixedUpdate();

        // An entry of -1 still shows its face slot and level text but leaves the face, pointer and
        // card holder unfilled.
        int[] unitCards = cardDB.GetIndicesOfAllEquippedUnitsWithoutPlayer();

        // Capped so every troop has a face and pointer slot. Example: 5 faces, 2 equipped troops,
        // 5 pointers and a maximum of 3 give 2.
        numberOfUnits = Mathf.Min(Mathf.Min(charFaces.Length, unitCards.Length), pointers.Length);
        numberOfUnits = Mathf.Min(numberOfUnits, maxNumberOfAIs);
        // Troop k (0-based) uses face and pointer slot k + 1 and card holder k, because slot 0
        // belongs to the hero.
        for (int i = 1; i <= numberOfUnits; i++)
        {
            yield return new WaitForFixedUpdate();
            charFaces[i].transform.parent.gameObject.SetActive(true);
            charLevel[i].gameObject.SetActive(true);
            if (unitCards[i-1] != -1)
            {
                aiCardHolders[i - 1].SetActive(true);
                Sprite unitSprite = cardDB[unitCards[i - 1]].cardPicture;
                charFaces[i].sprite = unitSprite;
                charLevel[i].text = "LV." + cardDB[unitCards[i - 1]].currentLevel.ToString();
                pointers[i].characterImage.sprite = unitSprite;
                pointers[i].index = unitCards[i - 1];
            }
        }
        StartCoroutine("ShowFirstTutorial");
    }

    /// <summary>
    /// Builds the same faces from the current character and the equipped list including the player.
    /// The loop starts at 1, skipping entry 0, and face i takes unitCards[i] directly.
    /// </summary>
    IEnumerator SetupFaces()
    {
        int currentCharacterAsUnitIndex = cardDB.GetCurrentCharacter - 1;
        CharacterSelectedImage.sprite = cardDB.GetHeroCard(currentCharacterAsUnitIndex).avatarImage;
        pointers[0].characterImage.sprite = cardDB.GetHeroCard(currentCharacterAsUnitIndex).avatarImage;
        pointers[0].index = (currentCharacterAsUnitIndex + 1) * -1;
        CharacterSelectedText.text = cardDB.GetHeroCard(cardDB.GetCurrentCharacter - 1).name;
        yield return new WaitForFixedUpdate();

        int[] unitCards = cardDB.GetIndicesOfAllEquippedUnitsIncludingPlayer();

        numberOfUnits = Mathf.Min(Mathf.Min(charFaces.Length, unitCards.Length), pointers.Length);
        for (int i = 1; i < numberOfUnits; i++)
        {
            yield return new WaitForFixedUpdate();
            charFaces[i].transform.parent.gameObject.SetActive(true);
            charLevel[i].gameObject.SetActive(true);
            if (unitCards[i] != -1)
            {
                Sprite unitSprite = cardDB[unitCards[i]].cardPicture;
                charFaces[i].sprite = unitSprite;
                charLevel[i].text = "LV." + cardDB[unitCards[i]].currentLevel.ToString();
                pointers[i].characterImage.sprite = unitSprite;
                pointers[i].index = unitCards[i];
            }
        }
    }


    /// <summary>
    /// Only the troop of the current part is accepted, which forces troops to be placed in order.
    /// Picking it clears any hero selection.
    /// </summary>
    public void GetAiUnitReady(int _unit)
    {
        if (isPlayingDragBlockingTutorial)
        {
            return;
        }

        if(currentTutorialPartIndex == _unit)
        {
            numberOfAi = _unit;
            isAiReady = true;
            isPlayerReady = false;
            isForDragging = true;
        }
    }

    /// <summary>
    /// The hero can be picked only in the last part, after every troop.
    /// </summary>
    public void GetPlayerUnitReady()
    {
        if (isPlayingDragBlockingTutorial)
        {
            return;
        }

        if (currentTutorialPartIndex == (tutorialCanvases.Length - 1))
        {
            isPlayerReady = true;
            numberOfAi = -1;
            isAiReady = false;
            isForDragging = true;
        }
    }

    /// <summary>
    /// Projects the mouse to a world point at the camera's z and casts forward. With no map hit, it
    /// returns the point rayLength along the ray, so the pointer keeps following the cursor off the
    /// map.
    /// </summary>
    Vector3 CastRayNoTerrainDetection()
    {
        Vector3 mousePos = Input.mousePosition;
        mousePos.z = selfCam.transform.position.z;

        Vector3 origin = selfCam.ScreenToWorldPoint(mousePos);
        ray = new Ray(origin, selfCam.transform.forward);
        Vector3i hitPosition, hitFace;
        if (MapRayIntersection.Raycast(ServiceLocator.mapModel, ray, rayLength, out hitPosition, out hitFace, true).IsEmpty())
        {
            return origin + selfCam.transform.forward * rayLength;
        }
        return (Vector3)hitPosition;
    }

    /// <summary>
    /// Without a selected unit, it returns false. On a miss, it hides the dragged pointer and
    /// returns false. On a hit, it snaps the pointer to the PlaceUnitsSystem spawn point for its
    /// slot (0 for the hero, numberOfAi + 1 for a troop).
    /// </summary>
    bool CastRay()
    {
        if (isPlayerReady || isAiReady)
        {
            Vector3 mousePos = Input.mousePosition;
            mousePos.z = selfCam.transform.position.z;

            Vector3 origin = selfCam.ScreenToWorldPoint(mousePos);
            ray = new Ray(origin, selfCam.transform.forward);
            Vector3i hitPosition, hitFace;
            if (MapRayIntersection.Raycast(ServiceLocator.mapModel, ray, rayLength, out hitPosition, out hitFace, true).IsEmpty())
            {
                if (isPlayerReady)
                    pointers[0].gameObject.SetActive(false);
                if (isAiReady)
                    pointers[numberOfAi+1].gameObject.SetActive(false);

                return false;
            }

            Vector3 spawnPoint;
            if (isPlayerReady)
            {
                spawnPoint = placeSystem.GetSpawnPoint((Vector3)hitPosition, 0);
                pointers[0].gameObject.SetActive(true);
                pointers[0].ImageRectTransform.position = spawnPoint;

                CharacterSelectedBackground.color = Color.gray;
                CharacterSelectedText.color = Color.gray;
            }

            if (isAiReady)
            {
                spawnPoint = placeSystem.GetSpawnPoint((Vector3)hitPosition, numberOfAi + 1);
                pointers[numberOfAi + 1].gameObject.SetActive(true);
                pointers[numberOfAi + 1].ImageRectTransform.position = spawnPoint;
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Polls once per frame until ServiceLocator.map exists and is built. If the starting tutorial
    /// is off, no placement part is opened and the ending canvas shows at once.
    /// </summary>
    IEnumerator ShowFirstTutorial()
    {
        while (ServiceLocator.map == null)
        {
            yield return 0;
        }
        while (!ServiceLocator.map.isBuilt)
        {
            yield return 0;
        }

        if (showStartingTutorial)
        {
            isPlayingDragBlockingTutorial = true;
            startingTutorialCanvas.gameObject.SetActive(true);
            startingTutorialCanvas.FadeAndPlay();
            // Drags stay blocked for startingTutorialDuration seconds of frame time.
            float currentDuration = startingTutorialDuration;
            while(currentDuration > 0)
            {
                currentDuration -= Time.deltaTime;
                yield return 0;
            }

            startingTutorialCanvas.FadeAndStop();
            isPlayingDragBlockingTutorial = false;
            startingTutorialCanvas.gameObject.SetActive(false);
            StartPlacementUnitsTutorial();
        }
        else
        {
            StopTutorial();
        }
    }

    /// <summary>
    /// Opens part 0 (the first troop, or the hero when no troop part exists).
    /// </summary>
    void StartPlacementUnitsTutorial()
    {
        cardGlows[currentTutorialPartIndex].Image.enabled = true;
        cardGlows[currentTutorialPartIndex].Play();
        tutorialCanvases[currentTutorialPartIndex].gameObject.SetActive(true);
        tutorialCanvases[currentTutorialPartIndex].FadeAndPlay();
    }

    /// <summary>
    /// Closes the current part, then opens the next troop or, after the last one, the hero part.
    /// Example: 2 troops, a maximum of 3 and 4 glows: part 0 goes to 1; then 1 goes to 2, which is
    /// at least 2, so it jumps to 3.
    /// </summary>
    void AdvanceTutorial()
    {
        cardGlows[currentTutorialPartIndex].Image.enabled = false;
        cardGlows[currentTutorialPartIndex].Stop();

        tutorialCanvases[currentTutorialPartIndex].FadeAndStop();
        tutorialCanvases[currentTutorialPartIndex].gameObject.SetActive(false);

        currentTutorialPartIndex += 1;
        // Recounted from the card database on each call rather than read from numberOfUnits.
        int numOfUnits = Mathf.Min(cardDB.GetIndicesOfAllEquippedUnitsWithoutPlayer().Length, maxNumberOfAIs);
        if (currentTutorialPartIndex >= numOfUnits)
        {
            currentTutorialPartIndex = cardGlows.Length - 1;
        }

        // Keeps the next index inside cardGlows, the only array checked here.
        if (currentTutorialPartIndex < cardGlows.Length)
        {
            cardGlows[currentTutorialPartIndex].Image.enabled = true;
            cardGlows[currentTutorialPartIndex].Play();
            tutorialCanvases[currentTutorialPartIndex].gameObject.SetActive(true);
            tutorialCanvases[currentTutorialPartIndex].FadeAndPlay();
        }
    }

    /// <summary>
    /// A part is closed only when the starting tutorial ran, since otherwise none was opened. Drags
    /// then stay blocked until OnStartBattlePressed.
    /// </summary>
    void StopTutorial()
    {
        if (showStartingTutorial)
        {
            cardGlows[currentTutorialPartIndex].Image.enabled = false;
            cardGlows[currentTutorialPartIndex].Stop();
            tutorialCanvases[currentTutorialPartIndex].FadeAndStop();
            tutorialCanvases[currentTutorialPartIndex].gameObject.SetActive(false);
        }

        isPlayingDragBlockingTutorial = true;
        endingTutorialCanvas.gameObject.SetActive(true);
        endingTutorialCanvas.FadeAndPlay();
    }

    /// <summary>
    /// Removes the ending canvas without a fade, re-enables drags and reports the button to the
    /// tutorial manager.
    /// </summary>
    public void OnStartBattlePressed()
    {
        endingTutorialCanvas.Stop();
        endingTutorialCanvas.gameObject.SetActive(false);
        isPlayingDragBlockingTutorial = false;
        ServiceLocator.tutorialManager.TryToAdvanceTutorialWithAction(TutorialActions.PRESS_START_BATTLE_BUTTON);
    }

    void DebugRay() {
    }
    /// <summary>
    /// Runs each frame while a unit is selected. For the first 0.1 s a release counts as a tap and
    /// resets the drag. After that, the pointer follows the cursor, and a release places the unit
    /// if CastRay hits the map; otherwise it resets the drag.
    /// </summary>
    void DraggingAndSelectingPosition()
    {
        if (isForDragging)
        {
            HighlightSelectedUnit();
            if (numberOfAi >= 0)
            {
                // Hides the troop's selected background during the drag; it is shown again once
                // the troop is placed.
                charSelectedBG[numberOfAi].gameObject.SetActive(false);
            }

            if (timerForDragging > 0.1f)
            {
                if (isPlayerReady || isAiReady)
                {
                    if (isPlayerReady)
                    {
                        CharacterSelectedText.color = Color.white;
                        CharacterSelectedBackground.color = Color.white;
                        if (!pointers[0].gameObject.activeInHierarchy)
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

                    if (Input.GetMouseButtonUp(0))
                    {
                        if (CastRay())
                        {
                            timerForDragging = 0;
                            isForDragging = false;

                            if (numberOfAi >= 0)
                            {
                                // Clears the highlight material that HighlightSelectedUnit set.
                                charFaces[numberOfAi + 1].material = null;

                                charSelectedBG[numberOfAi].gameObject.SetActive(true);
                                highlightOfSelectableUnit.gameObject.SetActive(false);
                                ServiceLocator.tutorialManager.TryToAdvanceTutorialWithAction(TutorialActions.PLACE_UNIT);
                                // Reports before advancing, so the tutorial manager sees
                                // PLACE_UNIT before the next part opens.
                                AdvanceTutorial();
                            }
                            else
                            {
                                // Placing the hero ends placement: the ending canvas opens and the
                                // hero face turns grey.
                                StopTutorial();
                                charFaces[0].color = Color.gray;

                                ServiceLocator.tutorialManager.TryToAdvanceTutorialWithAction(TutorialActions.PLACE_PLAYER);
                            }
                        }
                        else
                        {
                            ResetDragging();
                        }
                    }
                }
            }
            else
            {
                timerForDragging += Time.deltaTime;
                //Reset things
                if (Input.GetMouseButtonUp(0))
                {
                    ResetDragging();
                }
            }
        }
    }

    /// <summary>
    /// The part index is unchanged, so the same unit can be picked again. A pointer hidden by
    /// CastRay on a miss stays hidden until it is dragged again.
    /// </summary>
    private void ResetDragging()
    {
        if (numberOfAi >= 0)
        {
            charFaces[numberOfAi + 1].material = null;
        }

        highlightOfSelectableUnit.gameObject.SetActive(false);

        isAiReady = false;
        isPlayerReady = false;
        numberOfAi = -10;
        timerForDragging = 0;
        isForDragging = false;
    }

    public void RandomizeUnitsNotPlaced()
    {
        Vector3 spawnPoint;

        // Fills only pointers that are still hidden, using the same index for the spawn slot: the
        // hero and troops 1 to numberOfUnits inclusive.
        for (int i = 0; i <= numberOfUnits; i++)
        {
            // Placed units keep their positions. Hidden pointers, including hero slot 0, get a
            // random point for their own slot.
            if (!pointers[i].gameObject.activeInHierarchy)
            {
                spawnPoint = placeSystem.GetRandomSpawnPoint(i);
                pointers[i].gameObject.SetActive(true);
                pointers[i].ImageRectTransform.position = spawnPoint;
            }
        }
        NoSelectables();
        isReadyToSpawn = true;
        return;
    }

    /// <summary>
    /// Unlike RandomizeUnitsNotPlaced, this overwrites placed positions too and leaves
    /// isReadyToSpawn unchanged.
    /// </summary>
    public void RandomizeUnits()
    {
        Vector3 spawnPoint;

        for (int i = 0; i <= numberOfUnits; i++)
        {
            spawnPoint = placeSystem.GetRandomSpawnPoint(i);
            pointers[i].gameObject.SetActive(true);
            pointers[i].ImageRectTransform.position = spawnPoint;
        }
        NoSelectables();
        return;
    }

    /// <summary>
    /// The hero branch returns first, so it wins if both flags are set.
    /// </summary>
    void HighlightSelectedUnit()
    {
        if (isPlayerReady)
        {
            if (!highlightOfSelectableUnit.gameObject.activeInHierarchy)
            {
                highlightOfSelectableUnit.gameObject.SetActive(true);
            }
            highlightOfSelectableUnit.position = charFaces[0].rectTransform.position;
            charFaces[0].material = noIndexMaterial;
            return;
        }

        if (isAiReady)
        {
            if (!highlightOfSelectableUnit.gameObject.activeInHierarchy)
            {
                highlightOfSelectableUnit.gameObject.SetActive(true);
            }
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

        for (int i = 0; i < pointers.Length; i++)
        {
            pointers[i].gameObject.SetActive(false);  
        }
    }

    /// <summary>
    /// ShutDown deactivates this object, but GetLocalUnitsData is a plain method and still runs
    /// afterwards.
    /// </summary>
    public void StartGameForTestingMaps()
    {
        RandomizeUnitsNotPlaced();
        ShutDown();
        if (Camera.main != null)
        {
            Camera.main.gameObject.SetActive(false);
        }
        ServiceLocator.screenManager.InvokeTransition(ScreenTransitionEvent.GamePlay, GetLocalUnitsData());
    }

    public void WaitingForOtherPlayer()
    {
        startBattleButton.SetActive(false);
    }

    /// <summary>
    /// Deactivating this object triggers OnDisable, which stops every coroutine here.
    /// </summary>
    public void ShutDown()
    {
        for (int i = 0; i < charactersToInstantiate.Length; i++)
        {
            charactersToInstantiate[i].SetActive(true);
        }

        Debug.Log("ShutDown Null?{" + this.gameObject + "}");
        this.gameObject.SetActive(false);
    }

    public CharacterSpawnData[] GetLocalUnitsData()
    {
        // The hero and the equipped units the tutorial placed: no more than there are pointers.
        numberOfUnits = Mathf.Min(cardDB.GetIndicesOfAllEquippedUnitsIncludingPlayer().Length, pointers.Length);
        CharacterSpawnData[] unitData = new CharacterSpawnData[numberOfUnits];

        for (int i = 0; i < numberOfUnits; i++)
        {
            int cardIndex = pointers[i].index;
            // Rounded, so the unit spawns at whole-number coordinates.
            unitData[i].position = pointers[i].ImageRectTransform.position.Rounded();
           
            Vector3 origin = MapUtils.GetMapCenter (ServiceLocator.mapModel);
            origin = new Vector3 (origin.x, unitData [i].position.y, origin.z);
            // Vector3.Angle gives 0 to 180 degrees between forward and the direction to the map
            // centre at the unit's height. Units east of the centre are mirrored to 360 minus that
            // angle. Example: a unit at x 10 with the centre at x 5 and equal z has an angle of
            // 90, which becomes 270.
            unitData[i].orientation = Vector3.Angle(origin - unitData[i].position, Vector3.forward);
            if (unitData[i].position.x > origin.x)
            {
                unitData[i].orientation = 360f - unitData[i].orientation;
            }
            unitData[i].cardIndex = cardIndex;

            if(cardIndex <= -1)
            {
                // Hero entries keep the pointer's negative, one-based hero (the one the tutorial
                // shows: hero card 3 gives -4) and use the player's level as the card level.
                unitData[i].cardLevel = ServiceLocator.SaveSystem.GetPlayerLevel();
            }
            else
            {
                unitData[i].cardLevel = cardDB[cardIndex].currentLevel;
            }
            unitData[i].team = Team.Local;
        }

        return unitData;
    }

    /// <summary>
    /// Once isReadyToSpawn is set, drag input is ignored for good, since nothing here clears it.
    /// </summary>
    void Update()
    {
        if (isReadyToSpawn)
        {
            return;
        }

        DraggingAndSelectingPosition();
    }


}
