using UnityEngine;

public class MockConnection : Connection
{
	public UnifiedNetworkClientGame receiver;

	public MockConnection (UnifiedNetworkClientGame receiver)
	{
		this.receiver = receiver;
	}

	#region Connection implementation
	public void Send (byte[] data)
	{
		receiver.OnReceive (data);
	}

	public bool IsReadyToSend ()
	{
		return true;
	}

	public void SendReliably (byte[] data)
	{
		receiver.OnReceive (data);
	}

	/// <summary>
	/// Delivers the data once as location 0 and once as location 1, then restores the caller's
	/// location.
	/// </summary>
	public void SendReliablyToOthersAndSelf(byte[] data)
	{
		//send to local..
		int backup = ServiceLocator.location;
		ServiceLocator.UseLocation(0);
		receiver.OnReceive (data);
		//change to remote an sed to remote..
		ServiceLocator.UseLocation(1);
		receiver.OnReceive (data);
		//return the location for backup to keep in sync
		ServiceLocator.UseLocation(backup);
	}
	#endregion



}
