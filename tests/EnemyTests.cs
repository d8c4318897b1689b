using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class EnemyTests
{
	static Zennevo Z { get { return Level.Zennevo; } }
	static string Clip(tk2dAnimatedSprite s) { return s.anim.clips[s.clipId].name; }
	static bool Near(Vector3 a, Vector3 b, float d = .02f) { return (a - b).magnitude < d; }
	static bool Playing(string n) { return ((AudioSource[])UnityEngine.Object.FindObjectsOfType(typeof(AudioSource))).Any(s => s.clip.name == n && s.isPlaying); }

	// A sprite child with blank clips of the given names, each 0.5 s (6 frames at 12 fps) unless "name:frames".
	static tk2dAnimatedSprite Spr(GameObject o, string clips)
	{
		GameObject s = Scene.Object(o.name + " Sprite", o, o.transform.position);
		s.AddComponent<MeshRenderer>();
		var a = s.AddComponent<tk2dAnimatedSprite>();
		a.anim = Level.Library(clips.Split(' ').Select(c => c.Split(':')).Select(c => Level.Clip(c[0], c.Length > 1 ? int.Parse(c[1]) : 6, 12, false)).ToArray());
		return a;
	}

	static TriggerCollector Sight(GameObject o, float r)
	{
		var t = Scene.Object(o.name + " Sight", o, o.transform.position).AddComponent<TriggerCollector>();
		t.tags = new[] { "Player" };
		t.triggeredObject = o;
		t.triggerEnterMessage = "FoundPlayer";
		t.triggerExitMessage = "LostPlayer";
		t.collider.isTrigger = true;
		((SphereCollider)t.collider).radius = r;
		return t;
	}

	static GameObject Body(string name, Vector3 at)
	{
		GameObject o = Scene.Object(name, null, at);
		o.tag = "Enemy";
		SphereCollider c = o.AddComponent<SphereCollider>();
		c.isTrigger = true;
		c.radius = .1f;
		return o;
	}

	// The level with a frog (the enemies ask it for the warning) and the enemies' sounds.
	static Frog Build()
	{
		EdibleCollector.collectors = null;
		Level.Build();
		foreach (string n in "Mole Snore,Frog Drum,Sekko Chatter,Gardener Hut Footsteps,Gardener Bonsai".Split(','))
			Level.Sound(n, 1);
		Frog f = Scene.Object("Frog", null, new Vector3(3, 0, 3)).AddComponent<Frog>();
		f.sprite = Spr(f.gameObject, "idle eatFly01 eatFly02 eatFly03 turnToDrum picUpSticks startPlayDrum playDrum:3 stopPlayDrum putBackSticks turnFromDrum");
		return f;
	}

	static Mole Mole(Vector3 at, out MotionContext tunnel)
	{
		tunnel = Level.Context("Tunnel", new Vector3(0, -.3f, 1), new Vector3(6, .2f, 1), true, "underground");
		GameObject o = Body("Mole", at);
		o.AddComponent<Rigidbody>().useGravity = false;
		o.AddComponent<PathAgentComponent>().PathManager = tunnel.pathManager;
		o.AddComponent<PathNexusNavigationAgent>();
		Mole m = o.AddComponent<Mole>();
		m.agent = o.AddComponent<PathNexusSteeringAgent>();
		m.speed = 1;
		m.pursuitSpeed = 1.5f;
		m.sprite = Spr(o, "snorring sigh sleep walkLR walkUD eatTagi webSnare webLoop webFree");
		m.collector = Sight(o, .5f);
		m.undergroundNexus = Scene.Object("Nexus").transform;
		foreach (float x in new[] { -2f, 2f })
			Scene.Object("Roam", m.undergroundNexus.gameObject, new Vector3(x, at.y, at.z));
		return m;
	}

	static Gardener Gardener(Vector3 door, float hutTime, params Vector3[] nodes)
	{
		GameObject o = Body("Gardener", door);
		o.AddComponent<Rigidbody>().useGravity = false;
		o.AddComponent<PathAgentComponent>().PathManager = Level.World.pathManager;
		o.AddComponent<SteeringAgentComponent>();
		Gardener g = o.AddComponent<Gardener>();
		g.sprite = Spr(o, "walk idle attack01 attack02 attack03 attackRelax recNorm recRebound sway gatheringBush gatheringTree gatheringBasket");
		g.north = g.northEast = g.east = g.southEast = g.south = g.southWest = g.west = g.northWest = g.sprite.anim;
		Sight(o, .3f);
		g.houseNode = Scene.Object("Door", null, door);
		g.spawnPosition = g.houseNode.transform;
		g.hut = Scene.Object("Hut", null, door + Vector3.forward * .2f).AddComponent<GardenerHut>();
		g.hutTargetPoint = g.hut.transform.position;
		g.minHutTime = g.maxHutTime = hutTime;
		g.patrolNodes = nodes.Select(p =>
		{
			GameObject n = Scene.Object("Node", null, p);
			n.AddComponent<EdibleCollector>().edibleContainers = new[] { n };
			Level.AddFood(p, 1, .1f, n);
			return n;
		}).ToArray();
		return g;
	}

	static Sekko Sekko(Vector3 p0, Vector3 p1)
	{
		GameObject o = Body("Sekko", p0);
		Sekko s = o.AddComponent<Sekko>();
		s.pirches = new[] { p0, p1 };
		s.sprite = Spr(o, "flight eatTagi attackFail moveHeadSide idle aigrette headUp02 openWings holdWingsOpen closeWings");
		return s;
	}

	static Matsuraru Fish(out MotionContext pond)
	{
		pond = Level.Context("Pond", new Vector3(0, -1, 1), new Vector3(5, 1, 1), false, "underwater");
		GameObject o = Body("Fish", new Vector3(0, -1, 1));
		Matsuraru m = o.AddComponent<Matsuraru>();
		m.sprite = Spr(o, "swimFast turn eatZennevo stirring");
		m.minY = -1.4f; m.maxY = -.6f; m.z = 1;
		m.highMinX = -2; m.lowMinX = -1.6f; m.highMaxX = 2; m.lowMaxX = 1.6f;
		m.speed = 1; m.pursuitSpeed = 1.5f;
		Sight(o, .4f);
		return m;
	}

	[Fact] // Job 25: the mole sleeps snoring, roams to the far side of the nexus facing its way, chases an underground player and bites.
	public void Job25_MoleSleepsRoamsChasesAndBites()
	{
		Scene.Reset();
		Build();
		Z.transform.position = new Vector3(-1, 0, 3);
		MotionContext tunnel;
		Mole m = Mole(new Vector3(-1.5f, -.3f, 1), out tunnel);
		Scene.Wake();
		Scene.Run(2);
		Assert.Equal("snorring", Clip(m.sprite));
		Assert.False(Playing("Mole Snore"));
		Scene.Run(2);
		Assert.True(Playing("Mole Snore"));
		Assert.True(Near(m.transform.position, new Vector3(-1.5f, -.3f, 1)));
		Assert.True(Scene.Until(() => m.transform.position.x > 0));
		Assert.Equal("walkLR", Clip(m.sprite));
		Assert.True(m.sprite.scale.x < 0);
		Assert.True(Scene.Until(() => Near(m.transform.position, new Vector3(2, -.3f, 1))));
		Z.context = tunnel;
		Z.transform.position = new Vector3(1, -.3f, 1);
		Assert.True(Scene.Until(() => Z.Lives == 1));
		Assert.Equal("eatTagi", Clip(m.sprite));
	}

	[Fact] // Job 26: with the gardener in his hut the bird waits out its timer and the frog's warning, swoops onto the player, faces it, eats it and flies to the other perch.
	public void Job26_SekkoSwoopsOntoPlayerAndEatsIt()
	{
		Scene.Reset();
		Frog f = Build();
		Vector3 p0 = new Vector3(-3, 1.5f, -.5f), p1 = new Vector3(2, 1.5f, -1), end = Z.transform.position + Vector3.up * .1f;
		Gardener(new Vector3(3, 0, 2), 100, new Vector3(3, 0, 3));
		Sekko s = Sekko(p0, p1);
		Scene.Wake();
		Scene.Run(19);
		Assert.Equal(p0, s.transform.position);
		Assert.True(Scene.Until(() => Clip(f.sprite) == "turnToDrum", 4));
		Scene.Run(3.5f);
		Assert.Equal(p0, s.transform.position);
		Assert.True(Scene.Until(() => Clip(s.sprite) == "flight", 1));
		Z.transform.position += Vector3.left * .06f;
		Assert.True(Scene.Until(() => Clip(s.sprite) == "eatTagi"));
		Assert.True(Near(s.transform.position, end));
		Assert.True(s.sprite.scale.x > 0);
		Assert.True(Scene.Until(() => Z.Lives == 1, 1));
		Assert.True(Scene.Until(() => Near(s.transform.position, p1)));
	}

	[Fact] // Job 27: the fish swims to one edge facing its way, turns, swims to the other, then pursues an underwater player and eats it.
	public void Job27_MatsuraruSwimsEdgeToEdgeAndEatsUnderwaterPlayer()
	{
		Scene.Reset();
		Build();
		MotionContext pond;
		Matsuraru m = Fish(out pond);
		Scene.Wake();
		Scene.Run(.5f);
		Assert.True(m.transform.position.x < -.3f && m.sprite.scale.x > 0);
		Assert.True(Scene.Until(() => Clip(m.sprite) == "turn", 3));
		Assert.True(m.transform.position.x < -1.5f);
		Assert.True(Scene.Until(() => m.transform.position.x > 0, 5));
		Assert.True(m.sprite.scale.x < 0 && Clip(m.sprite) == "swimFast");
		Assert.True(Scene.Until(() => Clip(m.sprite) == "turn", 3));
		Assert.True(m.transform.position.x > 1.5f);
		Z.context = pond;
		Z.transform.position = m.transform.position + new Vector3(-.6f, 0, .3f);
		Assert.True(Scene.Until(() => Z.Lives == 1, 3));
		Assert.Equal("eatZennevo", Clip(m.sprite));
	}

	[Fact] // Job 28: the gardener goes into his hut, comes out after the frog's warning, gathers from the food nodes and goes home with a full basket.
	public void Job28_GardenerLeavesHutGathersAndGoesHome()
	{
		Scene.Reset();
		Frog f = Build();
		Vector3 door = new Vector3(2, 0, 2);
		Gardener g = Gardener(door, 1, new Vector3(3, 0, 2), new Vector3(3, 0, 3), new Vector3(2, 0, 3));
		g.east = Level.Library(g.sprite.anim.clips);
		Scene.Wake();
		Assert.True(Scene.Until(() => g.InHut && !g.sprite.renderer.enabled, 2));
		Assert.True(Scene.Until(() => Clip(f.sprite) == "turnToDrum", 3));
		Assert.True(g.InHut);
		Assert.True(Scene.Until(() => !g.InHut, 6));
		Assert.True(g.sprite.renderer.enabled);
		Assert.True(Scene.Until(() => g.transform.position.x > 2.3f, 3));
		Assert.Same(g.east, g.sprite.anim);
		Assert.True(Scene.Until(() => !Level.Food[2].gameObject.active));
		Assert.True(Near(g.transform.position, g.patrolNodes[0].transform.position));
		Assert.True(Scene.Until(() => !Level.Food[3].gameObject.active));
		Assert.True(Scene.Until(() => g.InHut));
		Assert.True(Near(g.transform.position, door));
		Assert.True(Level.Food[4].gameObject.active);
	}

	[Fact] // Job 29: the frog's drum warning steps through its clips, each waited for its length, the drum three times.
	public void Job29_FrogDrumWarningWaitsEachClip()
	{
		Scene.Reset();
		Frog f = Build();
		Scene.Wake();
		Scene.Run(.1f);
		Assert.True(Scene.Until(() => Clip(f.sprite) == "idle"));
		Assert.Equal(4f, Frog.DangerApproaching());
		var seen = ".25 turnToDrum .5 picUpSticks .5 startPlayDrum .35 playDrum .5 playDrum .4 stopPlayDrum .5 putBackSticks .5 turnFromDrum .5 eatFly".Split(' ');
		for (int i = 0; i < seen.Length; i += 2)
		{
			Scene.Run(float.Parse(seen[i], System.Globalization.CultureInfo.InvariantCulture));
			Assert.StartsWith(seen[i + 1], Clip(f.sprite));
		}
	}

	[Fact] // Job 30: collectors register while enabled; Consume eats one item at a time until none is Consumable.
	public void Job30_EdibleCollectorConsumesOneItemAtATime()
	{
		Scene.Reset();
		Build();
		Scene.Run(.5f);
		EdibleCollector c = Level.Collector;
		Assert.Contains(c, EdibleCollector.collectors);
		Assert.True(c.Consumable());
		Assert.True(c.Consume());
		Assert.False(Level.Food[0].gameObject.active);
		Assert.True(Level.Food[1].gameObject.active);
		Assert.Equal(3f, EdibleContext.RemainingFoodEnergy);
		c.Consume();
		Assert.False(c.Consumable());
		c.enabled = false;
		Assert.DoesNotContain(c, EdibleCollector.collectors);
	}

	[Fact] // Job 25 rules: the mole chasing a reachable player stops for a scream, and a web during its bite's wind-up snares it in place for 5 s before it goes on; when the player walks out of reach it roams on.
	public void Mole_ScreamStunsAndWebSnaresInPlace()
	{
		Scene.Reset();
		Build();
		MotionContext tunnel;
		Mole m = Mole(new Vector3(-1.5f, -.3f, 1), out tunnel);
		Scene.Wake();
		Func<float> d = () => (m.transform.position - Z.transform.position).magnitude;
		Assert.True(Scene.Until(() => d() < 1.2f, 12));
		Z.Energy = 4;
		Scene.Press(KeyCode.Space);
		Scene.Run(.2f);
		Vector3 at = m.transform.position;
		Scene.Run(6);
		Assert.Equal(at, m.transform.position);
		Z.context = tunnel;
		Assert.True(Scene.Until(() => m.agent.m_maxSpeed == 0, 2));
		Z.Energy = 1;
		Scene.Press(KeyCode.W);
		Z.context = Level.World;
		Assert.Equal(m.speed, m.agent.m_maxSpeed);
		Assert.Equal("webSnare", Clip(m.sprite));
		at = m.transform.position;
		Scene.Run(1.5f);
		Scene.Click(Level.Camera, new Vector3(-1, 0, 3));
		Scene.Run(3.5f);
		Assert.Equal("webLoop", Clip(m.sprite));
		Assert.Equal(at, m.transform.position);
		Assert.True(Scene.Until(() => d() < .05f, 4));
		Assert.True(Scene.Until(() => Near(m.transform.position, new Vector3(2, -.3f, 1)), 6));
	}

	[Fact] // Job 26 rules: a tree-bound player is attacked after 5 s (not 10); with the gardener out of his hut the bird holds off a round; a missed swoop fails and flies to the other perch.
	public void Sekko_AttackTimerHutRuleAndMiss()
	{
		Frog f = null;
		Sekko s = null;
		Vector3 p0 = new Vector3(-3, 1.5f, -.5f), p1 = new Vector3(2, 1.5f, -.5f);
		Action<float> setup = away =>
		{
			Scene.Reset();
			f = Build();
			Gardener(new Vector3(3, 0, 2), 100, new Vector3(3, 0, 3)).transform.position += Vector3.right * away;
			s = Sekko(p0, p1);
			Scene.Wake();
		};
		setup(0);
		Z.context = Level.Context("Tree", new Vector3(-1, 1, -.5f), Vector3.one, false, "tree");
		Assert.True(Scene.Until(() => Clip(f.sprite) == "turnToDrum", 18));
		Assert.InRange(Time.time, 14.9f, 17.5f);
		setup(21);
		Assert.True(Scene.Until(() => Clip(f.sprite) == "turnToDrum", 34));
		Assert.InRange(Time.time, 29.9f, 32.5f);
		Assert.True(Scene.Until(() => Clip(s.sprite) == "flight", 5));
		Z.transform.position += Vector3.left;
		Assert.True(Scene.Until(() => Clip(s.sprite) == "attackFail", 3));
		Assert.Equal(2, Z.Lives);
		Assert.True(Scene.Until(() => Near(s.transform.position, p1)));
	}

	[Fact] // Job 27 rules: a player who leaves the water within the bite's delay is spared; a scream leaves the fish stirring in place.
	public void Matsuraru_SparesLostPlayerAndStunsInPlace()
	{
		Scene.Reset();
		Build();
		MotionContext pond;
		Matsuraru m = Fish(out pond);
		Scene.Wake();
		Scene.Run(.5f);
		Z.context = pond;
		Z.transform.position = m.transform.position + Vector3.left * .1f;
		Scene.Run(.2f);
		Z.context = Level.World;
		Z.transform.position = new Vector3(-1, 0, -.5f);
		Scene.Run(1);
		Assert.Equal(2, Z.Lives);
		Z.Energy = 4;
		Scene.Press(KeyCode.Space);
		Scene.Run(.2f);
		Vector3 at = m.transform.position;
		Assert.Equal("stirring", Clip(m.sprite));
		Scene.Run(6);
		Assert.Equal(at, m.transform.position);
	}

	[Fact] // Job 28 rules: a scream stops the walking gardener; a player in reach is struck after the wind-up (attack02 × 2/1.5 at Normal); one who steps away during the strike makes him miss into a rebound; with his own nodes empty he goes home and stays in, whatever food lies elsewhere.
	public void Gardener_StunStrikeAndMiss()
	{
		Scene.Reset();
		Build();
		Gardener g = Gardener(new Vector3(1, 0, 1), .1f, new Vector3(1, 0, 5));
		Scene.Wake();
		Assert.True(Scene.Until(() => !g.InHut && g.transform.position.z > 1.5f, 8));
		Z.Energy = 4;
		Scene.Press(KeyCode.Space);
		Scene.Run(.2f);
		Assert.Equal("sway", Clip(g.sprite));
		Vector3 at = g.transform.position;
		Scene.Run(6);
		Assert.Equal(at, g.transform.position);
		Assert.True(Scene.Until(() => g.transform.position.z > at.z + .2f, 2));
		Z.transform.position = g.transform.position + Vector3.right * .2f;
		Scene.Run(1.1f);
		Assert.Equal("attack02", Clip(g.sprite));
		Assert.True(Scene.Until(() => Z.Lives == 1, .8f));
		Scene.Run(3);
		Z.transform.position = g.transform.position + Vector3.right * .2f;
		Scene.Run(1.3f);
		Assert.Equal("attack03", Clip(g.sprite));
		Z.transform.position = new Vector3(-1, 0, -.5f);
		Assert.True(Scene.Until(() => Clip(g.sprite) == "recRebound", 1));
		Assert.Equal(1, Z.Lives);
		// His one node emptied while the level's own bush still holds food: he goes home and stays in.
		Assert.True(Scene.Until(() => g.InHut && !g.sprite.renderer.enabled, 15));
		Assert.False(g.patrolNodes[0].GetComponent<EdibleCollector>().Consumable());
		Assert.True(Level.Collector.Consumable());
		Assert.False(Scene.Until(() => !g.InHut || g.sprite.renderer.enabled, 12));
	}

	[Fact] // Job 28 rules: on his first walk home, before any patrol node is set, a scream stuns him and a player in reach is attacked; one who steps off is chased 1.5 s, then he gives up and goes in.
	public void Gardener_FirstWalkHome()
	{
		Scene.Reset();
		Build();
		Gardener g = Gardener(new Vector3(2, 0, 2), 100, new Vector3(2, 0, 4));
		g.transform.position += Vector3.left * 3;
		Scene.Wake();
		Scene.Run(.5f);
		Z.Energy = 4;
		Scene.Press(KeyCode.Space);
		Scene.Run(.2f);
		Assert.Equal("sway", Clip(g.sprite));
		Assert.True(Scene.Until(() => g.transform.position.x > 0, 10));
		Z.transform.position = g.transform.position + Vector3.right * .2f;
		Assert.True(Scene.Until(() => Clip(g.sprite) == "attack01", .2f));
		Z.transform.position = new Vector3(1, 0, -1.5f);
		Assert.True(Scene.Until(() => g.InHut, 10));
		Assert.Equal(2, Z.Lives);
	}

	[Fact] // Job 29 rule: a warning asked for while the frog eats a fly drums on past the fly clip's end; one asked for while it drums is refused (-1) and leaves the drumming alone; once it is done the warning is given again.
	public void Frog_RefusesWarningWhileDrumming()
	{
		Scene.Reset();
		Frog f = Build();
		Scene.Wake();
		Scene.Run(.1f);
		Frog.DangerApproaching();
		Scene.Run(.45f);
		Assert.Equal("turnToDrum", Clip(f.sprite));
		Scene.Run(.75f);
		Assert.Equal(-1f, Frog.DangerApproaching());
		Assert.Equal("startPlayDrum", Clip(f.sprite));
		Scene.Run(2.6f);
		Assert.Equal(4f, Frog.DangerApproaching());
		Assert.Equal("turnToDrum", Clip(f.sprite));
	}
}
