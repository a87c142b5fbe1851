using System;
using System.IO;
using System.Linq;
using garvoVo.Logic.PXW.Model;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PXW.Tests.Client
{
    /// <summary>
    /// The example's scene on the host loop, driven by input lines as a user types them.
    /// </summary>
    public static class ClientScene
    {
        public static void Start(string serverUrl = null)
        {
            Environment.SetEnvironmentVariable("PXW_DATA", Path.Combine(Path.GetTempPath(), "pxw-tests-" + Guid.NewGuid()));
            HostLoop.Reset();
            if (serverUrl != null) PlayerPrefs.SetString("ServerUrl", serverUrl);
            PXWScene.Build();
            HostLoop.Start();
        }

        public static string Run(params string[] lines) => string.Concat(lines.Select(HostLoop.Execute));

        public static string[] Screen() => HostLoop.Execute("screen").Split('\n', StringSplitOptions.RemoveEmptyEntries);

        public static string Text(string name) => Screen().FirstOrDefault(l => l.StartsWith(name + ": "))?.Substring(name.Length + 2);

        /// <summary>Intro, menu, lobby: starts a local game against the named lobby entry.</summary>
        public static PXWGame StartGameAgainst(string opponent)
        {
            Start();
            Run("wait 3", "press ContinueButton", "wait 2", "press PlayButton", "press " + opponent, "press StartGameButton", "wait 5");
            return Game;
        }

        /// <summary>Lets game time pass until the condition holds, a minute at the most.</summary>
        public static void Until(Func<bool> condition)
        {
            for (var second = 0; second < 60 && !condition(); second++) HostLoop.Execute("wait 1");
        }

        /// <summary>Until a local player is offered the advance, the sign that the displays are done.</summary>
        public static void UntilLocalTurn() => Until(() => Text("AdvanceTarget") != null);

        public static PXWGame Game => GameHolder.Instance.GetCurrentGameData()?.Data;

        public static PXWPlayer P1 => Game.Players[Game.PlayerOneID];
        public static PXWPlayer P2 => Game.Players[Game.PlayerTwoID];

        /// <summary>The first free field of a board, as the cell name a user drags to.</summary>
        public static string FreeCell(PXWPlayer player, int board)
        {
            for (var y = 0; y < 9; y++)
                for (var x = 0; x < 9; x++)
                    if (player.Board.Fields[x, y].PieceID == 0) return "Board" + board + "/" + x + "x" + y;
            return null;
        }
    }
}
