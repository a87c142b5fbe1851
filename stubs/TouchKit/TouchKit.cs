// Stand-in for Prime31 TouchKit (global namespace): keeps the added gesture recognisers on its own
// GameObject ("TouchKit"), made on first use and made again when it was destroyed (a reset scene
// drops the recognisers with it). It is fed by the host loop's twist input: each
// UnityEngine.HostLoop.Twisted step goes to every recogniser as a rotation, HostLoop.TwistEnded
// ends the gesture.
using System.Collections.Generic;
using UnityEngine;

public class TouchKit : MonoBehaviour
{
    private static TouchKit instance;
    private static bool listening;

    private readonly List<TKRotationRecognizer> recognizers = new List<TKRotationRecognizer>();

    public static void addGestureRecognizer(TKRotationRecognizer recognizer)
    {
        if (!listening)
        {
            listening = true;
            HostLoop.Twisted += Twisted;
            HostLoop.TwistEnded += TwistEnded;
        }
        if (instance == null)
        {
            instance = new GameObject("TouchKit").AddComponent<TouchKit>();
        }
        if (!instance.recognizers.Contains(recognizer))
        {
            instance.recognizers.Add(recognizer);
        }
    }

    public static void removeAllGestureRecognizers()
    {
        if (instance != null)
        {
            instance.recognizers.Clear();
        }
    }

    private static void Twisted(float degrees)
    {
        if (instance == null)
        {
            return;
        }
        foreach (TKRotationRecognizer recognizer in instance.recognizers.ToArray())
        {
            recognizer.Rotated(degrees);
        }
    }

    private static void TwistEnded()
    {
        if (instance == null)
        {
            return;
        }
        foreach (TKRotationRecognizer recognizer in instance.recognizers.ToArray())
        {
            recognizer.Ended();
        }
    }
}
