/*
 * Fills the daily quest panel each time it is enabled. A completed quest shows a full bar and the
 * claim button, and an available quest shows its progress. Otherwise a countdown runs every second
 * until a quest becomes available, then the panel switches itself to the progress view. Claiming
 * hides the panel, builds a quest chest at the player's level, shows the chest screen and starts
 * the next quest.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DailyQuestsPopUp : MonoBehaviour
{
    public GameObject questInfo;
    public Text progress;
    public Image progressBar;

    public GameObject comeBack;
    public Text timer;

    public GameObject claimButton;

    public Text questDetails;

    private void OnEnable()
    {
        questDetails.text = ServiceLocator.questManager.QuestDetails();

        // Completion is checked before availability, so a finished quest always offers the claim
        // button.
        bool questComplete = ServiceLocator.questManager.IsCurrentQuestComplete();

        if (questComplete == true)
        {
            questInfo.SetActive(true);
            comeBack.SetActive(false);
            claimButton.SetActive(true);

            progressBar.fillAmount = 1f;
            progress.text = string.Format("{0}/{1}", ServiceLocator.questManager.GetCurrentQuestProgress(), ServiceLocator.questManager.GetCurrentQuestGoal());
        }
        else
        {
            bool isQuestAvailable = ServiceLocator.questManager.IsQuestAvailable();

            if (isQuestAvailable == true)
            {
                questInfo.SetActive(true);
                comeBack.SetActive(false);
                claimButton.SetActive(false);
                
                int currentProgress = ServiceLocator.questManager.GetCurrentQuestProgress();
                int goal = ServiceLocator.questManager.GetCurrentQuestGoal();
                
                // The fill is progress over goal; for example, 3 of 5 gives 0.6.
                progressBar.fillAmount = (float)currentProgress / (float)goal;
                progress.text = string.Format("{0}/{1}", currentProgress, goal);
            }
            else
            {
                questInfo.SetActive(false);
                comeBack.SetActive(true);

                // The repeat runs until UpdateTimer finds a quest available or OnDisable cancels
                // it.
                InvokeRepeating("UpdateTimer", 0, 1.0f);
            }
        }
    }

    private void OnDisable()
    {
        CancelInvoke("UpdateTimer");
    }

    private void UpdateTimer()
    {
        bool isQuestAvailable = ServiceLocator.questManager.IsQuestAvailable();

        if (isQuestAvailable == true)
        {
            int currentProgress = ServiceLocator.questManager.GetCurrentQuestProgress();
            int goal = ServiceLocator.questManager.GetCurrentQuestGoal();
            
            progressBar.fillAmount = (float)currentProgress / (float)goal;
            progress.text = string.Format("{0}/{1}", currentProgress, goal);

            CancelInvoke("UpdateTimer");

            questInfo.SetActive(true);
            comeBack.SetActive(false);
            claimButton.SetActive(false);
        }
        else
        {
            System.TimeSpan tSpan = ServiceLocator.sessionManager.GetTimerRemainingTime("quest");
            timer.text = tSpan.GetTimeSpanToDHMSString();
        }
    }
    
    public void OnClaimPressed()
    {
        // Hiding first triggers OnDisable, which cancels any countdown that is running.
        gameObject.SetActive(false);

        Chest chest = ServiceLocator.chestManager.GetChest(ChestRarity.Quest, ServiceLocator.SaveSystem.GetPlayerLevel(), ServiceLocator.cardDatabase.GetDeck(), true, ChestOrigin.Quest);

        ServiceLocator.chestOpeningUIManager.SwitchScreen(true, chest, true);

        ServiceLocator.questManager.StartNewQuest(false);
    }
}
