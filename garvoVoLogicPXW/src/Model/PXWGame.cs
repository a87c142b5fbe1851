using System;
using System.Collections.Generic;
using System.Linq;
using garvoVo.BaseLogic.BaseModel;

namespace garvoVo.Logic.PXW.Model
{
    [Serializable]
    public class PXWGame:IBaseGame<PXWGame, PXWPlayer, PXWStatistics>
    {
        public MetaGameInfos MetaGameInfos { get; set; }
        public NetworkGameInfos NetworkGameInfos { get; set; }
        public Guid Id { get; set; }
        public List<TurnStep> TurnSteps { get; set; }
        public PXWGame PreviousState { get; set; }
        public Guid CurrentPlayer { get; set; }

        public Guid PlayerOneID { get; set; }
        public Guid PlayerTwoID { get; set; }
        public List<Guid> PlayerGuidsSorted { get; set; }
        public int StartSeed { get; set; }

        /// <summary>
        /// Drops the piece catalogue from this state and the previous one before sending, so
        /// AllPieces is null on the received copy and has to be filled in again before it is used.
        /// </summary>
        public void StripGameForSending()
        {
            if(PreviousState!=null)
                PreviousState.AllPieces = null;
            AllPieces = null;
        }

        /// <summary>
        /// Returns a new list, so adding to or removing from the result leaves TurnSteps unchanged.
        /// It throws if TurnSteps is null.
        /// </summary>
        public List<TurnStep> GetAllTurnSteps()
        {
            var returnList = new List<TurnStep>();
            returnList.AddRange(TurnSteps);
            return returnList;
        }
        /// <summary>
        /// Builds a fresh dictionary on each call that views the same player objects through the
        /// base interface.
        /// </summary>
        public Dictionary<Guid, IBasePlayerBase> BasePlayersDict()
        {
            return Players.ToDictionary(pair => pair.Key, pair => (IBasePlayerBase) pair.Value);
        }
        public Dictionary<Guid, PXWPlayer> Players { get; set; }
        /// <summary>
        /// Holds the IDs of pieces still available, which are looked up in AllPieces.
        /// </summary>
        public List<int> PiecesLeft { get; set; }
        public Dictionary<int, Piece> AllPieces { get; set; }
        public int EndTimeIndex { get; set; }
        public List<int> IncomeIndexes { get; set; }
        public List<int> BonusPieceIndexes { get; set; }
        public int PieceToPlace { get; set; }

        /// <summary>
        /// Player id is set when a player has already received this bonus. In this case no one else gets the bonus anymore. the board is cut to 7 wide
        /// to make finding the biggest rectangle easier and faster
        /// </summary>
        public Guid Bonus7x7 { get; set; }
    }
}
