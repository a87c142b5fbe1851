public class PiggieBankManager : zfMonoBehaviourSingleton<PiggieBankManager>
{
    /// <summary>
    /// Used for tweening; the 2D model is driven through its parent.
    /// </summary>
    public zfTransformTweener Piggie3D;	// We need a direct reference to the 3d model, because we want to animate it. The 2D model is animated + controlled via his parent object.
}
