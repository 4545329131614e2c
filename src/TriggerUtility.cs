using UnityEngine;

public static class TriggerUtility
{
    /// <summary>
    /// Sends OnTrigger with the sender to the target's components. An empty target does nothing.
    /// </summary>
    public static void Trigger(GameObject target, Object sender)
    {
        if (target != null)
        {
            target.SendMessage("OnTrigger", sender);
        }
    }
}
