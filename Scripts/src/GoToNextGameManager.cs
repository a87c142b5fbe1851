/*
 * Shows a panel that offers the next online game where it is the local user's turn, and switches
 * to it when clicked. UpdateData fetches the user's games, merges unseen ones into GameHolder,
 * picks the one with the earliest next-turn due time, then slides the panel in or out and fills in
 * the opponent's name and picture. Clicked archives and removes the current game if it has ended,
 * then requests a change to the chosen id.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using garvoVo.Logic.PXW.Model;
using System.Linq;
using Assets.Scripts.GameScreen;

public class GoToNextGameManager : zfMonoBehaviourSingleton<GoToNextGameManager>
{
	[SerializeField]
	private RawImage profilePic;
	[SerializeField]
	private Text name;

	/// <summary>
	/// Set by UpdateData only when a game is found, and read by Clicked.
	/// </summary>
	private Guid chosenGameGuid;

	public void UpdateData()
	{
		if(!SRManager.Instance.IsOnline)
		{
			GetComponent<zfUGUITweener>().StartTransition("Exit",null);
			return;
		}

		//Find the next game to go to
		PXWGame nextgame = null;

		var query =  MessageManager.GameHub.MyGames(new garvoVo.BaseLogic.garvoVoMessaging.Signals.EmptySignal());
		query.Done(delegate (garvoVo.BaseLogic.garvoVoMessaging.Signals.Games.MyGamesReplySignal<PXWGame> signal)
		{
			foreach (PXWGame game in signal.Games)
			{
				// Only games not held yet are added; existing entries keep their data.
				if(!GameHolder.Instance.Games.ContainsKey(game.Id))
				{
					GameHolder.Instance.Games[game.Id] = new GameData<PXWGame, PXWPlayer, PXWStatistics>();
					GameHolder.Instance.Games[game.Id].Data = game;
				}
			}

			foreach (var item in GameHolder.Instance.Games)
			{
				// Skips local games, the current game, ended games and games where another player
				// is to move, and skips all games during the tutorial.
				if(item.Value.IsLocal 
					|| item.Value.Data.MetaGameInfos.GameType == garvoVo.BaseLogic.BaseModel.GameType.LOCAL
					|| item.Key == GameHolder.Instance.CurrentGameGuid
					|| item.Value.Data.CurrentPlayer != garvoVoIdentityManager.Instance.garvoVoId
					|| MainGameScreenManager.Instance.InTutorial
					|| item.Value.Data.MetaGameInfos.GameEnded
				   )
					continue;
				// Keeps the earliest due time, e.g. games due at 10:00 and 09:00 leave the 09:00
				// one chosen.
				if(nextgame == null || nextgame.MetaGameInfos.NextTurnDueTime > item.Value.Data.MetaGameInfos.NextTurnDueTime)
				{
					nextgame = item.Value.Data;
				}
			}

			if (nextgame == null)
			{
				GetComponent<zfUGUITweener>().StartTransition("Exit", null);
				return;
			}


			GetComponent<zfUGUITweener>().StartTransition("Enter", null);
			// The opponent is the first player whose Id differs from the local identity.
			var otheruser = nextgame.Players.Values
				.First(player =>  player.Id != garvoVoIdentityManager.Instance.garvoVoId);

			// The picture is set when it finishes loading; the name below is set at once.
			ProfilePicsRepo.Instance.GetProfilePic(otheruser.ImageUrl).Done(tuple => {
				profilePic.texture = tuple.Item2;
			});

			name.text = otheruser.Name;
			chosenGameGuid = nextgame.Id;
		});
	}

	public void Clicked()
	{
		if (GameHolder.Instance.GetCurrentGameData().Data.MetaGameInfos.GameEnded)
		{
			MessageManager.GameHub.ArchiveGame(new garvoVo.BaseLogic.garvoVoMessaging.Signals.GuidSignal(GameHolder.Instance.CurrentGameGuid));
			GameHolder.Instance.Games.Remove(GameHolder.Instance.CurrentGameGuid);
		}

		MessageManager.Instance.RequestChangeGame(chosenGameGuid);
	}
}
