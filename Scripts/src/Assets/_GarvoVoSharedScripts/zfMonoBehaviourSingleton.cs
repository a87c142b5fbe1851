using UnityEngine;

/// <summary>
/// The maker's singleton base for scene components: Instance (also _ and instance) is the
/// component set in Awake, or before that the scene's component of that type, active or not.
/// </summary>
public class zfMonoBehaviourSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    public static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
                instance = FindObjectOfType<T>(true);
            return instance;
        }
    }

    public static T _
    {
        get { return Instance; }
    }

    protected virtual void Awake()
    {
        instance = this as T;
    }
}

/// <summary>
/// The same singleton under the name the sound library uses.
/// </summary>
public class MonoBehaviourSingleton<T> : zfMonoBehaviourSingleton<T> where T : MonoBehaviour
{
}
