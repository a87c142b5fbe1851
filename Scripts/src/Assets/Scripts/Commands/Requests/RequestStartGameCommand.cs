/*
 * Command that starts a game by handing every stored setup value to
 * MessageManager.DisplayStartGame: local or online, game type, AI players, local player ids, game
 * id, turn time, two-player parameters and extra game data. The constructor only stores these
 * values, so the lists are held by reference until Execute runs.
 */
using System;
using System.Collections.Generic;
using garvoVo.BaseLogic.BaseModel;
using Promises;

namespace Assets.Scripts.Commands.Requests {
	public class RequestStartGameCommand : ICommand {
		private readonly bool local;
		private int turntimeminutes;
		private readonly List<Guid> aiplayers;
		private readonly TwoPlayerGameParameters tpgp;
		private readonly List<Guid> localplayerguids;
		private readonly GameType gameType;
		private readonly Guid gameId;
		private readonly IAdditionalGameData additionalGameData;

		public RequestStartGameCommand( bool local, GameType gameType, List<Guid> aiplayers, TwoPlayerGameParameters tpgp, List<Guid> localplayerguids, Guid gameid, int turntimeminutes, IAdditionalGameData additionalGameData ) {
			this.local = local;
			this.aiplayers = aiplayers;
			this.tpgp = tpgp;
			this.localplayerguids = localplayerguids;
			this.gameId = gameid;
			this.gameType = gameType;
			this.turntimeminutes = turntimeminutes;
			this.additionalGameData = additionalGameData;
		}

		/// <summary>
		/// Execute resolves as soon as DisplayStartGame returns and waits on no network reply; the
		/// local flag is passed through as an argument and does not change which call is made.
		/// </summary>
		public Promise<Exception> Execute() {
			var def = new Deferred<Exception>();

			try {
				if( !local ) {
					MessageManager.Instance.DisplayStartGame( local, gameType, aiplayers, gameId, turntimeminutes, localplayerguids, tpgp, additionalGameData );
					def.Resolve();
				}
				else {
					MessageManager.Instance.DisplayStartGame( local, gameType, aiplayers, gameId, turntimeminutes, localplayerguids, tpgp, additionalGameData );
					def.Resolve();
				}
			}
			catch( Exception e ) {
				def.Reject( e );
			}

			return def.Promise();
		}
	}
}
