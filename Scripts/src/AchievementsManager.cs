/*
 * Collects achievement unlock requests in a queue and applies them later. Applying one marks it in
 * the display manager, shows a localized notification, records it as unlocked in the cached
 * achievement info under the "pxw" key, and can report it to Steam. The cached info is fetched
 * from the server on first use, by both the request check and the queue flush, and each fetch
 * creates the "pxw" entry if it is absent. A request only enqueues a name, so nothing is shown or
 * stored until UnlockQueuedAchievements runs.
 */
using garvoVo.Logic.PXW.Controller;
using System;
using System.Collections.Generic;
using Promises;
using Steamworks;
using UnityEngine;
using garvoVo.BaseLogic.Mechanics.Achievements;
using garvoVo.BaseLogic.garvoVoMessaging.Signals;
using Assets.Scripts.UIScripts;
using System.Text.RegularExpressions;
using I2.Loc;
using Assets._GarvoVoLibs.Net;

public class AchievementsManager : zfMonoBehaviourSingleton<AchievementsManager>, IPXWAchievementManager
{
	/// <summary>
	/// Names waiting for UnlockQueuedAchievements; both UnlockAchievement and
	/// UnlockAllAchievementsOnline fill it.
	/// </summary>
	private Queue<string> achievementsToUnlock;

	/// <summary>
	/// Keyed by the same achievement names that are queued and unlocked.
	/// </summary>
	private Dictionary<string, string> AchievementIDToGooglePlayID;
		
	/// <summary>
	/// Null until the first server reply, then reused; both fetch paths make sure
	/// TriggeredAchievements holds a "pxw" dictionary before it is indexed.
	/// </summary>
	AchievementInfo achievements;

	public AchievementsManager()
	{
		this.achievementsToUnlock = new Queue<string>();
		this.AchievementIDToGooglePlayID = new Dictionary<string, string>
		{
			{
				"Noob",
				"GOOGLE_PLAY_ACHIEVEMENT_ID_NOOB"
			},
			{
				"ELOquent",
				"GOOGLE_PLAY_ACHIEVEMENT_ID_ELOQUENT"
			},
			{
				"NeedleThread",
				"GOOGLE_PLAY_ACHIEVEMENT_ID_NEEDLETHREAD"
			},
			{
				"Quilter",
				"GOOGLE_PLAY_ACHIEVEMENT_ID_QUILTER"
			},
			{
				"SeasonedPatchworker",
				"GOOGLE_PLAY_ACHIEVEMENT_ID_SEASONEDPATCHWORKER"
			},
			{
				"MasterPatchworker",
				"GOOGLE_PLAY_ACHIEVEMENT_ID_MASTERPATCHWORKER"
			},
			{
				"Grandmaster",
				"GOOGLE_PLAY_ACHIEVEMENT_ID_GRANDMASTER"
			},
			{
				"TOSBB",
				"GOOGLE_PLAY_ACHIEVEMENT_ID_TOSBB"
			},
			{
				"Taunt",
				"GOOGLE_PLAY_ACHIEVEMENT_ID_TAUNT"
			},
			{
				"VeryPretty",
				"GOOGLE_PLAY_ACHIEVEMENT_ID_VERYPRETTY"
			},
			{
				"Accounting",
				"GOOGLE_PLAY_ACHIEVEMENT_ID_ACCOUNTING"
			}
		};
	}

	/// <summary>
	/// Resolves false when checkgame is set and the current game is local, or the user is not one
	/// of its local players; otherwise resolves true once the achievement cache is loaded, so
	/// callers can index the "pxw" entry after a true result.
	/// </summary>
	Promise<bool> CheckIfUserIsLocalAndActive(Guid userid, bool checkgame)
	{
		var def = new Deferred<bool>();

		if (checkgame)
		{
			var gameData = GameHolder.Instance.GetCurrentGameData();
			if(gameData.IsLocal)
			{
				def.Resolve(false);
				return def.Promise();
			}
			var player = gameData.Data.Players[userid];
			if (player == null || !gameData.LocalPlayers.Contains(player.Id))
			{
				def.Resolve(false);
				return def.Promise();
			}
		}

		if(achievements == null)
		{
			// The deferred resolves only when this reply arrives, so the caller's continuation
			// waits for the cache.
			Net.Achievements.MyAchievementsForGame(new EmptySignal()).Done(signal => {
				achievements = signal.AchievementInfo;
				if(!achievements.TriggeredAchievements.ContainsKey("pxw"))
				{
					achievements.TriggeredAchievements["pxw"] = new Dictionary<string, AchievementTuple>();
				}
				def.Resolve(true);
			});
		}
		else
		{
			def.Resolve(true);
		}

		return def.Promise();
	}

