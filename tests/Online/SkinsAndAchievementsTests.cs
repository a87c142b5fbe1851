/*
 * Checks skins and achievements through the client scene and the in-process game server. The skin
 * test lets the server refuse an unbought skin, then buys it, restarts the scene and expects the
 * server to restore the choice and a game to show each player's skin. The achievement test ends a
 * game by surrender, then restarts and reads the server's achievement page.
 */
extern alias server;
using System.Reflection;
using Store;
using UnityEngine;
using Xunit;
using static PXW.Tests.Client.ClientScene;
using static PXW.Tests.Online.OnlineScene;
using ServerStore = server::PXW.GameServer.Store;

namespace PXW.Tests.Online
{
    /// <summary>
    /// The skins and the achievements online, the example's scene against the game server stand-in.
    /// </summary>
    public class SkinsAndAchievementsTests
    {
        [Fact]
        public void TheServerRefusesAnUnboughtSkinKeepsABoughtOneForTheNextStartAndAGameShowsBothPlayersSkins()
        {
            const string sku = "com.ixmetia.pxw.test";
            // Registering the product before the scene starts makes its skin appear as a button
            // named after the id.
            PlatformStore.SetProducts(new[] { sku });
            using var online = new OnlineScene();
            Run("press SkinsButton");
            UntilOnline(() => Text(sku) != null);
            Run("press " + sku + "/Activate");
            UntilOnline(() => Text("LoadingButton") == "OK");
            // The server refuses activation, and the loading text names the unbought product.
            Assert.Equal("Not bought: " + sku, Text("Loading"));

            PlatformStore.MarkBoughtForTest(sku);
            Run("press LoadingButton", "press " + sku + "/Activate");
            // A stored setting with the loading text cleared means the server accepted the bought
            // skin.
            UntilOnline(() => ServerStore.Settings.Count > 0 && Text("Loading") == null);
            // Clearing the local choice before rebuilding ensures the restored skin can only come
            // from the server.
            PlayerPrefs.SetString("iap_selectedskin", "");
            HostLoop.Reset();
            PXWScene.Build();
            Run("wait 3", "press ContinueButton", "wait 2");
            UntilOnline(() => SRManager.Instance.IsOnline);
            Run("press SkinsButton");
            UntilOnline(() => PlayerPrefs.GetString("iap_selectedskin") == sku);
            var screen = Screen();
            // On screen the selected mark is listed two entries after the skin's own line.
            Assert.Equal("SelectedMark: selected", screen[System.Array.IndexOf(screen, sku + ": " + sku) + 2]);

            Run("press SkinsCloseButton");
            online.WithGame().Open();
            // Player one's material carries the bought skin and player two's the default one.
            Assert.Equal((sku + ".2", "com.ixmetia.pxw.default.2"), (Skin("changablePatchesMat1"), Skin("changablePatchesMat2")));
            // The product list is emptied so later tests start without the test skin.
            PlatformStore.SetProducts(new string[0]);
        }

        [Fact]
        public void AnAchievementOfAnOnlineGameShowsAtItsEndAndTheServerKeepsItForThePageAfterARestart()
        {
            using var online = new OnlineScene().WithGame();
            var game = ServerStore.Games[online.GameId];
            (game.Players[game.PlayerOneID].ButtonIncome, game.Players[online.OtherId].TimeIndex) = (10, 6);
            online.Open();
            Run("drag AdvanceToken AdvanceTarget");
            UntilOnline(() => Text("HUD1Buttons") == "22");
            // Surrendering ends the game at once, so the achievement notice shows with the result.
            Run("press GameMenuButton", "press SurrenderButton", "press YesButton");
            UntilOnline(() => Text("Result") != null);
            Assert.Equal("Achievement unlocked: Very Pretty", Text("Notification"));

            HostLoop.Reset();
            PXWScene.Build();
            Run("wait 3", "press ContinueButton", "wait 2");
            // Steam's stand-in keeps achievements for the whole test run: none are sent to it.
            garvoVoIdentityManager.Instance.DisableSteam = true;
            UntilOnline(() => SRManager.Instance.IsOnline);
            Run("press AchievementsButton");
            UntilOnline(() => Text("VeryPretty") != null);
            // The page lists VeryPretty while Taunt stays absent.
            Assert.Equal(("VeryPretty", null), (Text("VeryPretty"), Text("Taunt")));
        }

        /// <summary>
        /// Reads the manager's private material field by reflection and returns its texture's name.
        /// </summary>
        private static string Skin(string material) =>
            ((Material)typeof(PXWDLCManager).GetField(material, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(PXWDLCManager.Instance)).mainTexture.name;
    }
}
