/*
 * Drives GoogleManager against a cloud kept as files in the Cloud folder, where a snapshot's write
 * time stands as its save time and an achievements file holds Google's counts. Each test starts
 * the manager through Program and steps frames with EngineHost.RunFrame or Program.RunUntilIdle.
 * It then checks the files, the prefs, the log lines and how often the sync event fired.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class GoogleManagerTests : EngineTest
{
    private static readonly DateTime Time = new DateTime(2026, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    private GoogleManager _manager;
    private int _synced;

    private void StartGoogle()
    {
        _manager = Program.StartGoogle();
        // _synced counts each SyncFromCloudReceived event, and the load tests expect exactly one.
        _manager.SyncFromCloudReceived += () => _synced++;
    }

    private string CloudFile(string title)
    {
        return Path.Combine(Cloud, title);
    }

    private void Snapshot(string title, string text, DateTime time)
    {
        File.WriteAllText(CloudFile(title), text);
        File.SetLastWriteTimeUtc(CloudFile(title), time);
    }

    private float CurrentCount(Stats stat)
    {
        // Reads the manager's private _statInfos, whose counts are floats, unlike the int values
        // in prefs.
        return EngineHost.GetField<Dictionary<Stats, AchievementStatInfo>>(_manager, "_statInfos")[stat].CurrentCount;
    }

    [Fact]
    public void SignInRegistersOnceConnectsLoadsAndDisconnectsOnDestroy()
    {
        StartGoogle();
        new GameObject("Duplicate").AddComponent<GoogleManager>();
        Program.RunUntilIdle();

        // One handler is the empty delegate that EngineTest sets, so a count of two means the
        // duplicate manager did not register a second time.
        Assert.Equal(2, GooglePlayConnection.ActionConnectionResultReceived.GetInvocationList().Length);
        Assert.Contains("Google Play: load available saved games", Log);
        Assert.Contains("Google Play: load achievements", Log);

        Object.Destroy(_manager.gameObject);

        Assert.Contains("Google Play: disconnect", Log);
    }

    [Fact]
    public void OfflineTakesTheCountsFromPrefsAndDropsSaves()
    {
        THPlayerPrefs.SetInt("statSoldierCount", 5);
        // With no cloud folder set, the manager works offline.
        Environment.SetEnvironmentVariable("GOOGLE_PLAY_CLOUD", null);
        StartGoogle();
        Program.RunUntilIdle();
        _manager.SaveTHPlayerPrefsToCloud("statSoldierCount=6");
        _manager.SaveSaveGameToCloud(new byte[] { 1 });
        Program.RunUntilIdle();
        Object.Destroy(_manager.gameObject);

        Assert.Equal(5, CurrentCount(Stats.SoldierCount));
        Assert.Equal(0, CurrentCount(Stats.BeatCount));
        Assert.Empty(Directory.GetFiles(Cloud));
        // The five comes from prefs and a missing stat starts at zero. No save reached the cloud,
        // and no connection was made, so nothing is disconnected.
        Assert.DoesNotContain("disconnect", Log);
    }

    [Fact]
    public void NewerCloudSnapshotsLoadOneAtATimeOverTheLocalFiles()
    {
        Snapshot("bb_prefs", "statBeatCount=7", Time);
        Snapshot("bb_save", "save", Time);
        // The local prefs are one minute older than both snapshots, so both cloud copies win.
        File.SetLastWriteTimeUtc(THPlayerPrefs.FileName, Time.AddMinutes(-1));
        StartGoogle();
        EngineHost.RunFrame();
        EngineHost.RunFrame();

        // Snapshots load one per frame: one after two frames and two after three. The sync event
        // waits until both are applied.
        Assert.Single(Regex.Matches(Log, "load snapshot"));

        EngineHost.RunFrame();

        Assert.Equal(2, Regex.Matches(Log, "load snapshot").Count);
        Assert.Equal(0, _synced);

        Program.RunUntilIdle();

        Assert.Equal(7, THPlayerPrefs.GetInt("statBeatCount", 0));
        Assert.Equal("save", File.ReadAllText(SaveManager.SaveFileName));
        Assert.Equal(1, _synced);
    }

    [Fact]
    public void LocalFilesAsNewOrNewerCountAsLoaded()
    {
        Snapshot("bb_prefs", "statBeatCount=7", Time);
        // Local prefs as old as the cloud copy count as loaded, so no snapshot loads and the local
        // save stays.
        File.SetLastWriteTimeUtc(THPlayerPrefs.FileName, Time);
        Snapshot("bb_save", "cloud save", Time);
        File.WriteAllText(SaveManager.SaveFileName, "local save");
        StartGoogle();
        Program.RunUntilIdle();

        Assert.DoesNotContain("load snapshot", Log);
        Assert.Equal("local save", File.ReadAllText(SaveManager.SaveFileName));
        Assert.Equal(1, _synced);
    }

    [Theory]
    [InlineData(20, 10, 1)]
    [InlineData(10, 20, 2)]
    [InlineData(10, 10, 1)]
    public void ConflictKeepsTheNewerSnapshotOrThePrimaryOnEqualTimes(int primaryMinutes, int conflictingMinutes, int kept)
    {
        Snapshot("bb_prefs", "statBeatCount=1", Time.AddMinutes(primaryMinutes));
        Snapshot("bb_prefs.conflict", "statBeatCount=2", Time.AddMinutes(conflictingMinutes));
        File.SetLastWriteTimeUtc(THPlayerPrefs.FileName, Time);
        Snapshot("bb_save", "save", Time);
        StartGoogle();
        Program.RunUntilIdle();

        Assert.Equal(kept, THPlayerPrefs.GetInt("statBeatCount", 0));
        Assert.Equal("statBeatCount=" + kept, File.ReadAllText(CloudFile("bb_prefs")));
        Assert.False(File.Exists(CloudFile("bb_prefs.conflict")));
        Assert.Equal("save", File.ReadAllText(SaveManager.SaveFileName));
        Assert.Equal(1, _synced);
    }

    [Fact]
    public void SavesWriteOneAtATimeTheLatestOfEachKindPrefsFirst()
    {
        StartGoogle();
        Program.RunUntilIdle();
        _manager.SaveTHPlayerPrefsToCloud("statBeatCount=1");
        _manager.SaveSaveGameToCloud(new byte[] { 1 });
        _manager.SaveSaveGameToCloud(new byte[] { 2 });
        // Four saves are queued before any frame. The first frame writes prefs 1 and the next
        // writes the latest prefs, 2. Save 1 is never written; only the latest save, 2, reaches
        // the cloud.
        _manager.SaveTHPlayerPrefsToCloud("statBeatCount=2");
        EngineHost.RunFrame();

        Assert.Equal("statBeatCount=1", File.ReadAllText(CloudFile("bb_prefs")));
        Assert.False(File.Exists(CloudFile("bb_save")));

        EngineHost.RunFrame();

        Assert.Equal("statBeatCount=2", File.ReadAllText(CloudFile("bb_prefs")));
        Assert.False(File.Exists(CloudFile("bb_save")));

        Program.RunUntilIdle();

        Assert.Equal(new byte[] { 2 }, File.ReadAllBytes(CloudFile("bb_save")));

        // Once the queue is empty, a new save is written again.
        _manager.SaveSaveGameToCloud(new byte[] { 3 });
        Program.RunUntilIdle();

        Assert.Equal(new byte[] { 3 }, File.ReadAllBytes(CloudFile("bb_save")));
    }

    [Fact]
    public void IncrementsFollowGooglesCountAndStopAtTheTotalSteps()
    {
        THPlayerPrefs.SetInt("statRhythmCount", 3);
        StartGoogle();
        // Raising Google's count to 18 of 20 after start but before the load makes it override the
        // prefs value of 3.
        File.WriteAllText(GooglePlayCloud.AchievementsFile,
            File.ReadAllText(GooglePlayCloud.AchievementsFile).Replace("IN_THE_RHYTHM 0 20", "IN_THE_RHYTHM 18 20"));
        Program.RunUntilIdle();

        Assert.Equal(18, THPlayerPrefs.GetInt("statRhythmCount", 0));

        _manager.IncrementStat(Stats.RhythmCount, 5.5f);

        // 18 plus 5.5 gives 23.5 in the stat but 23 in the int prefs. Google's file changes only
        // when later frames send the increment, which is capped at 20 and unlocks the achievement.
        Assert.Equal(23, THPlayerPrefs.GetInt("statRhythmCount", 0));
        Assert.Equal(23.5f, CurrentCount(Stats.RhythmCount));
        Assert.Contains("IN_THE_RHYTHM 18 20", File.ReadAllText(GooglePlayCloud.AchievementsFile));

        Program.RunUntilIdle();

        Assert.Contains("IN_THE_RHYTHM 20 20 True", File.ReadAllText(GooglePlayCloud.AchievementsFile));

        _manager.IncrementStat(Stats.RhythmCount, 1);
        Program.RunUntilIdle();

        // Past the unlocked total, the stat stays at 23 and no second increment is sent.
        Assert.Equal(23, THPlayerPrefs.GetInt("statRhythmCount", 0));
        Assert.Single(Regex.Matches(Log, "increment ACHIEVEMENT_ID_IN_THE_RHYTHM"));
    }

    [Fact]
    public void UnlockMarksTheMappedAchievement()
    {
        StartGoogle();
        Program.RunUntilIdle();
        // Challenge_Dash maps to DASH_MANIAC, which shows 0 of 0 steps and is unlocked.
        _manager.UnlockAchievement(Achievement.Challenge_Dash);

        Assert.Contains("ACHIEVEMENT_ID_DASH_MANIAC 0 0 True", File.ReadAllText(GooglePlayCloud.AchievementsFile));
    }
}
