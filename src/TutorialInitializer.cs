/*
 * Ensures a tutorial manager exists and switches it into tutorial gameplay.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "TutorialInitializer", menuName = "Extenders/Initializer/Tutorial Initializer", order = 1)]
public class TutorialInitializer : UscxInitializer
{
    public int tutorialNeededStep = 1;
    
    public override void Initialize(UnifiedSimulationController controller)
    {
        if (ServiceLocator.NeedsRealTutorialManager())
        {
            ServiceLocator.CreateRealTutorialManager();

            // A configured step is applied only to a newly created manager, and a negative value
            // leaves it at its own starting step.
            if (tutorialNeededStep >= 0)
            {
                ServiceLocator.tutorialManager.SetTutorialStep(tutorialNeededStep);
            }
        }

        ServiceLocator.tutorialManager.SetTutorialGameplay(true);
    }
}
