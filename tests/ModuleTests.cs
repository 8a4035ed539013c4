using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Xunit;

public class ModuleTests
{
    [Fact]
    public void StartsAndConnectsByAddress()
    {
        // With connect false, Start does not wait, so the first wait below is the actual check
        // that an address-only NAMEORIP brings the module online.
        using var rig = Rig.Start(connect: false);
        rig.WaitFor("IS_OFFLINE_FB", "0");
        rig.WaitFor("IS_STOPPED_FB", "1");
    }

    [Fact]
    public void ReportsPlayerInfo()
    {
        using var rig = Rig.Start();
        rig.WaitFor("PLAYER_NAME$", "Living Room");
        rig.WaitFor("PLAYER_ICON_URL$", "http://127.0.0.1:11000/images/players/N125_nt.png");
    }

    [Fact]
    public async Task FollowsTransportState()
    {
        using var rig = Rig.Start();
        // This client changes the player behind the module's back, so the feedback can only follow
        // through the module's own status polling.
        using var otherController = new HttpClient();
        await otherController.GetStringAsync("http://127.0.0.1:11000/Play");
        rig.WaitFor("IS_PLAYING_FB", "1");
        rig.WaitFor("IS_STOPPED_FB", "0");
        await otherController.GetStringAsync("http://127.0.0.1:11000/Pause");
        rig.WaitFor("IS_PAUSED_FB", "1");
        rig.WaitFor("IS_PLAYING_FB", "0");
    }

    [Fact]
    public void ShowsNowPlaying()
    {
        using var rig = Rig.Start();
        rig.Set("PLAY");
        rig.WaitFor("NOW_PLAYING_LINE1$", "Harbour Lights");
        rig.WaitFor("NOW_PLAYING_LINE2$", "The Quiet Tides");
        rig.WaitFor("NOW_PLAYING_LINE3$", "Coastlines");
        rig.WaitFor("NOW_PLAYING_URL$", "http://127.0.0.1:11000/Artwork?track=1");
        rig.WaitFor("TOTAL_SECS_FB#", "214");
        rig.WaitFor("CURRENT_SECS_FB#", "2");
    }

    [Fact]
    public void SetsVolume()
    {
        using var rig = Rig.Start();
        rig.Set("VOLUME#", "30");
        rig.WaitFor("VOLUME_FB#", "30");
        rig.WaitFor("VOLUME_DB_FB#", unchecked((ushort)-56).ToString());
        rig.WaitFor("VOLUME_IS_FIXED_FB", "0");
    }

    [Fact]
    public void ReportsFixedVolume()
    {
        // Zone 2 is the fixed-volume zone that Rig.StartPlayer sets up, and its status reports a
        // volume of -1.
        using var rig = Rig.Start(zone: 2);
        rig.WaitFor("VOLUME_IS_FIXED_FB", "1");
    }

    [Fact]
    public void Mutes()
    {
        using var rig = Rig.Start();
        rig.Set("MUTE_ON");
        rig.WaitFor("MUTE_ON_FB", "1");
        rig.WaitFor("MUTE_OFF_FB", "0");
        rig.Set("MUTE_OFF");
        rig.WaitFor("MUTE_ON_FB", "0");
        rig.WaitFor("MUTE_OFF_FB", "1");
    }

    [Fact]
    public void SendsTransportCommands()
    {
        using var rig = Rig.Start();
        rig.Set("PLAY");
        rig.WaitFor("IS_PLAYING_FB", "1");
        rig.Set("SKIP_FWD");
        // Skip moves from queue index 0 to 1, and Back then gives (1 + 3 − 1) % 3 = 0, the first
        // track again.
        rig.WaitFor("NOW_PLAYING_LINE1$", "Paper Lanterns");
        rig.Set("SKIP_BACK");
        rig.WaitFor("NOW_PLAYING_LINE1$", "Harbour Lights");
        rig.Set("PAUSE");
        rig.WaitFor("IS_PAUSED_FB", "1");
    }

    [Fact]
    public void PlayPauseTogglesOnPlayingAndStreaming()
    {
        using var rig = Rig.Start();
        rig.WaitFor("IS_STOPPED_FB", "1");
        rig.Set("PLAYPAUSE");
        rig.WaitFor("IS_PLAYING_FB", "1");
        rig.Set("PLAYPAUSE");
        rig.WaitFor("IS_PAUSED_FB", "1");
        rig.Set("RECALL_PRESET#", "1");
        rig.WaitFor("IS_STREAMING_FB", "1");
        rig.Set("PLAYPAUSE");
        rig.WaitFor("IS_PAUSED_FB", "1");
    }

