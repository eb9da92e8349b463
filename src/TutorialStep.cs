/// <summary>
/// One step of the tutorial: it is completed when actionToComplete is reported. sceneIndex is the
/// tutorial scene (index in LookingForMatchPanel.tutorialSceneNames) the step is played in, or -1
/// for a menu step.
/// </summary>
[System.Serializable]
public class TutorialStep
{
    public string name;
    public TutorialActions actionToComplete;
    public int sceneIndex = -1;

    public TutorialStep(string _name, TutorialActions _actionToComplete, int _sceneIndex)
    {
        name = _name;
        actionToComplete = _actionToComplete;
        sceneIndex = _sceneIndex;
    }
}
