using UnityEngine;

public static class TweenTool
{
    /// <summary>
    /// Restarts and plays forward every tween of the group on the target and its children.
    /// </summary>
    public static void Play(GameObject target, int tweenGroup)
    {
        foreach (var tween in target.GetComponentsInChildren<UITweener>(true))
        {
            if (tween.tweenGroup == tweenGroup)
            {
                tween.Reset();
                tween.Play(true);
            }
        }
    }
}
