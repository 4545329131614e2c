/// <summary>
/// Counter stats, each mirrored into an incremental achievement.
/// </summary>
public enum Stats
{
    BeatCount,
    ContainerCount,
    RhythmCount,
    SnarestreamCount,
    SoldierCount
}
