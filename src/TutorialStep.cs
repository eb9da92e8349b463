/// <summary>
/// One step of the tutorial, as listed in Resources "TutorialSteps": it is completed when
/// actionToComplete is reported. sceneIndex is the tutorial scene (index in
/// LookingForMatchPanel.tutorialSceneNames) the step is played in, or -1 for a menu step. The
/// other fields are what the step allows: aiming, moving, attacking and dying in a tutorial match,
/// whether the player's own units only idle, and the ids of the UI elements
/// (TutorialUIElement.elementID) that are usable ("Spells" for the spell buttons).
/// </summary>
[System.Serializable]
public class TutorialStep
{
    public string name;
    public TutorialActions actionToComplete;
    public int sceneIndex = -1;
    public bool allowAim;
    public bool allowMove;
    public bool allowAttack;
    public bool allowDying;
    public bool friendlyAIsOnlyIdle;
    public string[] allowedButtons = new string[0];
}
