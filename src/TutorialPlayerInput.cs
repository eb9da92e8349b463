/// <summary>
/// Filters a wrapped input source for the tutorial: each step's input is copied, then aiming,
/// movement with jump, shooting and spells are cleared when the tutorial manager disallows them,
/// and reported as tutorial actions when allowed and used.
/// </summary>
public class TutorialPlayerInput : IInputSource
{
    readonly IInputSource realInputSource;

    public TutorialPlayerInput(IInputSource _realInputSource)
    {
        realInputSource = _realInputSource;
    }

    public PlayerInput GetInput(int step)
    {
        // Copied so that clearing fields leaves the wrapped source's object unchanged.
        PlayerInput result = new PlayerInput(realInputSource.GetInput(step));

        if (!ServiceLocator.tutorialManager.IsAimAllowed())
        {
            result.hAxisLook = 0;
            result.vAxisLook = 0;
        }
        else if (result.hAxisLook > 0.2f || result.hAxisLook < -0.2f)
        {
            // Counts as aiming only when both look axes pass ±0.2; e.g. h 0.5 with v 0.1 reports
            // nothing.
            if(result.vAxisLook > 0.2f || result.vAxisLook < -0.2f)
                ServiceLocator.tutorialManager.TryToAdvanceTutorialWithAction(TutorialActions.AIM);           
        }

        if (!ServiceLocator.tutorialManager.IsMoveAllowed())
        {
            result.hAxis = 0;
            result.vAxis = 0;
            result.jump = false;
        }
        else if(result.hAxis > 0.2f || result.hAxis < -0.2f)
        {
            if(result.vAxis > 0.2f || result.vAxis < -0.2f)
                ServiceLocator.tutorialManager.TryToAdvanceTutorialWithAction(TutorialActions.MOVE);
        }

        if (!ServiceLocator.tutorialManager.IsAttackAllowed())
        {
            result.shoot = false;
        }
        else if(result.shoot)
            ServiceLocator.tutorialManager.TryToAdvanceTutorialWithAction(TutorialActions.SHOOT);

        // Spells are gated by the same attack permission as shooting.
        if (!ServiceLocator.tutorialManager.IsAttackAllowed())
        {
            result.spell = SpellType.None;
        }
        else if(result.spell != SpellType.None)
            ServiceLocator.tutorialManager.TryToAdvanceTutorialWithAction(TutorialActions.CAST_SPELL);

        return result;
    }
}
