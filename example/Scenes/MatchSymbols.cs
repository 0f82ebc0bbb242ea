/*
 * Builds the symbol matching scene: a controller with sounds, effects, a replay button and a door,
 * and two hidden sets of sixteen elements, each a shape with a found variant, spread over a 4 by 4
 * board.
 */
using UnityEngine;
using EduUtils.GameUtil;
using EduUtils.Visual;
using static Kit;

static partial class Scenes {

	public static void MatchSymbols(){
		Cam();
		global::MatchSymbols game = Add<global::MatchSymbols>(Obj("MatchSymbols"));
		game.bg = Clip("bg", 20);
		game.goodFX = Clip("goodFX");
		game.setDoneFX = Clip("setDoneFX");
		game.badFX = Clip("badFX");
		game.speechFX = Clips("speech", 4, 1);
		game.lifeHUD = HudWithLives(3);
		game.clickEffectPrefab = CleanerPrefab("clickEffect", 0.3f);
		game.goodEffectPrefab = CleanerPrefab("goodEffect", 1);
		game.reListen = Obj("reListen", null, 7.5f, 4.2f);
		Sprite(game.reListen);
		Box(game.reListen);
		game.door = Obj("door", null, 7.5f, -2);
		Sprite(game.door, -1);

		string[] forms = { "circle", "square", "triangle", "star" };
		GameObject board = Obj("board");
		game.sets = new MultiDimensionalGameObjectArray[2];
		for(int s = 0; s < 2; s++){
			GameObject set = Obj("set" + (s + 1), board.transform);
			set.SetActive(false);
			GameObject[] elements = new GameObject[16];
			for(int i = 0; i < 16; i++){
				// Multiplying by 7 or 11, both coprime with 16, sends the sixteen indexes to
				// sixteen distinct places, so each set fills every cell once in its own order; for
				// example, set 1 puts i = 1 at place 7, which is x 3, y 1.
				int place = (i * (s == 0 ? 7 : 11) + 5 * s) % 16;
				GameObject element = Obj(forms[i / 4] + "_" + (i % 4 + 1), set.transform, -3 + 2 * (place % 4), 3 - 2 * (place / 4));
				GameObject form = Obj(forms[i / 4], element.transform);
				Sprite(form, 1);
				Box(form, 1.5f, 1.5f);
				Sprite(Obj(forms[i / 4] + "Found", element.transform), 1);
				Add<ObjectSequence>(element);
				elements[i] = element;
			}
			game.sets[s] = new MultiDimensionalGameObjectArray { elements = elements };
		}
	}
}
