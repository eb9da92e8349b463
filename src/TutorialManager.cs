using System;
using UnityEngine;

/// <summary>
/// Runs the first-time tutorial: the ordered steps of Resources "TutorialSteps" span the menu and
/// the three tutorial scenes. A step is completed when its action is reported through
/// TryToAdvanceTutorialWithAction; every step change is saved and announced through
/// OnTutorialChanged, and passing the last step marks the tutorial as finished. What a tutorial
/// match allows (aim, move, attack, dying) and which UI elements are usable is read from
/// the current step.
/// </summary>
public class TutorialManager : MonoBehaviour
{
    public static event Action OnTutorialChanged;
    public static event Action OnTutorialFinished;

    /// <summary>
    /// Enemy flagged as fake player in the current tutorial match, if any (set by the tutorial updater).
    /// </summary>
    public static GoapAgent currentFakePlayer;
    public static SpellType specificSpellTypeAllowed;

    public GameObject skipButton;

    public TutorialStep[] steps = new TutorialStep[0];
    protected int currentStepIndex;
    protected bool isTutorialGameplayRunning;

    public virtual void InitTutorialManager()
    {
        JsonUtility.FromJsonOverwrite(Resources.Load<TextAsset>("TutorialSteps").text, this);
        currentStepIndex = ServiceLocator.SaveSystem.GetTutorialStep();
        // A saved step resumes at the start of its part: a menu visit starts over (the menu reports its first step,
        // SHOW_MAIN_MENU, once it has started), and a tutorial match goes back to the menu step that leads into it.
        while (currentStepIndex > 0 && currentStepIndex < steps.Length && PartOf(currentStepIndex - 1) == PartOf(currentStepIndex))
        {
            currentStepIndex--;
        }
        if (currentStepIndex > 0 && currentStepIndex < steps.Length && steps[currentStepIndex].sceneIndex >= 0)
        {
            currentStepIndex--;
        }
    }

    /// <summary>
    /// The part a step belongs to: its name up to the dot ("Menu2", "Tutorial1").
    /// </summary>
    string PartOf(int stepIndex)
    {
        string name = steps[stepIndex].name;
        return name.Substring(0, name.IndexOf('.'));
    }

    bool IsFinished()
    {
        return ServiceLocator.SaveSystem.IsTutorialCompleted() || currentStepIndex < 0 || currentStepIndex >= steps.Length;
    }

    public virtual TutorialStep GetCurrentTutorialStep()
    {
        if (IsFinished())
        {
            return null;
        }
        return steps[currentStepIndex];
    }

    public virtual TutorialActions GetCurrentTutorialAction()
    {
        TutorialStep step = GetCurrentTutorialStep();
        return step == null ? TutorialActions.NONE : step.actionToComplete;
    }

    /// <summary>
    /// Only the action of the current step advances the tutorial; any other report is ignored.
    /// </summary>
    public virtual void TryToAdvanceTutorialWithAction(TutorialActions actionPerformed)
    {
        TutorialStep step = GetCurrentTutorialStep();
        if (step == null || step.actionToComplete != actionPerformed)
        {
            return;
        }
        Debug.LogFormat("Tutorial step {0} completed", step.name);
        if (currentStepIndex + 1 >= steps.Length)
        {
            SetTutorialAsFinished();
            return;
        }
        SetTutorialStep(currentStepIndex + 1);
    }

    public void SetTutorialStep(int step)
    {
        currentStepIndex = step;
        ServiceLocator.SaveSystem.SaveTutorialStep(step);
        BroadcastUpdate();
    }

    public void SetTutorialAsFinished()
    {
        ServiceLocator.SaveSystem.SetTutorialAsCompleted();
        if (OnTutorialFinished != null)
        {
            OnTutorialFinished();
        }
    }

    public void SetTutorialGameplay(bool running)
    {
        isTutorialGameplayRunning = running;
    }

    public void BroadcastUpdate()
    {
        if (OnTutorialChanged != null)
        {
            OnTutorialChanged();
        }
    }

    public virtual bool IsTutorialGameplayRunning()
    {
        return isTutorialGameplayRunning;
    }

    /// <summary>
    /// Index in LookingForMatchPanel.tutorialSceneNames of the next tutorial scene, from the current
    /// step on; -1 when no tutorial scene is left.
    /// </summary>
    public virtual int GetTutorialSceneIndexToLoad()
    {
        if (IsFinished())
        {
            return -1;
        }
        for (int i = currentStepIndex; i < steps.Length; i++)
        {
            if (steps[i].sceneIndex >= 0)
            {
                return steps[i].sceneIndex;
            }
        }
        return -1;
    }

    /// <summary>
    /// The tutorial is played offline; networking is allowed once it is completed.
    /// </summary>
    public virtual bool AllowNetworking()
    {
        return ServiceLocator.SaveSystem.IsTutorialCompleted();
    }

    public virtual bool MustEndBattle()
    {
        return GetCurrentTutorialAction() == TutorialActions.END_BATTLE;
    }

    /// <summary>
    /// Index of the step with that name ("Tutorial1.AIM"), or -1.
    /// </summary>
    public virtual int GetTutorialStepIndex(string stepName)
    {
        for (int i = 0; i < steps.Length; i++)
        {
            if (steps[i].name == stepName)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// While the tutorial runs, a UI element is usable only when the current step lists its id. A spell's
    /// button has the spell's name for id and is usable in a step that lists "Spells", if the tutorial
    /// match allows that spell (specificSpellTypeAllowed; None allows any).
    /// </summary>
    public virtual bool IsButtonAllowed(string buttonId)
    {
        TutorialStep step = GetCurrentTutorialStep();
        SpellType spell;
        return step == null || Array.IndexOf(step.allowedButtons, buttonId) >= 0
            || Array.IndexOf(step.allowedButtons, "Spells") >= 0 && Enum.TryParse(buttonId, out spell)
            && (specificSpellTypeAllowed == SpellType.None || spell == specificSpellTypeAllowed);
    }

    /// <summary>
    /// Outside a tutorial match (and once the tutorial is over) nothing is restricted.
    /// </summary>
    TutorialStep GameplayStep()
    {
        return isTutorialGameplayRunning ? GetCurrentTutorialStep() : null;
    }

    public virtual bool IsAimAllowed()
    {
        TutorialStep step = GameplayStep();
        return step == null || step.allowAim;
    }

    public virtual bool IsMoveAllowed()
    {
        TutorialStep step = GameplayStep();
        return step == null || step.allowMove;
    }

    public virtual bool IsAttackAllowed()
    {
        TutorialStep step = GameplayStep();
        return step == null || step.allowAttack;
    }

    /// <summary>
    /// Whether the step lets the spell buttons be used (each button asks IsButtonAllowed for its spell;
    /// no job asks this, MockTutorialManager overrides it).
    /// </summary>
    public virtual bool IsCastingSpellsAllowed()
    {
        return IsButtonAllowed("Spells");
    }

    public virtual bool MustFriendlyAIsOnlyIdle()
    {
        TutorialStep step = GameplayStep();
        return step != null && step.friendlyAIsOnlyIdle;
    }

    public virtual bool IsAllowedToDieInThisTutorialStep()
    {
        TutorialStep step = GameplayStep();
        return step == null || step.allowDying;
    }
}
