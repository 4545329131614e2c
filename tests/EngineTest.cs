/*
 * Gives every test class here a fresh start: the constructor resets the engine, the static plugin
 * callbacks and the opened level and URL, and points the cloud and data paths at new temp folders.
 * Dispose puts the console back and resets the engine again.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// The scripts keep static singletons and static callbacks.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts on an empty engine, an unanswered plugin, empty prefs and an empty cloud, and
/// reads what the scripts log.
/// </summary>
public abstract class EngineTest : IDisposable
{
    protected readonly string Cloud = Directory.CreateTempSubdirectory().FullName;
    private readonly StringWriter _log = new StringWriter();
    private readonly TextWriter _console = Console.Out, _errors = Console.Error;

    protected EngineTest()
    {
        EngineHost.Reset();
        // Each callback starts as one empty delegate, which drops handlers left by earlier tests,
        // so a script that subscribes once makes an invocation list two long.
        GooglePlayConnection.ActionConnectionResultReceived = delegate { };
        GooglePlayConnection.ActionConnectionStateChanged = delegate { };
        GooglePlaySavedGamesManager.ActionGameSaveLoaded = delegate { };
        GooglePlaySavedGamesManager.ActionConflict = delegate { };
        GooglePlaySavedGamesManager.ActionAvailableGameSavesLoaded = delegate { };
        GooglePlaySavedGamesManager.ActionGameSaveResult = delegate { };
        GooglePlayManager.ActionAchievementsLoaded = delegate { };
        Application.LoadedLevel = null;
        Application.OpenedUrl = null;
        Environment.SetEnvironmentVariable("GOOGLE_PLAY_CLOUD", Cloud);
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Directory.CreateTempSubdirectory().FullName);
        File.WriteAllText(THPlayerPrefs.FileName, string.Empty);
        THPlayerPrefs.ReloadFromFile(false);
        // Output and errors share one writer, so Log holds both in the order they were written.
        Console.SetOut(_log);
        Console.SetError(_log);
    }

    protected string Log
    {
        get { return _log.ToString(); }
    }

    public void Dispose()
    {
        Console.SetOut(_console);
        Console.SetError(_errors);
        EngineHost.Reset();
    }
}
