/*
 * Plays scenes where a character moves on its own and the player steers it with the pointer or
 * with keys. Each test polls positions between short waits, and Lives counts live objects named
 * "life" to check how many lives were kept or lost.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class MovingGamesTests {

	static void Point(Player p, Vector3 at){
		p.Do(System.FormattableString.Invariant($"point {at.x} {at.y}"));
	}

	static int Lives(){
		return Player.Objects().Count(go => go.name == "life");
	}

	[Fact]
	public void ChaseTheBeeGameWins(){
		Player p = new Player("ChaseTheBeeGame");
		Vector3 face = p.Find("HorikTarget").transform.position;
		HashSet<GameObject> chased = new HashSet<GameObject>();
		while(p.Result == null && p.Time < 40){
			// The nearest bee not yet chased is followed with five pointer moves 0.08 apart, then
			// marked as chased.
			GameObject bee = Player.Objects().Where(go => go.name == "bee(Clone)" && !chased.Contains(go))
				.OrderBy(go => Vector3.Distance(go.transform.position, face)).FirstOrDefault();
			if(bee == null)
				p.Do("wait 0.1");
			else{
				for(int i = 0; i < 5; i++){
					Point(p, bee.transform.position);
					p.Do("wait 0.08");
				}
				chased.Add(bee);
			}
		}
		Assert.Equal("GOOD", p.Result);
		Assert.Equal(3, Lives());
	}

	static bool Obstacles(){
		return Object.FindObjectsOfType<MountainObstacle>().Length > 0;
	}

	[Fact]
	public void MountainGameWins(){
		Player p = new Player("MountainGame");
		// For each of three obstacles, Space is pressed only after one has appeared and all have
		// gone again.
		for(int i = 0; i < 3; i++){
			while(!Obstacles())
				p.Do("wait 0.1");
			while(Obstacles())
				p.Do("wait 0.1");
			p.Do("key Space");
		}
		p.Do("wait 3");
		Assert.Equal("GOOD", p.Result);
		Assert.Equal(3, Lives());
	}

	[Fact]
	public void MountainGameLosesLivesMovingIntoObstacles(){
		Player p = new Player("MountainGame");
		// Pressing Space at once must cost one or two lives within 2.5 seconds without ending the
		// game.
		p.Do("key Space");
		p.Do("wait 2.5");
		Assert.InRange(Lives(), 1, 2);
		Assert.Null(p.Result);
	}

	[Fact]
	public void JepuRuningWins(){
		Player p = new Player("JepuRuning");
		Transform horik = p.Find("horik").transform;
		float edge = p.Find("groundSegment").GetComponent<Collider2D>().bounds.max.x;
		// The jump is pressed once horik is within 1.5 of the ground segment's right edge.
		while(horik.position.x < edge - 1.5f)
			p.Do("wait 0.02");
		p.Do("key Space");
		p.Do("wait 40");
		Assert.Equal("GOOD", p.Result);
		Assert.Equal(3, Lives());
	}

	[Fact]
	public void JepuRuningLosesALifeInTheGap(){
		Player p = new Player("JepuRuning");
		// Without a jump, fourteen seconds leave two lives and horik between x 40 and 50.
		p.Do("wait 14");
		Assert.Equal(2, Lives());
		Assert.InRange(p.Find("horik").transform.position.x, 40, 50);
		Assert.Null(p.Result);
	}

	[Fact]
	public void BatDragonGameWins(){
		Player p = new Player("BatDragonGame");
		Transform horik = p.Find("horik").transform;
		HashSet<InvisibleObstacle> seen = new HashSet<InvisibleObstacle>();
		float lane = 0;
		while(p.Result == null && p.Time < 30){
			// Obstacles are remembered once seen with nonzero alpha, so one stays known even if
			// its alpha drops back to zero.
			seen.UnionWith(Object.FindObjectsOfType<InvisibleObstacle>().Where(o => o.spriteRenderer.color.a > 0));
			InvisibleObstacle next = seen.Where(o => o.transform.position.x > horik.position.x - 1).OrderBy(o => o.transform.position.x).FirstOrDefault();
			if(next != null)
				lane = next.transform.position.y > 0 ? -2.5f : 2.5f;
			// Horik only moves when it is more than 0.2 from the lane, by holding the arrow key
			// for 0.02 seconds.
			string key = lane < horik.position.y - 0.2f ? "DownArrow" : lane > horik.position.y + 0.2f ? "UpArrow" : null;
			if(key == null)
				p.Do("wait 0.04");
			else{
				p.Do("hold " + key);
				p.Do("wait 0.02");
				p.Do("release " + key);
			}
		}
		Assert.Equal("GOOD", p.Result);
		Assert.Equal(3, Lives());
	}

	[Fact]
	public void RocketHorikWins(){
		Player p = new Player("RocketHorik");
		Transform rocket = p.Find("horik").transform;
		float last = rocket.position.y;
		while(p.Result == null && p.Time < 20){
			p.Do("wait 0.04");
			// Space is pressed whenever the rocket has not risen since the last check.
			if(rocket.position.y <= last)
				p.Do("key Space");
			last = rocket.position.y;
		}
		Assert.Equal("GOOD", p.Result);
	}
}
