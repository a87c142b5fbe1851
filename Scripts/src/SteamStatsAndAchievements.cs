using UnityEngine;
using System.Collections.Generic;
using Steamworks;

public class SteamStatsAndAchievements : zfMonoBehaviourSingleton<SteamStatsAndAchievements> {
	public class Achievement_t {
		public string m_eAchievementID;
		public string m_strName;
		public string m_strDescription;
		public bool m_bAchieved;

		/// <summary>
		/// Creates an Achievement. You must also mirror the data provided here in https://partner.steamgames.com/apps/achievements/yourappid
		/// </summary>
		/// <param name="achievementID">The "API Name Progress Stat" used to uniquely identify the achievement.</param>
		/// <param name="name">The "Display Name" that will be shown to players in game and on the Steam Community.</param>
		/// <param name="desc">The "Description" that will be shown to players in game and on the Steam Community.</param>
		public Achievement_t(string achievementID, string name, string desc) {
			m_eAchievementID = achievementID;
			m_strName = name;
			m_strDescription = desc;
			m_bAchieved = false;
		}
	}

	/// <summary>
	/// Keys must equal the achievement API names, because UnlockAchievement indexes the dictionary
	/// by key but sends m_eAchievementID to Steam; an unknown name throws KeyNotFoundException.
	/// </summary>
	public Dictionary<string, Achievement_t> m_Achievements = new Dictionary<string, Achievement_t>
    {
        {"Noob", new Achievement_t("Noob", "Noob", "")},
        {"ELOquent", new Achievement_t("ELOquent", "ELOquent", "")},
        {"NeedleThread", new Achievement_t("NeedleThread", "NeedleThread", "")},
        {"Quilter", new Achievement_t("Quilter", "Quilter", "")},
        {"SeasonedPatchworker", new Achievement_t("SeasonedPatchworker", "SeasonedPatchworker", "")},
        {"MasterPatchworker", new Achievement_t("MasterPatchworker", "MasterPatchworker", "")},
        {"Grandmaster", new Achievement_t("Grandmaster", "Grandmaster", "")},
        {"TOSBB", new Achievement_t("TOSBB", "TOSBB", "")},
        {"Taunt", new Achievement_t("Taunt", "Taunt", "")},
        {"VeryPretty", new Achievement_t("VeryPretty", "VeryPretty", "")}
    };

	// Our GameID
	private CGameID m_GameID;

	// Did we get the stats from Steam?
	private bool m_bRequestedStats;
	/// <summary>
	/// Stays false until Steam reports stats for this game; until then, pending stores wait.
	/// </summary>
	private bool m_bStatsValid;

	// Should we store stats this frame?
	private bool m_bStoreStats;
    // Callbacks

	protected Callback<UserStatsReceived_t> m_UserStatsReceived;
	protected Callback<UserStatsStored_t> m_UserStatsStored;
	protected Callback<UserAchievementStored_t> m_UserAchievementStored;

	/// <summary>
	/// Callbacks are registered on enable, and only when Steam is up; otherwise no Steam results
	/// ever reach this object.
	/// </summary>
	void OnEnable() {
		if (!SteamManager.Initialized)
			return;

		// Cache the GameID for use in the Callbacks
		m_GameID = new CGameID(SteamUtils.GetAppID());

		m_UserStatsReceived = Callback<UserStatsReceived_t>.Create(OnUserStatsReceived);
		m_UserStatsStored = Callback<UserStatsStored_t>.Create(OnUserStatsStored);
		m_UserAchievementStored = Callback<UserAchievementStored_t>.Create(OnAchievementStored);
		

		// These need to be reset to get the stats upon an Assembly reload in the Editor.
		m_bRequestedStats = false;
		m_bStatsValid = false;
	}
	
	void Update() {
		if (!SteamManager.Initialized)
			return;

		// A failed request leaves the flag false, so the request is retried on the next frame.
		if (!m_bRequestedStats)
		{
			// Is Steam Loaded? if no, can't get stats, done
			if (!SteamManager.Initialized)
			{
				m_bRequestedStats = true;
				return;
			}
			
			// If yes, request our stats
			bool bSuccess = SteamUserStats.RequestCurrentStats();
			
			// This function should only return false if we weren't logged in, and we already checked that.
			// But handle it being false again anyway, just ask again later.
			m_bRequestedStats = bSuccess;
		}
		
		// Storing before the current stats arrive would not succeed, so stores are held back until
		// then.
		if (!m_bStatsValid)
			return;

		// Store pending achievements; retry next frame if it failed
		if (m_bStoreStats)
		{
			// The flag stays set while StoreStats returns false, which retries on the next frame.
			m_bStoreStats = !SteamUserStats.StoreStats();
		}
    }

