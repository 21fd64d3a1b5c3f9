/*
 * Drives the game through Program.Command as the console would and checks the state text that a
 * run of frames returns. Host resets the scene, hosts, runs two frames and reads the new lobby ID
 * from the line CreateLobby prints, so tests can read that lobby's data or join it. The engine
 * state is static, so each test starts from Load or Host. Later commands in a test act on the
 * state the earlier ones left.
 */
using System.Text.RegularExpressions;
using Steamworks;
using Xunit;

// One class, so the tests run one at a time: the engine's state is static.
public class GameTests
{
    static string Run(params string[] commands) => string.Join("\n", commands.Select(Program.Command));

    // Hosts on a fresh scene and gives the lobby that the log names.
    static CSteamID Host()
    {
        Program.Load();
        var log = new StringWriter();
        var output = Console.Out;
        // Output is captured only while hosting and then restored, so the line that CreateLobby
        // prints can be found.
        Console.SetOut(log);
        Run("host", "frames 2");
        Console.SetOut(output);
        return new CSteamID(ulong.Parse(Regex.Match(log.ToString(), @"Steam lobby (\d+) created").Groups[1].Value));
    }

    [Fact]
    public void HostStartsOnlyWhenSteamMakesTheLobby()
    {
        Program.Load();
        // The stub's CreateLobby reports failure for more than 250 members, and with 300 the test
        // expects the buttons to stay and no server to start.
        Assert.Contains("buttons shown, server False", Run("maxconnections 300", "host", "frames 1"));
        var lobby = Host();
        Assert.Contains("(local)\nbuttons hidden, server True, client True", Run("frames 1"));
        // The host's own Steam ID is stored under HostAddress; the invite test expects a joining
        // client to take it as its networkAddress.
        Assert.Equal(SteamUser.GetSteamID().ToString(), SteamMatchmaking.GetLobbyData(lobby, "HostAddress"));
    }

    [Fact]
    public void InviteJoinsTheHostOfAnExistingLobby()
    {
        var lobby = Host();
        Program.Load();
        // Host never makes lobby 1, so it has no file, JoinLobby delivers nothing and the client
        // stays off.
        Assert.Contains("buttons shown, server False, client False to localhost", Run("invite 1", "frames 1"));
        Assert.Contains($"buttons hidden, server False, client True to {SteamUser.GetSteamID()}", Run($"invite {lobby}", "frames 1"));
    }

    [Fact]
    public void PlayerWalksJumpsAndJumpsOnceInTheAir()
    {
        Host();
        // 50 frames of 0.02 s take the player from x 0 to x 5, a speed of 5 units a second.
        Assert.Contains("Player at (5.00, 1.00, 0.00)", Run("axis 1", "frames 50"));
        Assert.Contains("moving (0.00, 4.80, 0.00)", Run("axis 0", "jump", "frames 1"));
        Assert.Contains("moving (0.00, 7.84, 0.00)", Run("frames 9", "jump", "frames 1"));
        Assert.Contains("moving (0.00, 5.88, 0.00)", Run("frames 9", "jump", "frames 1"));
        Assert.Contains("Player at (5.00, 1.00, 0.00) moving (0.00, 0.00, 0.00)", Run("frames 100"));
    }

    [Fact]
    public void ClickSmashesTheBallInRangeOutsideTheCooldown()
    {
        Host();
        Assert.Contains("Ball at (1.69, 1.05, 0.00) moving (9.72, 2.34, 0.00)", Run("click 600 400", "frames 1"));
        Assert.Contains("moving (9.72, 2.34, 0.00)", Run("click 300 300", "frames 1"));
        Assert.Contains("Ball at (5.97, 2.07, 0.00) moving (9.72, 2.34, 0.00)", Run("frames 20", "click 600 400", "frames 1"));
    }

    [Fact]
    public void BallLeavingTheRightEdgeComesInAtTheLeft()
    {
        Host();
        Assert.Contains("Ball at (-6.05, 2.87, 0.00)", Run("click 600 400", "frames 40"));
    }

    [Fact]
    public void CameraFramesEveryConnectedPlayer()
    {
        Host();
        Assert.Contains("camera targets 1", Run("frames 1"));
        Assert.Contains("camera targets 2", Run("connect", "frames 1"));
        Assert.Contains("client False to localhost, camera targets 1", Run("disconnect", "frames 1"));
        // A newcomer's copy spawned on a machine that is not the server joins its camera too.
        Program.Load();
        Program.MakePlayer();
        Assert.Contains("camera targets 1", Run("frames 1"));
    }

    [Fact]
    public void FallenPlayerComesBackToTheOrigin()
    {
        Host();
        // After 110 frames walking right the player has fallen off the floor's edge, and 150 more
        // frames bring it back to the origin.
        Assert.Contains("Player at (0.00, 1.00, 0.00)", Run("axis 1", "frames 110", "axis 0", "frames 150"));
    }
}
