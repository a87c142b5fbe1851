using System;
using System.Collections.Generic;

/// <summary>
/// Plays the screen transitions (to the loading screen, out of the side bars, into the game...)
/// one after another: each takes its time, then calls back, and then the next one starts. It sits
/// on the overlay canvas that floating UI elements are drawn on.
/// </summary>
public class zfTransitionQueueManager : zfMonoBehaviourSingleton<zfTransitionQueueManager>
{
    [Serializable]
    public class Transition
    {
        public string Name;
        public float Duration = 0.6f;
    }

    public List<Transition> Transitions = new List<Transition>();
    public float DefaultDuration = 0.6f;

    private readonly Queue<KeyValuePair<string, Action>> queue = new Queue<KeyValuePair<string, Action>>();
    private bool playing;

    public void Play(string transition, Action onComplete)
    {
        queue.Enqueue(new KeyValuePair<string, Action>(transition, onComplete));
        if (!playing)
        {
            PlayNext();
        }
    }

    private void PlayNext()
    {
        if (queue.Count == 0)
        {
            playing = false;
            return;
        }
        playing = true;
        var next = queue.Dequeue();
        var entry = Transitions.Find(t => t.Name == next.Key);
        Run.After(entry != null ? entry.Duration : DefaultDuration, () =>
        {
            try
            {
                if (next.Value != null)
                {
                    next.Value();
                }
            }
            finally
            {
                PlayNext();
            }
        });
    }
}
