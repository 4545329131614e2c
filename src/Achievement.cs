/// <summary>
/// Achievements the game can unlock; the menu scene parses words into them by name.
/// </summary>
public enum Achievement
{
    Level_1,
    Level_2,
    Level_3,
    Level_4,
    Level_5,
    Level_6,
    Challenge_Arena,
    Challenge_Dash,
    Challenge_Time,
    Challenge_Unlock
}
