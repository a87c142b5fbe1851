/*
 * No-op implementation of IPXWAchievementManager: every unlock method ignores its user id and
 * returns at once, so game logic can run without recording achievements.
 */
using System;
using garvoVo.Logic.PXW.Controller;

namespace garvoVo.Logic.PXW.Model.Dummies
{
	public class DummyAchievementManager:IPXWAchievementManager
	{
		#region IPXWAchievementManager implementation

		public void UnlockNoob (Guid userid)
		{
		}

		public void UnlockELOquent (Guid userid)
		{
		}

		public void UnlockNeedleThread (Guid userid)
		{
		}

		public void UnlockQuilter (Guid userid)
		{
		}

		public void UnlockSeasonedPatchworker (Guid userid)
		{
		}

		public void UnlockMasterPatchworker (Guid userid)
		{
		}

		public void UnlockGrandmaster (Guid userid)
		{
		}

		/// <summary>
		/// Grant7x7Bonus calls this when given a non-null manager; here it has no effect.
		/// </summary>
		public void UnlockTOSBB(Guid userid)
		{
		}

		public void UnlockTaunt (Guid userid)
		{
		}

		public void UnlockVeryPretty (Guid userid)
		{
		}

		public void UnlockAccounting (Guid userid)
		{
		}

		#endregion
	}
}
