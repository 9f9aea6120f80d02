/*
 * Runs one networked session, as host or as client, through Unity's legacy Network API.
 * StartServer and JoinServer do nothing while a session is up or pending, and set the connecting
 * flag. Unity's network callbacks then settle connected and connecting and spawn the local
 * networked player. A disconnect resets the local player, the main menu and the game state, and
 * destroys every remote player object. TestConnection sorts this machine's NAT capability into
 * useNat and doneTesting, and it must be called again while the result is still pending.
 */
using UnityEngine;

[RequireComponent(typeof(NetworkView))]
public class Server : MonoBehaviour 
{	
	/// <summary>
	/// Used by StartServer and JoinServer whenever their port argument is 0.
	/// </summary>
	public const int defaultPort = 9908;
	/// <summary>
	/// Prefab instantiated across the network for the local player once hosting or joining
	/// succeeds.
	/// </summary>
	public PlayerRemote playerSlave;
	private PlayerRemote myPlayer;
	
	/// <summary>
	/// Set once TestConnection reaches a final result; stays false for Undetermined results and
	/// while a NAT probe is still pending.
	/// </summary>
	private bool doneTesting = false;
	/// <summary>
	/// Deadline set 10 seconds after the NAT probe on a blocked public IP starts.
	/// </summary>
	private float testTimerNAT;
	private bool useNat			= false;
	/// <summary>
	/// True while that probe runs, so the probe is started only once per test.
	/// </summary>
	private bool probingPublicIP = false;
	
	public bool connected { get; private set; }
	public bool connecting { get; private set; }
	/// <summary>
	/// Set by the first Server to run Start; any later Server destroys its own GameObject instead.
	/// </summary>
	public static Server instance { get; private set; }
	
	// Use this for initialization
	void Start () 
	{
		// If this is not the instance then destroy it
		// CAN HAVE ONLY ONE
		if (instance != null)
		{
			Destroy(gameObject);
			return;
		}
		
		// Assign instance
		instance = this;
		connected = false;
		connecting = false;
	}
	
	/// <summary>
	/// Places the new player far away at (-999, -999, -999) in network group 0, and keeps the
	/// reference in myPlayer.
	/// </summary>
	private void SpawnLocalPlayer()
	{
		// Create new networked player
		myPlayer = (PlayerRemote)Network.Instantiate(playerSlave, Vector3.one * -999f, Quaternion.identity, 0);
	}
	
	public void Stop()
	{
		if (Network.isServer || Network.isClient)
			Network.Disconnect();
	}
	
	public void StartServer(int port = 0)
	{
		// Ignores the call while a session is up or pending, so two sessions are never started at
		// once.
		if (connected || connecting)
			return;
		
		// A port of 0 selects defaultPort, so StartServer() listens on 9908.
		if (port == 0)
			port = defaultPort;
		
		// Allows up to 512 connections; NAT punchthrough is turned on only when this machine has
		// no public address.
		// Cleared again in OnServerInitialized once the server is up; a failed start leaves it false.
		connecting = Network.InitializeServer(512, port, !Network.HavePublicAddress()) == NetworkConnectionError.NoError;
	}
	
	/// <summary>
	/// Unity calls this once InitializeServer completes, so the host spawns its own player just as
	/// a client does.
	/// </summary>
	void OnServerInitialized()
	{
		Debug.Log ("Server started");
		connected = true;
		connecting = false;
				
		SpawnLocalPlayer();
	}
	
