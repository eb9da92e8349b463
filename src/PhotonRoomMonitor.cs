/*
 * A UI panel that connects to or disconnects from the Photon cloud in a region picked from a
 * dropdown. It rewrites a text area with the connection state or the room list whenever a Photon
 * callback named below is invoked. The connect button toggles between the two actions, and its
 * label shows the next one.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using System.Text;

public class PhotonRoomMonitor  :  MonoBehaviour
{

    public string gameVersion;

    public TMP_Text textArea;
    public TMP_Dropdown serverSelection;

    public TypicalClientGameInitializer initializer;


    public TMP_Text connectButtonText;


    /// <summary>
    /// True while the button offers Connect. It flips after every press.
    /// </summary>
    bool showingConnectMessage  =  true;


    void Start() {
    	textArea.text  =  string.Empty;

    
    	SetUpServerSelectionDropDown();
    }


    void SetUpServerSelectionDropDown() {
    	serverSelection.ClearOptions();
    	List<string>  options  =  new List<string>();
    	options.Add("US");
    	options.Add("EU");

    	serverSelection.AddOptions(options);
    }


    /// <summary>
    /// Any caption other than "EU" connects to the US region. Setting autoJoinLobby makes the
    /// client enter the lobby, where room list updates arrive.
    /// </summary>
    public void OnConnectionButtonPressed() {
    	if (showingConnectMessage) {
    		textArea.text  =  "Connecting";
			CloudRegionCode  region  =  CloudRegionCode.us;
			if (serverSelection.captionText.text  ==  "EU") {
				region  =  CloudRegionCode.eu;
			}
    		PhotonNetwork.PhotonServerSettings.PreferredRegion  =  region;
    		PhotonNetwork.autoJoinLobby  =  true;
    		PhotonNetwork.ConnectUsingSettings(gameVersion);
    		
    		connectButtonText.text  =  "Disconnect";
    	} else {
    		PhotonNetwork.Disconnect();
    		connectButtonText.text  =  "Connect";	
    		AddMessage("Disconnecting");
    	}
    	showingConnectMessage  =  !showingConnectMessage;
    }


    void Update()
    {
    }



    void AddMessage(string message) {
        // Appends a timestamped line, such as "12.3 - Disconnecting" when Time.time is 12.345.
        this.textArea.text  +=  string.Format("{0:F1} - {1}\n", Time.time, message);
    }


    public void OnConnectedToPhoton()	{
        Refresh();
    }


    public void OnConnectedToMaster() {
        Refresh();
    }


    /// <summary>
    /// Refresh runs before AddMessage because Refresh replaces the whole text. In the other order,
    /// the failure line would be wiped.
    /// </summary>
    public void OnConnectionFail(DisconnectCause cause) {
        Refresh();
        AddMessage(string.Format("OnConnectionFail - {0}", cause));
    }


    public void OnFailedToConnectToPhoton(DisconnectCause cause) {
        Refresh();
        AddMessage(string.Format("OnFailedToConnectToPhoton - {0}", cause));
    }


    public void OnJoinedLobby() {
        Refresh();
    }


    public void OnLeftLobby() {
        Refresh();
    }


    public void OnReceivedRoomListUpdate() {
        Refresh();
    }


    /// <summary>
    /// Shows only the detailed state until the client is connected and ready. After that it lists
    /// each room's player count, name, custom properties, and open and visible flags.
    /// </summary>
    private void Refresh() {
        StringBuilder sb  =  new StringBuilder();
        if (!PhotonNetwork.connectedAndReady) {
            sb.AppendFormat("State: {0}", PhotonNetwork.connectionStateDetailed);
        } else {
            sb.AppendFormat("Connected to {0}\n\n", PhotonNetwork.networkingPeer.CloudRegion);

            RoomInfo[] rooms  =  PhotonNetwork.GetRoomList();
            sb.AppendFormat("There are {0} rooms listed.\n\n", rooms.Length);
            for (int i  =  0; i < rooms.Length; ++i) {
                RoomInfo room  =  rooms[i];
                sb.Append(i + 1);
                sb.Append(". ");
                sb.AppendFormat("Players: {0}/{1} ", room.PlayerCount, room.MaxPlayers);
                // Mathf.Min keeps Substring within range: a 3-character name is shown whole, and a
                // longer name is cut to 8 characters.
                sb.AppendFormat("Name: {0} ", room.Name.Substring(0, Mathf.Min(8, room.Name.Length)));
                sb.AppendFormat("{0}", room.CustomProperties.ToStringFull());
                sb.AppendFormat(" {0} and {1}.", room.IsOpen  ?  "open"  :  "closed", room.IsVisible  ?  "visible"  :  "hidden");
                sb.AppendLine();
            }

            sb.AppendLine();
        }

        this.textArea.text  =  sb.ToString();
    }
}
