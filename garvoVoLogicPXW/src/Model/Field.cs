/*
 * Serializable board cell; BoardController reads PieceID 0 as empty.
 */
using System;

namespace garvoVo.Logic.PXW.Model
{
	[Serializable]
	public class Field
	{
		public int PieceID { get; set; }
		public int PosX { get; set; }
		public int PosY { get; set; }
	}
}