    [Fact]
    public void SetsRepeatAndShuffle()
    {
        using var rig = Rig.Start();
        rig.WaitFor("REPEAT_OFF_FB", "1");
        rig.Set("REPEAT_TRACK");
        rig.WaitFor("REPEAT_TRACK_FB", "1");
        rig.WaitFor("REPEAT_OFF_FB", "0");
        rig.Set("REPEAT_ALL");
        rig.WaitFor("REPEAT_ALL_FB", "1");
        rig.Set("REPEAT_OFF");
        rig.WaitFor("REPEAT_OFF_FB", "1");
        rig.Set("SHUFFLE_ON");
        rig.WaitFor("SHUFFLE_ON_FB", "1");
        rig.WaitFor("SHUFFLE_OFF_FB", "0");
        rig.Set("SHUFFLE_OFF");
        rig.WaitFor("SHUFFLE_OFF_FB", "1");
    }

    [Fact]
    public void RecallsPreset()
    {
        using var rig = Rig.Start();
        rig.Set("RECALL_PRESET#", "2");
        rig.WaitFor("IS_STREAMING_FB", "1");
        rig.WaitFor("NOW_PLAYING_LINE1$", "Jazz Corner FM");
        rig.WaitFor("TOTAL_SECS_FB#", "0");
    }

    [Fact]
    public void PresetErrorChangesNothingAndIsPrinted()
    {
        using var rig = Rig.Start();
        rig.WaitFor("NOW_PLAYING_LINE1$", "Harbour Lights");
        var console = Capture(() =>
        {
            rig.Set("DEBUG", "1");
            rig.Set("RECALL_PRESET#", "9");
            Thread.Sleep(1500);
        });
        Assert.Contains("<error>", console);
        Assert.Equal("1", (string)rig.Module.Output("IS_STOPPED_FB"));
        Assert.Equal("Harbour Lights", (string)rig.Module.Output("NOW_PLAYING_LINE1$"));
    }

    [Fact]
    public void DebugPrintsRequestsAndPlayersUntilReleased()
    {
        using var rig = Rig.Start();
        var printed = Capture(() =>
        {
            rig.Set("DEBUG", "1");
            rig.Set("PLAY");
        });
        Assert.Contains("BluOS player: Living Room, 127.0.0.1:11000, N125", printed);
        Assert.Contains("GET http://127.0.0.1:11000/Play", printed);
        printed = Capture(() =>
        {
            rig.Set("DEBUG", "0");
            rig.Set("PAUSE");
        });
        // After DEBUG is released, requests such as /Pause must no longer be printed.
        Assert.DoesNotContain("/Pause", printed);
    }

    [Fact]
    public void StaysOfflineUntilPlayerAnswers()
    {
        using var rig = Rig.Start(withPlayer: false, connect: false);
        // With no player running, the module must stay offline; the player is then started,
        // stopped and restarted to check that the module goes offline and reconnects.
        Thread.Sleep(1500);
        Assert.Equal("1", (string)rig.Module.Output("IS_OFFLINE_FB"));
        rig.StartPlayer();
        rig.WaitFor("IS_OFFLINE_FB", "0");
        rig.Player.Dispose();
        rig.WaitFor("IS_OFFLINE_FB", "1");
        rig.StartPlayer();
        rig.WaitFor("IS_OFFLINE_FB", "0");
    }

    [Fact]
    public void FindsPlayerByNameThroughLsdp()
    {
        // The upper-case name still finds zone 2, "Küche", on port 11010, so name lookup over LSDP
        // ignores case.
        using var rig = Rig.Start("KÜCHE");
        rig.WaitFor("PLAYER_NAME$", "Küche");
        rig.WaitFor("PLAYER_ICON_URL$", "http://127.0.0.1:11010/images/players/N125_nt.png");
        // This module runs while the first rig's player still announces its zones, so it stays
        // offline because no zone matches the name, not because no player exists.
        using var unknown = Rig.Start("Nowhere", withPlayer: false, connect: false);
        Thread.Sleep(2000);
        Assert.Equal("1", (string)unknown.Module.Output("IS_OFFLINE_FB"));
    }

