/*
 * Player looks up the game's builder method on Scenes by name through reflection. In order, the
 * constructor resets the engine, hooks its log, seeds the random generator, runs the builder and
 * calls Kit.Activate. Do turns each text command into simulated mouse or key input, followed by
 * frame runs in multiples of Step. Every log message is timestamped, kept in Lines and echoed. The
 * first "GAME OVER: " message fixes Result and its time, and Done turns true one second later.
 * Find, Objects and Show see only active roots and their active descendants.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using EduUtils.Visual;

/// <summary>
/// The engine's part for one game: loads its scene, runs the frames and feeds them a player's commands.
/// </summary>
public class Player {

	public const int DefaultSeed = 1;
	/// <summary>
	/// Run converts seconds to frames with this value, so "wait 1" becomes 50 frames and "wait
	/// 0.01" rounds to 0 or 1.
	/// </summary>
	const float Step = 0.02f;

	public List<string> Lines = new List<string>();
	public string Result;
	Action<string> echo;
	float resultTime;

	public static IEnumerable<string> Games {
		// Only public static methods declared on Scenes count, sorted by name, so private helpers
		// such as Item are not listed.
		get { return typeof(Scenes).GetMethods(BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly).Select(m => m.Name).OrderBy(n => n); }
	}

	public Player(string game, int seed = DefaultSeed, Action<string> echo = null){
		MethodInfo build = typeof(Scenes).GetMethod(game, BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly);
		if(build == null)
			throw new ArgumentException("unknown game: " + game);
		this.echo = echo;
		// The reset comes first so the new scene starts from a fresh engine. The log hook and seed
		// come before the build, so messages logged while building are caught and one seed yields
		// one random sequence.
		Engine.Reset();
		Engine.Log = Logged;
		UnityEngine.Random.InitState(seed);
		build.Invoke(null, null);
		Kit.Activate();
	}

	public float Time { get { return UnityEngine.Time.time; } }

	/// <summary>
	/// Subtracting Step/2 absorbs float drift. With a result at 3.00, Done holds once Time reaches
	/// 3.99, so the frame near 4.00 counts even if the summed time falls slightly short.
	/// </summary>
	public bool Done { get { return Result != null && Time >= resultTime + 1 - Step / 2; } }

	void Logged(string text){
		string line = Time.ToString("0.00", CultureInfo.InvariantCulture) + " " + text;
		Lines.Add(line);
		Print(line);
		// Only the first game-over message sets Result. Later ones are still logged and echoed.
		if(Result == null && text.StartsWith("GAME OVER: ")){
			Result = text.Substring("GAME OVER: ".Length);
			resultTime = Time;
		}
	}

	void Run(float seconds){
		// The loop stops early once Done, so a long wait after the end stops advancing frames.
		for(int frames = Mathf.RoundToInt(seconds / Step); frames > 0 && !Done; frames--)
			Engine.Frame();
	}

	/// <summary>
	/// RunForResult runs until a result appears or the time runs out. If a result appeared, it then
	/// plays the extra second that Done requires, through Run.
	/// </summary>
	public void RunForResult(float seconds){
		for(int frames = Mathf.RoundToInt(seconds / Step); frames > 0 && Result == null; frames--)
			Engine.Frame();
		if(Result != null)
			Run(1);
	}

	public GameObject Find(string name, int n = 1){
		// n counts matches from 1 in the traversal order of Objects. Find("slot", 3) gives the
		// third active object named slot, and n of 0 or less gives the first.
		return Objects().Where(go => go.name == name).Skip(n - 1).FirstOrDefault();
	}

	public static IEnumerable<GameObject> Objects(){
		// A root that is itself inactive is skipped with its whole subtree.
		return Engine.Roots.Where(go => go.activeSelf).SelectMany(go => Tree(go.transform));
	}

	/// <summary>
	/// Depth-first walk with the parent first, then active children in transform order. An inactive
	/// child hides all of its descendants.
	/// </summary>
	static IEnumerable<GameObject> Tree(Transform t){
		yield return t.gameObject;
		foreach(Transform child in t)
			if(child.gameObject.activeSelf)
				foreach(GameObject go in Tree(child))
					yield return go;
	}

	public bool Do(string command){
		string[] words = command.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		// A blank or whitespace-only line is accepted as doing nothing.
		if(words.Length == 0)
			return true;
		float f;
		switch(words[0]){
			case "wait":
				if(words.Length != 2 || !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out f))
					break;
				Run(f);
				return true;
			case "point":
			case "click":
				if(!Point(words.Skip(1).ToArray()))
					break;
				// point moves the mouse and runs one frame. click also holds the button for one
				// frame and releases it for another, three frames in all.
				Run(Step);
				if(words[0] == "click"){
					Input.SetMouseButton(0, true);
					Run(Step);
					Input.SetMouseButton(0, false);
					Run(Step);
				}
				return true;
			case "down":
			case "up":
				// down and up ignore any words after the first.
				Input.SetMouseButton(0, words[0] == "down");
				Run(Step);
				return true;
			case "key":
			case "hold":
			case "release":
				KeyCode key;
				// The key must be a KeyCode name such as Space. key taps it for one pressed and
				// one released frame, while hold leaves it down until a matching release.
				if(words.Length != 2 || !Enum.TryParse(words[1], out key))
					break;
				Input.SetKey(key, words[0] != "release");
				Run(Step);
				if(words[0] == "key"){
					Input.SetKey(key, false);
					Run(Step);
				}
				return true;
			case "show":
				// These lines are echoed only and are not added to Lines.
				foreach(string line in Show())
					Print(line);
				return true;
		}
		Print("error: can't do '" + command + "'");
		return false;
	}

	void Print(string line){
		if(echo != null)
			echo(line);
	}

	/// <summary>
	/// Two numbers are read as world coordinates first. Otherwise the first word is an object name
	/// with an optional 1-based index, so "click slot 3" aims at the third slot. "point 1 2" is
	/// always coordinates, even when objects are named "1".
	/// </summary>
	bool Point(string[] args){
		float x, y;
		int n = 1;
		Vector3 world;
		if(args.Length == 2 && float.TryParse(args[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
			&& float.TryParse(args[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
			world = new Vector3(x, y, 0);
		else{
			if(args.Length == 0 || (args.Length == 2 && !int.TryParse(args[1], out n)) || args.Length > 2)
				return false;
			GameObject target = Find(args[0], n);
			if(target == null)
				return false;
			Collider2D collider = target.GetComponent<Collider2D>();
			// Aims at the centre of the collider's bounds when there is one, and otherwise at the
			// transform position.
			world = collider != null ? collider.bounds.center : target.transform.position;
		}
		Input.SetMousePosition(Camera.main.WorldToScreenPoint(world));
		return true;
	}

	static IEnumerable<string> Show(){
		foreach(GameObject go in Objects()){
			SpriteRenderer renderer = go.GetComponent<SpriteRenderer>();
			ObjectSequence sequence = go.GetComponent<ObjectSequence>();
			// Only objects with a sprite renderer, an ObjectSequence or a 2D collider are listed.
			if(renderer == null && sequence == null && go.GetComponent<Collider2D>() == null)
				continue;
			Vector3 p = go.transform.position;
			string line = go.name + " (" + Num(p.x) + ", " + Num(p.y) + ")";
			float rot = go.transform.eulerAngles.z;
			// Rotation is reported unless it lies within 0.01 degrees of 0 or 360.
			if(Mathf.Abs(rot) > 0.01f && Mathf.Abs(rot - 360) > 0.01f)
				line += " rot=" + Num(rot);
			if(sequence != null && sequence.CurrentChild != null)
				line += " shows=" + sequence.CurrentChild.name;
			if(renderer != null && renderer.color.a < 1)
				line += " alpha=" + Num(renderer.color.a);
			if(renderer != null && !renderer.enabled)
				line += " off";
			yield return line;
		}
	}

	static string Num(float v){
		// Up to two decimals with trailing zeros dropped, in invariant culture: 1.50 prints as
		// "1.5" and 2 as "2".
		return v.ToString("0.##", CultureInfo.InvariantCulture);
	}
}
