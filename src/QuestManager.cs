using UnityEngine;

/// <summary>
/// Manages missions to be completed by the player.
/// </summary>
public class QuestManager : MonoBehaviour
{   
   
    /// <summary>
    /// Static. Listeners get progress, goal and completion after every save.
    /// </summary>
    public static QuestChanged OnQuestChanged;

    private int questProgress;
    private int currentQuestLevel;
    private bool isQuestAvailable;
                
    /// <summary>
    /// The level from which is player's turn to win a match in order to get progress on quest.
    /// </summary>    
    public int levelToAskForPlayerWins = 4;

    /// <summary>
    /// How many matches does the player need to play in order to complete the quest.
    /// </summary>
    public int matchesToPlay = 5;

    /// <summary>
    /// How many matches does the player need to win wait complete the quest.
    /// </summary>
    public int matchesToWin = 5;


    private void Awake()
    {
        // The first instance registers itself. Duplicates are destroyed before subscribing, so
        // each session or timer event is handled once.
        if (!ServiceLocator.HasQuestManager())
        {
            ServiceLocator.questManager = this;            
            DontDestroyOnLoad(gameObject);

            SessionManager.OnSessionValidated += OnSessionValidated;
            SessionManager.OnTimerFinished += OnTimerDone;
            SessionManager.OnTimerValidated += OnTimerValidated;
        }
        else
        {
            Destroy(gameObject);
        }
    }    
       
    /// <summary>
    /// Loads saved data of quest.
    /// </summary>    
    private void Load()
    {
       // Quest fields hold real values only after OnSessionValidated has loaded or created them.
       questProgress = ServiceLocator.SaveSystem.GetQuestProgress(out currentQuestLevel, out isQuestAvailable);

        Debug.LogFormat("Loading quest=> progress:{0} level:{1} available:{2} ", questProgress, currentQuestLevel, isQuestAvailable);
    }

    /// <summary>
    /// Saves all data and reports quest statistics if needed.
    /// </summary>
    private void SaveAndReport()
    {
        Debug.LogFormat("Saving quest=> progress:{0} level:{1} available:{2} ", questProgress, currentQuestLevel, isQuestAvailable);

        // Save state.
        ServiceLocator.SaveSystem.SetQuestProgress(questProgress, currentQuestLevel, isQuestAvailable);

        // If wanted report about the state of the quest to anyone whos asked about this.
        if(OnQuestChanged != null)
        {
            OnQuestChanged.Invoke(questProgress, GetCurrentQuestGoal(), IsCurrentQuestComplete());
        }
    }

    /// <summary>
    /// Reports a completed match by the player. Based on victory state may increase quest progress.
    /// </summary>
    /// <param name="playerWon">Did the player won the match? true or false.</param>
    public void ReportPlayerMatch(bool playerWon)
    {
        Debug.LogFormat("Reporting PlayerMatch=> Won:{0} level:{1} available:{2} currentProgress:{3}", playerWon, currentQuestLevel, isQuestAvailable, questProgress);

        // Matches reported while no quest is available are neither counted nor saved.
        if (isQuestAvailable)
        {
            // Quest levels less than 4 should only play matches.
            if (currentQuestLevel < levelToAskForPlayerWins)
            {
                // Count the played match.
                questProgress++;

                // Limit the limit.
                if (questProgress > matchesToPlay)
                {
                    questProgress = matchesToPlay;
                }

                SaveAndReport();
            }
            else // Quest levels larger than 3 should also win the match.
            {
                // Only winned matches count towards the quest.
                if (playerWon)
                {
                    questProgress++;

                    // Limit the limit.
                    if (questProgress > matchesToWin)
                    {
                        questProgress = matchesToWin;
                    }

                    SaveAndReport();
                }
            }
        }
    }

    /// <summary>
    /// Gets the description of currently active quest.
    /// </summary>
    /// <returns>The description.</returns>
    public string QuestDetails()
    {
        // The threshold test must match the one in IsCurrentQuestComplete and GetCurrentQuestGoal.
        if(currentQuestLevel < levelToAskForPlayerWins) 
        {
            return string.Format("Play {0} matches.", GetCurrentQuestGoal());
        }
        else
        {
            return string.Format("Win {0} matches.", GetCurrentQuestGoal());
        }
    }

