namespace Assets.Scripts.AIBehaveRuntime
{
    /// <summary>
    /// A scene object that holds one computer player.
    /// </summary>
    public interface IAIObject<TAI>
    {
        TAI AI { get; }
    }
}
