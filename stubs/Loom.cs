// Stand-in for the Loom main-thread dispatcher: a queued action runs on the next frame, on the
// thread that runs frames, whatever thread queued it.
using System;
using UnityEngine;

public class Loom
{
    public static void QueueOnMainThread(Action action)
    {
        EngineHost.Later(action);
    }
}
