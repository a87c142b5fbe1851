/*
 * Serializable piece data: costs, button gain, orientation, flip flag and shape cells. PlacePiece
 * adds each ShapeCoordinates entry to a start Coordinate, and PieceCoordinateTuple records where a
 * placed piece went.
 */
using System;
using System.Collections.Generic;

namespace garvoVo.Logic.PXW.Model
{
	[Serializable]
	public class Piece
	{
		public int ButtonCost { get; set; }

		public int TimeCost { get; set; }

		public int ButtonGain { get; set; }

		public List<Coordinate> ShapeCoordinates { get; set; }

		public int ID { get; set; }

	    public int Orientation { get; set; }
	    public bool Flipped { get; set; }
	}

	[Serializable]
	public class Coordinate
	{
		public int X { get; set; }

		public int Y { get; set; }
	}

	public class PieceCoordinateTuple
	{
		public int PieceId { get; set; }
		public int Orientation { get; set; }
		public bool Flipped { get; set; }
		public Coordinate Coordinate { get; set; }
	}
}
