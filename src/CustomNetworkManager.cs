/*
 * Keeps the camera's player group in step with connections: a client disconnect drops that player
 * from the group, and each server-side player spawn triggers a rescan.
 */
using Mirror;
using UnityEngine;

public class CustomNetworkManager : NetworkManager
{

    public override void OnStartServer()
    {
    }

    public override void OnServerSceneChanged(string sceneName)
    {
    }

    public override void OnClientDisconnect(NetworkConnection conn)
    {
        // Removed before the base call stops the client and clears its player.
        GameObject.FindGameObjectWithTag("CameraFocus").GetComponent<LevelFocus>().RemovePlayer(conn.identity.gameObject);
        base.OnClientDisconnect(conn);
    }

    public override void OnServerAddPlayer(NetworkConnection conn)
    {
        base.OnServerAddPlayer(conn);
        // The host's own player skips the rescan here, because its PlayerMovement.Start rescans
        // anyway.
        if (conn.identity.isLocalPlayer) return;

        GameObject.FindGameObjectWithTag("CameraFocus").GetComponent<LevelFocus>().GetPlayers();
    }
}
