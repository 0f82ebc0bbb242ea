/*
 * Plays scenes where the player picks matching pictures. The answers come from the child an
 * ObjectSequence shows, read by Shows, or from prompts the game logs, read by Asked, which returns
 * the text after the prompt in the last line that contains it. Each test then clicks named objects
 * in order and checks the result or the logged bad clicks.
 */
using System;
using System.Linq;
using UnityEngine;
using EduUtils.Visual;
using Xunit;

public class PickingGamesTests {

	static string Shows(Player p, string name){
		return p.Find(name).GetComponent<ObjectSequence>().CurrentChild.name;
	}

	static string Asked(Player p, string prompt){
		return p.Lines.Last(l => l.Contains(prompt)).Split(prompt)[1];
	}

	/// <summary>
	/// Each stage shows a picture, and the stage is clicked followed by the target named after that
	/// picture.
	/// </summary>
	static void PlaceStages(Player p){
		for(int i = 1; i <= 4; i++){
			string picture = Shows(p, "stage" + i);
			p.Do("click stage" + i);
			p.Do("click target_" + picture);
			p.Do("wait 1.2");
		}
	}

	[Fact]
	public void ButterflyLevelManagerWins(){
		Player p = new Player("ButterflyLevelManager");
		p.Do("wait 0.1");
		PlaceStages(p);
		p.Do("wait 1.2");
		// The set number is that of whichever set1 to set3 exists; it picks the child of each
		// wing's sequence whose name is clicked before the wing.
		int set = Enumerable.Range(1, 3).First(s => p.Find("set" + s) != null);
		for(int k = 1; k <= 4; k++){
			p.Do("click " + p.Find("wing" + k).GetComponent<ObjectSequence>().children[set].name);
			p.Do("click wing" + k);
		}
		Assert.Contains(p.Lines, l => l.EndsWith("All blobs colored!"));
		p.Do("wait 2");
		Assert.Equal("GOOD", p.Result);
	}

	[Fact]
	public void ButterflyLevelManagerLosesItsLivesOnWrongTargets(){
		Player p = new Player("ButterflyLevelManager");
		p.Do("wait 0.1");
		string picture = Shows(p, "stage1");
		p.Do("click stage1");
		p.Do("wait 0.1");
		Assert.NotNull(p.Find("SelectionGameObject"));
		// Three wrong targets are clicked, but only two bad clicks are logged before the result is
		// BAD.
		foreach(string place in new[] { "egg", "caterpillar", "pupa", "butterfly" }.Where(s => s != picture))
			p.Do("click target_" + place);
		Assert.Equal(2, p.Lines.Count(l => l.EndsWith("Level1 bad click")));
		Assert.Equal("BAD", p.Result);
	}

	[Fact]
	public void MatchSymbolsWins(){
		Player p = new Player("MatchSymbols");
		for(int form = 0; form < 4; form++){
			p.Do("wait 0.1");
			string asked = Asked(p, "form to click: ");
			for(int i = 0; i < 4; i++)
				p.Do("click " + asked);
		}
		p.Do("wait 1.5");
		Assert.Equal("GOOD", p.Result);
	}

	[Fact]
	public void PrepareSaladWins(){
		Player p = new Player("PrepareSalad");
		for(int round = 0; round < 3; round++){
			p.Do("wait 0.1");
			GameObject salad = Enumerable.Range(1, 3).Select(s => p.Find("salad" + s)).First(s => s != null);
			foreach(Transform slot in salad.transform)
				if(slot.name.Contains('_'))
					p.Do("click item" + Enumerable.Range(1, 6).First(i => slot.name.EndsWith("_" + Shows(p, "item" + i))));
			p.Do("wait 1.2");
		}
		Assert.Equal("GOOD", p.Result);
	}

	[Fact]
	public void MakeFruitJuiceWinsWithTheOtherFruitOfTheKind(){
		Player p = new Player("MakeFruitJuice");
		for(int round = 0; round < 5; round++){
			p.Do("wait 0.1");
			// The asked fruit is kind_variant; the other fruit of the same kind is clicked, then
			// the object named after the kind.
			string asked = Asked(p, "fruit to find: "), kind = asked.Split('_')[0];
			int other = Enumerable.Range(1, 8).First(i => Shows(p, "fruit" + i).StartsWith(kind + "_") && Shows(p, "fruit" + i) != asked);
			p.Do("click fruit" + other);
			p.Do("click " + kind);
			int prompts = p.Lines.Count(l => l.Contains("fruit to find: "));
			// Waits up to thirty seconds for the next prompt before the next round.
			for(int s = 0; s < 60 && p.Result == null && p.Lines.Count(l => l.Contains("fruit to find: ")) == prompts; s++)
				p.Do("wait 0.5");
		}
		Assert.DoesNotContain(p.Lines, l => l.Contains("BAD"));
		p.Do("wait 1");
		Assert.Equal("GOOD", p.Result);
	}

	[Fact]
	public void CakeBuilderWins(){
		Player p = new Player("CakeBuilder");
		CakeBuilder game = p.Find("CakeBuilder").GetComponent<CakeBuilder>();
		p.Do("wait 2.1");
		// Layers are picked from 4 down to 0 by the circle showing each one, with the logged cream
		// index clicked after every layer but the last.
		for(int layer = 4; layer >= 0; layer--){
			p.Do("click circle" + Enumerable.Range(1, 5).First(i => p.Find("circle" + i) != null && Shows(p, "circle" + i) == "layer" + layer));
			if(layer > 0){
				p.Do("wait 2.6");
				p.Do("click " + game.creams[int.Parse(Asked(p, "currentCreamToClick: "))].name);
				p.Do("wait 2.9");
			}
		}
		p.Do("click " + game.creams[int.Parse(Asked(p, "currentCreamToClick: "))].name);
		Assert.DoesNotContain(p.Lines, l => l.Contains("Exception: "));
		p.Do("wait 1.2");
		// Pointing at the cherry, pressing, moving onto the cake and releasing drags the cherry,
		// which must leave a decoration clone behind.
		p.Do("point cherry");
		p.Do("down");
		p.Do("point cake");
		p.Do("wait 0.1");
		p.Do("up");
		p.Do("wait 0.1");
		Assert.NotNull(p.Find("cherryDecoration(Clone)"));
		p.Do("click ok");
		p.Do("wait 1.5");
		Assert.Equal("GOOD", p.Result);
	}
}
