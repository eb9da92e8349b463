/*
 * Shows a details panel for one chest slot and refreshes its cost and timer text every second
 * while it is open. A slot opens it with SwitchPopUp(true, slot). The slot is kept in
 * currentSlotUpdater, which the refresh and the button handler both read. Its button either spends
 * medals to open the unlocking chest at once, starts this slot's timer when no slot is unlocking,
 * or spends medals to deliver the unlocking chest and start this one. Closing goes through
 * SwitchPopUp(false, null), which also stops the repeating refresh.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ChestPopUp : MonoBehaviour
{
    public ChestRelatedGameObjects[] chests;
    public GameObject remainingHours, otherChest, unlockNow, startUnlocking;
    public Text goldAmount, cardsAmount, chestType, timer, cost;
    private ChestSlotUpdater currentSlotUpdater;

    public GameObject noMedalsPopUp;

    /// <summary>
    /// With enable false the slot reference is cleared to null, so any refresh still queued does
    /// nothing.
    /// </summary>
    public void SwitchPopUp(bool enable, ChestSlotUpdater slot)
    {
        currentSlotUpdater = slot;

        if (enable == true)
        {
            // An ActiveSlotIndex of -1 means no slot is counting down; every toggle below depends
            // on this flag.
            bool taskingChest = ServiceLocator.chestManager.ActiveSlotIndex != -1;

            // If no slot is unlocking, the hours line and the start button show, and the cost and
            // unlock-now button are hidden. If another slot is unlocking and this one is waiting,
            // the other-chest notice, the cost and unlock-now show, and the hours line is hidden.
            otherChest.SetActive(!currentSlotUpdater.IsActiveChest && taskingChest);
            remainingHours.SetActive(currentSlotUpdater.IsActiveChest || !taskingChest);
            cost.gameObject.SetActive(taskingChest);

            unlockNow.SetActive(taskingChest);
            startUnlocking.SetActive(!taskingChest);

            SwitchChest(currentSlotUpdater.CurrentRarity);

            int[] playerLevels = ServiceLocator.chestManager.CurrentSlotsPlayerLevels;

            // Levels are stored per slot, so the slot's index picks the player level used for the
            // gold range and card count.
            goldAmount.text = ServiceLocator.chestManager.GetGoldRange(currentSlotUpdater.CurrentRarity, playerLevels[currentSlotUpdater.slotIndex]);
            cardsAmount.text = "x" + ServiceLocator.chestManager.GetNumberOfCards(currentSlotUpdater.CurrentRarity, playerLevels[currentSlotUpdater.slotIndex]);
            chestType.text = ServiceLocator.chestManager.GetChestName(currentSlotUpdater.CurrentRarity);

            gameObject.SetActive(true);

            // Refreshes once a second, starting at once; CancelInvoke in the hide branch is the
            // only thing that stops it. Showing it again replaces the running one.
            CancelInvoke("UpdateCostAndTime");
            InvokeRepeating("UpdateCostAndTime", 0, 1.0f);
        }
        else
        {
            CancelInvoke("UpdateCostAndTime");
            gameObject.SetActive(false);
        }
    }

    private void SwitchChest(ChestRarity rarity)
    {
        for (int i = 0; i < chests.Length; i++)
        {
            chests[i].Switch(rarity);
        }
    }

    /// <summary>
    /// If this slot's chest is unlocking and its timer is validated, the cost is priced from the
    /// remaining seconds of the shared "chestSlot" timer; if not validated, placeholder text shows.
    /// A waiting chest shows its base duration, and its cost is priced from the unlocking chest's
    /// remaining time.
    /// </summary>
    private void UpdateCostAndTime()
    {
        if (currentSlotUpdater != null && currentSlotUpdater.ContainsChest == true)
        {
            if (currentSlotUpdater.IsActiveChest == true)
            {
                if (currentSlotUpdater.IsValidated == true)
                {
                    System.TimeSpan tSpan = ServiceLocator.sessionManager.GetTimerRemainingTime("chestSlot");

                    cost.text = ServiceLocator.chestManager.GetActiveChestFastOpenPrice((int)tSpan.TotalSeconds).ToString();
                    timer.text = tSpan.GetTimeSpanToDHMSString();
                }
                else
                {
                    cost.text = "Calculating...";
                    timer.text = "Connecting...";
                }
            }
            else
            {
                // A default DateTime starts at midnight, so adding the base duration turns it into
                // a time of day. For example, 10800 seconds gives 03:00. Durations of a day or
                // more roll over into the date part.
                System.DateTime date = new System.DateTime();
                date = date.AddSeconds(ServiceLocator.chestManager.GetChestBaseDuration(currentSlotUpdater.CurrentRarity));

                timer.text = date.ToStringWithHoursAndMinutes();

                System.TimeSpan tSpan = ServiceLocator.sessionManager.GetTimerRemainingTime("chestSlot");

                cost.text = ServiceLocator.chestManager.GetActiveChestFastOpenPrice((int)tSpan.TotalSeconds).ToString();
            }
        }
    }

    /// <summary>
    /// The price is computed once from the current remaining seconds, and both paid branches below
    /// use that same figure.
    /// </summary>
    public void OnOpenNowPressed()
    {
        if (currentSlotUpdater != null && currentSlotUpdater.ContainsChest == true)
        {
            System.TimeSpan tSpan = ServiceLocator.sessionManager.GetTimerRemainingTime("chestSlot");

            int coins = ServiceLocator.chestManager.GetActiveChestFastOpenPrice((int)tSpan.TotalSeconds);

            if (currentSlotUpdater.IsActiveChest == true && currentSlotUpdater.IsValidated == true)
            {
                if (coins <= ServiceLocator.SaveSystem.GetMedals())
                {
                    int[] playerLevels = ServiceLocator.chestManager.CurrentSlotsPlayerLevels;

                    Chest chest = ServiceLocator.chestManager.GetChest(currentSlotUpdater.CurrentRarity, playerLevels[currentSlotUpdater.slotIndex], ServiceLocator.cardDatabase.GetDeck(), true, ChestOrigin.Match);

                    ServiceLocator.chestOpeningUIManager.SwitchScreen(true, chest, true);
                    // Writing -1 for tier and level empties the slot, because UpdateChestUI treats
                    // a negative tier as empty.
                    ServiceLocator.chestManager.SetChestSlotData(currentSlotUpdater.slotIndex, -1, -1, false);

                    currentSlotUpdater.UpdateChestUI();
                    SwitchPopUp(false, null);

                    // Medals are taken only after the chest screen has opened and the slot has
                    // been cleared. The amount is passed as a negative change.
                    ServiceLocator.SaveSystem.SaveMedals(-coins);
                    MainMenuV2.UpdateUI();
                }
                else
                {
                    noMedalsPopUp.SetActive(true);
                }
            }
            else
            {
                // Starting a timer costs nothing when no slot is unlocking.
                if (ServiceLocator.chestManager.ActiveSlotIndex == -1)
                {
                    ServiceLocator.chestManager.StartSlotChestTimer(currentSlotUpdater.slotIndex);

                    currentSlotUpdater.UpdateChestUI();
                    SwitchPopUp(false, null);
                }
                else
                {
                    if (coins <= ServiceLocator.SaveSystem.GetMedals())
                    {
                        // If delivery returns false, nothing else happens: no medals are taken and
                        // the popup stays open.
                        if (ServiceLocator.chestManager.DeliverCurrentlyActiveChest() == true)
                        {
                            ServiceLocator.chestManager.StartSlotChestTimer(currentSlotUpdater.slotIndex);

                            currentSlotUpdater.UpdateChestUI();
                            SwitchPopUp(false, null);

                            ServiceLocator.SaveSystem.SaveMedals(-coins);
                            MainMenuV2.UpdateUI();
                        }
                    }
                    else
                    {
                        noMedalsPopUp.SetActive(true);
                    }
                }
            }
        }
    }

    public void HidePopUp()
    {
        SwitchPopUp(false, null);
    }
}
