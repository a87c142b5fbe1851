// Stand-in for Prime31 TouchKit (global namespace): a two-finger rotation recogniser. Each rotation
// step sets deltaRotation (degrees) and raises gestureRecognizedEvent; the end of a gesture that
// was recognised raises gestureCompleteEvent.
using System;

public class TKRotationRecognizer
{
    private bool recognized;

    public event Action<TKRotationRecognizer> gestureRecognizedEvent;

    public event Action<TKRotationRecognizer> gestureCompleteEvent;

    public float deltaRotation { get; private set; }

    internal void Rotated(float degrees)
    {
        recognized = true;
        deltaRotation = degrees;
        Action<TKRotationRecognizer> handler = gestureRecognizedEvent;
        if (handler != null)
        {
            handler(this);
        }
    }

    internal void Ended()
    {
        deltaRotation = 0f;
        if (!recognized)
        {
            return;
        }
        recognized = false;
        Action<TKRotationRecognizer> handler = gestureCompleteEvent;
        if (handler != null)
        {
            handler(this);
        }
    }
}
