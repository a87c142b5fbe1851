// Stand-in for the game's server: the achievement manager that the rules call for a game's moves.
// It keeps each unlock with its game (Store.Unlocks); an unlock counts for the user once the game
// has ended, as the client shows the achievements it queued at the end of the game.
using System;
using garvoVo.Logic.PXW.Controller;

namespace PXW.GameServer
{
    public class AchievementManager : IPXWAchievementManager
    {
        private readonly Guid gameId;

        public AchievementManager(Guid gameId)
        {
            this.gameId = gameId;
        }

        public void UnlockNoob(Guid userid) => Unlock(userid, "Noob");
        public void UnlockELOquent(Guid userid) => Unlock(userid, "ELOquent");
        public void UnlockNeedleThread(Guid userid) => Unlock(userid, "NeedleThread");
        public void UnlockQuilter(Guid userid) => Unlock(userid, "Quilter");
        public void UnlockSeasonedPatchworker(Guid userid) => Unlock(userid, "SeasonedPatchworker");
        public void UnlockMasterPatchworker(Guid userid) => Unlock(userid, "MasterPatchworker");
        public void UnlockGrandmaster(Guid userid) => Unlock(userid, "Grandmaster");
        public void UnlockTOSBB(Guid userid) => Unlock(userid, "TOSBB");
        public void UnlockTaunt(Guid userid) => Unlock(userid, "Taunt");
        public void UnlockVeryPretty(Guid userid) => Unlock(userid, "VeryPretty");
        public void UnlockAccounting(Guid userid) => Unlock(userid, "Accounting");

        // Called from a move, under Store.Lock.
        private void Unlock(Guid userid, string name)
        {
            Store.Unlocks.Add((gameId, userid, name));
        }
    }
}
