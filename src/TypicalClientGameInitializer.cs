/*
 * Makes sure a connection manager exists, then runs a coroutine on it that waits for a match
 * finder ready to create or join a match. Once ready, it builds the network client game, publishes
 * it to the service locator and starts joining or creating a room.
 */
using UnityEngine;
using System.Collections;

[CreateAssetMenu(fileName = "TypicalClientGameInitializer", menuName = "Extenders/Initializer/Typical Client Game Initializer", order = 1)]
public class TypicalClientGameInitializer : UscxInitializer
{
    
    public ConnectionManager managerPrefab;
    
    public bool isReady()
    {
        if(ServiceLocator.connectionManager != null && ServiceLocator.connectionManager.GetMatchFinder()  != null)
        {
            return ServiceLocator.connectionManager.GetMatchFinder().IsOnRoom();
        }
        return false;
    }

    public override void Initialize(UnifiedSimulationController controller)
    {
        ConnectionManager manager = ServiceLocator.connectionManager;


        if(manager == null)
        {
            manager = Instantiate(managerPrefab);
        }

        

        // A ScriptableObject cannot host coroutines, so the manager's MonoBehaviour runs this one.
        manager.StartCoroutine(StartMatch(controller));
    }

    IEnumerator StartMatch(UnifiedSimulationController controller)
    {
        yield return 0;

        while(ServiceLocator.connectionManager.GetMatchFinder() == null)
        {
            yield return 0;
        }

        // Statuses are compared as ordered enum values, so any status at or past
        // ReadyToCreateOrJoinMatch ends the wait, which is polled once per fixed update.
        while (ServiceLocator.connectionManager.GetMatchFinder().GetNetworkConnectionStatus() < NetworkConnectionStatus.ReadyToCreateOrJoinMatch)
        {
            yield return new WaitForFixedUpdate();
        }


        controller.clientGame = new UnifiedNetworkClientGame(controller);

        Debug.Log("Assigning ClientGame and starting match");
        ServiceLocator.clientGame = controller.clientGame;

        controller.clientGame.InitializeMatch();
    }
    
}
