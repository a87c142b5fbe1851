/*
 * Achievement contract: each method unlocks one named achievement for the user with the given
 * Guid. The AIs pass null wherever a request accepts it.
 */
namespace garvoVo.Logic.PXW.Controller
{
    using System;

    public interface IPXWAchievementManager
    {
        void UnlockNoob(Guid userid);
        void UnlockELOquent(Guid userid);
        void UnlockNeedleThread(Guid userid);
        void UnlockQuilter(Guid userid);
        void UnlockSeasonedPatchworker(Guid userid);
        void UnlockMasterPatchworker(Guid userid);
        void UnlockGrandmaster(Guid userid);
        void UnlockTOSBB(Guid userid);
        void UnlockTaunt(Guid userid);
        void UnlockVeryPretty(Guid userid);
        void UnlockAccounting(Guid userid);
    }
}
