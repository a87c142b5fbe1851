/*
 * Signal, based on the generic base signal with itself as type argument, carrying a player id; the
 * empty constructor leaves it Guid.Empty.
 */
using System;
using garvoVo.BaseLogic.garvoVoMessaging.Signals;

namespace garvoVo.Logic.PXW.Messages.Signals
{
    public class AdvanceAndEarnSignal : garvoVoBaseSignal<AdvanceAndEarnSignal>
    {
        public Guid PlayerId { get; set; }

        public AdvanceAndEarnSignal(Guid playerId)
        {
            PlayerId = playerId;
        }

        public AdvanceAndEarnSignal(){}
    }
}
