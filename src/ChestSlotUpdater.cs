/*
 * Drives the display of one chest slot, reading its tier, status, level and the active-slot index
 * from the chest manager by slotIndex. UpdateChestUI picks one of four looks: empty, ready to
 * open, unlocking with a per-second countdown and price, or waiting to start. Session timer events
 * for "chestSlot" mark the unlocking slot as validated or ready. Until it is validated, the
 * countdown reads as connecting. Tapping the slot opens a ready chest directly or hands the slot
 * to ChestPopUp, which reads the state flags through the properties below.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ChestSlotUpdater : MonoBehaviour
{
    public int slotIndex;
    public ChestRelatedGameObjects[] chests;

    public GameObject emptySlot;

    public Image[] header, frame;
    public Color emptySlotColor;

    public Color startTimerHeaderColor, startTimerFrameColor;
    public Color unlockingHeaderColor, unlockingFrameColor;
    public Color readyToOpenHeaderColor, readyToOpenFrameColor;

    [Header("General references")]
    public Text chestLevel;

    [Header("StartTimer")]
    public Text startTimerTimer;
    public GameObject[] startTimerGOs;

    [Header("UnlockNow")]
    public Text unlockNowCost;
    public Text unlockNowTimer;
    public GameObject[] unlockNowGOs;

    [Header("ReadyToOpen")]
    public GameObject[] readyToOpenGOs;

    private ChestRarity currentRarity = ChestRarity.Free;
    /// <summary>
    /// isValidated is set only by OnTimerValidated and is never cleared here. isReady is cleared
    /// only after the chest has been opened.
    /// </summary>
    private bool isActiveChest, containsChest, isReady, isValidated;

    public ChestPopUp chestPopUp;
    public bool IsActiveChest { get { return isActiveChest; } }
    public bool ContainsChest { get { return containsChest; } }
    public bool IsReady { get { return isReady; } }

    public bool IsValidated { get { return isValidated; } }

    public ChestRarity CurrentRarity { get { return currentRarity; } }

    private void Awake()
    {
        // These are static events, so the matching unsubscribe in OnDestroy keeps destroyed slots
        // from receiving them.
        SessionManager.OnTimerValidated += OnTimerValidated;
        SessionManager.OnTimerFinished += OnTimerFinished;
    }

    private void OnEnable()
    {
        UpdateChestUI();
    }

    private void OnDisable()
    {
        // Only the unlocking slot has the repeating countdown running, because every other branch
        // of UpdateChestUI cancels it.
        if (containsChest == true)
        {
            if (isActiveChest == true)
                CancelInvoke("UpdateTimerAndCost");
        }
    }

    private void OnDestroy()
    {
        SessionManager.OnTimerValidated -= OnTimerValidated;
        SessionManager.OnTimerFinished -= OnTimerFinished;
    }

    public void SetColors(Color headerColor, Color frameColor)
    {
        for (int i = 0; i < header.Length; i++)
        {
            header[i].color = headerColor;
        }

        for (int i = 0; i < frame.Length; i++)
        {
            frame[i].color = frameColor;
        }
    }

    public void UpdateChestUI()
    {
        int[] currentSlotsTiers = ServiceLocator.chestManager.CurrentSlotsTiers;

        // If slotIndex is past the end of the tiers array, every group and chest model is hidden.
        // The state flags and emptySlot are left as they were.
        if (currentSlotsTiers.Length > slotIndex)
        {
            currentRarity = ChestRarity.Tier_1;
            // A negative tier means the slot is empty; otherwise the tier number is cast directly
            // to ChestRarity.
            containsChest = currentSlotsTiers[slotIndex] >= 0;

            emptySlot.SetActive(!containsChest);

            if (containsChest == true)
            {
                chestLevel.gameObject.SetActive(true);

                currentRarity = (ChestRarity)currentSlotsTiers[slotIndex];

                SwitchChest(true, currentRarity);

                int activeSlot = ServiceLocator.chestManager.ActiveSlotIndex;

                isActiveChest = activeSlot == slotIndex;

                // A status of 1 means ready. It is checked before the active-slot test, so a ready
                // chest never shows the countdown.
                if (ServiceLocator.chestManager.CurrentSlotsStatus[slotIndex] == 1)
                {
                    isReady = true;

                    SwitchGOs(true, readyToOpenGOs);
                    SwitchGOs(false, unlockNowGOs);
                    SwitchGOs(false, startTimerGOs);

                    chestLevel.gameObject.SetActive(true);

                    SetColors(readyToOpenHeaderColor, readyToOpenFrameColor);
                }
                else
                {
                    if (isActiveChest == true)
                    {
                        SetColors(unlockingHeaderColor, unlockingFrameColor);

                        SwitchGOs(false, readyToOpenGOs);
                        SwitchGOs(true, unlockNowGOs);
                        SwitchGOs(false, startTimerGOs);

                        chestLevel.gameObject.SetActive(false);

                        // Repeats each second while this slot is unlocking; the waiting and empty
                        // branches and OnDisable cancel it. A refresh replaces the running one.
                        CancelInvoke("UpdateTimerAndCost");
                        InvokeRepeating("UpdateTimerAndCost", 0, 1.0f);
                    }
                    else
                    {
                        SetColors(startTimerHeaderColor, startTimerFrameColor);

                        // The base duration becomes a time of day on a default DateTime, just as
                        // in ChestPopUp.
                        System.DateTime date = new System.DateTime();
                        date = date.AddSeconds(ServiceLocator.chestManager.GetChestBaseDuration(currentRarity));

                        startTimerTimer.text = date.ToStringWithHoursAndMinutes();

                        SwitchGOs(false, readyToOpenGOs);
                        SwitchGOs(false, unlockNowGOs);
                        SwitchGOs(true, startTimerGOs);

                        chestLevel.gameObject.SetActive(true);

                        CancelInvoke("UpdateTimerAndCost");
                    }
                }

                int[] playerLevels = ServiceLocator.chestManager.CurrentSlotsPlayerLevels;

                chestLevel.text = "Level " + playerLevels[slotIndex];
            }
            else
            {
                SetColors(emptySlotColor, emptySlotColor);

                CancelInvoke("UpdateTimerAndCost");

                SwitchChest(false, currentRarity);

                SwitchGOs(false, readyToOpenGOs);
                SwitchGOs(false, unlockNowGOs);
                SwitchGOs(false, startTimerGOs);

                chestLevel.gameObject.SetActive(false);
            }
        }
        else
        {
            SwitchChest(false, currentRarity);

            SwitchGOs(false, readyToOpenGOs);
            SwitchGOs(false, unlockNowGOs);
            SwitchGOs(false, startTimerGOs);

            chestLevel.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The text is written into startTimerTimer and then copied to unlockNowTimer, so both labels
    /// always match. The price uses this slot's rarity and the remaining seconds of the shared
    /// "chestSlot" timer.
    /// </summary>
    private void UpdateTimerAndCost()
    {
        if (containsChest == true)
        {
            if (isActiveChest == true)
            {
                if (isValidated == true)
                {
                    System.TimeSpan tSpan = ServiceLocator.sessionManager.GetTimerRemainingTime("chestSlot");

                    unlockNowCost.text = ServiceLocator.chestManager.GetChestFastOpenPrice(currentRarity, (int)tSpan.TotalSeconds).ToString();
                    startTimerTimer.text = tSpan.GetTimeSpanToDHMSString();
                }
                else
                {
                    startTimerTimer.text = "Connecting...";
                }

                unlockNowTimer.text = startTimerTimer.text;
            }
        }
    }

    /// <summary>
    /// When disabling, the bool overload of Switch is called and the rarity is ignored.
    /// </summary>
    private void SwitchChest(bool enable, ChestRarity rarity)
    {
        if (enable == true)
        {
            for (int i = 0; i < chests.Length; i++)
            {
                chests[i].Switch(rarity);
            }
        }
        else
        {
            for (int i = 0; i < chests.Length; i++)
            {
                chests[i].Switch(enable);
            }
        }
    }

    /// <summary>
    /// Only the unlocking slot reacts. Zero or fewer seconds left marks the chest ready and frees
    /// the active slot before UpdateChestUI rereads the status.
    /// </summary>
    private void OnTimerValidated(Timer timer)
    {
        if (timer.id == "chestSlot" && containsChest == true)
        {
            if (isActiveChest == true)
            {
                if (timer.secondsRemaining <= 0)
                {
                    isReady = true;
                    ServiceLocator.chestManager.FreeActiveSlotAndSetAsReady();
                }

                isValidated = true;
                UpdateChestUI();
            }
        }
    }

    /// <summary>
    /// Stops the countdown and switches straight to the ready colours and groups without rereading
    /// manager data.
    /// </summary>
    private void OnTimerFinished(string timerId)
    {
        if (timerId == "chestSlot" && containsChest == true)
        {
            if (isActiveChest == true)
            {
                CancelInvoke("UpdateTimerAndCost");

                isReady = true;
                ServiceLocator.chestManager.FreeActiveSlotAndSetAsReady();

                SetColors(readyToOpenHeaderColor, readyToOpenFrameColor);

                SwitchGOs(true, readyToOpenGOs);
                SwitchGOs(false, unlockNowGOs);
                SwitchGOs(false, startTimerGOs);
            }
        }
    }

    private void SwitchGOs(bool enable, GameObject[] array)
    {
        for (int i = 0; i < array.Length; i++)
        {
            array[i].SetActive(enable);
        }
    }

    /// <summary>
    /// A ready chest opens in both branches. The slot data is cleared and the local flags are reset
    /// before UpdateChestUI redraws the slot as empty. A chest that is not ready opens the popup
    /// instead.
    /// </summary>
    public void OnChestPressed()
    {
        if (containsChest == true)
        {
            if (isActiveChest == true && isValidated == true)
            {
                if (isReady == true)
                {
                    int[] playerLevels = ServiceLocator.chestManager.CurrentSlotsPlayerLevels;

                    Chest chest = ServiceLocator.chestManager.GetChest(currentRarity, playerLevels[slotIndex], ServiceLocator.cardDatabase.GetDeck(), true, ChestOrigin.Match);

                    ServiceLocator.chestOpeningUIManager.SwitchScreen(true, chest, true);
                    ServiceLocator.chestManager.SetChestSlotData(slotIndex, -1, -1, false);

                    containsChest = false;
                    isActiveChest = false;
                    isReady = false;

                    UpdateChestUI();
                }
                else
                {
                    chestPopUp.SwitchPopUp(true, this);
                }
            }
            else
            {
                if (isReady == true)
                {
                    int[] playerLevels = ServiceLocator.chestManager.CurrentSlotsPlayerLevels;

                    Chest chest = ServiceLocator.chestManager.GetChest(currentRarity, playerLevels[slotIndex], ServiceLocator.cardDatabase.GetDeck(), true, ChestOrigin.Match);

                    ServiceLocator.chestOpeningUIManager.SwitchScreen(true, chest, true);
                    ServiceLocator.chestManager.SetChestSlotData(slotIndex, -1, -1, false);

                    containsChest = false;
                    isActiveChest = false;
                    isReady = false;

                    UpdateChestUI();
                }
                else
                {
                    chestPopUp.SwitchPopUp(true, this);
                }
            }
        }
    }
}
