/*
 * Writes Photon network events as text lines into an on-screen DiagnosticText panel. Only one
 * instance is kept across scene loads, and only while networking is allowed. The static
 * AddMessageToCanvas forwards to that instance and does nothing without it. Each IPunCallbacks
 * handler formats its event as one line, some adding full room or player details, while many log
 * only the event name and ignore their arguments.
 */
using UnityEngine;
using System.Collections;

public class PhotonDiagnostics : MonoBehaviour, IPunCallbacks
{
	/// <summary>
	/// Returns silently when no instance is set up, for example before Start has run or when
	/// networking is disabled.
	/// </summary>
	public static void AddMessageToCanvas(string dataToAdd)
	{
		if(instance != null)
		{
			instance.AddMessage(dataToAdd);
		}

	}

	/// <summary>
	/// Stays null until Start creates the panel, so the instance methods that write to it need
	/// Start to have run.
	/// </summary>
	private DiagnosticText text = null;
	private static PhotonDiagnostics instance;

	/// <summary>
	/// With networking allowed, a second instance destroys only this component and keeps its
	/// GameObject; with networking off, the whole GameObject is destroyed.
	/// </summary>
	private void Start()
	{
		if (ServiceLocator.tutorialManager.AllowNetworking())
		{
			if (instance != null)
			{
				// We already exist - destroy this new instance and retain our original:
				Destroy(this);
				return;
			}

			// We don't exist yet, let's set ourselves up:
			instance = this;
			text = DiagnosticText.CreateInScene();

			DontDestroyOnLoad(this);
		}
		else
		{
			Destroy(this.gameObject);
		}
	}

	public void AddMessage(string msg)
	{
		text.AddMessage(msg);
	}

	public void Hide()
	{
		text.Hide();
	}

	public void Show()
	{
		text.Show();
	}
	/// <summary>
	/// Expects at least two entries, the code and then the message; a shorter array throws.
	/// </summary>
	private void AddCodeAndMessage(string callback, object[] codeAndMsg)
	{
		string msg = string.Format("{0} - code: {1}; msg: {2}", callback, codeAndMsg[0], codeAndMsg[1]);
		text.AddMessage(msg);
	}

	/// <summary>
	/// Appends the current room's full description, so PhotonNetwork.room must be set.
	/// </summary>
	private void AddRoomStats(string baseMessage)
	{
		string msg = string.Format("{0} - {1}", baseMessage, PhotonNetwork.room.ToStringFull());
		text.AddMessage(msg);
	}

	private void AddPlayerStats(string baseMessage, PhotonPlayer player)
	{
		string msg = string.Format("{0} - {1}", baseMessage, player.ToStringFull());
		text.AddMessage(msg);
	}

	#region IPunCallbacks

	public void OnConnectedToPhoton()
	{
		// Adds the region of the cloud server that was reached.
		text.AddMessage(string.Format("OnConnectedToPhoton - connected to {0}", PhotonNetwork.networkingPeer.CloudRegion));
	}

	public void OnLeftRoom()
	{
		text.AddMessage("OnLeftRoom");
	}

	public void OnMasterClientSwitched(PhotonPlayer newMasterClient)
	{
		// Arguments are placed out of order: ID first, then the user id in {2}, then the nickname
		// in {1}.
		text.AddMessage(string.Format("OnMasterClientSwitched + host is id: {0}, user id: {2}, name: \"{1}\"", 
			newMasterClient.ID, newMasterClient.NickName, newMasterClient.UserId));
	}

	public void OnPhotonCreateRoomFailed(object[] codeAndMsg)
	{
		AddCodeAndMessage("OnPhotonCreateRoomFailed", codeAndMsg);
	}

	public void OnPhotonJoinRoomFailed(object[] codeAndMsg)
	{
		AddCodeAndMessage("OnPhotonJoinRoomFailed", codeAndMsg);
	}

	public void OnCreatedRoom()
	{
		AddRoomStats("OnCreateRoom");
	}

	public void OnJoinedLobby()
	{
		text.AddMessage("OnJoinedLobby");
	}

	public void OnLeftLobby()
	{
		text.AddMessage("OnLeftLobby");
	}

	public void OnFailedToConnectToPhoton(DisconnectCause cause)
	{
		text.AddMessage(string.Format("OnFailedToConnectToPhoton - {0}", cause));
	}

	public void OnConnectionFail(DisconnectCause cause)
	{
		text.AddMessage(string.Format("OnConnectionFail - {0}", cause));
	}

	public void OnDisconnectedFromPhoton()
	{
		text.AddMessage("OnDisconnectedFromPhoton");
	}

	public void OnPhotonInstantiate(PhotonMessageInfo info)
	{
		text.AddMessage("OnPhotonInstantiate [+]");
	}

	/// <summary>
	/// Logs only how many rooms the lobby list now holds.
	/// </summary>
	public void OnReceivedRoomListUpdate()
	{
		RoomInfo[] rooms = PhotonNetwork.GetRoomList();
		text.AddMessage(string.Format("OnReceivedRoomListUpdate - {0} rooms listed", rooms.Length));
	}

	public void OnJoinedRoom()
	{
		AddRoomStats("OnJoinedRoom");
	}

	public void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
	{
		AddPlayerStats("OnPhotonPlayerConnected", newPlayer);
		// Uses PhotonNetwork.countOfPlayers rather than the room's own count; any value above one
		// prints the both-players line.
		if (PhotonNetwork.countOfPlayers > 1)
		{
			text.AddMessage("Both players on room!");
		}
	}

	public void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
	{
		AddPlayerStats("OnPhotonPlayerDisconnected", otherPlayer);
	}

	public void OnPhotonRandomJoinFailed(object[] codeAndMsg)
	{
		AddCodeAndMessage("OnPhotonRandomJoinFailed", codeAndMsg);
	}

	public void OnConnectedToMaster()
	{
		text.AddMessage("OnConnectedToMaster");
	}

    public void OnPhotonMaxCccuReached()
	{
	    text.AddMessage("** OnPhotonMaxCccuReached **");
	}

	public void OnPhotonCustomRoomPropertiesChanged(ExitGames.Client.Photon.Hashtable propertiesThatChanged)
	{
		// Ignores which properties changed and logs the full room instead.
		AddRoomStats("OnPhotonCustomRoomPropertiesChanged [+]");
	}

	public void OnPhotonPlayerPropertiesChanged(object[] playerAndUpdatedProps)
	{
		text.AddMessage("OnPhotonPlayerPropertiesChanged [+]");
	}

	public void OnUpdatedFriendList()
	{
		text.AddMessage("OnUpdatedFriendList");
	}

	/// <summary>
	/// Only the callback name is logged, not the debug message.
	/// </summary>
	public void OnCustomAuthenticationFailed(string debugMessage)
	{
		text.AddMessage("OnCustomAuthenticationFailed [+]");
	}

	public void OnCustomAuthenticationResponse(System.Collections.Generic.Dictionary<string, object> data)
	{
		text.AddMessage("OnCustomAuthenticationResponse [+]");
	}

	public void OnWebRpcResponse(ExitGames.Client.Photon.OperationResponse response)
	{
		text.AddMessage("OnWebRpcResponse [+]");
	}

	public void OnOwnershipRequest(object[] viewAndPlayer)
	{
		text.AddMessage("OnOwnershipRequest [+]");
	}

	public void OnLobbyStatisticsUpdate()
	{
		text.AddMessage("OnLobbyStatisticsUpdate");
	}

	#endregion
}
