using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs the first-time tutorial: an ordered list of steps spanning the menu and the three tutorial
/// scenes. A step is completed when its action is reported through TryToAdvanceTutorialWithAction;
/// every step change is saved and announced through OnTutorialChanged. Passing the last step marks
/// the tutorial as finished. Gameplay permissions (aim, move, attack, spells) open as the steps
/// that teach them are reached.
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

    protected List<TutorialStep> steps = new List<TutorialStep>();
    protected int currentStepIndex;
    protected bool isTutorialGameplayRunning;

    public virtual void InitTutorialManager()
    {
        steps = BuildSteps();
        currentStepIndex = ServiceLocator.SaveSystem.GetTutorialStep();
        // A tutorial match is never resumed half-way: a saved step inside a tutorial scene goes
        // back to the menu step that leads into that scene.
        while (currentStepIndex > 0 && currentStepIndex < steps.Count && steps[currentStepIndex].sceneIndex >= 0)
        {
            currentStepIndex--;
        }
    }

    static List<TutorialStep> BuildSteps()
    {
        List<TutorialStep> list = new List<TutorialStep>();
        AddSteps(list, "Menu1", -1, TutorialActions.GO_TO_MATCHMAKING);
        AddSteps(list, "Tutorial1", 0,
            TutorialActions.PRESS_START_BATTLE_BUTTON, TutorialActions.START_BATTLE,
            TutorialActions.SHOW_LOOK_TUTORIAL, TutorialActions.AIM, TutorialActions.HIDE_LOOK_TUTORIAL,
            TutorialActions.SHOW_MOVE_TUTORIAL, TutorialActions.MOVE, TutorialActions.HIDE_MOVE_TUTORIAL,
            TutorialActions.SHOW_SHOOT_TUTORIAL, TutorialActions.SHOOT, TutorialActions.HIDE_SHOOT_TUTORIAL,
            TutorialActions.SPAWN_TARGET_PRACTICE_UNITS,
            TutorialActions.SHOW_KILL_ALL_TUTORIAL, TutorialActions.KILL_AI, TutorialActions.HIDE_KILL_ALL_TUTORIAL,
            TutorialActions.END_BATTLE, TutorialActions.SHOW_WIN);
        AddSteps(list, "Menu2", -1,
            TutorialActions.SHOW_MAIN_MENU, TutorialActions.SHOW_HERO_SELECTION_TUTORIAL,
            TutorialActions.SHOW_SELECT_HERO_CARD_TUTORIAL, TutorialActions.GO_TO_MAINMENU,
            TutorialActions.GO_TO_MATCHMAKING);
        AddSteps(list, "Tutorial2", 1,
            TutorialActions.PLACE_UNIT, TutorialActions.PLACE_PLAYER, TutorialActions.PRESS_START_BATTLE_BUTTON,
            TutorialActions.START_BATTLE,
            TutorialActions.SHOW_SPELL_TUTORIAL, TutorialActions.CAST_SPELL, TutorialActions.HIDE_SPELL_TUTORIAL,
            TutorialActions.SHOW_SPELLS_EFFECT_TUTORIAL, TutorialActions.HIDE_SPELLS_EFFECT_TUTORIAL,
            TutorialActions.SPAWN_TARGET_PRACTICE_UNITS, TutorialActions.KILL_AI,
            TutorialActions.END_BATTLE, TutorialActions.SHOW_WIN);
        AddSteps(list, "Menu3", -1,
            TutorialActions.SHOW_MAIN_MENU, TutorialActions.SHOW_INVENTORY_SELECTION_TUTORIAL,
            TutorialActions.SHOW_TROOPS_SELECTION, TutorialActions.SELECT_LITTLE_BOMBER,
            TutorialActions.UPGRADE_LITTLE_BOMBER, TutorialActions.SELECT_USE_IN_BATTLE,
            TutorialActions.SWITCH_CARD_IN_DECK, TutorialActions.GO_TO_MATCHMAKING);
        AddSteps(list, "Tutorial3", 2,
            TutorialActions.PLACE_UNIT, TutorialActions.PLACE_PLAYER, TutorialActions.PRESS_START_BATTLE_BUTTON,
            TutorialActions.START_BATTLE,
            TutorialActions.SHOW_BULLETS_HURT_TUTORIAL, TutorialActions.HIDE_BULLETS_HURT_TUTORIAL,
            TutorialActions.SHOW_FINAL_MATCH_TUTORIAL, TutorialActions.HIDE_FINAL_MATCH_TUTORIAL,
            TutorialActions.WIN_OR_LOSE_MATCH, TutorialActions.END_BATTLE, TutorialActions.SHOW_RESULTS_SCREEN);
        AddSteps(list, "Menu4", -1,
            TutorialActions.SHOW_MAIN_MENU, TutorialActions.FINISH_TUTORIAL, TutorialActions.TURN_OFF_TUTORIAL);
        return list;
    }

    static void AddSteps(List<TutorialStep> list, string part, int sceneIndex, params TutorialActions[] actions)
    {
        for (int i = 0; i < actions.Length; i++)
        {
            list.Add(new TutorialStep(part + "." + actions[i], actions[i], sceneIndex));
        }
    }

    bool IsFinished()
    {
        return ServiceLocator.SaveSystem.IsTutorialCompleted() || currentStepIndex < 0 || currentStepIndex >= steps.Count;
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
        if (currentStepIndex + 1 >= steps.Count)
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
        for (int i = currentStepIndex; i < steps.Count; i++)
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
        for (int i = 0; i < steps.Count; i++)
        {
            if (steps[i].name == stepName)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// While the tutorial runs, a UI element is allowed when its id names the action of the current
    /// step or of an earlier step of the same part (menu visit or tutorial scene).
    /// </summary>
    public virtual bool IsButtonAllowed(string buttonId)
    {
        if (IsFinished())
        {
            return true;
        }
        int partStart = currentStepIndex;
        while (partStart > 0 && PartName(steps[partStart - 1]) == PartName(steps[currentStepIndex]))
        {
            partStart--;
        }
        for (int i = partStart; i <= currentStepIndex; i++)
        {
            if (steps[i].actionToComplete.ToString() == buttonId)
            {
                return true;
            }
        }
        return false;
    }

    static string PartName(TutorialStep step)
    {
        return step.name.Substring(0, step.name.IndexOf('.'));
    }

    bool IsReached(string stepName)
    {
        if (IsFinished() || !isTutorialGameplayRunning)
        {
            return true;
        }
        int index = GetTutorialStepIndex(stepName);
        return index >= 0 && currentStepIndex >= index;
    }

    public virtual bool IsAimAllowed()
    {
        return IsReached("Tutorial1.AIM");
    }

    public virtual bool IsMoveAllowed()
    {
        return IsReached("Tutorial1.MOVE");
    }

    public virtual bool IsAttackAllowed()
    {
        return IsReached("Tutorial1.SHOOT");
    }

    public virtual bool IsCastingSpellsAllowed()
    {
        return IsReached("Tutorial2.CAST_SPELL");
    }

    /// <summary>
    /// In the practice scenes (first and second tutorial) the player's own units only idle.
    /// </summary>
    public virtual bool MustFriendlyAIsOnlyIdle()
    {
        TutorialStep step = GetCurrentTutorialStep();
        return isTutorialGameplayRunning && step != null && step.sceneIndex >= 0 && step.sceneIndex < 2;
    }

    /// <summary>
    /// The player cannot die in the practice scenes; in the final tutorial match he can.
    /// </summary>
    public virtual bool IsAllowedToDieInThisTutorialStep()
    {
        TutorialStep step = GetCurrentTutorialStep();
        return !isTutorialGameplayRunning || step == null || step.sceneIndex < 0 || step.sceneIndex >= 2;
    }
}
