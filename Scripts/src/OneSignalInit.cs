/*
 * Starts OneSignal push notifications and handles a tapped notification by navigating to the game
 * id in its additional data. An empty id leads to the intro skip, the running games list or the
 * menu, depending on intro and current game state. A non-empty id either loads that game once the
 * intro has been skipped, or switches to it. The static cancel flag lets the loading blocker's
 * cancel button discard a server reply that arrives later.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using garvoVo.Logic.PXW.Model;
using garvoVo.Logic.PXW.Controller;
using garvoVo.BaseLogic.garvoVoMessaging.Signals.Games;
using I2.Loc;

public class OneSignalInit : MonoBehaviour
{
    /// <summary>
    /// Static because the handler is static; reset to false for each opened notification.
    /// </summary>
    private static bool cancel = false;

    void Start()
    {
        // Notifications arriving while the app is in focus are not displayed; only opened
        // notifications are handled.
        OneSignal.StartInit("ONESIGNAL_APP_ID", "GOOGLE_PROJECT_NUMBER")
        .InFocusDisplaying(OneSignal.OSInFocusDisplayOption.None)
        .HandleNotificationOpened(HandleNotificationOpened)
        .EndInit();
    }

    private static void HandleNotificationOpened(OSNotificationOpenedResult result)
    {
        OSNotificationPayload payload = result.notification.payload;
        Dictionary<string, object> payloadAdditionalData = payload.additionalData;

        cancel = false;

        // The payload must carry an "Id" string in a format Guid accepts; otherwise this line
        // throws before any navigation.
        Guid gameid = new Guid((string)payloadAdditionalData["Id"]);

        //if guid is 0 go back tot menu or go to channelscreen
        if (gameid == Guid.Empty)
        {
            // Before the intro is accepted, skipping it is the only step; after that, no current
            // game opens the running list and an open game returns to the menu.
            if (!PXWIntroManager.Instance.acceptcontinue)
            {
                Debug.Log("OneSignal SkipAll");
                PXWIntroManager.Instance.SkipAll();
            }
            else if (GameHolder.Instance.CurrentGameGuid == Guid.Empty)
            {
                Debug.Log("OneSignal RunningClicked");
                MenuManager.Instance.RunningClicked();
            }
            else
            {
                Debug.Log("OneSignal RequestBacktoMenu");
                MessageManager.Instance.RequestBackToMenu(true);
            }
            return;
        }

        //if not accepted, load game after the intro, else switch to it
        if (!PXWIntroManager.Instance.acceptcontinue)
        {
            Debug.Log("OneSignal SkipAll and load game");
            PXWIntroManager.Instance.SkipAll();
            // The load is stored as AfterStartAction rather than run now.
            PXWIntroManager.Instance.AfterStartAction = delegate ()
            {
                MenuManager.Instance.PlayClicked();
                // Cancelling sets the flag and hides the blocker, so a reply that arrives later is
                // ignored at the check below.
                LoadingBlockerManager.Instance.ShowBlock(ScriptLocalization.Get("Loading"), ScriptLocalization.Get("Cancel"), delegate ()
                {
                    cancel = true;
                    LoadingBlockerManager.Instance.HideBlock();
                });

                MessageManager.GameHub.Game(new GameSignal
                {
                    GameId = gameid
                })
                .Done(delegate (GameReplySignal<PXWGame> reply)
                {
                    if (cancel)
                        return;
        
                    LoadingBlockerManager.Instance.ShowBlock(ScriptLocalization.Get("Loading"));

                    // Pieces are rebuilt for both the previous and current state before the game
                    // replaces any held entry for this id.
                    if (reply.Game.PreviousState != null)
                    {
                        reply.Game.PreviousState.AllPieces = PieceController.CreateAllPieces(null);
                    }
                    reply.Game.AllPieces = PieceController.CreateAllPieces(null);

                    GameHolder.Instance.Games[gameid] = new GameData<PXWGame, PXWPlayer, PXWStatistics>();
                    GameHolder.Instance.Games[gameid].Data = reply.Game;

                    LoadingBlockerManager.Instance.ShowBlock(ScriptLocalization.Get("Loading"));

                    MenuManager.Instance.ReloadGame(GameHolder.Instance.Games[gameid].Data);
                });
            };
        }
        else if (GameHolder.Instance.CurrentGameGuid != gameid)
        {
            // Runs only after the intro is accepted; a notification for the game already open does
            // nothing.
            Debug.Log("OneSignal load game");
            MessageManager.Instance.RequestChangeGame(gameid);
        }
    }
}
