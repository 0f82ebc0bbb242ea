/*
 * Plays the grid-based scenes through Player and checks their rules along the way. Each test reads
 * the board through GridRep, where a cell's first child is its piece, builds a move from that
 * snapshot and sends it as clicks or keys. Arrows, Dr and Dc share one direction index (0 up, 1
 * down, 2 left, 3 right), so a step found by Swap or Route maps straight to its row and column
 * offset and to the key that makes it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using EduUtils.GameUtil;
using EduUtils.Visual;
using Xunit;

public class GridGamesTests {

	static readonly string[] Arrows = { "UpArrow", "DownArrow", "LeftArrow", "RightArrow" };
	static readonly int[] Dr = { -1, 1, 0, 0 }, Dc = { 0, 0, -1, 1 };

	static void Click(Player p, Vector3 at){
		p.Do(System.FormattableString.Invariant($"click {at.x} {at.y}"));
	}

	/// <summary>
	/// Returns the component on the cell's first child, or null for an empty cell.
	/// </summary>
	static T In<T>(GridRep grid, int i, int j) where T : Component {
		Transform cell = grid[i][j].transform;
		return cell.childCount > 0 ? cell.GetChild(0).GetComponent<T>() : null;
	}

	/// <summary>
	/// Counts the run of equal values through (r, c) in the row and in the column, each including
	/// the cell itself, and reports a line when either reaches 3. Negative values mark empty or
	/// unmatchable cells and never count; in a row 2, 2, -5, 2, cell (0, 1) has h = 2 and no line.
	/// </summary>
	static bool Line(int[,] t, int r, int c){
		int k = t[r, c], h = 1, v = 1;
		for(int j = c - 1; j >= 0 && t[r, j] == k; j--) h++;
		for(int j = c + 1; j < t.GetLength(1) && t[r, j] == k; j++) h++;
		for(int i = r - 1; i >= 0 && t[i, c] == k; i--) v++;
		for(int i = r + 1; i < t.GetLength(0) && t[i, c] == k; i++) v++;
		return k >= 0 && (h >= 3 || v >= 3);
	}

	/// <summary>
	/// Tries each swap with the cell below (d = 1) and to the right (d = 3), which covers every
	/// adjacent pair once. It swaps in place, tests both cells with Line and swaps back, returning
	/// the first pair that makes a line as {r, c, r2, c2}, or null when none does.
	/// </summary>
	static int[] Swap(int[,] t){
		for(int r = 0; r < t.GetLength(0); r++)
			for(int c = 0; c < t.GetLength(1); c++)
				for(int d = 1; d < 4; d += 2){
					int r2 = r + Dr[d], c2 = c + Dc[d];
					// Moving down or right never makes an index negative, so only the upper bounds
					// need checking.
					if(r2 >= t.GetLength(0) || c2 >= t.GetLength(1))
						continue;
					(t[r, c], t[r2, c2]) = (t[r2, c2], t[r, c]);
					bool match = Line(t, r, c) || Line(t, r2, c2);
					(t[r, c], t[r2, c2]) = (t[r2, c2], t[r, c]);
					if(match)
						return new[] { r, c, r2, c2 };
				}
		return null;
	}

	[Fact]
	public void CrushWins(){
		Player p = new Player("Crush", 10);
		GridRep grid = p.Find("grid").GetComponent<GridRep>();
		// The first stage runs until the log reports level 2 activating.
		while(!p.Lines.Any(l => l.EndsWith("ACTIVATE LEVEL 2")) && p.Result == null && p.Time < 120){
			p.Do("wait 0.3");
			int[,] types = new int[grid.rows, grid.cols], gone = new int[grid.rows, grid.cols];
			bool settled = true;
			for(int r = 0; r < grid.rows; r++)
				for(int c = 0; c < grid.cols; c++){
					CrushCandyElement candy = In<CrushCandyElement>(grid, r, c);
					// A still candy is present, not falling and not blocking; the board counts as
					// settled only when every cell holds one, and each still candy must sit on its
					// cell's origin.
					bool still = candy != null && !candy.isFalling && !candy.isBlocking;
					settled &= still;
					if(still)
						Assert.True(candy.transform.localPosition.magnitude < 0.01f, candy + " off its cell");
					// -1 - r * 10 - c gives each empty or unmatchable cell its own negative value,
					// for example -24 at (2, 3), so placeholders never form a line while there are
					// fewer than ten columns.
					types[r, c] = candy != null && candy.matchable ? candy.type : -1 - r * 10 - c;
					// gone keeps the type of each blocking candy and a placeholder elsewhere.
					gone[r, c] = candy != null && candy.isBlocking ? candy.type : -1 - r * 10 - c;
				}
			// Candies explode only in lines of three or more.
			for(int r = 0; r < grid.rows; r++)
				for(int c = 0; c < grid.cols; c++)
					Assert.True(gone[r, c] < 0 || Line(gone, r, c), "a candy out of line exploded");
			// A move is only looked for on a settled board.
			int[] move = settled ? Swap(types) : null;
			if(move != null){
				Click(p, grid[move[0]][move[1]].transform.position);
				Click(p, grid[move[2]][move[3]].transform.position);
			}
		}
		p.Do("wait 2.1");
		for(int n = 1; n <= 4; n++){
			GameObject card = p.Find("card", n);
			// Each card's count is its shown child index plus one, and it goes to the shelf with
			// that many active jars, clicked 1.1 to the right of the shelf's origin.
			int count = (int)card.GetComponent<ObjectSequence>().CurrentChildIndex + 1;
			GameObject shelf = Enumerable.Range(1, 4).Select(k => p.Find("shelf", k))
				.First(s => s.transform.Cast<Transform>().Count(jar => jar.gameObject.activeSelf) == count);
			for(int again = 0; again < (n == 1 ? 4 : 1); again++){
				Click(p, card.transform.position);
				Click(p, shelf.transform.position + new Vector3(1.1f, 0));
			}
			// Card 1 is placed four times, yet the GOOD CLICK count after each card must equal the
			// card number, so placing a card again is not counted again.
			Assert.Equal(n, p.Lines.Count(l => l.EndsWith("GOOD CLICK")));
		}
		p.Do("wait 2.5");
		Assert.Equal("GOOD", p.Result);
	}

	[Fact]
	public void ReduceCandiesWins(){
		Player p = new Player("ReduceCandies");
		GridRep grid = p.Find("grid").GetComponent<GridRep>();
		// bagMeters[1] is the second level's bag meter.
		Transform meter2 = p.Find("ReduceCandies").GetComponent<ReduceCandies>().bagMeters[1].transform;
		bool level2 = false;
		while(p.Result == null && p.Time < 60){
			// A column comes in every 3 s (5 s on level 2): take a group low down just before the next one.
			Transform first = In<Transform>(grid, 0, 0);
			// A change of the piece in cell (0, 0) marks the arrival of a new column.
			while(p.Result == null && In<Transform>(grid, 0, 0) == first)
				p.Do("wait 0.02");
			bool second = p.Lines.Any(l => l.EndsWith("LEVEL 1 COMPLETE"));
			p.Do(second ? "wait 4.9" : "wait 2.9");
			// Candies taken on level 1 land in its bag, so level 2's bag starts as the scene sets it.
			if(second && !level2)
				Assert.Equal(0.9f, meter2.localScale.y, 3);
			level2 = second;
			Transform group = null;
			// Searches from the bottom row up for a candy whose right or upper neighbour shows the
			// same child index and sits on its cell, then clicks that candy.
			for(int r = grid.rows - 1; r >= 0 && group == null; r--)
				for(int c = 0; c < grid.cols && group == null; c++){
					ObjectSequence candy = In<ObjectSequence>(grid, r, c);
					foreach(ObjectSequence next in new[] { c + 1 < grid.cols ? In<ObjectSequence>(grid, r, c + 1) : null, r > 0 ? In<ObjectSequence>(grid, r - 1, c) : null })
						if(candy != null && next != null && candy.CurrentChildIndex == next.CurrentChildIndex && next.transform.localPosition.magnitude < 0.01f)
							group = candy.transform;
				}
			if(group != null)
				Click(p, group.position);
			// No cell may ever hold more than one piece.
			for(int r = 0; r < grid.rows; r++)
				for(int c = 0; c < grid.cols; c++)
					Assert.True(grid[r][c].transform.childCount <= 1, "two candies in one cell");
		}
		Assert.Equal("GOOD", p.Result);
		Assert.Contains(p.Lines, l => l.EndsWith("LEVEL 1 COMPLETE"));
	}

	/// <summary>
	/// Breadth-first search from the cell holding horik. from[n] stores predecessor * 4 +
	/// direction, so from[n] = 71 means reached from cell 17 by moving right; start gets start * 4
	/// so it counts as visited. Cell (0, 12) and cells with row above 4 and column above 9 are left
	/// out. The goal is tested before a cell is expanded, so the goal may hold a spawned "(Clone)"
	/// object, while other cells holding one are never walked through. The route is read back as
	/// directions from start to goal, or is empty when no goal is reachable.
	/// </summary>
	static List<int> Route(GridRep grid, Transform horik, System.Func<Transform, bool> goal){
		int rows = grid.rows, cols = grid.cols;
		int[] from = Enumerable.Repeat(-1, rows * cols).ToArray();
		int start = Enumerable.Range(0, rows * cols).First(k => grid[k / cols][k % cols].transform == horik.parent);
		Queue<int> queue = new Queue<int>(new[] { start });
		from[start] = start * 4;
		while(queue.Count > 0){
			int k = queue.Dequeue();
			for(int d = 0; d < 4; d++){
				int r = k / cols + Dr[d], c = k % cols + Dc[d], n = r * cols + c;
				if(r < 0 || c < 0 || r >= rows || c >= cols || (r == 0 && c == 12) || (r > 4 && c > 9) || from[n] >= 0)
					continue;
				Transform cell = grid[r][c].transform;
				from[n] = k * 4 + d;
				if(goal(cell)){
					List<int> route = new List<int>();
					for(int m = n; m != start; m = from[m] / 4)
						route.Insert(0, from[m] % 4);
					return route;
				}
				if(cell.Cast<Transform>().All(t => !t.name.EndsWith("(Clone)")))
					queue.Enqueue(n);
			}
		}
		return new List<int>();
	}

	static void Walk(Player p, List<int> route){
		foreach(int d in route){
			// One arrow key per step, with a pause before the next.
			p.Do("key " + Arrows[d]);
			p.Do("wait 0.22");
		}
	}

	[Fact]
	public void GatherBottlesWins(){
		Player p = new Player("GatherBottles");
		GridRep grid = p.Find("grid").GetComponent<GridRep>();
		Transform horik = p.Find("horik").transform;
		while(p.Result == null && p.Time < 60){
			p.Do("wait 0.3");
			// The goal is a cell holding a BottleController at full x scale.
			Walk(p, Route(grid, horik, cell => cell.Cast<Transform>().Any(t => t.GetComponent<BottleController>() && t.localScale.x > 0.99f)));
		}
		Assert.Equal("GOOD", p.Result);
		Assert.DoesNotContain(p.Lines, l => l.EndsWith("BAD OBJECT"));
	}

	[Fact]
	public void GatherBottlesLosesALifeOnAnObstacle(){
		Player p = new Player("GatherBottles");
		p.Do("wait 0.1");
		Transform horik = p.Find("horik").transform, start = horik.parent;
		// Walking to the nearest cell holding a spawned object must cost one life and put horik
		// back on its start cell, without ending the game.
		Walk(p, Route(p.Find("grid").GetComponent<GridRep>(), horik, cell => cell.Cast<Transform>().Any(t => t.name.EndsWith("(Clone)"))));
		Assert.Contains(p.Lines, l => l.EndsWith("BAD OBJECT"));
		Assert.Equal(2, p.Find("lifeHUD").GetComponent<LifeHUD>().lifes);
		Assert.Same(start, horik.parent);
		Assert.True(Vector3.Distance(start.position, horik.position) < 0.01f);
		Assert.Null(p.Result);
	}

	[Fact]
	public void GoldMinerWins(){
		Player p = new Player("GoldMiner");
		GoldMinerHook hook = p.Find("pivot").GetComponent<GoldMinerHook>();
		while(p.Result == null && p.Time < 90){
			p.Do("wait 0.1");
			// The target is the nearest good item with no parent, that is, one not yet caught.
			GoldMinerItem gold = Player.Objects().Select(go => go.GetComponent<GoldMinerItem>())
				.Where(item => item != null && item.good && item.transform.parent == null)
				.OrderBy(item => Vector3.Distance(item.transform.position, hook.transform.position)).FirstOrDefault();
			if(gold == null || !hook.isRotating)
				continue;
			Vector3 d = gold.transform.position - hook.transform.position;
			// Atan2(d.x, -d.y) gives the z angle measured from straight down: an item straight
			// below gives 0 and one level with the hook to the right gives 90 degrees.
			float aim = Mathf.Atan2(d.x, -d.y) * Mathf.Rad2Deg;
			// DeltaAngle handles the wrap at 360, so 359 and 1 are 2 degrees apart.
			while(Mathf.Abs(Mathf.DeltaAngle(hook.transform.eulerAngles.z, aim)) > 1.5f && p.Time < 90)
				p.Do("wait 0.02");
			p.Do("key Space");
		}
		Assert.Equal("GOOD", p.Result);
	}

	[Fact]
	public void GoldMinerHookTakesNoClickWhileOut(){
		Player p = new Player("GoldMiner");
		GoldMinerHook hook = p.Find("pivot").GetComponent<GoldMinerHook>();
		// Space is pressed whenever the hook rotates, until it comes back empty; a Space then must
		// not start another shot.
		while(!(hook.isComingBack && hook.hookTarget.childCount == 0) && p.Time < 60)
			p.Do(hook.isRotating ? "key Space" : "wait 0.1");
		p.Do("key Space");
		Assert.False(hook.isShooting);
	}

	[Fact]
	public void FlowerPetalGameWins(){
		Player p = new Player("FlowerPetalGame");
		int shots = 0;
		while(p.Result == null && p.Time < 60){
			// Each "Shooting:" line names an object; shots counts the lines already answered.
			string shot = p.Lines.Where(l => l.Contains("Shooting:")).Skip(shots).FirstOrDefault();
			if(shot == null){
				p.Do("wait 0.1");
				continue;
			}
			shots++;
			// The pointer goes 3 units from the origin in the direction of the named object.
			Vector3 at = p.Find(shot.Substring(shot.IndexOf(':') + 1)).transform.position.normalized * 3;
			p.Do(System.FormattableString.Invariant($"point {at.x} {at.y}"));
		}
		Assert.Equal("GOOD", p.Result);
		Assert.Equal(18, shots);
		Assert.DoesNotContain(p.Lines, l => l.EndsWith("BAD!"));
	}
}
