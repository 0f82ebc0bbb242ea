/*
 * Builds Crush with two stages under a stages root, of which stage2 starts inactive. Stage 1 has a
 * collider grid, an invisible grid of the same shape higher up, a generator holding four candy and
 * four tool prefabs, and four bottles with hidden effects. Stage 2 has four number cards, each
 * under a shelf of five hidden jars. It also creates a level-two effect prefab.
 */
using UnityEngine;
using EduUtils.GameUtil;
using EduUtils.Visual;
using static Kit;

static partial class Scenes {

	public static void Crush(){
		Cam();
		global::Crush game = Add<global::Crush>(Obj("Crush"));
		game.bg = Clip("bg", 20);
		game.goodFX = Clip("goodFX");
		game.badFX = Clip("badFX");
		game.clickFX = Clip("clickFX");
		game.matchFX = Clip("matchFX");
		game.finishFX = Clip("finishFX", 1);
		GameObject stages = Obj("stages");
		game.levels = new[] { Obj("stage1", stages.transform), Obj("stage2", stages.transform) };
		game.levels[1].SetActive(false);

		// Both grids are 6 by 6 with 1-unit cells. The visible one is centred at y -0.8 with cell
		// colliders, and the invisible one at y 5.8 without them.
		game.grid = Grid("grid", game.levels[0].transform, 6, 6, 1, 0, -0.8f, true);
		game.invisibleGrid = Grid("invisibleGrid", game.levels[0].transform, 6, 6, 1, 0, 5.8f, false);
		// Both get the same 1.1 scale, so their cells stay aligned and 1.1 apart in world space.
		// Their centres remain 6.6 apart vertically.
		game.grid.transform.localScale = game.invisibleGrid.transform.localScale = new Vector3(1.1f, 1.1f, 1);
		BrarilinCandyGenerator generator = Add<BrarilinCandyGenerator>(Obj("generator"));
		generator.candiePrefabs = new CrushCandyElement[4];
		generator.toolPrefabs = new CrushCandyElement[4];
		string[] fruits = { "cherry", "plum", "apricot", "apple" };
		for(int t = 0; t < 8; t++){
			// Candies are candy0 to candy3 and tools are tool4 to tool7. type equals t for all
			// eight, and tools go to toolPrefabs[t - 4].
			BrarilinCrushElement candy = Add<BrarilinCrushElement>(Prefab(t < 4 ? "candy" + t : "tool" + t));
			candy.type = t;
			candy.movable = true;
			if(t < 4){
				candy.matchable = true;
				candy.bgSpriteRenderer = Sprite(Obj("bg", candy.transform), 1);
				candy.explosionObject = Obj("explosion", candy.transform);
				// The explosion child is hidden before its sprite and ExplosionEvent are attached.
				candy.explosionObject.SetActive(false);
				Sprite(candy.explosionObject, 3);
				Add<ExplosionEvent>(candy.explosionObject);
				// The fruit sprite is named by index and fruit, for example 2_apricot.
				Sprite(Obj(t + "_" + fruits[t], candy.transform), 2);
				generator.candiePrefabs[t] = candy;
			}
			else{
				// Tools carry their sprite on the prefab itself and get no bg or explosion child.
				// matchable is left unset.
				Sprite(candy.gameObject, 2);
				generator.toolPrefabs[t - 4] = candy;
			}
		}
		game.generator = generator;

		game.bottleJams = new GameObject[4];
		game.bottleGoodEffects = new GameObject[4];
		game.bottleOkSigns = new GameObject[4];
		for(int i = 0; i < 4; i++){
			// Bottles go to (-6.5, 1.5), (-6.5, -2), (6.5, 1.5) and (6.5, -2) for i = 0 to 3.
			GameObject jar = Obj("bottle", game.levels[0].transform, i < 2 ? -6.5f : 6.5f, i % 2 == 0 ? 1.5f : -2);
			Sprite(jar, 1);
			game.bottleJams[i] = Obj("jam", jar.transform, 0, -0.44f);
			Sprite(game.bottleJams[i]);
			game.bottleGoodEffects[i] = Obj("goodEffect", jar.transform);
			game.bottleOkSigns[i] = Obj("okSign", jar.transform, 0, 1.2f);
			Sprite(game.bottleGoodEffects[i], 3);
			Sprite(game.bottleOkSigns[i], 3);
			game.bottleGoodEffects[i].SetActive(false);
			game.bottleOkSigns[i].SetActive(false);
		}

		game.numbers = new ObjectSequence[4];
		game.shelfs = new GameObject[4];
		game.jars = new MultiDimensionalGameObjectArray[4];
		for(int i = 0; i < 4; i++){
			// Cards lie at x -5.25, -1.75, 1.75 and 5.25 on y -3.5, each below a 3 by 2 shelf
			// boxed at y 1.
			GameObject card = Obj("card", game.levels[1].transform, -5.25f + 3.5f * i, -3.5f);
			Box(card, 1.2f, 1.5f);
			// Looks adds number0 to number4 at order 2 and the ObjectSequence, after the card's
			// box is already in place.
			game.numbers[i] = Looks(card, "number", 5, 2);
			Add<SelectableGameObject>(card);
			game.shelfs[i] = Obj("shelf", game.levels[1].transform, -5.25f + 3.5f * i, 1);
			Sprite(game.shelfs[i]);
			Box(game.shelfs[i], 3, 2);
			game.jars[i] = new MultiDimensionalGameObjectArray { elements = new GameObject[5] };
			for(int k = 0; k < 5; k++){
				// The five jars run from x -1.2 to 1.2 in 0.6 steps across the shelf and all start
				// hidden.
				game.jars[i][k] = Obj("jar", game.shelfs[i].transform, -1.2f + 0.6f * k, 0.5f);
				Sprite(game.jars[i][k], 1);
				game.jars[i][k].SetActive(false);
			}
		}
		// The prefab's GameObject is stored rather than its cleaner component.
		game.levelTwoEffectPrefab = CleanerPrefab("levelTwoEffect", 1.5f).gameObject;
	}
}
