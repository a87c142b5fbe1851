using System;

namespace _GarvoVoSharedScripts.Helpers
{
    /// <summary>
    /// What the client does when the server reports changes to the user's online games.
    /// </summary>
    public static class NetHelpers
    {
        /// <summary>
        /// After a move in a game that is not on screen: while a game is open, the button that
        /// leads to the next game where it is this user's turn is brought up to date.
        /// </summary>
        public static void CheckForOpenGamesWhereItIsMyTurn()
        {
            if (GameHolder.Instance.CurrentGameGuid != Guid.Empty)
            {
                GoToNextGameManager.Instance.UpdateData();
            }
        }
    }
}
