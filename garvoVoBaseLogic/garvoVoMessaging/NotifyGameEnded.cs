using System;
using System.Collections.Generic;
using garvoVo.BaseLogic.Mechanics.ELO_Rating;
using garvoVo.Logic.Base.garvoVoMessaging;

namespace garvoVo.BaseLogic.garvoVoMessaging
{
    /// <summary>
    /// Tells both players that a game has ended on the server: who won, how (a regular end, a
    /// surrender, or else the loser's time ran out) and the players' rating changes.
    /// </summary>
    [Serializable]
    public class NotifyGameEnded : garvoVoMessageBase
    {
        public NotifyGameEnded()
        {
            MessageType = typeof(NotifyGameEnded).ToString();
        }

        public Guid WinnerId { get; set; }
        public bool RegularWin { get; set; }
        public bool Surrender { get; set; }
        public List<ELOMatchResult> Ranks { get; set; }

        public override string MessageType { get; set; }
        public override Guid GameId { get; set; }
        public override Guid MessageID { get; set; }

        public override string MessageAsText()
        {
            return "game " + GameId + " ended";
        }
    }
}
