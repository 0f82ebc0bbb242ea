/*
 * Builds GatherBottles. It makes a non-colliding grid, a boxed horik, a box target and two levels
 * of bottles placed on grid cells. Each bottle gets trigger, look and symbol sequences and its
 * BottleController coordinates. Three obstacle prefabs and two effect prefabs complete the scene,
 * and the third obstacle also gets a stone and symbols.
 */
using UnityEngine;
using EduUtils.GameUtil;
using EduUtils.Visual;
using static Kit;

static partial class Scenes {

	public static void GatherBottles(){
		Cam();
		global::GatherBottles game = Add<global::GatherBottles>(Obj("GatherBottles"));
		game.bg = Clip("bg", 20);
		game.goodFX = Clip("goodFX");
		game.boopFX = Clip("boopFX");
		game.badFX = Clip("badFX");
		game.lifeHUD = HudWithLives(3);
		// The grid is 7 rows by 13 cells of size 1.2, centred at (0, 0.4), without colliders.
		game.grid = Grid("grid", null, 7, 13, 1.2f, 0, 0.4f, false);
		GameObject horik = Obj("horik");
		Sprite(horik, 3);
		Box(horik, 0.6f, 0.6f);
		game.horik = horik;
		GameObject box = Obj("box", null, 6, -3.2f);
		Sprite(box, 1);
		game.boxTransform = box.transform;

		// Each level lists index pairs (a, b) that are read by game.grid[a][b] and stored as
		// xCoord and yCoord. Level 0 yields five bottles: (1, 2), (5, 3), (3, 6), (0, 9) and (4,
		// 11). Level 1 yields four.
		int[][] cells = { new[] { 1, 2, 5, 3, 3, 6, 0, 9, 4, 11 }, new[] { 3, 1, 2, 1, 2, 2, 4, 1 } };
		GameObject levels = Obj("levels");
		game.levels = new MultiDimensionalGameObjectArray[cells.Length];
		for(int l = 0; l < cells.Length; l++){
			GameObject level = Obj("level" + l, levels.transform);
			// Only level0 starts active. Later levels are built but hidden.
			level.SetActive(l == 0);
			game.levels[l] = new MultiDimensionalGameObjectArray { elements = new GameObject[cells[l].Length / 2] };
			for(int k = 0; k < cells[l].Length / 2; k++){
				GameObject bottle = Obj("bottle", level.transform);
				// The bottle copies the cell's world position after being parented, so the level
				// root's own position does not shift it.
				bottle.transform.position = game.grid[cells[l][2 * k]][cells[l][2 * k + 1]].transform.position;
				Box(bottle, 0.8f, 0.8f, true);
				Looks(Obj("looks", bottle.transform), "look", 3, 1);
				// Each bottle gets two separate sequences: look0 to look2 at order 1 and symbol0
				// to symbol19 at order 2.
				Looks(Obj("symbols", bottle.transform), "symbol", 20, 2);
				BottleController controller = Add<BottleController>(bottle);
				controller.xCoord = cells[l][2 * k];
				controller.yCoord = cells[l][2 * k + 1];
				game.levels[l].elements[k] = bottle;
			}
		}

		game.randomObjectPrefabs = new GameObject[3];
		for(int i = 0; i < 3; i++){
			GameObject obstacle = Prefab("obstacle" + i);
			Box(obstacle, 0.8f, 0.8f, true);
			Sprite(obstacle, 1);
			game.randomObjectPrefabs[i] = obstacle;
		}
		// Only obstacle2 gets the extra stone and symbols children.
		Sprite(Obj("stone", game.randomObjectPrefabs[2].transform), 1);
		Looks(Obj("symbols", game.randomObjectPrefabs[2].transform), "symbol", 20, 2);
		game.pickupEffectPrefab = CleanerPrefab("pickupEffect", 0.5f);
		game.goodEffectPrefab = CleanerPrefab("goodEffect", 1);
	}
}
