// Stand-in for the Steamworks.NET SteamManager sample script (global namespace): a MonoBehaviour
// that stands for the running Steam client. Initialized is true once it exists; reading it creates
// the manager's own GameObject when there is none (again after the scene was reset), and its Update
// hands out the Steam client stand-in's queued callbacks once a frame.
using Steamworks;
using UnityEngine;

public class SteamManager : MonoBehaviour
{
    private static SteamManager instance;

    private bool initialized;

    public static bool Initialized
    {
        get { return Instance.initialized; }
    }

    private static SteamManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameObject("SteamManager").AddComponent<SteamManager>();
                instance.initialized = true;
            }
            return instance;
        }
    }

    void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        initialized = true;
    }

    void Update()
    {
        if (instance == this)
        {
            CallbackDispatcher.RunCallbacks();
        }
    }
}
