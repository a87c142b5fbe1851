/*
 * Client-side hub proxy for the PXW game. It passes its hub name to GameHubBase, typed with the
 * PXW game and my-games reply signals. Its three game commands each send their signal through
 * garvoVoSignalRHubRunner.Execute under a matching method name and return a promise of
 * GameCommandReplySignal.
 */
using garvoVo.BaseLogic.garvoVoMessaging.Signals.Games;
using garvoVo.Logic.PXW.Messages.Signals;
using garvoVo.Logic.PXW.Model;
using Assets._GarvoVoLibs.Net.SignalRHubs;
using System;

namespace Assets.Scripts.Net
{
    public class garvoVoGamePXWHub : Assets._GarvoVoLibs.Net.SignalRHubs.GameHubBase<GameReplySignal<PXWGame>, MyGamesReplySignal<PXWGame>>
    {
        public garvoVoGamePXWHub()
            : base("garvoVoGamePXWHub")
        {
        }

        public Promises.Promise<GameCommandReplySignal> AdvanceAndEarn(AdvanceAndEarnSignal signal)
        {
            // Each call generates its own Guid, so two identical signals sent in a row still carry
            // different ids; all three commands pass the same two false flags.
            return garvoVoSignalRHubRunner.Execute<GameCommandReplySignal, AdvanceAndEarnSignal>(this, "AdvanceAndEarn", signal, Guid.NewGuid(), false, false);
        }

        public Promises.Promise<GameCommandReplySignal> BuyPiece(BuyPieceSignal signal)
        {
            return garvoVoSignalRHubRunner.Execute<GameCommandReplySignal, BuyPieceSignal>(this, "BuyPiece", signal, Guid.NewGuid(), false, false);
        }

        public Promises.Promise<GameCommandReplySignal> PlacePiece(PlacePieceSignal signal)
        {
            return garvoVoSignalRHubRunner.Execute<GameCommandReplySignal, PlacePieceSignal>(this, "PlacePiece", signal, Guid.NewGuid(), false, false);
        }
    }
}
