/*
 * Builds the local-game setup screen. The local profile player goes straight into the first drop
 * slot, and the guest and three AI opponents are added to PlayerContainer as clickable entries for
 * the other seat.
 */
using I2.Loc;
using garvoVo.Logic.PXW.Model;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// New game manager.
/// </summary>
public class PXWNewGameManager : NewGameManager
{
	public override void InitLocalGame()
	{
		Clear();

		// no PlayerInfo in PXW:
		PlayerInfo.gameObject.SetActive(false);

		string profilename = PlayerPrefs.GetString("ProfileName");
		// GetString returns "" when the key is missing, so a profile that was never named also
		// gets the localized fallback.
		if (profilename == "")
		{
			profilename = ScriptLocalization.Get("Local Player");
		}

		mode = GameManagerMode.Local;
		// You
		{
			var newplayer = (GameObject)Instantiate(MenuPlayerPrefab);
			newplayer.GetComponent<MenuPlayer>().Init(
				true, false, 0, profilename, null,
				PlayerPrefs.GetString("ProfileImage", garvoVoIdentityManager._.GamePrefix + "_STD")
			);
			// The local player is seated directly in slot 0 as that drop handler's content, not
			// through a click.
			newplayer.transform.SetParent(DropHandlers[0].transform);
			DropHandlers[0].GetComponent<PlayerDropHandler>().Content = newplayer;
			DropHandlers[0].GetComponent<PlayerDropHandler>().CheckContent();
			SetPlayer(newplayer.GetComponent<MenuPlayer>(), 0);
			newplayer.transform.localPosition = new Vector3();
			newplayer.transform.localScale = new Vector3(1f, 1f, 1f);

			// for PXW:
			newplayer.GetComponent<PlayerDragHandler>().DragTriggerDir = DragTriggerDir.Both;
		}

		// Guest
		{
			// Each block declares its own player variable, so each click listener passes the entry
			// it was built for.
			GameObject player = (GameObject)Instantiate(MenuPlayerPrefab);
			player.GetComponent<MenuPlayer>().Init(
				true, false, 0, ScriptLocalization.Get("Guest"), null,
				garvoVoIdentityManager._.GamePrefix + "_STD"
			);
			player.transform.SetParent(PlayerContainer);
			player.transform.localScale = new Vector3(1f, 1f, 1f);
			player.GetComponent<Button>().onClick.AddListener(() => { PlayerClicked(player); });
		}

		// AI level 1
		{
			GameObject player = (GameObject)Instantiate(MenuPlayerPrefab);
			// The AI entries pass 0, 1 and 2 as the third argument, next to their easy, medium and
			// hard labels.
			player.GetComponent<MenuPlayer>().Init(
				true, true, 0, "Lula " + ScriptLocalization.Get("easy"), null,
				"ai_easy"
			);
			player.transform.SetParent(PlayerContainer);
			player.transform.localScale = new Vector3(1f, 1f, 1f);
			player.GetComponent<Button>().onClick.AddListener(() => { PlayerClicked(player); });
		}
		// AI level 2
		{
			GameObject player = (GameObject)Instantiate(MenuPlayerPrefab);
			player.GetComponent<MenuPlayer>().Init(
				true, true, 1, "Hoo " + ScriptLocalization.Get("medium"), null,
				"ai_medium"
			);
			player.transform.SetParent(PlayerContainer);
			player.transform.localScale = new Vector3(1f, 1f, 1f);
			player.GetComponent<Button>().onClick.AddListener(() => { PlayerClicked(player); });
		}
		// AI level 3
		{
			GameObject player = (GameObject)Instantiate(MenuPlayerPrefab);
			player.GetComponent<MenuPlayer>().Init(
				true, true, 2, "Ute " + ScriptLocalization.Get("hard"), null,
				"ai_hard"
			);
			player.transform.SetParent(PlayerContainer);
			player.transform.localScale = new Vector3(1f, 1f, 1f);
			player.GetComponent<Button>().onClick.AddListener(() => { PlayerClicked(player); });
		}
	}
}