    /// <summary>
    /// Starts a new quest.
    /// </summary>
    /// <param name="makeTheQuestAvailable">If true then a quest will become available to accept by the player. Launching it will start ticking it down.</param>
    public void StartNewQuest(bool makeTheQuestAvailable)
    {
        Debug.Log("Starting NEW quest, as available: " + makeTheQuestAvailable);
        // Progress always resets. The level is refreshed only when the quest becomes available, so
        // an unavailable quest keeps its previous level.
        questProgress = 0;

        if (makeTheQuestAvailable)
        {
            currentQuestLevel = ServiceLocator.SaveSystem.GetPlayerLevel();
        }

        isQuestAvailable = makeTheQuestAvailable;

        // Make it wait.
        ServiceLocator.sessionManager.ResetTimerWithNewDuration("quest", ServiceLocator.sessionManager.GetQuestNewDuration(), true);

        SaveAndReport();
    }

    /// <summary>
    /// Records when session has been validated.
    /// </summary>
    /// <param name="isFirstSessionOfAll">True if it is first session from all,false in other case.</param>
    private void OnSessionValidated(bool isFirstSessionOfAll)
    {
        // The first session creates a quest without starting the timer.
        if (isFirstSessionOfAll)
        {
            // First Session ever, create a new quest and make it available.
            questProgress = 0;
            currentQuestLevel = ServiceLocator.SaveSystem.GetPlayerLevel();
            isQuestAvailable = true;
            
            // Save
            SaveAndReport();
        }
        else
        {
            // Load quest data so that we can use questDetails and avoid null refs.
            Load();
        }
    }

    /// <summary>
    /// Method used for state checking of timer.
    /// </summary>
    /// <param name="timerId">The timer ID</param>
    private void OnTimerDone(string timerId)
    {
        if(timerId == "quest")
        {
            Debug.Log("Quest timer is done and quest is complete: " + IsCurrentQuestComplete());

            // In some situations if the timer is not done, no need to make a new available quest.
            if (!IsCurrentQuestComplete())
            {
                StartNewQuest(true);
            }            
        }
    }

    /// <summary>
    /// Make a clean decision about 1)if the quest is ready and 2)if the timer finished and the quest is not completed to create a new one.
    /// </summary>
    /// <param name="timer">The timer result</param>
    private void OnTimerValidated(Timer timer)
    {
        if(timer.id == "quest")
        {
            Debug.LogFormat("Quest timer is validated with seconds:{0} and quest is !complete: {1} !isAvailable:{2}", timer.secondsRemaining, !IsCurrentQuestComplete(), !isQuestAvailable);

            // On an expired timer, an unavailable quest or an incomplete available one is
            // replaced. An available completed quest stays.
            if(timer.secondsRemaining <= 0)
            {
                if (!isQuestAvailable)
                {
                    Debug.Log("Quest Not available yet, will start new quest.");
                    StartNewQuest(true);
                }
                else if (!IsCurrentQuestComplete())
                {
                    Debug.Log("Quest Is available but was not completed,so now will reset quest.");
                    StartNewQuest(true);
                }
            }
        }        
    }

    #region STATE_METHODS

    /// <summary>
    /// Checks if the current quest has been completed.
    /// </summary>    
    public bool IsCurrentQuestComplete()
    {
        if (currentQuestLevel < levelToAskForPlayerWins)
        {
            return questProgress >= matchesToPlay;
        }
        else
        {
            return questProgress >= matchesToWin;
        }
    }

    /// <summary>
    /// Gets the target number required to be reached by user in order to complete the quest.
    /// </summary>
    /// <returns>The target(number of matches to play or win depending on level).</returns>
    public int GetCurrentQuestGoal()
    {
        if (currentQuestLevel < levelToAskForPlayerWins)
        {
            return matchesToPlay;
        }
        else
        {
            return matchesToWin;
        }
    }

    /// <summary>
    /// Gets the quest progress amoung of number and type.
    /// </summary>
    /// <returns>The progress</returns>
    public int GetCurrentQuestProgress()
    {
        return questProgress;
    }

    /// <summary>
    /// Is the quest ready to be accepted by player.
    /// </summary>
    /// <returns>True if quest can be accepted,false in other case.</returns>
    public bool IsQuestAvailable()
    {
        return isQuestAvailable;
    }

    #endregion

    /// <summary>
    /// Arguments are passed in the order progress, goal, completed.
    /// </summary>
    public delegate void QuestChanged(int newProgress, int newGoal, bool isCompleted);

    /// <summary>
    /// Resets the quest manager.
    /// </summary>
    public void Reset()
    {        
        // Leaves no available quest but still restarts the timer. Unity also calls a MonoBehaviour
        // method with this name in the editor when the component is added or reset.
        StartNewQuest(false);
    }		
}
