/*
 * Checks how the game loads its data: bot leaderboard entries from the shipped XML, the
 * asynchronous resource queue, the asset bundle manifest and funnel step lookup. Every test drives
 * the single game that Host starts and answers from Host's local server, advancing frames through
 * Host.RunUntil. Since the game is shared, a test that changes global state, such as
 * streamingAssetsPath, the CDN variable or the online flag, sets it back and reloads so later
 * tests see the shipped data.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using SelneRa;
using UnityEngine;
using Xunit;

public class LoadingTests
{
    [Fact]
    public void LeaderboardGivesTheFirstBotsOfTheFileHighestMovesFirst()
    {
        // Bots load asynchronously, so reading before pIsReady would see an empty list.
        Host.RunUntil(() => BotsData.pIsReady);

        Assert.Equal(new string[] { "Milo", "Ava" }, BotsData.GetBotsData(2).Select(inEntry => inEntry.firstName));
        // With no count, GetBotsData returns every bot, sorted by movesLeft from highest down.
        Assert.Equal(new int[] { 31, 22, 18, 14, 9 }, BotsData.GetBotsData().Select(inEntry => inEntry.movesLeft));
    }

    [Fact]
    public void BotsThatFailToParseLeaveAnEmptyBoard()
    {
        string shipped = Application.streamingAssetsPath;
        // A temporary folder holding an unclosed root element makes the bots file fail to parse.
        Application.streamingAssetsPath = Directory.CreateTempSubdirectory().FullName;
        File.WriteAllText(Path.Combine(Application.streamingAssetsPath, "BotsData.xml"), "<BotsData>");
        string log = Host.Capture(ReloadBots);

        Assert.Contains("Failed to load : file://" + Application.streamingAssetsPath + "/BotsData.xml", log);
        Assert.Contains("Failed to load file : file://" + Application.streamingAssetsPath + "/BotsData", log);
        Assert.Empty(BotsData.GetBotsData());
        Application.streamingAssetsPath = shipped;
        ReloadBots();
    }

    [Fact]
    public void FillInAddsBotsTheBoardLacks()
    {
        Host.RunUntil(() => BotsData.pIsReady);
        // The player's entry takes the id bot_finn, so three distinct ids after filling means two
        // other bots were added and bot_finn was not repeated.
        List<LeaderboardEntryVO> board = new List<LeaderboardEntryVO> { new LeaderboardEntryVO { firstName = "Me", movesLeft = 20, facebookId = "bot_finn" } };
        BotsData.GetBotsData(ref board, 2);

        Assert.Equal(3, board.Select(inEntry => inEntry.facebookId).Distinct().Count());
        // Comparing the board with its own descending order shows the fill keeps it sorted by
        // movesLeft.
        Assert.Equal(board.OrderByDescending(inEntry => inEntry.movesLeft), board);
    }

    [Fact]
    public void QueueCallsBackInTheFrameAfterTheRequestUnlessRemoved()
    {
        Host.RunUntil(() => BotsData.pIsReady);
        List<ResourceEvent> kept = new List<ResourceEvent>();
        bool removedCalled = false;
        ResourceManager.Resource keptLoad = ResourceManager.Load("BotsData.xml", (inEvent, inURL, inObject, inUserData) => kept.Add(inEvent));
        ResourceManager.Resource removedLoad = ResourceManager.Load("Missing.xml", (inEvent, inURL, inObject, inUserData) => removedCalled = true);
        // The queue is dumped before Remove, so the removed request's URL must still appear.
        string dump = Host.Capture(AsyncLoader.Dump);
        AsyncLoader.Remove(removedLoad);
        // SpinUntil waits without running a frame, so both loads may finish while no callback has
        // yet fired.
        SpinWait.SpinUntil(() => keptLoad.IsDone() && removedLoad.IsDone(), 5000);

        Assert.Contains(removedLoad.mURL, dump);
        Assert.Empty(kept);
        // One frame delivers the kept load's COMPLETE; the removed load never calls back.
        Engine.RunFrame();
        Assert.Equal(new ResourceEvent[] { ResourceEvent.COMPLETE }, kept);
        Assert.False(removedCalled);
    }

    [Fact]
    public void ManifestComesFromTheCdnElseTheCacheElseTheShippedCopy()
    {
        Action<AssetBundleManifest> count = inManifest => mLoaded++;
        string cache = Path.Combine(Application.persistentDataPath, "Android");
        string shipped = "from : file://" + Application.streamingAssetsPath + "/Android";
        AsyncLoader.OnManifestLoadedEvent += count;
        CGDebug.AddMask(CGDebug.Mask.Resources);
        Host.SetOnline(true);
        // Waiting for the startup manifest request keeps a late download from rewriting the cache
        // after it is deleted.
        Host.RunUntil(() => Host.mRequests.Contains("/Android"));
        File.Delete(cache);

        AsyncLoader.LoadManifest();
        Host.RunUntil(() => mLoaded == 1);
        // Online, the manifest comes from the server, whose body starts with UnityFS, and is
        // written to the cache.
        Assert.StartsWith("UnityFS", File.ReadAllText(cache));

        // Offline, the cached file is used; once it is deleted, the shipped copy is used.
        Host.SetOnline(false);
        Assert.Contains("from : file:///" + cache, LoadManifest());
        File.Delete(cache);
        Assert.Contains(shipped, LoadManifest());

        Host.SetOnline(true);
        // The server answers 404 for /gone/Android, so the load fails and falls back to the
        // shipped copy.
        Environment.SetEnvironmentVariable("SELNERA_CDN_URL", Host.mURL + "/gone");
        string log = LoadManifest();
        Environment.SetEnvironmentVariable("SELNERA_CDN_URL", Host.mURL);
        Assert.Contains("Failed to load : " + Host.mURL + "/gone/Android", log);
        Assert.Contains(shipped, log);

        CGDebug.ClearMask();
        AsyncLoader.OnManifestLoadedEvent -= count;
    }

    [Fact]
    public void FunnelStepIsTheEventsPlaceInTheFunnel()
    {
        Assert.Equal(11, CGUpsightData.pInstance.GetStepNumber("game_progress", "loading_complete"));
        // An event missing from the funnel, or a funnel that lacks the event, gives step 0.
        Assert.Equal(0, CGUpsightData.pInstance.GetStepNumber("game_progress", "level1_started"));
        Assert.Equal(0, CGUpsightData.pInstance.GetStepNumber("shop", "loading_complete"));
    }

    private int mLoaded;

    /// <summary>
    /// What the game logs while it loads the manifest once more.
    /// </summary>
    private string LoadManifest()
    {
        // The count is read before loading, so the wait ends on this load's event and not an
        // earlier one.
        int before = mLoaded;
        return Host.Capture(() =>
        {
            AsyncLoader.LoadManifest();
            Host.RunUntil(() => mLoaded > before);
        });
    }

    /// <summary>
    /// BotsData loads once a game; a new game begins with none.
    /// </summary>
    private static void ReloadBots()
    {
        // Clearing the private instance lets Init load the bots again.
        typeof(BotsData).GetField("mInstance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        BotsData.Init();
        Host.RunUntil(() => BotsData.pIsReady);
    }
}
