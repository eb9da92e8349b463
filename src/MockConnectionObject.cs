/*
 * Offline ConnectionObject that reports the Mock type, never reaches a server limit, and counts as
 * connected while its finder's status is above zero. On initialize it reuses the MockMatchFinder
 * of another MockConnectionObject in the scene, so several objects share one finder. Only when no
 * other has one does it create a finder and connect it.
 */
using UnityEngine;

public class MockConnectionObject : MonoBehaviour, ConnectionObject
{
	private MockMatchFinder mmf;

	public MatchFinder GetMatchFinder ()
	{
		return mmf;
	}

	public ConnectionObjectType GetConnectionType()
	{
		return ConnectionObjectType.Mock;
	}

	public void InitializeAndConnectToServer ()
	{
		Debug.Log("Initializing MockConnectionObject");
		var objects = GameObject.FindObjectsOfType<MockConnectionObject>();
		for(int i = 0; i < objects.Length; i++)
		{
			if(objects[i].GetInstanceID() != this.GetInstanceID() && objects[i].mmf != null)
			{
				Debug.Log("Taking exisiting mock match finder");
				mmf = objects[i].GetMatchFinder() as MockMatchFinder;
				return;
			}
		}
		mmf = new MockMatchFinder();
		mmf.ConnectToServerOnly();
	}

	public bool IsServerLimitReached ()
	{
		return false;
	}

	public bool IsConnected()
	{
		return ((int)mmf.GetNetworkConnectionStatus()) > 0;
	}

	public void DisconnectAndDestroy()
	{
		mmf.DisconnectAndDestroy();
		Destroy(this);
	}
}
