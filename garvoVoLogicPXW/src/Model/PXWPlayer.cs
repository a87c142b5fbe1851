/*
 * Per-player state: identity, scores, statistics, AI flag, buttons, time index, button income and
 * a GameBoard, which BoardController finds through game.Players by the player's id.
 */
using System;
using garvoVo.BaseLogic.BaseModel;

namespace garvoVo.Logic.PXW.Model
{
    public class PXWPlayer :IBasePlayer<PXWPlayer,PXWStatistics>
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public float Score { get; set; }
        public float ClassicScore { get; set; }
        public string ImageUrl { get; set; }
        public PXWStatistics Stats { get; set; }
        public bool IsAI { get; set; }
        public int Buttons { get; set; }
        public int TimeIndex { get; set; }
        public int ButtonIncome { get; set; }
        public GameBoard Board { get; set; }


    }
}
