using System;

/// <summary>
/// The game server's clock (UTC): set from a server reply, it then runs on with the device's
/// clock. Before any reply it is the device's own time.
/// </summary>
public class ServerTimeHolder : zfMonoBehaviourSingleton<ServerTimeHolder>
{
    private TimeSpan offset;

    public DateTime Time
    {
        get { return DateTime.UtcNow + offset; }
        set { offset = value.ToUniversalTime() - DateTime.UtcNow; }
    }
}
