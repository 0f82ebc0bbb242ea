/*
 * Unit tests for the shared helpers: the randomizers, the child-switching ObjectSequence, grid
 * neighbours, mouse and keyboard events, sounds, the life display and game-over logging. xUnit
 * builds a new instance for each test, so the constructor resets Engine before every one. Tests
 * advance time only by calling Engine.Frame, either directly or through Frames. Input is set
 * through Input's setters before a frame, and hierarchies are built from bare GameObjects with
 * Child.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using EduUtils.Common;
using EduUtils.Events;
using EduUtils.GameUtil;
using EduUtils.GameUtil.RandomizerRules;
using EduUtils.Interface;
using EduUtils.Sound;
using EduUtils.Visual;

public class EduUtilsTests {

	public EduUtilsTests(){
		Engine.Reset();
	}

	static GameObject Child(Transform parent, string name){
		GameObject go = new GameObject(name);
		// Passing false keeps the new object's local position at zero, so each child sits on its
		// parent's origin.
		go.transform.SetParent(parent, false);
		return go;
	}

	static void Frames(int n){
		for(int i = 0; i < n; i++)
			Engine.Frame();
	}

	[Fact]
	public void RandomizerDrawsEachValueOnceThenRefillsAndRepeatsWithTheSeed(){
		// The fixed seed lets the draw order be compared with the second randomizer at the end.
		Random.InitState(7);
		Randomizer r = new Randomizer(1, 5);
		// The five draws, sorted, must be exactly 1 to 5, so no value repeats before the pool is
		// used up.
		int[] first = Enumerable.Range(0, 5).Select(i => r.getRandom()).ToArray();
		Assert.Equal(new[] { 1, 2, 3, 4, 5 }, first.OrderBy(v => v));
		Assert.False(r.randomRule.hasNumbersLeft());
		// The sixth draw finds the pool empty and refills it, which is why numbers are left
		// afterwards.
		Assert.InRange(r.getRandom(), 1, 5);
		Assert.True(r.randomRule.hasNumbersLeft());
		// Reset in the middle of a pool gives a full pool again, since the next five draws are all
		// distinct.
		r.randomRule.Reset();
		Assert.Equal(5, Enumerable.Range(0, 5).Select(i => r.getRandom()).Distinct().Count());
		Random.InitState(7);
		// A randomizer over a five-element array draws indexes 0 to 4; with the same seed its
		// order is the first order minus one, for example 3, 1, 5 becomes 2, 0, 4.
		Randomizer again = new Randomizer(new GameObject[5]);
		Assert.Equal(first.Select(v => v - 1), Enumerable.Range(0, 5).Select(i => again.getRandom()));
	}

	[Fact]
	public void RepeatDrawsComeFromAllValuesAndLeaveThePoolAlone(){
		Randomizer r = new Randomizer(0, 2);
		int kept = r.getRandom();
		HashSet<int> seen = new HashSet<int>();
		// Repeat draws pick from all three values, so sixty of them almost surely show each one;
		// the check inside shows that every repeat draw also becomes the last block.
		for(int i = 0; i < 60; i++){
			seen.Add(r.getRandom(true));
			Assert.Equal(r.getRandom(true), r.randomRule.getLastBlock());
		}
		Assert.Equal(3, seen.Count);
		// One pooled draw before the loop and two after it complete the set 0 to 2, so the repeat
		// draws took nothing from the pool.
		int a = r.getRandom(), b = r.getRandom();
		Assert.Equal(new[] { 0, 1, 2 }, new[] { kept, a, b }.OrderBy(v => v));
		Assert.Equal(b, r.randomRule.getLastBlock());
		Assert.False(r.randomRule.hasNumbersLeft());
	}

	[Fact]
	public void SemiRandomNeverStartsARefillWithTheValueDrawnLast(){
		// Forty seeds and four rounds of three draws each check that the first draw after the pool
		// empties differs from the last draw, both when the pool refills by itself (even rounds)
		// and after an explicit Reset (odd rounds).
		for(int seed = 0; seed < 40; seed++){
			Random.InitState(seed);
			Randomizer r = Randomizer.CreateRandomizer<SemiRandom>(1, 3);
			for(int round = 0; round < 4; round++){
				r.getRandom(); r.getRandom();
				int last = r.getRandom();
				if(round % 2 == 1)
					r.randomRule.Reset();
				Assert.NotEqual(last, r.getRandom());
				// Reset here gives each round a full pool.
				r.randomRule.Reset();
			}
		}
	}

	[Fact]
	public void ObjectSequenceShowsOneChildAndReportsChanges(){
		GameObject holder = new GameObject("holder");
		// The holder stays inactive while the sequences are built, so preset's index is set before
		// the sequences are enabled; after activation preset still shows c3 while seq shows only
		// its first child.
		holder.SetActive(false);
		ObjectSequence[] made = new ObjectSequence[2];
		for(int k = 0; k < 2; k++){
			made[k] = Child(holder.transform, "seq").AddComponent<ObjectSequence>();
			for(int i = 0; i < 4; i++)
				Child(made[k].transform, "c" + i);
		}
		ObjectSequence seq = made[0], preset = made[1];
		preset.setCurrentChildIndex(3);
		holder.SetActive(true);
		Assert.Equal(new[] { true, false, false, false }, seq.children.Select(c => c.activeSelf));
		Assert.Equal("c3", preset.CurrentChild.name);
		List<uint> changes = new List<uint>();
		seq.CurrentChildChanged += (s, index) => changes.Add(index);
		// One change raises one CurrentChildChanged with the new index and leaves only that child
		// active.
		seq.setCurrentChildIndex(2);
		Assert.Equal(new uint[] { 2 }, changes);
		Assert.Equal(new[] { "c2" }, seq.children.Where(c => c.activeSelf).Select(c => c.name));
	}

	[Fact]
	public void StartRandomPicksAChildAtStartAndRaisesTheEvent(){
		HashSet<uint> picked = new HashSet<uint>();
		for(int seed = 0; seed < 20; seed++){
			Random.InitState(seed);
			GameObject go = new GameObject("seq");
			for(int i = 0; i < 4; i++)
				Child(go.transform, "c" + i);
			ObjectSequence seq = go.AddComponent<ObjectSequence>();
			seq.startRandom = true;
			// 99 is outside 0 to 3, so the check below fails if the event is never raised in the
			// first frame.
			uint reported = 99;
			seq.CurrentChildChanged += (s, index) => reported = index;
			Engine.Frame();
			Assert.Equal(seq.CurrentChildIndex, reported);
			Assert.Single(seq.children, c => c.activeSelf);
			Assert.True(seq.CurrentChild.activeSelf);
			picked.Add(reported);
		}
		// More than one distinct pick over twenty seeds shows that the starting child depends on
		// the seed.
		Assert.True(picked.Count > 1);
	}

	[Fact]
	public void GridRepNeighboursStayInsideTheGrid(){
		// Rows are the grid's children and cells are their children, so grid[i][j] is row i,
		// column j, giving 3 rows by 4 columns here.
		GridRep grid = new GameObject("grid").AddComponent<GridRep>();
		for(int i = 0; i < 3; i++){
			GameObject row = Child(grid.transform, "row" + i);
			for(int j = 0; j < 4; j++)
				Child(row.transform, i + "_" + j);
		}
		Assert.Equal("1_2", grid[1][2].name);
		Assert.Equal(3, grid.rows);
		Assert.Equal(4, grid.cols);
		// GridPoint takes row then column, so (2, 3) is the bottom-right corner, with only an
		// upper and a left neighbour.
		GridPoint corner = new GridPoint(2, 3);
		Assert.True(grid.hasAbove(corner) && grid.hasToLeft(corner));
		Assert.False(grid.hasBelow(corner) || grid.hasToRight(corner));
		Assert.False(grid.hasAbove(new GridPoint(0, 1)) || grid.hasToLeft(new GridPoint(1, 0)));
		Assert.True(grid.isNeighbor(new GridPoint(1, 1), new GridPoint(1, 2)));
		Assert.False(grid.isNeighbor(new GridPoint(1, 1), new GridPoint(2, 2)));
		// Without diagonals the corner has two neighbours; with diagonals it has three, and the
		// inner cell (1, 1) has all eight.
		Assert.Equal(new[] { new GridPoint(1, 3), new GridPoint(2, 2) }, grid.getNeighbors(corner, false).OrderBy(p => p.x));
		Assert.Equal(3, grid.getNeighbors(corner, true).Count);
		Assert.Equal(8, grid.getNeighbors(new GridPoint(1, 1), true).Count);
	}

	[Fact]
	public void MouseEventsGoToTheFrontMostObjectThatProcesses(){
		GameObject camObj = new GameObject("Main Camera");
		// An orthographic camera at z = -10 looks along +z onto the items at z = 0.
		camObj.transform.position = new Vector3(0, 0, -10);
		Camera cam = camObj.AddComponent<Camera>();
		cam.orthographicSize = 5;
		camObj.AddComponent<EDUCam>();
		List<string> log = new List<string>();
		MouseEventSystem[] items = new MouseEventSystem[2];
		for(int i = 0; i < 2; i++){
			GameObject go = new GameObject("item" + i);
			go.transform.position = new Vector3(i, 0, 0);
			// The two 2 by 2 boxes span x -1 to 1 and 0 to 2, so x = 0.5 hits both and x = -0.5
			// hits only item0; item1 has the higher sorting order.
			go.AddComponent<BoxCollider2D>().size = new Vector2(2, 2);
			go.AddComponent<SpriteRenderer>().sortingOrder = i;
			items[i] = go.AddComponent<MouseEventSystem>();
			items[i].MouseEvent += (target, type) => log.Add(target.name + " " + type);
		}
		// Each call moves the mouse to world x on the y = 0 line, sets button 0 and runs one
		// frame.
		System.Action<float, bool> press = (x, down) => {
			Input.SetMousePosition(cam.WorldToScreenPoint(new Vector3(x, 0, 0)));
			Input.SetMouseButton(0, down);
			Engine.Frame();
		};
		press(0.5f, true);
		press(0.5f, false);
		Assert.Equal(new[] { "item1 DOWN", "item1 UP", "item1 CLICK" }, log);
		log.Clear();
		// Pressing on item0 and releasing over item1 gives DOWN and UP on different objects and no
		// CLICK.
		press(-0.5f, true);
		press(0.5f, false);
		Assert.Equal(new[] { "item0 DOWN", "item1 UP" }, log);
		log.Clear();
		// With item1 not processing, the press and release at 0.5 log nothing, not even for item0
		// under it; only the later press at -0.5, where item1 is absent, reaches item0.
		items[1].canProces = false;
		press(0.5f, true);
		press(0.5f, false);
		press(-0.5f, true);
		Assert.Equal(new[] { "item0 DOWN" }, log);
	}

	[Fact]
	public void KeyboardReportsAnAliasAsItsKey(){
		KeyboardEventSystem keyboard = KeyboardEventSystem.getInstance();
		keyboard.addKey(KeyCode.LeftArrow);
		// A is mapped onto LeftArrow, so holding A for two frames reports DOWN then PRESSED for
		// LeftArrow, and releasing it reports UP.
		keyboard.addMap(KeyCode.A, KeyCode.LeftArrow);
		List<string> log = new List<string>();
		keyboard.KeyBoardEvent += (type, key) => log.Add(type + " " + key);
		Input.SetKey(KeyCode.A, true);
		Frames(2);
		Input.SetKey(KeyCode.A, false);
		Frames(2);
		Assert.Equal(new[] { "DOWN LeftArrow", "PRESSED LeftArrow", "UP LeftArrow" }, log);
	}

	[Fact]
	public void SoundCompletesOnceWhenItEndsByItself(){
		SoundManager manager = SoundManager.getInstance();
		// 22050 mono samples at 44100 Hz make a half-second clip.
		SoundClip clip = manager.addSound(AudioClip.Create("fx", 22050, 1, 44100, false), "SFX");
		int completed = 0;
		AudibleSound played = clip.Play();
		played.SoundComplete += s => completed++;
		AudibleSound stopped = manager.Play(clip);
		stopped.SoundComplete += s => completed += 10;
		Frames(20);
		Assert.True(played.isPlaying);
		// Stop ends the second sound without raising its SoundComplete, while the first sound runs
		// out by itself and raises its event once, so completed ends at 1.
		stopped.Stop();
		Frames(20);
		Assert.False(played.isPlaying);
		Assert.Equal(1, completed);
		AudibleSound forgotten = clip.Play();
		forgotten.SoundComplete += s => completed += 100;
		// After SoundManager.reset the sound still playing never raises its event, so the count
		// stays at 1.
		SoundManager.reset();
		Frames(40);
		Assert.Equal(1, completed);
	}

	[Fact]
	public void LifeHUDHidesAnIconPerLifeLost(){
		LifeHUD hud = new GameObject("hud").AddComponent<LifeHUD>();
		for(int i = 0; i < 3; i++)
			Child(hud.transform, "life" + i);
		// Each decreaseLifes returns the lives left and hides the icon at that index, so 3 becomes
		// 2 and hides child 2; at zero it keeps returning 0.
		hud.lifes = 3;
		Assert.Equal(2, hud.decreaseLifes());
		Assert.Equal(new[] { true, true, false }, Enumerable.Range(0, 3).Select(i => hud.transform.GetChild(i).gameObject.activeSelf));
		Assert.Equal(1, hud.decreaseLifes());
		Assert.Equal(0, hud.decreaseLifes());
		Assert.Equal(0, hud.decreaseLifes());
		Assert.False(hud.transform.GetChild(0).gameObject.activeSelf);
	}

	[Fact]
	public void DieLogsTheResultOnlyOnce(){
		List<string> lines = new List<string>();
		// Engine's log lines are collected into the list.
		Engine.Log = lines.Add;
		MainGameScript game = new GameObject("game").AddComponent<MainGameScript>();
		// The first die on a game logs GOOD for 1; the second die on the same game logs nothing,
		// while a different game still logs its own BAD.
		game.die(1);
		game.die(0);
		new GameObject("other").AddComponent<MainGameScript>().die(EduUtils.Util.GameState.BAD);
		Assert.Equal(new[] { "GAME OVER: GOOD", "GAME OVER: BAD" }, lines);
		Assert.True(game.gameIsDead);
	}
}
