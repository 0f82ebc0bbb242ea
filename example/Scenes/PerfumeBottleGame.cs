/*
 * Builds the bottle scene: a controller with sounds and an effect, three bottle prefabs of stacked
 * selectable pieces plus a contour and a hidden bottle sprite, per-level spawn points, and two
 * limits with a minimum distance.
 */
using UnityEngine;
using static Kit;

static partial class Scenes {

	public static void PerfumeBottleGame(){
		Cam();
		global::PerfumeBottleGame game = Add<global::PerfumeBottleGame>(Obj("PerfumeBottleGame"));
		game.bg = Clip("bg", 20);
		game.goodFX = Clip("goodFX");
		game.clickFX = Clip("clickFX");
		game.flyFX = Clip("flyFX");
		game.badFX = Clip("badFX");
		game.goodEffectPrefab = CleanerPrefab("goodEffect", 1);

		int[] pieces = { 3, 3, 4 };
		game.bottlePrefabs = new GameObject[pieces.Length];
		for(int b = 0; b < pieces.Length; b++){
			GameObject bottle = Prefab("bottle" + (b + 1));
			for(int i = 0; i < pieces[b]; i++){
				// Pieces are centred on the bottle: three give y -1.1, 0 and 1.1, four give -1.65,
				// -0.55, 0.55 and 1.65; with integer division (4 - 1) / 2 would be 1, shifting
				// four pieces up by 0.55.
				GameObject piece = Obj("sprite" + (i + 1), bottle.transform, 0, 1.1f * (i - (pieces[b] - 1) / 2f));
				Sprite(piece, 1).sortingLayerName = "Foreground7";
				Box(piece);
				Add<SelectableGameObject>(piece);
			}
			Sprite(Obj("contour", bottle.transform));
			Sprite(Obj("bottle", bottle.transform)).enabled = false;
			game.bottlePrefabs[b] = bottle;
		}

		GameObject spawns = Obj("spawnPoints");
		Obj("point", Obj("level1", spawns.transform).transform, -4, 0);
		Transform level2 = Obj("level2", spawns.transform).transform;
		Obj("point", level2, -6, 0);
		Obj("point", level2, -2, 0);
		game.spawnPoints = spawns.transform;
		game.upperLimit = Obj("upperLimit", null, 1, 4).transform;
		game.lowerLimit = Obj("lowerLimit", null, 8, -4).transform;
		game.minDistance = 1.5f;
	}
}
