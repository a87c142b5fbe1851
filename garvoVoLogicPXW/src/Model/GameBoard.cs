/*
 * Serializable cell grid plus a list logging each piece that PlacePiece puts down.
 */
using System;
using System.Collections.Generic;

namespace garvoVo.Logic.PXW.Model
{
	[Serializable]
	public class GameBoard
	{
        public Field[,] Fields { get; set; }
	    public List<PieceCoordinateTuple> PieceTuples = new List<PieceCoordinateTuple>();
	}
}
