// Stand-in for the Unity engine's legacy networking: plain TCP connections on this machine that
// carry no data. Replication is the engine's own work and is not rebuilt: nothing is sent across.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace UnityEngine {
	public enum NetworkConnectionError { NoError, EmptyConnectTarget, IncorrectParameters, CreateSocketOrThreadFailure, ConnectionFailed }
	public enum RPCMode { Server, Others, All, OthersBuffered, AllBuffered }
	public enum ConnectionTesterStatus {
		Error, Undetermined, PublicIPIsConnectable, PublicIPPortBlocked, PublicIPNoServerStarted,
		LimitedNATPunchthroughPortRestricted, LimitedNATPunchthroughSymmetric,
		NATpunchthroughFullCone, NATpunchthroughAddressRestrictedCone
	}

	public class NetworkPlayer {
		public string ipAddress { get; private set; }

		internal NetworkPlayer(string ipAddress) {
			this.ipAddress = ipAddress;
		}
	}

	[AttributeUsage(AttributeTargets.Method)]
	public class RPC : Attribute {
	}

	public class NetworkView : Behaviour {
		public NetworkPlayer owner { get; internal set; }

		public bool isMine {
			get { return owner == Network.player; }
		}

		// Runs the [RPC] method on this object's scripts where the mode includes the sender.
		public void RPC(string name, RPCMode mode, params object[] args) {
			if(mode != RPCMode.All && mode != RPCMode.AllBuffered) return;
			foreach(MonoBehaviour b in gameObject.components.OfType<MonoBehaviour>()) {
				System.Reflection.MethodInfo m = b.Method(name);
				if(m != null && m.IsDefined(typeof(RPC), false)) b.Call(name, args);
			}
		}
	}

	public class Network {
		static TcpListener listener;
		static TcpClient server;
		static readonly List<TcpClient> clients = new List<TcpClient>();
		// What the connections' threads report, run on the next frame.
		static readonly ConcurrentQueue<Action> events = new ConcurrentQueue<Action>();

		public static NetworkPlayer player { get; } = new NetworkPlayer("127.0.0.1");
		public static int proxyPort;

		public static bool isServer {
			get { return listener != null; }
		}

		public static bool isClient { get; private set; }

		internal static void Dispatch() {
			Action e;
			while(events.TryDequeue(out e)) e();
		}

		/// <summary>
		/// Always false in this stub, whereas Unity checks the machine's own addresses for a public
		/// one.
		/// </summary>
		public static bool HavePublicAddress() {
			return false;
		}

		// No connection tester here.
		public static ConnectionTesterStatus TestConnection() {
			return ConnectionTesterStatus.Undetermined;
		}

		public static ConnectionTesterStatus TestConnectionNAT() {
			return ConnectionTesterStatus.Undetermined;
		}

		public static NetworkConnectionError InitializeServer(int connections, int listenPort, bool useNat) {
			// useNat is ignored and only the loopback address is listened on in this stub, unlike
			// Unity, which listens for other machines and can use NAT punchthrough.
			TcpListener l = new TcpListener(IPAddress.Loopback, listenPort);
			try {
				l.Start(connections);
			} catch(SocketException) {
				return NetworkConnectionError.CreateSocketOrThreadFailure;
			}
			listener = l;
			events.Enqueue(() => PlayerLoop.Broadcast("OnServerInitialized"));
			new Thread(() => {
				try {
					while(true) {
						TcpClient c = l.AcceptTcpClient();
						NetworkPlayer p = new NetworkPlayer(((IPEndPoint)c.Client.RemoteEndPoint).Address.ToString());
						events.Enqueue(() => {
							if(listener != l) {
								c.Close();
								return;
							}
							clients.Add(c);
							PlayerLoop.Broadcast("OnPlayerConnected", p);
							Watch(c, () => {
								if(clients.Remove(c)) PlayerLoop.Broadcast("OnPlayerDisconnected", p);
							});
						});
					}
				} catch(SocketException) {
					// stopped
				}
			}) { IsBackground = true }.Start();
			return NetworkConnectionError.NoError;
		}

		public static NetworkConnectionError Connect(string IP, int remotePort) {
			IPAddress address;
			if(string.IsNullOrEmpty(IP)) return NetworkConnectionError.EmptyConnectTarget;
			if(!IPAddress.TryParse(IP, out address)) return NetworkConnectionError.IncorrectParameters;
			TcpClient c = new TcpClient(address.AddressFamily);
			server = c;
			c.ConnectAsync(address, remotePort).ContinueWith(t => events.Enqueue(() => {
				if(server != c) return;
				if(t.IsFaulted) {
					server = null;
					PlayerLoop.Broadcast("OnFailedToConnect", NetworkConnectionError.ConnectionFailed);
					return;
				}
				isClient = true;
				PlayerLoop.Broadcast("OnConnectedToServer");
				Watch(c, () => {
					if(server == c) Disconnect();
				});
			}));
			return NetworkConnectionError.NoError;
		}

		// Tells when the other end closes.
		static void Watch(TcpClient c, Action closed) {
			new Thread(() => {
				try {
					while(c.GetStream().Read(new byte[1], 0, 1) > 0) {
					}
				} catch(Exception) {
					// closed here
				}
				events.Enqueue(closed);
			}) { IsBackground = true }.Start();
		}

		public static void Disconnect() {
			if(listener != null) listener.Stop();
			if(server != null) server.Close();
			foreach(TcpClient c in clients) c.Close();
			listener = null;
			server = null;
			clients.Clear();
			isClient = false;
			PlayerLoop.Broadcast("OnDisconnectedFromServer");
		}

		// Nothing is buffered, since nothing is sent across.
		public static void RemoveRPCs(NetworkPlayer player) {
		}

		public static void DestroyPlayerObjects(NetworkPlayer player) {
			foreach(NetworkView v in Object.FindObjectsOfType<NetworkView>()) {
				if(v.owner == player) Object.Destroy(v.gameObject);
			}
		}

		// A local copy owned by this machine.
		public static Object Instantiate(Object prefab, Vector3 position, Quaternion rotation, int group) {
			// group is ignored in this stub, and no other peer gets the copy, unlike Unity, which
			// sends the instantiation to every peer under that group.
			Object copy = Object.Instantiate(prefab, position, rotation);
			((Component)copy).networkView.owner = player;
			return copy;
		}
	}
}
