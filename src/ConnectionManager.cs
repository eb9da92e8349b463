/*
 * Keeps one ConnectionManager registered in ServiceLocator, owning the ConnectionObject and its
 * MatchFinder. Awake destroys duplicates; otherwise it fixes the global network version, loads the
 * map list and sets up the connection object. A MockConnectionObject takes its place when
 * networking is not allowed or none is attached. The manager listens for the finder's disconnect,
 * then clears its ServiceLocator entry and destroys its GameObject, with isRegistered tracking
 * whether the listener is attached.
 */
using UnityEngine;

public class ConnectionManager : MonoBehaviour
{
	
	//if this is set to true, it will be keep between scenes but it will also conflict with singleton gameobjects like, TutorialManager
	public static bool setAsDontDestroyOnLoad = true;
	/// <summary>
	/// Set by ForceDisconnection; a manager marked this way no longer stops a new one in Awake from
	/// taking its place.
	/// </summary>
	private bool isGoingToDestroy = false;

	public string networkVersion = "0.1";

	private ConnectionObject connectionObject;
	private MatchFinder matchFinder;
	public MapsPerLevels mapsPerLevel;
	private int[] avaliableMapsToJoin;

	private bool isRegistered = false;
	private System.Type originalConnectionObjectType = null;

	public bool allowToConnectToBots = false;
	public bool isConnectedToBot = false;
	public float timeToConnectToBot = 60;

	// Use this for initialization
	public void Awake ()
	{
		if(ServiceLocator.connectionManager != null && ServiceLocator.connectionManager.isGoingToDestroy == false)
		{
			if(setAsDontDestroyOnLoad == true)
			{
				GameObject.DestroyImmediate(this.gameObject);
			}
			else
			{
				GameObject.Destroy(this.gameObject);
			}
		}
		else
		{
			// Only the first manager's version takes effect, since SetAbsoluteVersion ignores
			// later calls.
			AbsoluteNetworkSettings.SetAbsoluteVersion(networkVersion);

			ServiceLocator.connectionManager = this;
			if(setAsDontDestroyOnLoad == true)
			{
				GameObject.DontDestroyOnLoad(this.gameObject);
			}

			if (mapsPerLevel == null)
			{ 
                // Loaded from the Resources asset named MapsPerLevel when none was set in the
                // Inspector.
                mapsPerLevel = Resources.Load<MapsPerLevels>("MapsPerLevel"); 
			}

			// Level 0's accepted maps form the pool that GetRoomNameAndSetMapToUse draws from.
			avaliableMapsToJoin = mapsPerLevel.GetAcceptedMapsForSpecificLevel(0);

			InitializeConnectionObject();
		}
	}

	/// <summary>
	/// Acts only when no connection object exists yet. A real object found while networking is off
	/// is destroyed, and its type is kept so DestroyAndCreateANewConnectionObject can add it again.
	/// The null check runs before IsMockManager because that method reads connectionObject.
	/// </summary>
	public void InitializeConnectionObject()
	{
		if (connectionObject == null)
        {
			connectionObject = GetComponent<ConnectionObject>();

			Debug.LogFormat("Initializing ConnectionObject, is NetworkAllowed:{0}",
			    ServiceLocator.tutorialManager.AllowNetworking());

			if ((ServiceLocator.tutorialManager.AllowNetworking() == false) && (connectionObject != null) && (IsMockManager() == false))
            {
				Debug.Log("ConnectionObject is not a Mock version, but Real one is not allowed, will destroy and create mock version.");
				originalConnectionObjectType = connectionObject.GetType();
				connectionObject.DisconnectAndDestroy();
				connectionObject = null;
            }

			InitializeCurrentConnectionObject();
        }
	}

	/// <summary>
	/// Connects whatever object is present, adding a MockConnectionObject if there is none, then
	/// subscribes OnConnectionFinished when a finder exists.
	/// </summary>
	private void InitializeCurrentConnectionObject()
	{
		if (connectionObject != null)
		{
			connectionObject.InitializeAndConnectToServer();
			matchFinder = connectionObject.GetMatchFinder();
		}
		else
		{
			Debug.LogWarning("There is no ConnectionObject assigned to the Connection Manager, " +
				"it will create a MOCK Connection Object!");
            
			connectionObject = this.gameObject.AddComponent<MockConnectionObject>();
			connectionObject.InitializeAndConnectToServer();
			matchFinder = connectionObject.GetMatchFinder();
		}

		if (matchFinder != null)
		{
			matchFinder.RegisterToOnDisconnect(OnConnectionFinished);
			isRegistered = true;
		}
	}

