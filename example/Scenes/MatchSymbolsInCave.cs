/*
 * Builds the cave scene's controller and the prefabs it uses: a rock with ten boxed looks, a
 * symbol with twenty-five looks and a SymbolController, and match and good effects.
 */
using UnityEngine;
using EduUtils.Visual;
using static Kit;

static partial class Scenes {

	public static void MatchSymbolsInCave(){
		Cam(0.15f, 18.4f, 12.5f);
		global::MatchSymbolsInCave game = Add<global::MatchSymbolsInCave>(Obj("MatchSymbolsInCave"));
		game.bg = Clip("bg", 20);
		game.finishFX = Clip("finishFX", 1);
		game.goodFX = Clip("goodFX");
		game.clickFX = Clip("clickFX");
		game.badFX = Clip("badFX");

		GameObject rock = Prefab("rock");
		// Each of the ten looks, not the rock's root, gets its own Box.
		for(int i = 1; i <= 10; i++){
			GameObject look = Obj("rock" + i, rock.transform);
			Sprite(look);
			Box(look, 1.2f, 1.2f);
		}
		Add<ObjectSequence>(rock);
		game.rockPrefab = rock;

		GameObject symbol = Prefab("symbols");
		// Unlike the rock looks, the symbol looks get no Box.
		for(int i = 1; i <= 25; i++)
			Sprite(Obj("symbol" + i, symbol.transform), 1);
		Add<ObjectSequence>(symbol);
		Add<SymbolController>(symbol);
		game.symbolPrefab = symbol;

		game.matchEffectPrefab = CleanerPrefab("matchEffect", 0.5f);
		game.goodEffectPrefab = CleanerPrefab("goodEffect", 1);
	}
}
