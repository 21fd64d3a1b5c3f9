// Plain stand-in for Steam, a sign-in and lobby service, and SteamManager, the wrapper that starts it: lobbies are files in the temp folder.
using Steamworks;

/// <summary>Starts Steam; the stand-in's user is always signed in.</summary>
public class SteamManager
{
    public static bool Initialized => true;
}

namespace Steamworks
{
    public struct CSteamID(ulong id)
    {
        public ulong m_SteamID = id;
        public override string ToString() => m_SteamID.ToString();
    }

    public enum ELobbyType { k_ELobbyTypePublic }
    public enum EResult { k_EResultOK = 1, k_EResultFail = 2 }

    public struct LobbyCreated_t
    {
        public EResult m_eResult;
        public ulong m_ulSteamIDLobby;
    }

    public struct LobbyEnter_t
    {
        public ulong m_ulSteamIDLobby;
    }

    public struct GameLobbyJoinRequested_t
    {
        public CSteamID m_steamIDLobby;
    }

    /// <summary>Keeps the newest handler of one event and hands it each event at once.</summary>
    public class Callback<T>
    {
        static Action<T> handler;

        public static Callback<T> Create(Action<T> handler)
        {
            Callback<T>.handler = handler;
            return new Callback<T>();
        }

        public static void Deliver(T callback) => handler?.Invoke(callback);
    }

    public static class SteamUser
    {
        public static CSteamID GetSteamID() => new CSteamID(76561197960265728 + (ulong)Environment.ProcessId);
    }

    public static class SteamMatchmaking
    {
        static string FileOf(CSteamID lobby) => Path.Combine(Path.GetTempPath(), $"steam-lobby-{lobby}");

        public static void CreateLobby(ELobbyType type, int maxMembers)
        {
            if (maxMembers < 1 || maxMembers > 250)
            {
                Callback<LobbyCreated_t>.Deliver(new LobbyCreated_t { m_eResult = EResult.k_EResultFail });
                return;
            }
            var id = (ulong)DateTime.UtcNow.Ticks;
            File.WriteAllText(FileOf(new CSteamID(id)), "");
            Console.WriteLine($"Steam lobby {id} created");
            // Real Steam hands results to callbacks only when SteamAPI.RunCallbacks is called;
            // this stub delivers LobbyCreated_t and then LobbyEnter_t at once, inside CreateLobby.
            Callback<LobbyCreated_t>.Deliver(new LobbyCreated_t { m_eResult = EResult.k_EResultOK, m_ulSteamIDLobby = id });
            Callback<LobbyEnter_t>.Deliver(new LobbyEnter_t { m_ulSteamIDLobby = id });
        }

        public static void SetLobbyData(CSteamID lobby, string key, string value) => File.AppendAllText(FileOf(lobby), $"{key}={value}\n");

        public static string GetLobbyData(CSteamID lobby, string key) =>
            File.ReadLines(FileOf(lobby)).LastOrDefault(l => l.StartsWith(key + "="))?.Substring(key.Length + 1) ?? "";

        public static void JoinLobby(CSteamID lobby)
        {
            if (File.Exists(FileOf(lobby))) Callback<LobbyEnter_t>.Deliver(new LobbyEnter_t { m_ulSteamIDLobby = lobby.m_SteamID });
        }
    }
}
