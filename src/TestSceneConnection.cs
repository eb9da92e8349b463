/*
 * Test scene that opens a network session through a TrivialClientGame and shows its connection
 * status on a UI Text every frame. On each fixed step it queues a test message stamped with the
 * frame count whenever the connection can send.
 */
using UnityEngine;
using UnityEngine.UI;

public class TestSceneConnection : MonoBehaviour
{
    public Text status;

    TrivialClientGame clientGame;

	void Start ()
    {
        // Requires a PhotonMatchFinder on this GameObject.
        clientGame = new TrivialClientGame(GetComponent<PhotonMatchFinder>());
        clientGame.OnPlayPressed();
    }

    void Update ()
    {
        // The placeholders are not in argument order: "Ready" reads argument 3, the send
        // readiness, and "Rcv" reads argument 2, the last test message.
        status.text = string.Format("State: {0}\nPlayers: {1}\nReady: {3}\nRcv: {2}\n# to Send: {4}\n# rvx: {5}",
                                       ServiceLocator.connectionManager.GetNetworkConnectionStatus(),
                                       ServiceLocator.connectionManager.GetMatchFinder().playerCount(),
                                       clientGame.lastTestMessageReceived, clientGame.connection.IsReadyToSend(),
                                       clientGame.messageQueue.CountMessagesToSend,
                                       clientGame.messageQueue.CountMessagesRecieved);
    }

    void FixedUpdate()
    {
        if (clientGame.connection.IsReadyToSend())
            clientGame.messageQueue.Queue(new ATestMessage(Time.frameCount));
    }
}
