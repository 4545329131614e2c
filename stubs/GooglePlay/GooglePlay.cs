// Stand-in for the Google Play services plugin (sign-in, saved games and achievements). It
// answers each request on a later frame, as the service does. Its cloud is the folder that the
// setting GOOGLE_PLAY_CLOUD names; with none set, connect() fails as with no network.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

public enum GPConnectionState
{
    STATE_UNCONFIGURED,
    STATE_DISCONNECTED,
    STATE_CONNECTING,
    STATE_CONNECTED
}

public class GooglePlayResult
{
    public bool isSuccess;
    public string message;
}

public class GooglePlayConnectionResult
{
    public bool IsSuccess;
    public string code;
}

public class GP_SnapshotMeta
{
    public string Title;
    /// <summary>
    /// Milliseconds since 1970-01-01 UTC.
    /// </summary>
    public long LastModifiedTimestamp;
}

public class GP_Snapshot
{
    public GP_SnapshotMeta meta;
    public byte[] bytes;

    public string stringData
    {
        get { return Encoding.UTF8.GetString(bytes); }
    }
}

public class GP_SpanshotLoadResult : GooglePlayResult
{
    public GP_Snapshot Snapshot;
}

public class GP_SnapshotConflict
{
    public GP_Snapshot Snapshot;
    public GP_Snapshot ConflictingSnapshot;

    /// <summary>
    /// Keeps the chosen snapshot, with its time, as the only one of its title.
    /// </summary>
    public void Resolve(GP_Snapshot snapshot)
    {
        var path = GooglePlayCloud.SnapshotPath(snapshot.meta.Title);
        File.WriteAllBytes(path, snapshot.bytes);
        File.SetLastWriteTimeUtc(path, GooglePlayCloud.Epoch.AddMilliseconds(snapshot.meta.LastModifiedTimestamp));
        File.Delete(path + GooglePlayCloud.ConflictEnding);
    }
}

public class GPAchievement
{
    public string id;
    public int currentSteps;
    public int totalSteps;
    public bool unlocked;
}

/// <summary>
/// The cloud folder: one file a snapshot, named by its title and dated by its last write; a
/// second copy, the title with ".conflict" behind it, stands for a conflicting version; and
/// achievements.txt, a line an achievement: id, current steps, total steps, unlocked.
/// </summary>
public static class GooglePlayCloud
{
    public const string ConflictEnding = ".conflict";
    public static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    public static string Folder
    {
        get { return Environment.GetEnvironmentVariable("GOOGLE_PLAY_CLOUD"); }
    }

    public static string AchievementsFile
    {
        get { return Path.Combine(Folder, "achievements.txt"); }
    }

    public static string SnapshotPath(string title)
    {
        return Path.Combine(Folder, title);
    }

    internal static GP_Snapshot Read(string path, string title)
    {
        var timestamp = (long)(File.GetLastWriteTimeUtc(path) - Epoch).TotalMilliseconds;
        return new GP_Snapshot
        {
            meta = new GP_SnapshotMeta { Title = title, LastModifiedTimestamp = timestamp },
            bytes = File.ReadAllBytes(path)
        };
    }
}

public class GooglePlayConnection
{
    public static Action<GooglePlayConnectionResult> ActionConnectionResultReceived = delegate { };
    public static Action<GPConnectionState> ActionConnectionStateChanged = delegate { };

    public static readonly GooglePlayConnection instance = new GooglePlayConnection();

    public void connect()
    {
        Debug.Log("Google Play: connect");
        EngineHost.Later(() =>
        {
            var online = !string.IsNullOrEmpty(GooglePlayCloud.Folder);
            ActionConnectionStateChanged(online ? GPConnectionState.STATE_CONNECTED : GPConnectionState.STATE_DISCONNECTED);
            ActionConnectionResultReceived(new GooglePlayConnectionResult
            {
                IsSuccess = online,
                code = online ? "SUCCESS" : "NETWORK_ERROR"
            });
        });
    }

    public void disconnect()
    {
        Debug.Log("Google Play: disconnect");
        EngineHost.Later(() => ActionConnectionStateChanged(GPConnectionState.STATE_DISCONNECTED));
    }
}

public class GooglePlaySavedGamesManager
{
    public static Action<GP_SpanshotLoadResult> ActionGameSaveLoaded = delegate { };
    public static Action<GP_SnapshotConflict> ActionConflict = delegate { };
    public static Action<GooglePlayResult> ActionAvailableGameSavesLoaded = delegate { };
    public static Action<GP_SpanshotLoadResult> ActionGameSaveResult = delegate { };

    public static readonly GooglePlaySavedGamesManager instance = new GooglePlaySavedGamesManager();

    public List<GP_SnapshotMeta> AvailableGameSaves = new List<GP_SnapshotMeta>();

