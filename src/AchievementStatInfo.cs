/// <summary>
/// The count of one stat toward its incremental achievement.
/// </summary>
public class AchievementStatInfo
{
    public AchievementStatInfo(string achievementName, int total)
    {
        AchievementName = achievementName;
        Total = total;
    }

    public string AchievementName { get; private set; }
    public int Total { get; private set; }
    public float CurrentCount { get; set; }
}
