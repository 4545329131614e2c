/*
 * Connects to Google Play Games when the kept singleton wakes, keeps two cloud snapshots in step
 * with the local files, and forwards stat counts and achievement unlocks. One snapshot holds the
 * player-prefs text and the other holds the save-game bytes. After a successful connection, the
 * snapshot list is compared with local file times, and newer cloud copies are downloaded one at a
 * time and written over the local files. SyncFromCloudReceived fires once both titles count as
 * loaded. Uploads go through a single-slot queue guarded by _saveLock, so at most one snapshot
 * write is in flight and only the newest pending data is kept.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public class GoogleManager : Singleton<GoogleManager>
{
    /// <summary>
    /// Local achievement names. Awake links each one to an enum value and to a Google Play id key,
    /// so every name here needs an entry in _achievementNameIdMapping.
    /// </summary>
    private class GPAchievementNames
    {
        /// <summary>
        /// Stage achievements
        /// </summary>
        public const string Level1 = "achievement_beatbuddy_swing";
        public const string Level2 = "achievement_love_swing";
        public const string Level3 = "achievement_lost_in_yesterday";
        public const string Level4 = "achievement_im_your_star";
        public const string Level5 = "achievement_stingin_swing";
        public const string Level6 = "achievement_you_are_the_one";
        
        /// <summary>
        /// Count achievements
        /// </summary>
        public const string Count_Beatpoints = "achievement_gatherer";
        public const string Count_Containers = "achievement_mad_on_health";
        public const string Count_Snarejumps = "achievement_snare_jumper";
        public const string Count_Rhythm = "achievement_in_the_rhythm";
        public const string Count_Soldiers = "achievement_champion";

        /// <summary>
        /// Challenge achievements
        /// </summary>
        public const string Challenge_Dash = "achievement_dash_maniac";
        public const string Challenge_Arena = "achievement_untouchable";
        public const string Challenge_Unlock = "achievement_art_collector";
        public const string Challenge_Time = "achievement_fast_forward";
    }

    /// <summary>
    /// Raised at most once per instance, from CheckCloudLoaded, when both the prefs and the save
    /// game count as loaded.
    /// </summary>
    public event Action SyncFromCloudReceived;

    /// <summary>
    /// Set by the connection state and result callbacks. The upload, increment and unlock calls
    /// return early while it is false.
    /// </summary>
    private bool _connected;

    /// <summary>
    /// Snapshot titles. LoadSnapshot and the cloud time comparison match on these exact strings, so
    /// a renamed title no longer matches snapshots already stored under the old one.
    /// </summary>
    private readonly string _bbPrefs = "bb_prefs";
    private readonly string _bbSave = "bb_save";

    //Texture used to save game to google
    private Texture2D _img;

    //status flags
    private bool _snapshotLoading;
    /// <summary>
    /// Holds at most one title waiting to download while another download runs.
    /// CheckMoreSnapshotLoading starts that download and clears the field.
    /// </summary>
    private string _snapshotToLoadNext;
    /// <summary>
    /// Set once the save-game snapshot has been written locally, or once the local file is already
    /// at least as new as the cloud copy. _prefsLoaded follows the same rule for the prefs.
    /// </summary>
    private bool _savegameLoaded;
    private bool _prefsLoaded;
    /// <summary>
    /// Latches after the sync event has fired, so the event cannot fire a second time.
    /// </summary>
    private bool _cloudLoadFinished;

    /// <summary>
    /// Prefs text waiting for the current upload to finish. An empty string means nothing is
    /// pending.
    /// </summary>
    private string _prefsToSave;

    //Stopping race conditions with the save thread
    private bool _saveUnderway;
    /// <summary>
    /// Guards _saveUnderway, _prefsToSave and _saveGameToSave, which both the save methods and the
    /// save-result callback read and write.
    /// </summary>
    private readonly object _saveLock = new object();

    //Averiguar valores de los achievement para el conteo
    private readonly Dictionary<Stats, AchievementStatInfo> _statInfos = new Dictionary<Stats, AchievementStatInfo>();

    //Linking from stats to achievement
    private readonly Dictionary<Stats, string> _statAchievementNames = new Dictionary<Stats, string>();
    /// <summary>
    /// Maps the Achievement enum values used for one-shot unlocks. _statAchievementNames covers the
    /// counted stats instead.
    /// </summary>
    private readonly Dictionary<Achievement, string> _achievementNames = new Dictionary<Achievement, string>();
    /// <summary>
    /// Maps local names to Google Play id keys. IncrementStat and UnlockAchievement both go through
    /// this map, and the dictionary indexer throws for a name that has no entry.
    /// </summary>
    private readonly Dictionary<string, string> _achievementNameIdMapping = new Dictionary<string, string>();
    /// <summary>
    /// Filled in Awake by inverting the map above. OnAchievementsLoaded uses it to turn ids
    /// reported by Google Play back into local names, so every id must be unique for ToDictionary
    /// to succeed.
    /// </summary>
    private Dictionary<string, string> _achievementNameIdMappingReversed = new Dictionary<string, string>();

    /// <summary>
    /// Pending save-game bytes. An empty array means nothing is pending, so an empty save queued
    /// during an upload is treated as no save.
    /// </summary>
    private byte[] _saveGameToSave = new byte[] {};

    /// <summary>
    /// Lets other code test for the singleton without touching Instance. Only the instance that
    /// survived Awake sets or clears it.
    /// </summary>
    public static bool HaveInstance { get; private set; }

    protected override void Awake()
    {
        // The base singleton decides which object is kept. All setup below runs only for that
        // object, so a duplicate never registers the callbacks a second time.
        base.Awake();

        if (_instance == this)
        {
            HaveInstance = true;

            DontDestroyOnLoad(this);
            DontDestroyOnLoad(gameObject);

            // Loaded once and passed as the image with every snapshot this class writes.
            _img = Resources.Load<Texture2D>("SaveScreen");

            // Configuración de las estadísticas del google play
 
            #region Stats & Achievements

            // Stats
            _statInfos.Add(Stats.BeatCount, new AchievementStatInfo(GPAchievementNames.Count_Beatpoints, 2000));
            _statInfos.Add(Stats.ContainerCount, new AchievementStatInfo(GPAchievementNames.Count_Containers, 200));
            _statInfos.Add(Stats.RhythmCount, new AchievementStatInfo(GPAchievementNames.Count_Rhythm, 20));
            _statInfos.Add(Stats.SnarestreamCount, new AchievementStatInfo(GPAchievementNames.Count_Snarejumps, 100));
            _statInfos.Add(Stats.SoldierCount, new AchievementStatInfo(GPAchievementNames.Count_Soldiers, 100));

            // Dictionary.Add throws on a repeated key, so each stat and each achievement may
            // appear only once. A Stats value left out here makes IncrementStat throw.
            _statAchievementNames.Add(Stats.BeatCount, GPAchievementNames.Count_Beatpoints);
            _statAchievementNames.Add(Stats.ContainerCount, GPAchievementNames.Count_Containers);
            _statAchievementNames.Add(Stats.RhythmCount, GPAchievementNames.Count_Rhythm);
            _statAchievementNames.Add(Stats.SnarestreamCount, GPAchievementNames.Count_Snarejumps);
            _statAchievementNames.Add(Stats.SoldierCount, GPAchievementNames.Count_Soldiers);

            // Achievements
            _achievementNames.Add(Achievement.Challenge_Arena, GPAchievementNames.Challenge_Arena);
            _achievementNames.Add(Achievement.Challenge_Dash, GPAchievementNames.Challenge_Dash);
            _achievementNames.Add(Achievement.Challenge_Time, GPAchievementNames.Challenge_Time);
            _achievementNames.Add(Achievement.Challenge_Unlock, GPAchievementNames.Challenge_Unlock);
            _achievementNames.Add(Achievement.Level_1, GPAchievementNames.Level1);
            _achievementNames.Add(Achievement.Level_2, GPAchievementNames.Level2);
            _achievementNames.Add(Achievement.Level_3, GPAchievementNames.Level3);
            _achievementNames.Add(Achievement.Level_4, GPAchievementNames.Level4);
            _achievementNames.Add(Achievement.Level_5, GPAchievementNames.Level5);
            _achievementNames.Add(Achievement.Level_6, GPAchievementNames.Level6);

            #endregion Stats

            #region Id Mapping

            // Almacena un diccionario con todos los id de los logros de Google para los achievements
            _achievementNameIdMapping.Add("achievement_beatbuddy_swing", "ACHIEVEMENT_ID_BEATBUDDY_SWING");
            _achievementNameIdMapping.Add("achievement_love_swing", "ACHIEVEMENT_ID_LOVE_SWING");
            _achievementNameIdMapping.Add("achievement_lost_in_yesterday", "ACHIEVEMENT_ID_LOST_IN_YESTERDAY");
            _achievementNameIdMapping.Add("achievement_im_your_star", "ACHIEVEMENT_ID_IM_YOUR_STAR");
            _achievementNameIdMapping.Add("achievement_stingin_swing", "ACHIEVEMENT_ID_STINGIN_SWING");
            _achievementNameIdMapping.Add("achievement_you_are_the_one", "ACHIEVEMENT_ID_YOU_ARE_THE_ONE");

            _achievementNameIdMapping.Add("achievement_gatherer", "ACHIEVEMENT_ID_GATHERER");
            _achievementNameIdMapping.Add("achievement_mad_on_health", "ACHIEVEMENT_ID_MAD_ON_HEALTH");
            _achievementNameIdMapping.Add("achievement_snare_jumper", "ACHIEVEMENT_ID_SNARE_JUMPER");
            _achievementNameIdMapping.Add("achievement_in_the_rhythm", "ACHIEVEMENT_ID_IN_THE_RHYTHM");
            _achievementNameIdMapping.Add("achievement_champion", "ACHIEVEMENT_ID_CHAMPION");

            _achievementNameIdMapping.Add("achievement_dash_maniac", "ACHIEVEMENT_ID_DASH_MANIAC");
            _achievementNameIdMapping.Add("achievement_untouchable", "ACHIEVEMENT_ID_UNTOUCHABLE");
            _achievementNameIdMapping.Add("achievement_art_collector", "ACHIEVEMENT_ID_ART_COLLECTOR");
            _achievementNameIdMapping.Add("achievement_fast_forward", "ACHIEVEMENT_ID_FAST_FORWARD");

            // Lo mismo pero orden inverso
            _achievementNameIdMappingReversed =
                _achievementNameIdMapping.ToDictionary((o) => o.Value, (o) => o.Key);


            #endregion Id Mapping

            // Registramos las llamadas que recibiremos de google play
            GooglePlayConnection.ActionConnectionResultReceived += ActionConnectionResultReceived;
            // The handlers are attached before connect() is called below, so the connection result
            // and the later snapshot and achievement callbacks all reach this object.
            GooglePlayConnection.ActionConnectionStateChanged += ActionConnectionStateChanged;
            GooglePlaySavedGamesManager.ActionGameSaveLoaded += ActionGameSaveLoaded;
            GooglePlaySavedGamesManager.ActionConflict += ActionConflict;
            GooglePlaySavedGamesManager.ActionAvailableGameSavesLoaded += ActionAvailableGameSavesLoaded;
            GooglePlaySavedGamesManager.ActionGameSaveResult += ActionGameSaveResult;
            GooglePlayManager.ActionAchievementsLoaded += OnAchievementsLoaded;

            // Conecta con google play
            GooglePlayConnection.instance.connect();
        }
    }

    /// <summary>
    /// Runs after each snapshot write and drains the queue. Pending prefs go first, then pending
    /// save-game bytes, and _saveUnderway is cleared only when both are empty. For example, if
    /// prefs and a save were both queued during one upload, two more writes follow before saves
    /// start directly again.
    /// </summary>
    private void ActionGameSaveResult(GP_SpanshotLoadResult result)
    {
        lock (_saveLock)
        {
            if (!string.IsNullOrEmpty(_prefsToSave))
            {
                GooglePlaySavedGamesManager.instance.CreateNewSnapshot(_bbPrefs, _bbPrefs, _img,
                    _prefsToSave, 1);
                _prefsToSave = string.Empty;
            }
            else if (_saveGameToSave.Length > 0)
            {
                GooglePlaySavedGamesManager.instance.CreateNewSnapshot(_bbSave, _bbSave, _img,
                    _saveGameToSave, 1);
                _saveGameToSave = new byte[] {};
            }
            else
            {
                _saveUnderway = false;
            }
        }
    }

    #region connection

    /// <summary>
    /// Any state not listed in the switch leaves _connected unchanged.
    /// </summary>
    private void ActionConnectionStateChanged(GPConnectionState state)
    {
        switch (state)
        {
            case GPConnectionState.STATE_UNCONFIGURED:
            case GPConnectionState.STATE_DISCONNECTED:
            case GPConnectionState.STATE_CONNECTING:
                _connected = false;
                break;
            case GPConnectionState.STATE_CONNECTED:
                _connected = true;
                break;
        }
    }

    // Recibe la confirmación del login y saca la información de la conexión
    private void ActionConnectionResultReceived(GooglePlayConnectionResult result)
    {
        // On success the counts come from Google in OnAchievementsLoaded. On failure they fall back
        // to the local "stat"+name prefs, which default to 0.
        if (result.IsSuccess)
        {
            // Requests the list of snapshots and the achievement progress. Their callbacks
            // continue the sync in ActionAvailableGameSavesLoaded and OnAchievementsLoaded.
            _connected = true;
            Debug.Log("Google Play Connected!");
            // Once we connected, we can load Gamesaves to get cloud data
            GooglePlaySavedGamesManager.instance.LoadAvailableSavedGames();

            //Cargar los achievements alcanzados a ver si cuadran con los stats guardados
            GooglePlayManager.instance.LoadAchievements();
        }
        else
        {
            _connected = false;
            Debug.Log("Google Play Connection failed with code: " + result.code);

            // get the conts directly from prefs in case we don't have connection
            _statInfos[Stats.BeatCount].CurrentCount = THPlayerPrefs.GetInt("stat" + Stats.BeatCount, 0);
            _statInfos[Stats.ContainerCount].CurrentCount = THPlayerPrefs.GetInt("stat" + Stats.ContainerCount, 0);
            _statInfos[Stats.RhythmCount].CurrentCount = THPlayerPrefs.GetInt("stat" + Stats.RhythmCount, 0);
            _statInfos[Stats.SnarestreamCount].CurrentCount = THPlayerPrefs.GetInt("stat" + Stats.SnarestreamCount, 0);
            _statInfos[Stats.SoldierCount].CurrentCount = THPlayerPrefs.GetInt("stat" + Stats.SoldierCount, 0);
        }
    }

    #endregion

    /// <summary>
    /// Load prefs or savegame
    /// </summary>
    private void ActionGameSaveLoaded(GP_SpanshotLoadResult result)
    {
        // A failed load skips the local write but still moves on to the queued title, so one bad
        // snapshot does not stop the chain.
        if (result.isSuccess)
        {
            LoadSnapshot(result.Snapshot);
        }

        CheckMoreSnapshotLoading();
    }

    // Load the next snapshot if available to be loaded otherwise exit loading method
    private void CheckMoreSnapshotLoading()
    {
        // _snapshotLoading stays true while the queued title downloads. Its result comes back here
        // through ActionGameSaveLoaded or ActionConflict.
        if (!string.IsNullOrEmpty(_snapshotToLoadNext))
        {
            GooglePlaySavedGamesManager.instance.LoadSpanshotByName(_snapshotToLoadNext);
            _snapshotToLoadNext = string.Empty;
        }
        else
        {
            _snapshotLoading = false;
        }

        // Checked after every load step, because either title may be the last one to finish.
        CheckCloudLoaded();
    }

    private void LoadSnapshot(GP_Snapshot gpSnapshot)
    {
        // The cloud data replaces the local file outright. The prefs are then reloaded into
        // memory, while the save-game file is only written. Titles other than the two known ones
        // are ignored and set no flag.
        if (gpSnapshot.meta.Title == _bbPrefs)
        {
            File.WriteAllText(THPlayerPrefs.FileName, gpSnapshot.stringData);
            THPlayerPrefs.ReloadFromFile(false);

            _prefsLoaded = true;
        }
        else if (gpSnapshot.meta.Title == _bbSave)
        {
            File.WriteAllBytes(SaveManager.SaveFileName, gpSnapshot.bytes);
            _savegameLoaded = true;
        }
    }

    /// <summary>
    /// Confirm which save is newer and load it / resolve conflicts
    /// </summary>
    private void ActionConflict(GP_SnapshotConflict result)
    {
        GP_Snapshot snapshot = result.Snapshot;
        GP_Snapshot conflictingSnapshot = result.ConflictingSnapshot;
        GP_Snapshot newestSnapshot = snapshot;

        // The later LastModifiedTimestamp wins. On a tie the original snapshot is kept.
        if (snapshot.meta.LastModifiedTimestamp < conflictingSnapshot.meta.LastModifiedTimestamp)
            newestSnapshot = conflictingSnapshot;
        // The chosen copy resolves the conflict and is also written locally, the same as a plain
        // load.
        result.Resolve(newestSnapshot);
        LoadSnapshot(newestSnapshot);

        CheckMoreSnapshotLoading();
    }

    private void ActionAvailableGameSavesLoaded(GooglePlayResult res)
    {
        if (res.isSuccess)
        {
            // load our save or exit save loading, can also handle multiple game saves
            foreach (GP_SnapshotMeta meta in GooglePlaySavedGamesManager.instance.AvailableGameSaves)
            {
                // The cloud time counts milliseconds since the Unix epoch in UTC, so a value of
                // 86,400,000 means one day after it. Local write times are converted to UTC before
                // the comparison.
                DateTime cloudLastUpload =
                    new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(meta.LastModifiedTimestamp);
                bool cloudNewer = false;
                if (meta.Title == _bbPrefs)
                {
                    // A missing prefs file, or one flagged NewSafeFile, gets a very old fallback
                    // time, so any cloud copy wins.
                    DateTime prefsLastWrite = File.Exists(THPlayerPrefs.FileName) && !THPlayerPrefs.NewSafeFile
                        ? File.GetLastWriteTime(THPlayerPrefs.FileName).ToUniversalTime()
                        : new DateTime(1900, 1, 1);

                    // The cloud copy must be strictly newer. On equal times the local file is kept
                    // and counts as loaded.
                    if (cloudLastUpload.CompareTo(prefsLastWrite) > 0)
                    {
                        cloudNewer = true;
                    }
                    else
                    {
                        _prefsLoaded = true;
                    }
                }
                else if (meta.Title == _bbSave)
                {
                    DateTime fileLastWrite = File.Exists(SaveManager.SaveFileName)
                        ? File.GetLastWriteTime(SaveManager.SaveFileName).ToUniversalTime()
                        : new DateTime(1900, 1, 1);
                    if (cloudLastUpload.CompareTo(fileLastWrite) > 0)
                    {
                        cloudNewer = true;
                    }
                    else
                    {
                        _savegameLoaded = true;
                    }
                }

                if (cloudNewer)
                {
                    // Only one download runs at a time, and a second newer title waits in
                    // _snapshotToLoadNext. There is a single slot, so if several titles wait, only
                    // the last one assigned is kept.
                    if (_snapshotLoading)
                    {
                        _snapshotToLoadNext = meta.Title;
                    }
                    else
                    {
                        _snapshotLoading = true;
                        GooglePlaySavedGamesManager.instance.LoadSpanshotByName(meta.Title);
                    }
                }
                else
                {
                    // A title that stays local can finish the sync right away if the other title
                    // is already done.
                    CheckCloudLoaded();
                }
            }
        }
        else
            Debug.Log("Error getting save data!");
    }

    /// <summary>
    /// Save Playerprefs file to cloud
    /// </summary>
    public void SaveTHPlayerPrefsToCloud(string data)
    {
        // Nothing is sent or queued while disconnected, so data saved offline reaches the cloud
        // only through a later call.
        if (!_connected)
            return;

        lock (_saveLock)
        {
            // While a write is in flight, this data replaces anything already pending.
            // ActionGameSaveResult sends it when the current write finishes.
            if (_saveUnderway)
            {
                _prefsToSave = data;
                return;
            }

            _saveUnderway = true;
            GooglePlaySavedGamesManager.instance.CreateNewSnapshot(_bbPrefs, _bbPrefs, _img, data, 1);
        }
    }

    /// <summary>
    /// Save savegame file to cloud
    /// </summary>
    public void SaveSaveGameToCloud(byte[] data)
    {
        if (!_connected)
            return;

        lock (_saveLock)
        {
            if (_saveUnderway)
            {
                _saveGameToSave = data;
                return;
            }

            _saveUnderway = true;
            // The write is posted to the main thread through Loom, whereas the prefs upload calls
            // CreateNewSnapshot directly.
            Loom.QueueOnMainThread(() =>
            {
                GooglePlaySavedGamesManager.instance.CreateNewSnapshot(_bbSave, _bbSave, _img,
                    data, 1);
            });
        }
    }

    /// <summary>
    /// Increments the given stat at its respecive achievement
    /// </summary>
    public void IncrementStat(Stats stat, float amount)
    {
        // These lookups run before the connection check, so an unmapped stat throws even when
        // offline.
        string achievementId = _achievementNameIdMapping[_statAchievementNames[stat]];

        if (!_connected)
            return;

        // Conseguir las estadísticas alcanzadas
        GPAchievement achievement =
            GooglePlayManager.instance.GetAchievement(achievementId);

        // The stored pref, not the in-memory count, decides whether steps remain, so the pref
        // holds the running total between syncs.
        int storedCount = THPlayerPrefs.GetInt("stat" + stat, 0);

        // Si quedan más logros, incrementamos y guardamos en la nube
        if (storedCount < achievement.totalSteps)
        {
            // Increment the stat in memory & persisted
            _statInfos[stat].CurrentCount = storedCount + amount;
            // The fractional part of amount is kept in CurrentCount but dropped from the pref and
            // from the increment. With 1990 stored, a 2000-step achievement and an amount of 5.7,
            // CurrentCount becomes 1995.7, the pref becomes 1995 and Google Play receives 5. Once
            // the stored count reaches totalSteps, calls change nothing.
            THPlayerPrefs.SetInt("stat" + stat, storedCount + (int) amount);

            // The Google Play call is queued on the main thread through Loom.
            Loom.QueueOnMainThread(() =>
            {
                GooglePlayManager.instance.IncrementAchievementById(achievementId, (int) amount);
            });
        }
    }

    public void UnlockAchievement(Achievement achievement)
    {
        if (!_connected)
            return;

        // Only the ten enum values registered in Awake map to an id. Any other value throws from
        // the dictionary indexer.
        string achievementId = _achievementNameIdMapping[_achievementNames[achievement]];

        // Desbloquear el achievement
        GooglePlayManager.instance.UnlockAchievementById(achievementId);
    }

    /// <summary>
    /// Llegado desde google con el valor actualizado
    /// </summary>
    private void OnAchievementsLoaded(GooglePlayResult result)
    {
        if (result.isSuccess)
        {
            // Copies Google's step counts for the five counted achievements into both the
            // in-memory stats and the prefs, overwriting the local totals. The one-shot
            // achievements match no case and are skipped, and an id missing from the reversed map
            // throws.
            foreach (string id in GooglePlayManager.instance.achievements.Keys)
            {
                // Información del achievement
                GPAchievement achievement = GooglePlayManager.instance.GetAchievement(id);

                // Averiguar contador actual de estadísticas
                switch (_achievementNameIdMappingReversed[achievement.id])
                {
                    case GPAchievementNames.Count_Beatpoints:
                        _statInfos[Stats.BeatCount].CurrentCount = achievement.currentSteps;
                        THPlayerPrefs.SetInt("stat" + Stats.BeatCount, achievement.currentSteps);
                        break;
                    case GPAchievementNames.Count_Containers:
                        _statInfos[Stats.ContainerCount].CurrentCount = achievement.currentSteps;
                        THPlayerPrefs.SetInt("stat" + Stats.ContainerCount, achievement.currentSteps);
                        break;
                    case GPAchievementNames.Count_Rhythm:
                        _statInfos[Stats.RhythmCount].CurrentCount = achievement.currentSteps;
                        THPlayerPrefs.SetInt("stat" + Stats.RhythmCount, achievement.currentSteps);
                        break;
                    case GPAchievementNames.Count_Snarejumps:
                        _statInfos[Stats.SnarestreamCount].CurrentCount = achievement.currentSteps;
                        THPlayerPrefs.SetInt("stat" + Stats.SnarestreamCount, achievement.currentSteps);
                        break;
                    case GPAchievementNames.Count_Soldiers:
                        _statInfos[Stats.SoldierCount].CurrentCount = achievement.currentSteps;
                        THPlayerPrefs.SetInt("stat" + Stats.SoldierCount, achievement.currentSteps);
                        break;
                }
            }
        }
        else
        {
            Debug.LogError("Achievements Loaded error: " + result.message);
        }
    }

    /// <summary>
    /// Desconectar el juego de google al cerrar
    /// </summary>
    protected override void OnDestroy()
    {
        // Only the kept singleton clears HaveInstance and disconnects. A discarded duplicate runs
        // only the base cleanup.
        if (_instance == this)
        {
            HaveInstance = false;

            if (_connected)
                GooglePlayConnection.instance.disconnect();
        }

        base.OnDestroy();
    }

    private void CheckCloudLoaded()
    {
        // Both flags must be set, either by a download or by a local file that is as new as the
        // cloud copy. If the cloud list lacks one of the titles, its flag stays false and the
        // event does not fire.
        if (_savegameLoaded && _prefsLoaded && !_cloudLoadFinished)
        {
            _cloudLoadFinished = true;

            //We got the preferences from the cloud
            if (SyncFromCloudReceived != null)
            {
                SyncFromCloudReceived();
            }
        }
    }
}
