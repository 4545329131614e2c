using System.Collections.Generic;
using System.IO;
using System.Linq;

/// <summary>
/// Int prefs kept in memory and in a plain text file, one "key=value" a line. The file is loaded
/// on first use, and every SetInt writes it.
/// </summary>
public static class THPlayerPrefs
{
    private static Dictionary<string, int> _values;

    public static string FileName
    {
        get { return Path.Combine(UnityEngine.Application.persistentDataPath, "prefs.txt"); }
    }

    /// <summary>
    /// True when first use found no file and created it, until the file is read again.
    /// </summary>
    public static bool NewSafeFile { get; private set; }

    public static int GetInt(string key, int defaultValue)
    {
        Load();

        int value;
        return _values.TryGetValue(key, out value) ? value : defaultValue;
    }

    public static void SetInt(string key, int value)
    {
        Load();

        _values[key] = value;
        File.WriteAllLines(FileName, _values.Select(o => o.Key + "=" + o.Value));
    }

    /// <summary>
    /// Reads the file again. With keepValuesInMemory false the values in memory are replaced by
    /// the file's; with true they are laid over the file's.
    /// </summary>
    public static void ReloadFromFile(bool keepValuesInMemory)
    {
        var values = File.ReadAllLines(FileName).Select(o => o.Split('='))
            .ToDictionary(o => o[0], o => int.Parse(o[1]));
        if (keepValuesInMemory && _values != null)
        {
            foreach (var pair in _values)
            {
                values[pair.Key] = pair.Value;
            }
        }

        _values = values;
        NewSafeFile = false;
    }

    private static void Load()
    {
        if (_values != null)
        {
            return;
        }

        if (File.Exists(FileName))
        {
            ReloadFromFile(false);
        }
        else
        {
            File.WriteAllText(FileName, string.Empty);
            _values = new Dictionary<string, int>();
            NewSafeFile = true;
        }
    }
}
