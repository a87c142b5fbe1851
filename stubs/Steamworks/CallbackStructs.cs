// Stand-in for Steamworks.NET (namespace Steamworks): the callback data that the Steam client
// stand-in hands to Callback<T> handlers.
namespace Steamworks
{
    /// <summary>Answer to SteamUserStats.RequestCurrentStats.</summary>
    public struct UserStatsReceived_t
    {
        public ulong m_nGameID;
        public EResult m_eResult;
    }

    /// <summary>Answer to SteamUserStats.StoreStats.</summary>
    public struct UserStatsStored_t
    {
        public ulong m_nGameID;
        public EResult m_eResult;
    }

    /// <summary>Sent by SteamUserStats.StoreStats for each achievement set since the last store.</summary>
    public struct UserAchievementStored_t
    {
        public ulong m_nGameID;
        public string m_rgchAchievementName;
        public uint m_nCurProgress;
        public uint m_nMaxProgress;
    }
}
