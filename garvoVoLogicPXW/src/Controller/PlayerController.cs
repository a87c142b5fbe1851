/*
 * Builds a new player with a fresh board from BoardController, the given name and id, empty
 * statistics and a starting stock of 5 buttons.
 */
namespace garvoVo.Logic.PXW.Controller
{
    using garvoVo.Logic.PXW.Model;
    using System;

    public static class PlayerController
    {
        public static PXWPlayer CreatePlayer(string name, Guid id)
        {
            return new PXWPlayer
            {
                Board = BoardController.CreateBoard(),
                Id = id,
                Name = name,
                Buttons = 5,
                Stats = new PXWStatistics()
            };
        }
    }
}
