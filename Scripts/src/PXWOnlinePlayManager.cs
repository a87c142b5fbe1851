using garvoVo.BaseLogic.BaseModel;
using garvoVo.BaseLogic.garvoVoMessaging;
using garvoVo.BaseLogic.garvoVoMessaging.Signals;
using garvoVo.BaseLogic.garvoVoMessaging.Signals.Games;
using garvoVo.Logic.PXW.Controller;
using garvoVo.Logic.PXW.Model;
using I2.Loc;
using System;
using System.Collections.Generic;
using System.Linq;

public class PXWOnlinePlayManager : OnlinePlayManagerBase<PXWGame, PXWPlayer, PXWStatistics> {

	/// <summary>
	/// Ignores ids that are not held locally. The check is repeated after the server reply, because
	/// the game may be removed while the request is in flight.
	/// </summary>
	public override void UpdateGame(Guid gameid)
	{
		if(!GameHolder.Instance.Games.ContainsKey(gameid)) {
			_GarvoVoLibs.Db.LogError("OnlinePlayManagerBase::UpdateGame with GameId that is not in gameslist.");
			return;
		}

		// game updated from server

		MessageManager.GameHub.Game(
			new GameSignal {
				GameId = gameid
			}
		).Done(
			reply => {

				// Make sure we have the right instance of the PXWGame:

				if(!GameHolder.Instance.Games.ContainsKey(gameid)) {
					_GarvoVoLibs.Db.LogError("OnlinePlayManagerBase::UpdateGame::MessageManager.GameHub.Game::Done with GameId that is not in gameslist.");
					return;
				}

				// Ensure the server's piece and colliders arrays are ready to use by the client:

				RefitGame(reply.Game);

				// Update game in game holder:

				GameHolder.Instance.Games[gameid].Data = reply.Game;

				// Now distribute the updated game to all listeners

				base.UpdateGame(gameid);

				// The next-game helper is refreshed only while a game is open.
				if (GameHolder.Instance.CurrentGameGuid != Guid.Empty)
				{
					GoToNextGameManager.Instance.UpdateData();
				}
			}
		);
	}

	/// <summary>
	/// Logs in, then loads the user's games and the notification thread. The blocker's cancel
	/// restarts the app after 7 seconds.
	/// </summary>
	public override void MyGamesAPICall(Guid focusid)
	{
		garvoVoIdentityManager.Instance.RegisterOrLogin()
		.Done(() => {

			// Wait screen!
			LoadingBlockerManager.Instance.ShowBlock(
				ScriptLocalization.Get("Loading running games"),
				ScriptLocalization.Get("Cancel"),
				() => { MessageManager._.RestartApp(); },
				7f
			);

			MessageManager.GameHub.MyGames(new EmptySignal()).Done(signal => {
				Assets._GarvoVoLibs.Net.Net.Social.RequestNotificationsThreadForUser(
					new StringSignal(garvoVoIdentityManager._.GamePrefix)
				).Done(chatThreadSignal => {

					ServerTimeHolder.Instance.Time = signal.ServerTime.ToUniversalTime();

					AccountInformationHolder.Instance.Id = signal.UserId;

					var garvoVoId = garvoVoIdentityManager._.garvoVoId;

					// mind that PXW may contain special local ("fake message") games with gameType==2

					var endedgames = signal.UnarchivedEndedGames ?? new List<PXWGame>();
					// Only running games where it is this player's turn are sorted to the front.
					// OrderByDescending on a bool puts true first.
					var runninggames =
						signal.Games
						.Where(game => game.MetaGameInfos.GameEnded == false)
						.OrderByDescending(game => game.CurrentPlayer == garvoVoId)
						.ToList()
					;

					// filter out any special local games (that store status of rematches):

					var localgames = new List<PXWGame>();

					// Local two-player games are collected from the existing map before it is
					// updated. Fetched games are written over entries by id, but old entries are
					// never removed.
					foreach(var g in allgames.Values) {
						if(g.MetaGameInfos.GameType == GameType.LocalTwo) {
							localgames.Add(g);
						}
					}

					// Combine the two game lists:

					var allofthem = new List<PXWGame>(endedgames.Concat(runninggames));

					foreach(var g in allofthem) {
						// Make sure the "piece" and "colliders" fields are along our current algorithm version in all game's previous states:

						RefitGame(g);

						allgames[g.Id] = g;
					}

					var chatMessages = chatThreadSignal.ChatThread.ChatMessages;

					var notifications = new List<NotifyCustomTwoPlayerGameCreated>();
					foreach (var chatMsg in chatMessages)
					{
						// Keeps only game-created notifications whose prefix matches this game.
						// Any other message type is skipped.
						if (chatMsg.Notification == null || chatMsg.Notification.MessageType != "garvoVo.BaseLogic.garvoVoMessaging.NotifyCustomTwoPlayerGameCreated")
						{
							continue;
						}
						else
						{
							var notification = chatMsg.Notification as NotifyCustomTwoPlayerGameCreated;
							if (notification.GamePrefix != ParameterHolder._.Prefix)
							{
								continue;
							} else
							{
								notifications.Add(notification);
							}
						}
					}
					StartCoroutine(Fill(allofthem, localgames, notifications, focusid));
					

				}).Always(() => {
					LoadingBlockerManager.Instance.HideBlock();
				});
			});
		});
	}

	/// <summary>
	/// Rebuilds the piece sets for the game and its previous state. The server's arrays are
	/// dropped, and the null argument is passed as it stands.
	/// </summary>
	protected override void RefitGame(PXWGame g)
	{
		if(g.PreviousState != null) {
			g.PreviousState.AllPieces = PieceController.CreateAllPieces(null);
		}
		g.AllPieces = PieceController.CreateAllPieces(null);
	}
}
