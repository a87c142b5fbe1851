// Stand-in for Steamworks.NET (namespace Steamworks): the Steam client's user stats, kept in memory
// for the life of the process. RequestCurrentStats answers with UserStatsReceived_t on a later
// frame; until that answer is handed out, achievements can be neither read nor set. StoreStats
// answers with UserStatsStored_t and a UserAchievementStored_t for each achievement set since the
// last store. Every achievement name is known to the stand-in app; its display name is the name.
using System.Collections.Generic;

namespace Steamworks
{
    public static class SteamUserStats
    {
        private static readonly Dictionary<string, bool> achieved = new Dictionary<string, bool>();
        private static readonly List<string> setSinceStore = new List<string>();
        private static bool statsReceived;

        private static ulong GameID
        {
            get { return (ulong)new CGameID(SteamUtils.GetAppID()); }
        }

        public static bool RequestCurrentStats()
        {
            var answer = new UserStatsReceived_t { m_nGameID = GameID, m_eResult = EResult.k_EResultOK };
            CallbackDispatcher.Enqueue(() =>
            {
                statsReceived = true;
                Callback<UserStatsReceived_t>.Dispatch(answer);
            });
            return true;
        }

        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            pbAchieved = false;
            if (!statsReceived || pchName == null)
            {
                return false;
            }
            achieved.TryGetValue(pchName, out pbAchieved);
            return true;
        }

        /// <summary>"name" gives the achievement's name; every other key ("desc", ...) an empty text.</summary>
        public static string GetAchievementDisplayAttribute(string pchName, string pchKey)
        {
            if (!statsReceived || pchName == null)
            {
                return "";
            }
            return pchKey == "name" ? pchName : "";
        }

        public static bool SetAchievement(string pchName)
        {
            if (!statsReceived || pchName == null)
            {
                return false;
            }
            bool already;
            achieved.TryGetValue(pchName, out already);
            if (!already)
            {
                achieved[pchName] = true;
                setSinceStore.Add(pchName);
            }
            return true;
        }

        public static bool StoreStats()
        {
            if (!statsReceived)
            {
                return false;
            }
            ulong gameID = GameID;
            foreach (string name in setSinceStore)
            {
                CallbackDispatcher.Post(new UserAchievementStored_t
                {
                    m_nGameID = gameID,
                    m_rgchAchievementName = name,
                    m_nCurProgress = 0,
                    m_nMaxProgress = 0
                });
            }
            setSinceStore.Clear();
            CallbackDispatcher.Post(new UserStatsStored_t { m_nGameID = gameID, m_eResult = EResult.k_EResultOK });
            return true;
        }
    }
}
