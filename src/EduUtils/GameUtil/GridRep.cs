using System.Collections.Generic;
using UnityEngine;

namespace EduUtils.GameUtil
{
	/// <summary>
	/// A grid laid out in the hierarchy: the children are the rows (row 0 at the top), their children
	/// the cells, so grid[row][column] is a cell object.
	/// </summary>
	public class GridRep : MonoBehaviour
	{
		public int rows
		{
			get { return transform.childCount; }
		}

		public int cols
		{
			get { return rows > 0 ? transform.GetChild(0).childCount : 0; }
		}

		/// <summary>
		/// The cells of row i, left to right.
		/// </summary>
		public GameObject[] this[int i]
		{
			get
			{
				Transform row = transform.GetChild(i);
				GameObject[] cells = new GameObject[row.childCount];
				for (int j = 0; j < cells.Length; j++)
					cells[j] = row.GetChild(j).gameObject;
				return cells;
			}
		}

		public bool hasAbove(GridPoint p)
		{
			return p.x > 0;
		}

		public bool hasBelow(GridPoint p)
		{
			return p.x < rows - 1;
		}

		public bool hasToLeft(GridPoint p)
		{
			return p.y > 0;
		}

		public bool hasToRight(GridPoint p)
		{
			return p.y < cols - 1;
		}

		/// <summary>
		/// Whether the two cells share a side.
		/// </summary>
		public bool isNeighbor(GridPoint a, GridPoint b)
		{
			return Mathf.Abs(a.x - b.x) + Mathf.Abs(a.y - b.y) == 1;
		}

		/// <summary>
		/// The cells inside the grid next to p: above, below, left, right, then the corners if asked.
		/// </summary>
		public List<GridPoint> getNeighbors(GridPoint p, bool diagonals)
		{
			List<GridPoint> neighbors = new List<GridPoint>();
			int[] dx = { -1, 1, 0, 0, -1, -1, 1, 1 };
			int[] dy = { 0, 0, -1, 1, -1, 1, -1, 1 };
			for (int k = 0; k < (diagonals ? 8 : 4); k++)
			{
				int x = p.x + dx[k], y = p.y + dy[k];
				if (x >= 0 && x < rows && y >= 0 && y < cols)
					neighbors.Add(new GridPoint(x, y));
			}
			return neighbors;
		}
	}
}