	public void UnlockAchievement(string achievementname)
	{
		// The achievement is flagged locally before Steam is asked to set it, and the store is
		// deferred to Update.
		m_Achievements[achievementname].m_bAchieved = true;

		// Mark it down
		bool ret = SteamUserStats.SetAchievement(m_Achievements[achievementname].m_eAchievementID);
		// Store stats end of frame
		m_bStoreStats = true;
	}
	
	//-----------------------------------------------------------------------------
	// Purpose: We have stats data from Steam. It is authoritative, so update
	//			our data with those results now.
	//-----------------------------------------------------------------------------
	void OnUserStatsReceived(UserStatsReceived_t pCallback) {
		if (!SteamManager.Initialized)
			return;
		
		// we may get callbacks for other games' stats arriving, ignore them
		if ((ulong)m_GameID == pCallback.m_nGameID) {
			if (EResult.k_EResultOK == pCallback.m_eResult) {
				Debug.Log("Received stats and achievements from Steam\n");
				
				m_bStatsValid = true;
				
				// load achievements
				foreach (Achievement_t ach in m_Achievements.Values) {
					// Steam's state overwrites the local achieved flags, and display texts come
					// from Steam only when the lookup succeeds.
					bool ret = SteamUserStats.GetAchievement(ach.m_eAchievementID, out ach.m_bAchieved);
					if (ret) {
						ach.m_strName = SteamUserStats.GetAchievementDisplayAttribute(ach.m_eAchievementID, "name");
						ach.m_strDescription = SteamUserStats.GetAchievementDisplayAttribute(ach.m_eAchievementID, "desc");
					}
					else {
						Debug.LogWarning("SteamUserStats.GetAchievement failed for Achievement " + ach.m_eAchievementID + "\nIs it registered in the Steam Partner site?");
					}
				}
			}
			else {
				Debug.Log("RequestStats - failed, " + pCallback.m_eResult);
			}
		}
	}

	//-----------------------------------------------------------------------------
	// Purpose: Our stats data was stored!
	//-----------------------------------------------------------------------------
	void OnUserStatsStored(UserStatsStored_t pCallback) {
		// we may get callbacks for other games' stats arriving, ignore them
		if ((ulong)m_GameID == pCallback.m_nGameID) {
			if (EResult.k_EResultOK == pCallback.m_eResult) {
				Debug.Log("StoreStats - success");
			}
			else if (EResult.k_EResultInvalidParam == pCallback.m_eResult) 
            {
				// One or more stats we set broke a constraint. They've been reverted,
				// and we should re-iterate the values now to keep in sync.
				Debug.Log("StoreStats - some failed to validate");
				// Fake up a callback here so that we re-load the values.
				UserStatsReceived_t callback = new UserStatsReceived_t();
				callback.m_eResult = EResult.k_EResultOK;
				callback.m_nGameID = (ulong)m_GameID;
				OnUserStatsReceived(callback);
			}
			else {
				Debug.Log("StoreStats - failed, " + pCallback.m_eResult);
			}
		}
	}

	//-----------------------------------------------------------------------------
	// Purpose: An achievement was stored
	//-----------------------------------------------------------------------------
	private void OnAchievementStored(UserAchievementStored_t pCallback) {
		// we may get callbacks for other games' stats arriving, ignore them
		if ((ulong)m_GameID == pCallback.m_nGameID) {
			// A max progress of zero marks a full unlock rather than a progress update.
			if (0 == pCallback.m_nMaxProgress) {
				Debug.Log("Achievement '" + pCallback.m_rgchAchievementName + "' unlocked!");
			}
			else {
				Debug.Log("Achievement '" + pCallback.m_rgchAchievementName + "' progress callback, (" + pCallback.m_nCurProgress + "," + pCallback.m_nMaxProgress + ")");
			}
		}
	}
}
