namespace Assets.Scripts.Shared
{
    /// <summary>
    /// Marks the UI layer above the screens that moving UI elements (such as the flying coin) are
    /// parented to while they move.
    /// </summary>
    public class MovementLayerManager : zfMonoBehaviourSingleton<MovementLayerManager>
    {
    }
}