    public void LoadAvailableSavedGames()
    {
        Debug.Log("Google Play: load available saved games");
        EngineHost.Later(() =>
        {
            AvailableGameSaves = Directory.GetFiles(GooglePlayCloud.Folder).OrderBy(o => o)
                .Where(o => o != GooglePlayCloud.AchievementsFile && !o.EndsWith(GooglePlayCloud.ConflictEnding))
                .Select(o => GooglePlayCloud.Read(o, Path.GetFileName(o)).meta).ToList();
            ActionAvailableGameSavesLoaded(new GooglePlayResult { isSuccess = true });
        });
    }

    /// <summary>
    /// Answers with the snapshot, or with a conflict where the cloud holds a second version.
    /// </summary>
    public void LoadSpanshotByName(string name)
    {
        Debug.Log("Google Play: load snapshot " + name);
        EngineHost.Later(() =>
        {
            var path = GooglePlayCloud.SnapshotPath(name);
            if (File.Exists(path + GooglePlayCloud.ConflictEnding))
            {
                ActionConflict(new GP_SnapshotConflict
                {
                    Snapshot = GooglePlayCloud.Read(path, name),
                    ConflictingSnapshot = GooglePlayCloud.Read(path + GooglePlayCloud.ConflictEnding, name)
                });
                return;
            }

            var found = File.Exists(path);
            ActionGameSaveLoaded(new GP_SpanshotLoadResult
            {
                isSuccess = found,
                Snapshot = found ? GooglePlayCloud.Read(path, name) : null
            });
        });
    }

    public void CreateNewSnapshot(string name, string description, Texture2D coverImage, string data, long playedTime)
    {
        CreateNewSnapshot(name, description, coverImage, Encoding.UTF8.GetBytes(data), playedTime);
    }

    /// <summary>
    /// This stub ignores the description, cover image and played time: the stored snapshot and its
    /// meta hold only the title, the bytes and the file's write time. The Google Play saved games
    /// service keeps all three in the snapshot's metadata.
    /// </summary>
    public void CreateNewSnapshot(string name, string description, Texture2D coverImage, byte[] data, long playedTime)
    {
        Debug.Log("Google Play: save snapshot " + name);
        EngineHost.Later(() =>
        {
            var path = GooglePlayCloud.SnapshotPath(name);
            File.WriteAllBytes(path, data);
            ActionGameSaveResult(new GP_SpanshotLoadResult { isSuccess = true, Snapshot = GooglePlayCloud.Read(path, name) });
        });
    }
}

public class GooglePlayManager
{
    public static Action<GooglePlayResult> ActionAchievementsLoaded = delegate { };

    public static readonly GooglePlayManager instance = new GooglePlayManager();

    public Dictionary<string, GPAchievement> achievements = new Dictionary<string, GPAchievement>();

    public void LoadAchievements()
    {
        Debug.Log("Google Play: load achievements");
        EngineHost.Later(() =>
        {
            achievements = ReadAchievements();
            ActionAchievementsLoaded(new GooglePlayResult { isSuccess = true });
        });
    }

    public GPAchievement GetAchievement(string id)
    {
        GPAchievement achievement;
        achievements.TryGetValue(id, out achievement);
        return achievement;
    }

    /// <summary>
    /// The steps stop at the total steps, which unlock the achievement.
    /// </summary>
    public void IncrementAchievementById(string id, int numsteps)
    {
        Debug.Log("Google Play: increment " + id + " by " + numsteps);
        Change(id, o =>
        {
            o.currentSteps = Math.Min(o.currentSteps + numsteps, o.totalSteps);
            o.unlocked |= o.currentSteps == o.totalSteps;
        });
    }

    public void UnlockAchievementById(string id)
    {
        Debug.Log("Google Play: unlock " + id);
        Change(id, o => o.unlocked = true);
    }

    private void Change(string id, Action<GPAchievement> change)
    {
        achievements = ReadAchievements();
        change(achievements[id]);
        File.WriteAllLines(GooglePlayCloud.AchievementsFile,
            achievements.Values.Select(o => string.Join(" ", o.id, o.currentSteps, o.totalSteps, o.unlocked)));
    }

    private static Dictionary<string, GPAchievement> ReadAchievements()
    {
        if (!File.Exists(GooglePlayCloud.AchievementsFile))
        {
            return new Dictionary<string, GPAchievement>();
        }

        return File.ReadAllLines(GooglePlayCloud.AchievementsFile).Select(o => o.Split(' ')).ToDictionary(o => o[0],
            o => new GPAchievement
            {
                id = o[0],
                currentSteps = int.Parse(o[1]),
                totalSteps = int.Parse(o[2]),
                unlocked = bool.Parse(o[3])
            });
    }
}
