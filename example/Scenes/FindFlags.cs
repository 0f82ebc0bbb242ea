/*
 * Builds FindFlags with a flag prefab, an ObjectSequence of 30 face sprites with a box, and two
 * curtains at the sides. It adds seven slot layouts and a randomEffect holding three sparkle
 * particle systems.
 */
using UnityEngine;
using EduUtils.GameUtil;
using EduUtils.Visual;
using static Kit;

static partial class Scenes {

	public static void FindFlags(){
		Cam();
		global::FindFlags game = Add<global::FindFlags>(Obj("FindFlags"));
		game.bg = Clip("bg", 20);
		game.goodFX = Clip("goodFX");
		game.badFX = Clip("badFX");
		game.moveFX = Clip("moveFX", 0.2f);
		game.curtainsClosingFX = Clip("curtainsClosingFX", 1);
		game.curtainsOpeningFX = Clip("curtainsOpeningFX", 1);
		game.lifeHUD = HudWithLives(3);

		GameObject flag = Prefab("flag");
		for(int i = 1; i <= 30; i++)
			Sprite(Obj("face" + i, flag.transform), 1);
		Add<ObjectSequence>(flag);
		Box(flag, 1.6f, 1.2f);
		game.flagPrefab = flag;
		game.startEffectPrefab = CleanerPrefab("startEffect", 0.5f);
		game.goodEffectPrefab = CleanerPrefab("goodEffect", 1);

		game.curtains = new Transform[2];
		for(int i = 0; i < 2; i++){
			// The curtains sit at x -9.5 and 9.5 with sorting order 5, above every other sprite in
			// this scene.
			GameObject curtain = Obj("curtain", null, i == 0 ? -9.5f : 9.5f, 0);
			Sprite(curtain, 5);
			game.curtains[i] = curtain.transform;
		}

		game.flagPositions = new MultiDimensionalGameObjectArray[7];
		for(int n = 0; n < 7; n++){
			GameObject set = Obj("flagPositions" + n);
			// Layout n holds n + 2 slots (2 to 8) laid in rows of four, 3 units apart. Slot i is
			// at x -4.5 + 3(i % 4) and y 1.5 - 3(i / 4) with integer division, so slot 5 lands at
			// (-1.5, -1.5).
			GameObject[] slots = new GameObject[n + 2];
			for(int i = 0; i < slots.Length; i++)
				slots[i] = Obj("slot", set.transform, -4.5f + 3 * (i % 4), 1.5f - 3 * (i / 4));
			game.flagPositions[n] = new MultiDimensionalGameObjectArray { elements = slots };
		}

		GameObject effects = Obj("randomEffect", null, 0, 4);
		RandomEffect random = Add<RandomEffect>(effects);
		random.effects = new ParticleSystem[3];
		for(int i = 0; i < 3; i++){
			// The sparkles sit at x -6, 0 and 6 under randomEffect at y 4, each with a one-second
			// duration.
			random.effects[i] = Add<ParticleSystem>(Obj("sparkle", effects.transform, -6 + 6 * i, 0));
			random.effects[i].duration = 1;
		}
	}
}
