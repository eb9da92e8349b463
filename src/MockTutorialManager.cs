/*
 * Stands in for a TutorialManager when no tutorial runs. It reports no current step (null), no
 * action (NONE), no scene to load (-1) and no step index (-1). Networking, buttons, aiming,
 * moving, attacking, spells and dying are all allowed, while MustEndBattle and
 * MustFriendlyAIsOnlyIdle return false. Init and advance calls do nothing, so callers take their
 * non-tutorial paths.
 */
using UnityEngine;

public class MockTutorialManager : TutorialManager
{   
    public MockTutorialManager(){

    }
    public override void InitTutorialManager()
    {
        
    }

    public override bool IsTutorialGameplayRunning()
    {
        return false;
    }

    public override int GetTutorialSceneIndexToLoad()
    {
        return -1;
    }

    public override bool AllowNetworking()
    {
        return true;
    }

    public override void TryToAdvanceTutorialWithAction(TutorialActions actionPerformed)
    {
       
    }

    public override bool MustEndBattle()
    {
        return false;
    }

    /// <summary>
    /// Callers that read the step's fields must check for null first, as
    /// TutorialMenuManager.OnTutorialChanged does.
    /// </summary>
    public override TutorialStep GetCurrentTutorialStep()
    {
        return null;
    }

    public override int GetTutorialStepIndex(string stepName)
    {
        return -1;
    }

    public override bool IsButtonAllowed(string buttonId)
    {
        return true;
    }

    public override bool IsAimAllowed()
    {
        return true;
    }

    public override bool IsMoveAllowed()
    {
        return true;
    }

    public override TutorialActions GetCurrentTutorialAction()
    {
        return TutorialActions.NONE;
    }

    public override bool IsAttackAllowed()
    {
        return true;
    }

    public override bool IsCastingSpellsAllowed()
    {
        return true;
    }

    public override bool MustFriendlyAIsOnlyIdle()
    {
        return false;
    }

    public override bool IsAllowedToDieInThisTutorialStep()
    {
        return true;
    }
}