	void TestConnection()
	{
        Debug.Log("Testing Server Connectivity");
        // Unity returns Undetermined until its test finishes, so doneTesting stays false until a
        // later call gets a result.
        ConnectionTesterStatus connectionTestResult = Network.TestConnection();
        switch (connectionTestResult)
        {
            case ConnectionTesterStatus.Error:
				Debug.Log ("Problem determining NAT capabilities");
				doneTesting = true;
            break;
            case ConnectionTesterStatus.Undetermined:
				Debug.Log ("Undetermined NAT capabilities");
				doneTesting = false;
            break;
            case ConnectionTesterStatus.PublicIPIsConnectable:
				Debug.Log ("Directly connectable public IP address.");
				useNat = false;
				doneTesting = true;
            break;
            case ConnectionTesterStatus.PublicIPPortBlocked:
				Debug.Log ("Non-connectable public IP address (port "+Network.proxyPort+" blocked), running a server is impossible.");
				useNat = false;
				// If no NAT punchthrough test has been performed on this public IP, force a test
				if (!probingPublicIP)
				{
					// The next call of TestConnection reads the outcome of this forced NAT test.
					connectionTestResult = Network.TestConnectionNAT();
					probingPublicIP = true;
					Debug.Log ("Testing if blocked public IP can be circumvented");
					// For example, a probe started at Time.time 5.0 times out once Time.time
					// passes 15.0.
					testTimerNAT = Time.time + 10;
				}
				// NAT punchthrough test was performed but it timed out
				else if (Time.time > testTimerNAT)
				{
					probingPublicIP = false; 		// reset
					useNat = true;
					doneTesting = true;
				}
				// Wait for test result
            break;
            case ConnectionTesterStatus.PublicIPNoServerStarted:
				Debug.Log ("Public IP address but server not initialized, "+
					"it must be started to check server accessibility. Restart "+
					"connection test when ready.");
            break;
            case ConnectionTesterStatus.LimitedNATPunchthroughPortRestricted:
				Debug.Log ("Limited NAT punchthrough capabilities. Cannot "+
					"connect to all types of NAT servers. Running a server "+
					"is ill advised as not everyone can connect.");
				useNat = true;
				doneTesting = true;
            break;
            case ConnectionTesterStatus.LimitedNATPunchthroughSymmetric:
				Debug.Log ("Limited NAT punchthrough capabilities. Cannot "+
					"connect to all types of NAT servers. Running a server "+
					"is ill advised as not everyone can connect.");
				useNat = true;
				doneTesting = true;
            break;
            case ConnectionTesterStatus.NATpunchthroughAddressRestrictedCone:
            case ConnectionTesterStatus.NATpunchthroughFullCone:
				Debug.Log ("NAT punchthrough capable. Can connect to all "+
					"servers and receive connections from all clients. Enabling "+
					"NAT punchthrough functionality.");
				useNat = true;
				doneTesting = true;
            break;
            default:
				Debug.Log ("Error in test routine, got " + connectionTestResult);
        break;
        }
        // The summary is logged only after a final result is known.
        if (doneTesting)
        {
			if (useNat)
	            Debug.Log("When starting a server the NAT punchthrough feature should be enabled (useNat parameter)");
			else
	            Debug.Log("NAT punchthrough not needed");
 			
			Debug.Log("Done testing");
 		}
    }
	
	void OnPlayerDisconnected(NetworkPlayer player) 
	{
		Debug.Log("Player " + player.ipAddress + " has left the game!");
		// Only the host cleans up: it drops the departed player's buffered RPCs and destroys the
		// network objects that player owned.
		if (Network.isServer)
		{
		    Network.RemoveRPCs(player);
		    Network.DestroyPlayerObjects(player);	
		}
	}
	
	void OnPlayerConnected(NetworkPlayer player)
	{
		Debug.Log("Player " + player.ipAddress + " has connected to the server!");
		
	}
	
	public void JoinServer( string host, int port = 0)
	{
		if (connected || connecting)
			return;
		
		if (port == 0)
			port = defaultPort;
		
		// Try connect
		NetworkConnectionError ret = Network.Connect(host, port);
		
		// Connection failure
		if (ret != NetworkConnectionError.NoError)
		{
			// Connect failed at once, so the menu returns to its main page and shows the error.
			MainMenu.instance.Reset("mainmenu");
	        MainMenu.instance.ErrorMsg("Failed to connect");
		}
		else // Connecting
		{
			// This only means the attempt has started; OnConnectedToServer or OnFailedToConnect
			// settles it later.
			connecting = true;
			MainMenu.instance.ErrorMsg("Connecting...\nPlease Wait.");
		}
		
	}
	
    void OnConnectedToServer()
	{
		Debug.Log ("Connected to server successfully");
		// Clears the waiting message that JoinServer showed.
		MainMenu.instance.ErrorMsg(string.Empty);
		connected = true;
		connecting = false;
		
		SpawnLocalPlayer();
	}
	
	void OnFailedToConnect()
	{
		Debug.Log ("Failed to connect to server");
		connected = false;
		connecting = false;
		MainMenu.instance.Reset("mainmenu");
		MainMenu.instance.ErrorMsg("Failed to connect\nto host");
		
		
	}
	
	
	void OnDisconnectedFromServer()
	{
		Debug.Log ("Disconnected from server");
		connected = false;
		connecting = false;
		
		// The local player, the menu and the game state (-1) are reset before the remote players
		// are removed.
		Player.instance.Reset();
		
		MainMenu.instance.Reset("mainmenu");
		MainMenu.instance.ErrorMsg("Disconnected from\nhost");
		GameStates.gameState = -1;
		
		// Destroys each remote player's GameObject, then empties the shared list so no entry
		// carries over into the next session.
		for (int i = 0; i < PlayerRemote.players.Count; i++)
			Destroy(PlayerRemote.players[i].gameObject);
		PlayerRemote.players.Clear();
	}
}
