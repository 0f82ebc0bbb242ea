/*
 * Obj is the base that every helper here calls. With no parent, it creates the object inactive and
 * records it in roots. With a parent, it attaches the object and leaves its own active flag alone.
 * Prefab builds its holder with new GameObject instead of Obj, so the holder is never recorded.
 * The other helpers attach sprites, boxes, clips, a camera, a HUD, sequences or grids on top of
 * Obj. Activate must run after the last builder call so that everything made since the previous
 * Activate wakes at once.
 */
using System.Collections.Generic;
using UnityEngine;
using EduUtils.Common;
using EduUtils.GameUtil;
using EduUtils.Visual;

/// <summary>
/// Builds a scene the way the engine loads one: objects are made under inactive roots, their fields are set, and
/// Activate wakes them all at the end. Prefabs lie under one holder that stays inactive.
/// </summary>
public static class Kit {

	/// <summary>
	/// Parentless objects made since the last Activate, in creation order. Activate wakes them in
	/// that order.
	/// </summary>
	static List<GameObject> roots = new List<GameObject>();
	/// <summary>
	/// Created on the first Prefab call and reused by every later call.
	/// </summary>
	static GameObject prefabs;

	public static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0){
		GameObject go = new GameObject(name);
		// Only a parentless object is deactivated. Its whole subtree then stays asleep until
		// Activate, while the children keep their own flags and wake with it.
		if(parent == null){
			go.SetActive(false);
			roots.Add(go);
		}
		else
			go.transform.SetParent(parent, false);
		// z is always 0 here. For a root, local and world position coincide, which is why Cam
		// overrides z afterwards.
		go.transform.localPosition = new Vector3(x, y, 0);
		return go;
	}

	public static GameObject Prefab(string name){
		if(prefabs == null){
			prefabs = new GameObject("Prefabs");
			prefabs.SetActive(false);
		}
		return Obj(name, prefabs.transform);
	}

	public static T Add<T>(GameObject go) where T : Component {
		return go.AddComponent<T>();
	}

	public static SpriteRenderer Sprite(GameObject go, int order = 0){
		SpriteRenderer renderer = go.AddComponent<SpriteRenderer>();
		renderer.sprite = new Sprite();
		renderer.sortingOrder = order;
		return renderer;
	}

	public static BoxCollider2D Box(GameObject go, float w = 1, float h = 1, bool trigger = false){
		BoxCollider2D box = go.AddComponent<BoxCollider2D>();
		box.size = new Vector2(w, h);
		box.isTrigger = trigger;
		return box;
	}

	public static AudioClip Clip(string name, float seconds = 0.5f){
		// The sample count is seconds times 44100, truncated, for a mono clip at 44100 Hz that is
		// not streamed. For example, 0.5 s gives 22050 samples and 20 s gives 882000.
		return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
	}

	public static AudioClip[] Clips(string name, int n, float seconds = 0.5f){
		AudioClip[] clips = new AudioClip[n];
		for(int i = 0; i < n; i++)
			clips[i] = Clip(name + i, seconds);
		return clips;
	}

	public static Camera Cam(float x = 0, float y = 0, float size = 5){
		GameObject go = Obj("Main Camera", null, x, y);
		// Obj placed the camera at z 0. It is pushed back to -10 so that objects at z 0 lie ahead
		// of it.
		go.transform.position = new Vector3(x, y, -10);
		Camera cam = go.AddComponent<Camera>();
		cam.orthographicSize = size;
		go.AddComponent<EDUCam>();
		return cam;
	}

	public static LifeHUD HudWithLives(int n){
		GameObject hud = Obj("lifeHUD", null, -8, 4.3f);
		for(int i = 0; i < n; i++)
			Sprite(Obj("life", hud.transform, 0.7f * i, 0));
		LifeHUD lives = Add<LifeHUD>(hud);
		// lifes is set to the same n that decided how many icons were made.
		lives.lifes = n;
		return lives;
	}

	public static ParticleSystemCleaner CleanerPrefab(string name, float seconds){
		GameObject effect = Prefab(name);
		Add<ParticleSystem>(effect).duration = seconds;
		return Add<ParticleSystemCleaner>(effect);
	}

	public static ObjectSequence Looks(GameObject go, string name, int n, int order){
		for(int i = 0; i < n; i++)
			Sprite(Obj(name + i, go.transform), order);
		// The children name0 to name(n-1) exist before ObjectSequence is added, in that child
		// order.
		return Add<ObjectSequence>(go);
	}

	public static GridRep Grid(string name, Transform parent, int rows, int cols, float size, float x, float y, bool colliders){
		GameObject grid = Obj(name, parent, x, y);
		for(int i = 0; i < rows; i++){
			// Rows are centred on the grid origin, with row 0 on top. With rows 7 and size 1.2,
			// row 0 is at y 3.6 and row 6 at -3.6. Cells are centred the same way, so 13 columns
			// give x from -7.2 to 7.2.
			GameObject row = Obj("row" + i, grid.transform, 0, (rows - 1) * size / 2 - i * size);
			for(int j = 0; j < cols; j++){
				GameObject cell = Obj("cell" + j, row.transform, j * size - (cols - 1) * size / 2, 0);
				if(colliders)
					Box(cell, size, size);
			}
		}
		return Add<GridRep>(grid);
	}

	public static void Activate(){
		// Only the recorded roots are switched on. A child that a builder deactivated explicitly
		// stays inactive.
		foreach(GameObject root in roots)
			root.SetActive(true);
		// Clearing prevents a later build from reactivating objects recorded by an earlier one.
		roots.Clear();
	}
}
