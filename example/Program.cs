/*
 * Builds a small game scene (floor, camera, camera focus, ball, buttons and network manager), then
 * reads commands from standard input and prints each reply. Load first clears the static scene,
 * network flags and axes, so it must run before Command, which uses the fields Load sets. Command
 * turns each line into a change of input, a network or Steam event, or a run of frames. Only a run
 * of frames reports the state of players, ball, buttons, network and camera group. MakePlayer is
 * handed to the network manager as its player prefab, so the manager builds each player through
 * it.
 */
using System.Globalization;
using System.Reflection;
using Cinemachine;
using Mirror;
using Steamworks;
using UnityEngine;

/// <summary>
/// Does Unity's part: builds the scene as Unity would load it, runs frames and takes typed commands.
/// </summary>
public static class Program
{
    /// <summary>
    /// Returned for an empty or unknown command, a number that fails to parse and a missing
    /// argument.
    /// </summary>
    const string Help = "Commands: host, maxconnections N, invite LOBBY, connect, disconnect, axis H, jump, click X Y, frames N";

    /// <summary>
    /// Set by Load and read by Command and State; each Load replaces them, so objects of an earlier
    /// scene are no longer reached.
    /// </summary>
    static GameObject buttons, ball;
    static CustomNetworkManager manager;
    static SteamLobby lobby;
    static CinemachineTargetGroup targetGroup;

    public static void Main()
    {
        Load();
        // Ends when ReadLine gives null at the end of input; an empty line has no first word and
        // so gets Help.
        for (string line; (line = Console.ReadLine()) != null;)
        {
            var reply = Command(line);
            if (reply != null) Console.WriteLine(reply);
        }
    }

    // A fresh scene, with one frame run so that its Start methods have run.
    public static void Load()
    {
        // Scene list, network flags and axes are static, so without this, objects and input from
        // an earlier Load would still take part in frames.
        GameObject.scene.Clear();
        NetworkServer.active = NetworkClient.active = false;
        Input.axes.Clear();
        // A box 10 high centred at y -5 has its top at -5 + 10 / 2 = 0.
        Make("Floor", "Untagged", new Vector3(0, -5, 0)).AddComponent<BoxCollider>().size = new Vector3(20, 10, 1);
        Make("Main Camera", "MainCamera", new Vector3(0, 0, -10)).AddComponent<Camera>();
        var focus = Make("Camera Focus", "CameraFocus", Vector3.zero);
        targetGroup = focus.AddComponent<CinemachineTargetGroup>();
        focus.AddComponent<LevelFocus>().players = new List<GameObject>();
        ball = Make("Ball", "Ball", new Vector3(1.5f, 1, 0));
        // With gravity off, the stub's Rigidbody.Step moves the ball in a straight line at its
        // velocity until something changes it.
        ball.AddComponent<Rigidbody>().useGravity = false;
        ball.AddComponent<NetworkTransform>();
        ball.AddComponent<Ball>();
        ball.AddComponent<resetplayer>();
        buttons = Make("Buttons", "Untagged", Vector3.zero);
        var network = Make("Network Manager", "Untagged", Vector3.zero);
        manager = network.AddComponent<CustomNetworkManager>();
        // A method rather than an object, since the manager calls playerPrefab to make each
        // player.
        manager.playerPrefab = MakePlayer;
        lobby = network.AddComponent<SteamLobby>();
        SetField(lobby, "buttons", buttons);
        // Runs every Start before the first command; a behaviour made later gets its Start at the
        // beginning of the next frame.
        Engine.Frame();
    }

    public static GameObject MakePlayer()
    {
        var player = Make("Player", "Player", new Vector3(0, 1, 0));
        player.AddComponent<BoxCollider>().size = new Vector3(1, 2, 1);
        var body = player.AddComponent<Rigidbody>();
        // Kinematic, so Rigidbody.Step returns at once for it, and only code that sets its
        // position moves it.
        body.isKinematic = true;
        body.useGravity = false;
        player.AddComponent<NetworkIdentity>();
        player.AddComponent<PlayerMovement>();
        var playerThrow = player.AddComponent<PlayerThrow>();
        // Names must match the declared fields exactly; for a name that does not, GetField gives
        // null and SetField throws.
        SetField(playerThrow, "strenght", 10f);
        SetField(playerThrow, "graphicBall", new GameObject("Graphic Ball"));
        player.AddComponent<PlayerInput>();
        player.AddComponent<resetplayer>();
        return player;
    }

    static GameObject Make(string name, string tag, Vector3 position)
    {
        var gameObject = new GameObject(name) { tag = tag };
        gameObject.transform.position = position;
        return gameObject;
    }

    // Unity's loader fills private [SerializeField] fields the same way.
    static void SetField(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);

    // Runs one typed command; gives the text to print, or null.
    public static string Command(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Invariant culture, so "0.5" parses whatever the locale; an index past the last word
        // throws IndexOutOfRangeException, which is caught below like a bad number.
        float Number(int i) => float.Parse(words[i], CultureInfo.InvariantCulture);
        try
        {
            switch (words.FirstOrDefault())
            {
                case "host": lobby.HostLobby(); break;
                case "maxconnections": manager.maxConnections = int.Parse(words[1]); break;
                case "invite":
                    // Stands for a Steam invite; it goes straight to the handler last created for
                    // this event, and nowhere if there is none.
                    Callback<GameLobbyJoinRequested_t>.Deliver(new GameLobbyJoinRequested_t { m_steamIDLobby = new CSteamID(ulong.Parse(words[1])) });
                    break;
                // A new connection stands for another machine's client joining this server.
                case "connect": manager.OnServerAddPlayer(new NetworkConnection()); break;
                case "disconnect": manager.OnClientDisconnect(NetworkClient.connection); break;
                // Stays in force across frames, since Frame never clears axes; only Load does.
                case "axis": Input.axes["Horizontal"] = Number(1); break;
                // Counts for one frame only: Frame empties keysDown at its end.
                case "jump": Input.keysDown.Add(KeyCode.Space); break;
                case "click":
                    // Screen pixels on the 800 by 600 screen, centre at (400, 300); like Space,
                    // the press lasts one frame, as Frame clears mouseDown.
                    Input.mousePosition = new Vector3(Number(1), Number(2), 0);
                    Input.mouseDown = true;
                    break;
                case "frames":
                    // A count of 0 or less runs no frame but still reports the state.
                    for (int i = int.Parse(words[1]); i > 0; i--) Engine.Frame();
                    return State();
                default: return Help;
            }
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
        {
            // Only bad numbers and missing arguments end here; any other exception, such as one
            // from the game's own code, goes on to the caller.
            return Help;
        }
        return null;
    }

    static string State()
    {
        // Lists players, hidden ones too, and the ball; a Player-tagged object without a Rigidbody
        // would throw here.
        var lines = GameObject.scene.Where(g => g.tag == "Player" || g == ball).Select(g =>
            $"{g.name} at {g.transform.position} moving {g.GetComponent<Rigidbody>().velocity}"
            + (g.GetComponent<NetworkIdentity>()?.isLocalPlayer == true ? " (local)" : "") + (g.activeSelf ? "" : " (hidden)"));
        // The last line sums up buttons, network flags, the client's address and how many members
        // the camera group holds.
        return string.Join("\n", lines.Append($"buttons {(buttons.activeSelf ? "shown" : "hidden")}, server {NetworkServer.active}, "
            + $"client {NetworkClient.active} to {manager.networkAddress}, camera targets {targetGroup.members.Count}"));
    }
}
