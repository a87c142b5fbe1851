// Stand-in for the 'Run' coroutine helper (global namespace): Run.After calls an action once the
// given seconds of game time have passed, on the host's frames. The timers are kept by RunRunner,
// a MonoBehaviour on Run's own GameObject ("Run"), made on first use and made again when it was
// destroyed (a reset scene drops the timers with it).
using System;
using System.Collections.Generic;
using UnityEngine;

public class Run
{
    private static RunRunner runner;

    public static void After(float delay, Action action)
    {
        if (runner == null)
        {
            runner = new GameObject("Run").AddComponent<RunRunner>();
        }
        runner.Add(delay, action);
    }
}

internal sealed class RunRunner : MonoBehaviour
{
    private sealed class Timer
    {
        internal float remaining;
        internal Action action;
    }

    private readonly List<Timer> timers = new List<Timer>();

    internal void Add(float delay, Action action)
    {
        timers.Add(new Timer { remaining = delay, action = action });
    }

    /// <summary>
    /// Counts down the timers that were waiting when the frame began and calls the actions of
    /// those that ran out, in the order they were started; a timer started by an action counts from
    /// the next frame on.
    /// </summary>
    void Update()
    {
        foreach (Timer timer in timers.ToArray())
        {
            timer.remaining -= Time.deltaTime;
            // A tenth of a millisecond of slack, so that summed frame steps end on the expected frame.
            if (timer.remaining <= 1e-4f)
            {
                timers.Remove(timer);
                timer.action();
            }
        }
    }
}
