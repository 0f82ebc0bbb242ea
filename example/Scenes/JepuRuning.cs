/*
 * Builds the runner scene: a controller holding sounds, tuning values and references, a
 * physics-driven character with a hidden fire-breath child, ground segments, flags, and fire and
 * ice pickups that point back to the controller.
 */
using UnityEngine;
using static Kit;

static partial class Scenes {

	public static void JepuRuning(){
		Camera cam = Cam(5, 0);
		global::JepuRuning game = Add<global::JepuRuning>(Obj("JepuRuning"));
		game.bgSound = Clip("bg", 20);
		game.jumpFxSound = Clip("jumpFX");
		game.pickupFxSound = Clip("pickupFX");
		game.fireFxSound = Clip("fireFX");
		game.badFxSound = Clip("badFX");
		game.lifeHUD = HudWithLives(3);
		game.speed = 5;
		game.jumpForce = 400;

		GameObject horik = Obj("horik", null, 0, -3.2f);
		Sprite(horik, 2);
		Box(horik);
		Add<Rigidbody2D>(horik);
		game.horik = Add<Animator>(horik);
		// JumpDetect and both pickups are handed the same controller, so they share one game
		// object's state.
		Add<JumpDetect>(horik).reference = game;
		game.horikFireBreath = Obj("fireBreath", horik.transform, 1.5f, 0.2f);
		Sprite(game.horikFireBreath, 3);
		game.horikFireBreath.SetActive(false);

		game.groundHolder = Obj("ground");
		// Read in pairs as segment start and end: (-10, 60) gives centre 25 and span 70, (63, 200)
		// gives centre 131.5 and span 137, leaving a gap from 60 to 63; the array must have an
		// even length.
		float[] edges = { -10, 60, 63, 200 };
		for(int i = 0; i < edges.Length; i += 2){
			GameObject segment = Obj("groundSegment", game.groundHolder.transform, (edges[i] + edges[i + 1]) / 2, -4.2f);
			Sprite(segment);
			Box(segment, edges[i + 1] - edges[i], 1);
		}
		game.flags = new GameObject[4];
		// Flags sit 40 apart, at x 0, 40, 80 and 120.
		for(int i = 0; i < game.flags.Length; i++)
			Sprite(game.flags[i] = Obj("flag", null, 40 * i, -2.7f));

		GameObject fire = Obj("Toon Fire 1", null, 90, -3.2f);
		Sprite(fire, 1);
		Box(fire, 0.8f, 0.8f, true);
		Add<JepuCollAndAnim>(fire).mainReference = game;
		GameObject ice = Obj("turture ice 1", null, 110, -3.2f);
		Sprite(ice, 1);
		Box(ice, 1, 1, true);
		Add<JepuCollAndAnim>(ice).mainReference = game;
		game.iceBlocks = new[] { ice };
		game.collectedFireBalls = new GameObject[1];
		game.collectedFireBalls[0] = Obj("collectedFireBall", cam.transform, 7.5f, 4.2f);
		Sprite(game.collectedFireBalls[0], 5);
		game.collectedFireBalls[0].SetActive(false);
	}
}