	/// <summary>
	/// Random.Range with ints excludes the upper bound, so every index is valid as long as the list
	/// is not empty; the choice is written to the shared MapsPerLevels asset.
	/// </summary>
	public int GetRoomNameAndSetMapToUse()
	{
		int i = Random.Range(0, avaliableMapsToJoin.Length);
		mapsPerLevel.mapToUse = avaliableMapsToJoin[i];

		return mapsPerLevel.mapToUse;
	}

	public ConnectionObject GetConnectionObject()
	{
		return connectionObject;
	}

	/// <summary>
	/// Runs on disconnect: it unsubscribes, clears the ServiceLocator slot, then destroys the
	/// GameObject, either deferred to the end of the frame or immediately depending on the flag.
	/// </summary>
	public void OnConnectionFinished()
	{
		Debug.Log("ConnectionManager.OnConnectionFinished called!!");
		
		matchFinder.UnregisterToOnDisconnect(OnConnectionFinished);
		isRegistered = false;

		ServiceLocator.connectionManager = null;
		if(setAsDontDestroyOnLoad == true)
		{
			Destroy(this.gameObject);
		}
		else
		{
			GameObject.DestroyImmediate(this.gameObject);
		}
	}

	/// <summary>
	/// Disconnects the finder. When a client game exists, it also stops the simulation, marks this
	/// manager for replacement and moves the match to the disconnected state.
	/// </summary>
	public void ForceDisconnection()
	{
		matchFinder.Disconnect ();
		if (ServiceLocator.clientGame == null)
		{
			return;
		}

		ServiceLocator.simulation.hasGameStarted = false;

		isGoingToDestroy = true;
		ServiceLocator.clientGame.ChangeMatchStateTo (MatchState.S08_Disconnected);
	}

	/// <summary>
	/// With no connection object the limit counts as reached.
	/// </summary>
	public bool IsServerLimitReached()
	{
		if(connectionObject != null) {
			return connectionObject.IsServerLimitReached();
		}
		else {
			return true;
		}
	}

	public bool IsConnected()
	{
		return connectionObject.IsConnected();
	}

	/// <summary>
	/// Rebuilds the connection object from the type saved in InitializeConnectionObject; that type
	/// is set only when a real object was swapped out there, so this needs that swap to have
	/// happened.
	/// </summary>
	public void DestroyAndCreateANewConnectionObject()
	{
		if(isRegistered == true)
		{
			matchFinder.UnregisterToOnDisconnect(OnConnectionFinished);
			isRegistered = false;
		}

		connectionObject.DisconnectAndDestroy();

		connectionObject = null;
		matchFinder = null;
		Debug.LogFormat("Adding component of type:{0}", originalConnectionObjectType.ToString());
		connectionObject = this.gameObject.AddComponent(originalConnectionObjectType) as ConnectionObject;
		InitializeCurrentConnectionObject();
	}

	private void OnDestroy()
	{
		if(matchFinder != null) // during the destroy, this.matchFinder was null.
		{
			if(isRegistered == true)
			{
				matchFinder.UnregisterToOnDisconnect(OnConnectionFinished);
			}
		}
	}

	public void CleanUp() 
	{
		GameObject.DestroyImmediate(this.gameObject);
	}

	public MatchFinder GetMatchFinder()
	{
		return matchFinder;
	}

	public void SetMatchFinder(MatchFinder _finder)
	{
		matchFinder = _finder;
	}

	public NetworkConnectionStatus GetNetworkConnectionStatus()
	{
		return GetMatchFinder().GetNetworkConnectionStatus();
	}

	/// <summary>
	/// Reads connectionObject, so one must be set.
	/// </summary>
	public bool IsMockManager()
	{
		return (connectionObject.GetConnectionType() == ConnectionObjectType.Mock);
	}
}
