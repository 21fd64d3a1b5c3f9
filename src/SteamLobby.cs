/*
 * Connects players through Steam lobbies and then starts Mirror networking. Hosting creates a
 * public lobby; once it exists, the host starts and stores its Steam ID in the lobby data. A
 * joiner accepts an invite, enters the lobby, reads that ID as the network address and starts a
 * client.
 */
using UnityEngine;
using Mirror;
using Steamworks;

public class SteamLobby : MonoBehaviour
{
    [SerializeField] GameObject buttons;

    protected Callback<LobbyCreated_t> lobbyCreated;
    protected Callback<GameLobbyJoinRequested_t> gameLobbyJoinRequested;
    protected Callback<LobbyEnter_t> lobbyEntered;

    NetworkManager networkManager;

    const string HostAddressKey = "HostAddress";

    void Start()
    {
        networkManager = GetComponent<NetworkManager>();

        // Without Steam, no callbacks are registered, so lobby events are never handled.
        if (!SteamManager.Initialized) { return; }

        lobbyCreated = Callback<LobbyCreated_t>.Create(OnLobbyCreated);
        gameLobbyJoinRequested = Callback<GameLobbyJoinRequested_t>.Create(OnGameLobbyJoinRequested);
        lobbyEntered = Callback<LobbyEnter_t>.Create(OnLobbyEntered);
    }

    public void HostLobby()
    {
        buttons.SetActive(false);

        Debug.Log("Starting Lobby");

        // The lobby size follows the manager's maxConnections, and the result arrives in
        // OnLobbyCreated.
        SteamMatchmaking.CreateLobby(ELobbyType.k_ELobbyTypePublic, networkManager.maxConnections);
    }

    void OnLobbyCreated(LobbyCreated_t callback)
    {

        if( callback.m_eResult != EResult.k_EResultOK)
        {
            // On failure the buttons come back so hosting can be tried again.
            buttons.SetActive(true);
            return;
        }

        networkManager.StartHost();

        // Joiners read this Steam ID under HostAddressKey in OnLobbyEntered.
        SteamMatchmaking.SetLobbyData(new CSteamID(callback.m_ulSteamIDLobby), HostAddressKey, SteamUser.GetSteamID().ToString());
    }

    void OnGameLobbyJoinRequested(GameLobbyJoinRequested_t callback)
    {
        SteamMatchmaking.JoinLobby(callback.m_steamIDLobby);
    }

    void OnLobbyEntered(LobbyEnter_t callback)
    {
        // The host also enters its own lobby, and this check stops it from also starting a client.
        if (NetworkServer.active) { return; }

        string hostAddress = SteamMatchmaking.GetLobbyData(new CSteamID(callback.m_ulSteamIDLobby), HostAddressKey);
        // The host's Steam ID string becomes the address the client connects to.
        networkManager.networkAddress = hostAddress;

        
        networkManager.StartClient();

        buttons.SetActive(false);

    }
}
