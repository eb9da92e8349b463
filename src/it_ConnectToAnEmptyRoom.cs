/*
 * Presses play on a client game backed by this object's PhotonMatchFinder and passes once the
 * connection manager reports one player while waiting for an opponent.
 */
using UnityEngine;
using UnityTest;

public class it_ConnectToAnEmptyRoom : MonoBehaviour
{
	TrivialClientGame clientGame;

	public void Start()
	{
		clientGame = new TrivialClientGame( GetComponent<PhotonMatchFinder>() );
		clientGame.OnPlayPressed();
	}

	public void FixedUpdate()
	{
		if ( ServiceLocator.connectionManager.GetMatchFinder().playerCount() == 1 &&
				ServiceLocator.connectionManager.GetNetworkConnectionStatus() == NetworkConnectionStatus.WaitingForOpponent )
		{
			IntegrationTest.Pass( gameObject );
		}
	}

}
