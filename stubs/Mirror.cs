// Plain stand-in for Mirror, the networking layer, and the game's server: one process, where commands and RPCs are plain calls, as in host mode.
using UnityEngine;

namespace Mirror
{
    public class SyncVar : Attribute { }
    public class Server : Attribute { }
    public class Client : Attribute { }
    public class Command : Attribute { }
    public class ClientRpc : Attribute { }

    public class NetworkIdentity : Component
    {
        public bool isLocalPlayer;
    }

    public class NetworkTransform : Component { }

    public class NetworkConnection
    {
        public NetworkIdentity identity;
    }

    public class NetworkBehaviour : MonoBehaviour
    {
        public bool isServer => NetworkServer.active;
        public bool isLocalPlayer => GetComponent<NetworkIdentity>().isLocalPlayer;
    }

    public static class NetworkServer
    {
        public static bool active;
    }

    public static class NetworkClient
    {
        public static bool active;
        public static NetworkConnection connection;
    }

    public class NetworkManager : MonoBehaviour
    {
        public string networkAddress = "localhost";
        public int maxConnections = 100;
        // Makes a player, where Unity would copy the player prefab.
        public Func<GameObject> playerPrefab;

        public void StartHost()
        {
            NetworkServer.active = true;
            OnStartServer();
            StartClient();
            OnServerAddPlayer(NetworkClient.connection);
        }

        // The host is another process here, so a client alone gets no player.
        public void StartClient()
        {
            NetworkClient.active = true;
            NetworkClient.connection = new NetworkConnection();
        }

        public virtual void OnStartServer() { }
        public virtual void OnServerSceneChanged(string sceneName) { }
        public virtual void OnClientDisconnect(NetworkConnection conn) => NetworkClient.active = false;

        public virtual void OnServerAddPlayer(NetworkConnection conn)
        {
            conn.identity = playerPrefab().GetComponent<NetworkIdentity>();
            conn.identity.isLocalPlayer = conn == NetworkClient.connection;
        }
    }
}
