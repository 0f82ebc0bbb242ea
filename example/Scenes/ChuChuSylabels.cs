/*
 * Builds ChuChuSylabels. It makes four element holders stacked on one spot, each an ObjectSequence
 * of three items, and four groups of three one-second sounds. It adds a train with four boxed
 * wagons whose wheels bob forever, a crystal prefab with two looks, a train button with normal and
 * over sprites and green and red markers, and a replay button.
 */
using UnityEngine;
using DG.Tweening;
using EduUtils.Visual;
using static Kit;

static partial class Scenes {

	public static void ChuChuSylabels(){
		Cam();
		global::ChuChuSylabels game = Add<global::ChuChuSylabels>(Obj("ChuChuSylabels"));
		game.bg = Clip("bg", 20);
		game.goodFX = Clip("goodFX");
		game.wagonClickFX = Clip("wagonClickFX");
		game.trainFX = Clip("trainFX", 2);
		game.badFX = Clip("badFX");
		game.lifeHUD = HudWithLives(3);
		game.toAsk = 4;

		game.elementHolders = new ObjectSequence[4];
		for(int n = 0; n < 4; n++){
			// The holders are named "1" to "4" and share the point (-5.5, -2.5). Since Player
			// reads two numbers as coordinates, they can be clicked only with a single word, as in
			// "click 3".
			GameObject holder = Obj((n + 1).ToString(), null, -5.5f, -2.5f);
			for(int i = 0; i < 3; i++)
				Sprite(Obj("item", holder.transform));
			game.elementHolders[n] = Add<ObjectSequence>(holder);
		}
		game.oneSilableSounds = Clips("one", 3, 1);
		game.twoSilableSounds = Clips("two", 3, 1);
		game.threeSilableSounds = Clips("three", 3, 1);
		game.fourSilableSounds = Clips("four", 3, 1);

		GameObject train = Obj("train", null, 2.5f, 2.6f);
		Sprite(train);
		game.train = train;
		game.wagons = new GameObject[4];
		for(int i = 0; i < 4; i++){
			// Wagons trail to the left at local x -2.5, -5, -7.5 and -10. With the train at x 2.5,
			// that is world x 0 to -7.5.
			GameObject wagon = Obj("wagon" + (i + 1), train.transform, -2.5f * (i + 1), 0);
			Box(wagon, 2, 1.5f);
			Sprite(Obj("body", wagon.transform));
			GameObject wheels = Obj("game4_9", wagon.transform, 0, -0.6f);
			Sprite(wheels, 1);
			// The wheels yoyo between local y -0.6 and -0.5 every 0.25 s. A loop count of -1
			// repeats without end.
			wheels.transform.DOLocalMoveY(-0.5f, 0.25f).SetLoops(-1, LoopType.Yoyo);
			game.wagons[i] = wagon;
		}

		GameObject crystal = Prefab("crystal");
		Sprite(Obj("crystal1", crystal.transform), 2);
		Sprite(Obj("crystal2", crystal.transform), 2);
		game.crystalPrefab = Add<ObjectSequence>(crystal);

		GameObject button = Obj("trainButton", null, 6.5f, -3);
		Box(button, 2, 1.5f);
		TrainButton trainButton = Add<TrainButton>(button);
		trainButton.sRenderer = Sprite(button);
		// normalState is the very sprite the renderer starts with, and overState is a separate
		// one.
		trainButton.normalState = trainButton.sRenderer.sprite;
		trainButton.overState = new Sprite();
		trainButton.green = Obj("green", button.transform, 0, 1);
		Sprite(trainButton.green, 1);
		// The green marker starts hidden and the red one visible, at the same spot above the
		// button.
		trainButton.green.SetActive(false);
		trainButton.red = Obj("red", button.transform, 0, 1);
		Sprite(trainButton.red, 1);
		game.trainButton = trainButton;

		GameObject replay = Obj("soundReplayButton", null, -7.5f, -3);
		Sprite(replay);
		Box(replay);
		game.soundReplayButton = replay;
	}
}