	public void UnlockAchievement(Guid userid, string name, bool checkgame)
	{
		// Already-unlocked names are dropped, but a name requested twice before the queue is
		// flushed is enqueued twice, because Unlocked is only set when the queue is processed.
		CheckIfUserIsLocalAndActive(userid, checkgame).Done(canunlock => {
			if (!canunlock || 
					(achievements.TriggeredAchievements["pxw"].ContainsKey(name) && 
					achievements.TriggeredAchievements["pxw"][name].Unlocked))
				return;

			achievementsToUnlock.Enqueue(name);
		});
	}

	public void UnlockQueuedAchievements(bool shownotification, bool sendtoservice)
	{
		// An empty queue returns before any server fetch.
		if(achievementsToUnlock.Count == 0)
			return;
		
		Action handlequeue = () => {

			bool submit = false;
			Debug.Log(String.Join(" ", achievementsToUnlock.ToArray()));
			while (achievementsToUnlock.Count > 0)
			{
				// A per-item copy, so suppressing one notification does not silence the rest of
				// the queue.
				bool showThisNotification = shownotification;
				string name = achievementsToUnlock.Dequeue();
				if (AchievementsDisplayManager.Instance.AchievementSet(name))
				{
					showThisNotification = false;
				}
				AchievementsDisplayManager.Instance.SetAchievementIcon(true, name);
				// Inserts a space before capitals inside a word to build the localization key,
				// e.g. "VeryPretty" becomes "Very Pretty" and "SeasonedPatchworker" becomes
				// "Seasoned Patchworker", while "TOSBB" stays unchanged.
				string localizationKey = Regex.Replace(name, "(\\B[A-Z]+?(?=[A-Z][^A-Z])|\\B[A-Z]+?(?=[^A-Z]))", " $1");
				if(showThisNotification)
					NotificationsManager.Instance.NewNotification(string.Format(ScriptLocalization.Get("NotificationAchievement"),ScriptLocalization.Get(localizationKey)), null);

				// Creates the entry for a name the server had no record of, so the next line can
				// set Unlocked.
				if(!achievements.TriggeredAchievements["pxw"].ContainsKey(name))
				{
					achievements.TriggeredAchievements["pxw"][name] = new AchievementTuple();
				}

				achievements.TriggeredAchievements["pxw"][name].Unlocked = true;

				// Reports to Steam only when sendtoservice is true, Steam is not disabled for this
				// identity and SteamManager is initialized.
				if(sendtoservice && !garvoVoIdentityManager.Instance.DisableSteam && SteamManager.Initialized)
				{
					submit = true;
					SteamStatsAndAchievements.Instance.UnlockAchievement(name);
				}

				// submit is never reset inside the loop, so after the first Steam report,
				// StoreStats runs for that item and for every later one.
				if (submit)
				{
					SteamUserStats.StoreStats();
				}
			}
		};

		// Same lazy fetch as in CheckIfUserIsLocalAndActive; the queue is handled only after the
		// reply arrives.
		if(achievements == null)
		{
			Net.Achievements.MyAchievementsForGame(new EmptySignal()).Done(signal => {
				achievements = signal.AchievementInfo;
				if(!achievements.TriggeredAchievements.ContainsKey("pxw"))
				{
					achievements.TriggeredAchievements["pxw"] = new Dictionary<string, AchievementTuple>();
				}

				handlequeue();
			});
		}
		else
		{
			handlequeue();
		}
	}

	/// <summary>
	/// Enqueues directly, without the local-player and already-unlocked checks and skipping
	/// "Accounting", then flushes without notifications but with Steam reporting.
	/// </summary>
	public void UnlockAllAchievementsOnline(List<string> achievementNames)
	{
		foreach (string achievement in achievementNames)
		{
			if(achievement == "Accounting")
				continue;

			achievementsToUnlock.Enqueue(achievement);
		}
		UnlockQueuedAchievements(false,true);
	}

	public void UnlockNoob(Guid userid)
	{
	}

	public void UnlockELOquent(Guid userid)
	{
	}

	public void UnlockNeedleThread(Guid userid)
	{
	}

	public void UnlockQuilter(Guid userid)
	{
	}

	public void UnlockSeasonedPatchworker(Guid userid)
	{
	}

	public void UnlockMasterPatchworker(Guid userid)
	{
	}

	public void UnlockGrandmaster(Guid userid)
	{
	}

	/// <summary>
	/// checkgame is true, so this only queues when the current game is online and the user is one
	/// of its local players.
	/// </summary>
	public void UnlockTOSBB(Guid userid)
	{
		UnlockAchievement(userid,"TOSBB",true);
	}

	public void UnlockTaunt(Guid userid)
	{
		UnlockAchievement(userid,"Taunt",true);
	}

	public void UnlockVeryPretty(Guid userid)
	{
		UnlockAchievement(userid,"VeryPretty",true);
	}

	public void UnlockAccounting(Guid userid)
	{
	}
}
