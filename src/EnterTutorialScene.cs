/*
 * Sets a tutorial as the target scene on the match panel found in Start, then runs its canvas
 * logic. If no panel exists, it does nothing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


public class EnterTutorialScene : MonoBehaviour
{
    private LookingForMatchPanel matchingPanel;

    private void Start()
    {
        matchingPanel = FindObjectOfType<LookingForMatchPanel>();
    }

    public void EnterTutorial(int tutorialNumber)
    {
        if (matchingPanel != null)
        {
            matchingPanel.SetTutorialAsTargetScene(tutorialNumber);
            matchingPanel.ManageLookingForMatchCanvas();
        }
    }
}
