namespace EduUtils.GameUtil
{
	/// <summary>
	/// A cell of a GridRep: x the row, y the column; equal when both match.
	/// </summary>
	[System.Serializable]
	public struct GridPoint
	{
		public int x;
		public int y;

		public GridPoint(int x, int y)
		{
			this.x = x;
			this.y = y;
		}

		public static bool operator ==(GridPoint a, GridPoint b)
		{
			return a.x == b.x && a.y == b.y;
		}

		public static bool operator !=(GridPoint a, GridPoint b)
		{
			return !(a == b);
		}

		public override bool Equals(object other)
		{
			return other is GridPoint && this == (GridPoint)other;
		}

		public override int GetHashCode()
		{
			return x * 397 ^ y;
		}

		public override string ToString()
		{
			return "(" + x + ", " + y + ")";
		}
	}
}
