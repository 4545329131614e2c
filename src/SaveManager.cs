/*
 * Builds the save game's path inside the persistent data folder.
 */
using System.IO;
using UnityEngine;

public static class SaveManager
{
    public static string SaveFileName
    {
        get { return Path.Combine(Application.persistentDataPath, "savegame.dat"); }
    }
}
