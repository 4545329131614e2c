/*
 * Keeps the player's latest float and bool values in two dictionaries, written through Set and
 * read through Get, on one shared instance that the HUD reaches through
 * PlayerPollingStation.Instance.
 */
using System.Collections.Generic;

public enum PlayerValuesPollingTypeFloat
{
    Health
}

public enum PlayerValuesPollingTypeBool
{
    IsDead
}

/// <summary>
/// The player's values as last set by the player's code: 0 and false before any.
/// </summary>
public class PlayerValues
{
    private readonly Dictionary<PlayerValuesPollingTypeFloat, float> _floats = new Dictionary<PlayerValuesPollingTypeFloat, float>();
    private readonly Dictionary<PlayerValuesPollingTypeBool, bool> _bools = new Dictionary<PlayerValuesPollingTypeBool, bool>();

    public float Get(PlayerValuesPollingTypeFloat type, object caller)
    {
        float value;
        // When the key is absent, TryGetValue leaves value at its default, so an unset type reads
        // as 0.
        _floats.TryGetValue(type, out value);
        return value;
    }

    public bool Get(PlayerValuesPollingTypeBool type, object caller)
    {
        bool value;
        _bools.TryGetValue(type, out value);
        return value;
    }

    public void Set(PlayerValuesPollingTypeFloat type, float value)
    {
        // The indexer adds or overwrites, so repeated Sets keep only the last value.
        _floats[type] = value;
    }

    public void Set(PlayerValuesPollingTypeBool type, bool value)
    {
        _bools[type] = value;
    }
}

/// <summary>
/// Where the HUD polls the player's values.
/// </summary>
public class PlayerPollingStation : Singleton<PlayerPollingStation>
{
    /// <summary>
    /// Created with each station, so a station made after the old one is destroyed starts empty.
    /// </summary>
    private readonly PlayerValues _playerValues = new PlayerValues();

    public PlayerValues PlayerValues { get { return _playerValues; } }
}
