using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    // The network test scenes: a ConnectionManager over the Photon connection (PhotonObject) at location 0, as the game's
    // scenes hold one, and the test on an object with the PhotonMatchFinder it asks for.
    public static class NetworkTestScenes
    {
        public static void ConnectToAnEmptyRoom()
        {
            Manager();
            TestScenes.Test<it_ConnectToAnEmptyRoom>(20f);
        }

        // "TestSceneConnection" (debug scene): the status text of one client in a room, queuing a test message each step.
        public static void TestSceneConnection()
        {
            Manager();
            TestSceneConnection test = new GameObject("TestSceneConnection").AddComponent<TestSceneConnection>();
            test.status = new GameObject("Status").AddComponent<Text>();
        }

        static void Manager()
        {
            GameObject manager = new GameObject("ConnectionManager");
            manager.AddComponent<PhotonObject>();
            manager.AddComponent<ConnectionManager>().mapsPerLevel = Resources.Load<MapsPerLevels>("MapsPerLevel");
        }
    }
}
