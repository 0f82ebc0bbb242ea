/*
 * Builds the juice scene: a controller with sounds, effects and a replay button, eight fruit slots
 * that each hold two copies of every fruit sprite, nine fruit entries with a marker above each,
 * and a glass with flowing and full juice sequences.
 */
using UnityEngine;
using EduUtils.GameUtil;
using EduUtils.Visual;
using static Kit;

static partial class Scenes {

	public static void MakeFruitJuice(){
		Cam();
		global::MakeFruitJuice game = Add<global::MakeFruitJuice>(Obj("MakeFruitJuice"));
		game.bg = Clip("bg", 20);
		game.goodFX = Clip("goodFX");
		game.badFX = Clip("badFX");
		game.enterFX = Clip("enterFX");
		game.fillFX = Clip("fillFX", 3);
		game.speechFX = Clips("speech", 18, 1);
		game.toAsk = 5;
		game.lifeHUD = HudWithLives(3);
		game.fruitEffectPrefab = CleanerPrefab("fruitEffect", 0.3f);
		game.entryEffectPrefab = CleanerPrefab("entryEffect", 0.3f);
		game.reListen = Obj("reListen", null, 7.5f, 4.2f);
		Sprite(game.reListen);
		Box(game.reListen);

		// The nine kinds feed both the 18 children of each fruit slot and the nine entries, and
		// the loop order keeps index i of entries, entriesTop and both juice sequences on the same
		// kind.
		string[] kinds = { "apple", "banana", "cherry", "grape", "kiwi", "lemon", "orange", "pear", "plum" };
		game.fruits = new GameObject[8];
		// Slots are 2 apart, from x -7 to 7, and their children go copy 1 of all nine kinds, then
		// copy 2.
		for(int i = 0; i < 8; i++){
			GameObject fruit = game.fruits[i] = Obj("fruit" + (i + 1), null, -7 + 2 * i, -0.5f);
			for(int copy = 1; copy <= 2; copy++)
				foreach(string kind in kinds)
					Sprite(Obj(kind + "_" + copy, fruit.transform), 1);
			Add<ObjectSequence>(fruit);
			Box(fruit, 1.2f, 1.2f);
		}

		game.entries = new GameObject[9];
		game.entriesTop = new Transform[9];
		GameObject glass = game.glass = Obj("glass", null, 0, -3.5f);
		Sprite(glass);
		GameObject flowing = Obj("flowingJuice", null, 0, -2.2f), full = Obj("fullJuice", glass.transform);
		for(int i = 0; i < 9; i++){
			GameObject entry = game.entries[i] = Obj(kinds[i], null, -6.4f + 1.6f * i, 2.2f);
			Sprite(entry, 1);
			Box(entry, 1.2f, 0.8f);
			game.entriesTop[i] = Obj("top", entry.transform, 0, 0.7f).transform;
			Sprite(Obj(kinds[i] + "Juice", flowing.transform), 1);
			Sprite(Obj(kinds[i] + "Juice", full.transform), 1);
		}
		game.flowingJuice = Add<ObjectSequence>(flowing);
		game.fullJuice = Add<ObjectSequence>(full);
	}
}
