/*
 * Photon-backed ConnectionObject. When networking is allowed, initializing adds a
 * PhotonMatchFinder to the same GameObject, hands it the ConnectionManager and connects. Otherwise
 * no finder exists and GetMatchFinder returns null. The server limit is a static flag shared by
 * all instances, and destroying disconnects the finder only while Photon reports a connection.
 */
using UnityEngine;

public class PhotonObject : MonoBehaviour, ConnectionObject
{
	public static bool CCULimitReached = false;

	private PhotonMatchFinder pmf;

	public ConnectionObjectType GetConnectionType()
	{
		return ConnectionObjectType.Photon;
	}

	public void InitializeAndConnectToServer()
	{
		Debug.LogFormat("On PhotonObj Initialized: AllowPhoton:{0}", ServiceLocator.tutorialManager.AllowNetworking());
		if (ServiceLocator.tutorialManager.AllowNetworking())
		{
			pmf = gameObject.AddComponent<PhotonMatchFinder>();
			pmf.Initialize(ServiceLocator.connectionManager);
			pmf.ConnectToServerOnly();
		}
	}

	public MatchFinder GetMatchFinder ()
	{
		return pmf;
	}

	public bool IsServerLimitReached()
	{
		return CCULimitReached;
	}

	public bool IsConnected()
	{
		return PhotonNetwork.connected;
	}

	public void DisconnectAndDestroy()
	{
		if(IsConnected() == true)
			pmf.DisconnectAndDestroy();
		Destroy(this);
	}
}
