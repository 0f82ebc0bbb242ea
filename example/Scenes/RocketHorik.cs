using UnityEngine;
using static Kit;

static partial class Scenes {

	/// <summary>
	/// Builds the rocket scene around the character, which carries the controller component itself,
	/// with a ground, four power-ups, six obstacles and a final object above them.
	/// </summary>
	public static void RocketHorik(){
		Camera cam = Cam();
		GameObject horik = Obj("horik", null, 0, -3.3f);
		Sprite(horik, 2);
		Box(horik, 0.8f, 1);
		Add<Rigidbody2D>(horik);
		Add<Animator>(horik);
		global::RocketHorik rocket = Add<global::RocketHorik>(horik);
		rocket.bg = Clip("bg", 20);
		rocket.goodFX = Clip("goodFX");
		rocket.powerUpFX = Clip("powerUpFX");
		rocket.badFX = Clip("badFX");
		rocket.jumpForce = 8;
		rocket.followingCamera = cam.gameObject;

		GameObject ground = Obj("Ground", null, 0, -4.5f);
		Sprite(ground);
		Box(ground, 8, 1);
		for(int i = 0; i < 4; i++){
			// Power-ups sit at x 0 and y -1, 2, 5 and 8.
			GameObject powerUp = Obj("powerUp", null, 0, -1 + 3 * i);
			Sprite(powerUp, 1);
			Box(powerUp, 0.8f, 0.8f, true);
		}
		for(int i = 0; i < 6; i++){
			// Obstacles alternate between x -3 and 3 and rise 2.5 apart, from y -1 to 11.5.
			GameObject obstacle = Obj("obstacle", null, i % 2 == 0 ? -3 : 3, -1 + 2.5f * i);
			Sprite(obstacle, 1);
			Box(obstacle, 1.5f, 1);
		}
		GameObject final = Obj("final", null, 0, 11);
		Sprite(final, 1);
		Box(final, 6, 1, true);
	}
}
