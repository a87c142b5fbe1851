// Stand-in for GoKit (global namespace): Go.to starts a tween of the target over duration seconds
// of game time. The tweens are advanced once a frame by GoRunner, a MonoBehaviour on GoKit's own
// GameObject ("GoKit"), made on first use and made again when it was destroyed (a reset scene drops
// the tweens with it).
using System.Collections.Generic;
using UnityEngine;

public class Go
{
    private static GoRunner runner;

    /// <summary>Starts the tween; its properties must fit the target (else ArgumentException).</summary>
    public static void to(object target, float duration, GoTweenConfig config)
    {
        foreach (GoTweenProperty property in config.properties)
        {
            property.Check(target);
        }
        if (runner == null)
        {
            runner = new GameObject("GoKit").AddComponent<GoRunner>();
        }
        runner.Add(new GoTween(target, duration, config));
    }
}

internal sealed class GoRunner : MonoBehaviour
{
    private readonly List<GoTween> tweens = new List<GoTween>();

    internal void Add(GoTween tween)
    {
        tweens.Add(tween);
    }

    /// <summary>
    /// Advances the tweens that were running when the frame began; a tween started by a callback
    /// moves from the next frame on.
    /// </summary>
    void Update()
    {
        foreach (GoTween tween in tweens.ToArray())
        {
            if (!tween.TargetAlive)
            {
                tweens.Remove(tween);
                continue;
            }
            bool finished = tween.Step(Time.deltaTime);
            if (finished)
            {
                tweens.Remove(tween);
            }
            tween.Report(finished);
        }
    }
}
