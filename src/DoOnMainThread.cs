/*
 * Runs queued actions on Unity's main thread: other code enqueues into the shared static queue,
 * and Update drains and invokes every pending action each frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class DoOnMainThread : MonoBehaviour
{
    public static readonly Queue<Action> ExecuteOnMainThread = new Queue<Action>();

    public void Update()
    {
        while (ExecuteOnMainThread.Count > 0)
        {
            ExecuteOnMainThread.Dequeue().Invoke();
        }
    }
}