    [Fact]
    public void ServesMediaPlayerOverCrpc()
    {
        using var rig = Rig.Start(zone: 2);
        rig.WaitFor("PLAYER_NAME$", "Küche");
        var register = rig.Call("Crpc.Register", new { uuid = "panel-1", ver = "1.0", name = "Panel" });
        Assert.Equal("Küche", (string)register["result"]["name"]);
        Assert.Equal(41794, (int)register["result"]["connectionslist"][0]["port"]);
        Assert.Contains("K\u00c3\u00bcche", string.Concat(rig.CrpcChunks));

        var before = rig.CrpcChunks.Count;
        var supported = rig.Call("MediaPlayer1.GetProperty", new { propName = "PropertiesSupported" });
        // The PropertiesSupported reply is longer than one chunk, and every chunk, header
        // included, must stay within 255 characters.
        Assert.True(rig.CrpcChunks.Count - before > 1);
        Assert.All(rig.CrpcChunks, chunk => Assert.True(chunk.Length <= 255));
        Assert.Contains("TextLines", supported["result"]["PropertiesSupported"].Values<string>());

        Assert.Equal("success", (string)rig.Call("MediaPlayer1.RegisterEvent", new { handle = "sg", ev = "StateChanged" })["result"]);
        Assert.Equal("success", (string)rig.Call("MediaPlayer1.Play")["result"]);
        rig.WaitFor("IS_PLAYING_FB", "1");
        var changed = rig.Next(message => (string)message["method"] == "MediaPlayer1.Event")["params"];
        Assert.Equal("sg", (string)changed["handle"]);
        Assert.Equal("playing", (string)changed["parameters"]["PlayerState"]);
        // The event carries only the properties that changed, so PlayerName is absent.
        Assert.Null(changed["parameters"]["PlayerName"]);
        Assert.Equal("playing", (string)rig.Call("MediaPlayer1.GetProperty", new { propName = "PlayerState" })["result"]["PlayerState"]);
    }

    [Fact]
    public void CrpcActionsMoveRepeatAndShuffleOn()
    {
        using var rig = Rig.Start();
        rig.Call("MediaPlayer1.Repeat");
        rig.WaitFor("REPEAT_ALL_FB", "1");
        Assert.Equal(2, (int)rig.Call("MediaPlayer1.GetProperty", new { propName = "RepeatState" })["result"]["RepeatState"]);
        rig.Call("MediaPlayer1.Repeat");
        rig.WaitFor("REPEAT_TRACK_FB", "1");
        rig.Call("MediaPlayer1.Shuffle");
        rig.WaitFor("SHUFFLE_ON_FB", "1");
        rig.Call("MediaPlayer1.NextTrack");
        rig.WaitFor("NOW_PLAYING_LINE1$", "Paper Lanterns");
    }

    [Fact]
    public void CrpcAnswersErrors()
    {
        using var rig = Rig.Start();
        // -32601 and -32602 are the JSON-RPC codes for an unknown method and for invalid
        // parameters.
        Assert.Equal(-32601, (int)rig.Call("MediaPlayer1.Explode")["error"]["code"]);
        Assert.Equal(-32602, (int)rig.Call("MediaPlayer1.GetProperty", new { propName = "Colour" })["error"]["code"]);
        Assert.Equal(-32006, (int)rig.Call("MediaPlayer1.RegisterEvent", new { handle = "sg", ev = "Exploded" })["error"]["code"]);
        // Truncated JSON must give the JSON-RPC parse error -32700 with a null id, because no
        // request id could be read.
        rig.SendCrpc("{\"jsonrpc\":\"2.0\",\"id\":");
        var parseError = rig.Next(message => message["error"].HasValues);
        Assert.Equal(-32700, (int)parseError["error"]["code"]);
        Assert.Equal(JTokenType.Null, parseError["id"].Type);
    }

    [Fact]
    public void CrpcJoinsRequestSplitOverChunks()
    {
        using var rig = Rig.Start();
        // A payload size of 10 splits the request into many chunks that the module must join
        // before parsing.
        rig.SendCrpc("{\"jsonrpc\":\"2.0\",\"id\":42,\"method\":\"Crpc.GetObjects\",\"params\":{}}", chunkPayload: 10);
        var objects = rig.Next(message => (int?)message["id"] == 42);
        Assert.Equal("MediaPlayer1", (string)objects["result"]["objects"]["object"][0]["instancename"]);
    }

    [Fact]
    public void SetsLanguage()
    {
        using var rig = Rig.Start();
        Assert.Equal("en", (string)rig.Call("MediaPlayer1.GetProperty", new { propName = "Language" })["result"]["Language"]);
        rig.Call("MediaPlayer1.RegisterEvent", new { handle = "sg", ev = "StateChanged" });
        // Changing the language input must push a StateChanged event with the new Language to the
        // registered handle.
        rig.Set("LANGUAGE_CODE$", "fr");
        var changed = rig.Next(message => (string)message["method"] == "MediaPlayer1.Event");
        Assert.Equal("fr", (string)changed["params"]["parameters"]["Language"]);
    }

    /// <summary>
    /// Redirects Console.Out to a synchronized writer while the action runs, so prints from other
    /// threads can go to it as well. It waits 300 ms for late prints and restores the previous
    /// writer even if the action throws.
    /// </summary>
    private static string Capture(Action action)
    {
        var original = Console.Out;
        var captured = new StringWriter();
        Console.SetOut(TextWriter.Synchronized(captured));
        try
        {
            action();
            Thread.Sleep(300);
        }
        finally
        {
            Console.SetOut(original);
        }
        return captured.ToString();
    }
}
