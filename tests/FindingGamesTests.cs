/*
 * End-to-end tests that play whole scenes through Player by sending text commands such as "click",
 * "wait" and "key", and choosing each move from the live objects and logged lines. The loops stop
 * when Player has a result or when p.Time passes a cap, so a stuck game fails its assertion
 * instead of hanging. All lists live objects by name, and Face reads the child an ObjectSequence
 * shows, which these games use as an object's picture.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using EduUtils.Visual;
using Xunit;

public class FindingGamesTests {

	static bool Click(Player p, Vector3 at){
		// Invariant formatting keeps '.' as the decimal separator whatever the current culture.
		return p.Do(System.FormattableString.Invariant($"click {at.x} {at.y}"));
	}

	static List<GameObject> All(string name){
		return Player.Objects().Where(go => go.name == name).ToList();
	}

	static string Face(GameObject go){
		return go.GetComponent<ObjectSequence>().CurrentChild.name;
	}

	[Fact]
	public void FeedPandasWins(){
		Player p = new Player("FeedPandas");
		while(p.Result == null && p.Time < 100){
			if(p.Find("bamboo(Clone)") != null){
				p.Do("click bamboo(Clone)");
				// The panda is chosen as the one whose numbered lifeBar has the smallest x scale.
				int hungriest = Enumerable.Range(1, 3).OrderBy(n => p.Find("lifeBar", n).transform.localScale.x).First();
				p.Do("click panda " + hungriest);
			}
			p.Do("wait 0.2");
		}
		Assert.Equal("GOOD", p.Result);
	}

	/// <summary>
	/// Each round waits for the curtain to leave its start x, records the flag faces then shown,
	/// waits for more flags to exist and the curtain to return, and then clicks the flag whose face
	/// was not seen before; with wrong set, each already-seen flag is clicked first.
	/// </summary>
	static void PlayFlags(Player p, bool wrong){
		Transform curtain = p.Find("curtain").transform;
		float x0 = curtain.position.x;
		while(p.Result == null && p.Time < 100){
			while(p.Result == null && Mathf.Abs(curtain.position.x - x0) < 0.01f)
				p.Do("wait 0.1");
			List<string> seen = All("flag(Clone)").Select(Face).ToList();
			while(p.Result == null && (All("flag(Clone)").Count <= seen.Count || Mathf.Abs(curtain.position.x - x0) > 0.01f))
				p.Do("wait 0.1");
			p.Do("wait 0.5");
			List<GameObject> flags = All("flag(Clone)");
			for(int n = 1; n <= flags.Count && p.Result == null; n++)
				if(wrong && seen.Contains(Face(flags[n - 1])))
					p.Do("click flag(Clone) " + n);
			if(p.Result == null)
				p.Do("click flag(Clone) " + (flags.FindIndex(f => !seen.Contains(Face(f))) + 1));
			p.Do("wait 0.1");
		}
	}

	[Fact]
	public void FindFlagsWins(){
		Player p = new Player("FindFlags");
		PlayFlags(p, false);
		Assert.Equal("GOOD", p.Result);
	}

	[Fact]
	public void FindFlagsLostByWrongFlags(){
		Player p = new Player("FindFlags");
		PlayFlags(p, true);
		Assert.Equal("BAD", p.Result);
		// Two bad clicks end the game with BAD.
		Assert.Equal(2, p.Lines.Count(l => l.EndsWith("BAD CLICK")));
	}

	[Fact]
	public void MatchSymbolsInCaveWins(){
		Player p = new Player("MatchSymbolsInCave");
		p.Do("wait 0.1");
		// Grouping by face makes the two clicks on matching symbols come one after the other.
		foreach(IGrouping<string, GameObject> pair in All("symbols(Clone)").GroupBy(Face))
			foreach(GameObject symbol in pair)
				Click(p, symbol.transform.position);
		p.Do("wait 3");
		Assert.Equal(25, p.Lines.Count(l => l.EndsWith("GOOD CLICK")));
		Assert.Equal("GOOD", p.Result);
	}

	[Fact]
	public void PerfumeBottleGameWins(){
		Player p = new Player("PerfumeBottleGame");
		while(p.Result == null && p.Time < 60){
			p.Do("wait 0.5");
			foreach(GameObject piece in Player.Objects().Where(go => go.name.StartsWith("sprite") && go.transform.parent == null).ToList()){
				// The slot for a loose piece has the same name, a parent, and a disabled renderer,
				// meaning it is not yet filled.
				GameObject slot = Player.Objects().First(go => go.name == piece.name && go.transform.parent != null && !go.GetComponent<SpriteRenderer>().enabled);
				Click(p, piece.transform.position);
				Click(p, slot.transform.position);
				p.Do("wait 0.6");
			}
		}
		Assert.Equal("GOOD", p.Result);
	}

	[Fact]
	public void ChuChuSylabelsWins(){
		Player p = new Player("ChuChuSylabels");
		for(int round = 0; round < 4; round++){
			p.Do("wait 0.1");
			// The round's syllable count is the number of the object named "1" to "4" that exists,
			// and that many wagons are clicked before the train button.
			int syllables = Enumerable.Range(1, 4).First(n => p.Find(n.ToString()) != null);
			for(int i = 1; i <= syllables; i++){
				p.Do("click wagon" + i);
				p.Do("wait 1.4");
			}
			p.Do("click trainButton");
			p.Do("wait 4.5");
		}
		Assert.Equal("GOOD", p.Result);
	}
}
