/// <summary>
/// Tween groups of the effects that the HUD plays.
/// </summary>
public enum EffectState
{
    Active2,
    Unavailable
}
