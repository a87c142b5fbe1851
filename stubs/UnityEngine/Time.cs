// Stand-in for the Unity engine: Time. Game time, advanced by the host loop one fixed step a
// frame (no real clock).
namespace UnityEngine
{
    public static class Time
    {
        // Seconds of game time since the scene started.
        public static float time { get; internal set; }

        // The length of the current frame (the host's fixed step).
        public static float deltaTime { get; internal set; } = 1f / 30f;
    }
}
