using Assets.Scripts.Initializers;
using UnityEngine;


/// <summary>
/// This class acts as if you are trying to add in extra steppable objects to the simulation.
/// Here as a simple integer stepper, which will add on an integer to the current count
/// </summary>
[CreateAssetMenu(fileName = "InitializerWithIntSteppers", menuName = "Extenders/Initializer/Tests/Initialise With IntSteppers", order = 1)]
public class InitializerWithIntSteppers : UscxInitializer
{
    /// <summary>
    /// Adds in the stepper to initialize with the simulation
    /// </summary>
    /// <param name="controller"> Simulation Controller we're going to add steps to</param>
    public override void Initialize(UnifiedSimulationController controller)
    {
        // Get simulation
        Simulation sim = controller.sim;

        // Initialize
        Debug.Log("Adding two int steppers to the simulation");

        // Two steppers with different start values are added, so their stepping can be told apart
        // in the simulation.
        sim.objectsToStep.Add(
            new IntStepper()
            {
                value = 47
            }
        );

        sim.objectsToStep.Add(
            new IntStepper()
            {
                value = -1000
            }
        );
    }
}
