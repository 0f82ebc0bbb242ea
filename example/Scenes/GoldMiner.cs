/*
 * Builds GoldMiner with an animated miner, a bad-zone trigger, upper and lower limit points, a
 * progress bar and a black screen. It adds a hook rig under a kinematic pivot, and good and bad
 * item prefabs made by Item. The hook's rope, rope end, hook and target transforms and its
 * distance, speed and rotation values are all set here.
 */
using UnityEngine;
using EduUtils.Visual;
using static Kit;

static partial class Scenes {

	public static void GoldMiner(){
		Cam();
		global::GoldMiner game = Add<global::GoldMiner>(Obj("GoldMiner"));
		game.bg = Clip("bg", 20);
		game.goodFX = Clip("goodFX");
		game.hookDownFX = Clip("hookDownFX");
		game.hookUpFX = Clip("hookUpFX", 2);
		game.badFX = Clip("badFX");

		GameObject miner = Obj("miner", null, 0, 4.2f);
		Sprite(miner);
		game.character = Add<Animator>(miner);
		// The trigger box is 8 by 4, centred at (0, 2.75).
		game.badZone = Box(Obj("badZone", null, 0, 2.75f), 8, 4, true);
		game.upperLimit = Obj("upperLimit", null, 7.5f, 1.5f).transform;
		game.lowerLimit = Obj("lowerLimit", null, -7.5f, -4.3f).transform;
		GameObject bar = Obj("progressBar", null, 5, 4.5f);
		Sprite(bar);
		game.progressBar = bar.transform;
		// The black screen draws at sorting order 20, above everything else in this scene.
		game.blackScreen = Sprite(Obj("blackScreen"), 20);

		GameObject pivot = Obj("pivot", null, 0, 3.5f);
		GoldMinerHook hook = Add<GoldMinerHook>(pivot);
		Add<Rigidbody2D>(pivot).isKinematic = true;
		hook.rope = Obj("rope", pivot.transform).transform;
		// The rope is stretched 1.5 times in y. Its end at local y -1 then lands 1.5 below the
		// pivot, at world y 2.0, the same point as the hook child.
		hook.rope.localScale = new Vector3(1, 1.5f, 1);
		Sprite(hook.rope.gameObject);
		hook.ropeEnd = Obj("ropeEnd", hook.rope, 0, -1).transform;
		GameObject end = Obj("hook", pivot.transform, 0, -1.5f);
		Box(end, 0.6f, 0.6f, true);
		Sprite(Obj("claw", end.transform, -0.2f, -0.2f), 1);
		Sprite(Obj("claw", end.transform, 0.2f, -0.2f), 1);
		hook.hookTarget = Obj("hookTarget", end.transform, 0, -0.5f).transform;
		hook.hook = end.transform;
		hook.minHookDistance = 1.45f;
		hook.maxHookDistance = 7;
		hook.relativeRopeGrowSpeed = 4;
		hook.relativeRopeRotationSpeed = 40;
		hook.minRotation = 280;
		hook.maxRotation = 80;
		game.hook = hook;

		// Gold and diamond are good and rock and junk are bad. Only junk starts its looks at
		// random.
		game.goodItems = new[] { Item("gold", true, false, 2), Item("diamond", true, false, 1.5f) };
		game.badItems = new[] { Item("rock", false, false, 3), Item("junk", false, true, 1) };
		game.goodEffectPrefab = CleanerPrefab("goodEffect", 0.5f);
	}

	/// <summary>
	/// A private helper, so Player.Games does not list it. Random items get three looks and others
	/// two, each look with its own sprite and box. Junk gets junk0 to junk2, and gold gets gold0
	/// and gold1.
	/// </summary>
	static GoldMinerItem Item(string name, bool good, bool random, float speedModif){
		GameObject go = Prefab(name);
		for(int i = 0; i < (random ? 3 : 2); i++){
			GameObject look = Obj(name + i, go.transform);
			Sprite(look, 1);
			Box(look);
		}
		GoldMinerItem item = Add<GoldMinerItem>(go);
		item.sprites = Add<ObjectSequence>(go);
		item.sprites.startRandom = random;
		item.good = good;
		item.speedModif = speedModif;
		return item;
	}
}
