using UnityEngine;

[CreateAssetMenu(
    fileName = "Load Test Decks Initializer",
    menuName = "Extenders/Initializer/Tests/Load Test Decks",
    order = 1)]
public class LoadTestDecksInitializer : UscxInitializer
{
    public override void Initialize(UnifiedSimulationController controller)
    {
        // Replaces the global card database with one built from the "TestDeck" resource. The
        // gameplay output then re-reads it from the service locator, so this assignment has to
        // come first.
        ServiceLocator.cardDatabase = new CardDatabase(resourceName: "TestDeck");
        controller.editorReferences.gameplayOutput.UpdateCardDataBaseFromServiceLocator();
    }
}
