// Jobs 14-24: the player (Zennevo) in the example level, driven by frames, clicks and keys.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayerTests
{
	static Zennevo Z { get { return Level.Zennevo; } }
	static void Click(Vector3 world) { Scene.Click(Level.Camera, world); }
	static bool Near(Vector3 a, Vector3 b, float d = 0.16f) { return Vector3.Distance(a, b) < d; }
	static string Clip(tk2dAnimatedSprite s) { return s.anim.clips[s.clipId].name; }
	static bool Loaded(string level, float s) { return Scene.Until(() => Application.loadedLevelName == level, s); }

	static void Begin(GameController.Difficulty d = GameController.Difficulty.Normal, int level = 1)
	{
		Scene.Reset();
		GameController.difficulty = d;
		GameController.level = level;
		Level.Build();
	}

	static Mole Mole(Vector3 p)
	{
		if (!Level.Sounds.sounds.Any(s => s.name == "Mole Snore")) Level.Sound("Mole Snore", 1);
		GameObject go = Scene.Object("Mole", null, p), s = Scene.Object("Mole Sprite", go, p), n = Scene.Object("Nexus");
		Scene.Object("Tunnel", n, new Vector3(-2, -2, 0));
		go.tag = "Enemy";
		go.AddComponent<Rigidbody>().useGravity = false;
		go.AddComponent<SphereCollider>().isTrigger = true;
		go.AddComponent<PathAgentComponent>();
		go.AddComponent<PathNexusNavigationAgent>();
		Mole m = go.AddComponent<Mole>();
		m.agent = go.AddComponent<PathNexusSteeringAgent>();
		m.collector = go.AddComponent<TriggerCollector>();
		m.undergroundNexus = n.transform;
		s.AddComponent<MeshRenderer>();
		m.sprite = s.AddComponent<tk2dAnimatedSprite>();
		m.sprite.anim = Level.Library("snorring sleep webSnare webLoop webFree sigh walkLR walkUD".Split(' ').Select(c => Level.Clip(c, 6, 12)).ToArray());
		Scene.Wake();
		return m;
	}

	// A bush to hide in: hide point on the ground below its centre, one entrance 0.4 to the right.
	static HidingContext Spot(Vector3 p)
	{
		Level.Sound("Tag Tremble", 1);
		GameObject go = Scene.Object("Hiding Spot", null, p);
		go.AddComponent<BoxCollider>().size = new Vector3(0.4f, 0.4f, 0.4f);
		HidingContext h = go.AddComponent<HidingContext>();
		h.hidePoint = new Vector3(0, -p.y, 0);
		h.hideEntrances = new[] { new Vector3(0.4f, 0, 0) };
		h.sprite = go.AddComponent<tk2dSprite>();
		Scene.Wake();
		return h;
	}

	static void Hide(HidingContext h)
	{
		Click(h.transform.position);
		Click(h.transform.position);
		Assert.True(Scene.Until(() => Z.Hidden));
	}

	static WarpContext Warp(Vector3 p, string state, MotionContext target)
	{
		GameObject go = Scene.Object("Warp", null, p);
		SphereCollider c = go.AddComponent<SphereCollider>();
		c.radius = 0.15f;
		c.isTrigger = true;
		WarpContext w = go.AddComponent<WarpContext>();
		w.validContextState = state;
		w.targetContext = target;
		Scene.Wake();
		return w;
	}

	[Fact] // Job 14: a click walks to the goal; a pond is entered through its interchange point (blue tint, water sound)
	public void Job14_ClickToMove()
	{
		Begin();
		MotionContext pond = Level.Context("Pond", new Vector3(1, 0, -1.5f), new Vector3(1, 0.2f, 1), false, "underwater");
		pond.interchangePoints = new[] { new Vector3(-0.5f, 0, 0) };
		Level.Sound("Tag Enter Water", 1);
		Scene.Run(0.2f);
		Vector3 goal = new Vector3(0, 0, -1);
		Click(goal);
		Assert.True(Scene.Until(() => Near(Z.transform.position, goal, 0.01f)));
		Assert.Same(Level.World, Z.context);
		Click(new Vector3(1, 0.1f, -1.5f));
		Assert.True(Scene.Until(() => Z.context == pond));
		Assert.True(Near(Z.transform.position, new Vector3(0.5f, 0, -1.5f)));
		Assert.Equal(new Color(0.5f, 0.7f, 1), Z.sprite.color);
		Assert.NotNull(GameObject.Find("Tag Enter Water"));
		Assert.True(Scene.Until(() => Near(Z.transform.position, new Vector3(1, 0.1f, -1.5f))));
	}

	[Fact] // Job 15: a click on food walks there and eats: energy, removal, food left, sun, teen
	public void Job15_Eat()
	{
		Begin();
		Scene.Run(0.2f);
		EdibleContext food = Level.Food[0];
		Assert.Equal(6, EdibleContext.RemainingFoodEnergy);
		Click(food.collider.bounds.center);
		Assert.True(Scene.Until(() => Z.Energy > 0));
		Scene.Run(0.1f);
		Assert.Equal(3, Z.Energy);
		Assert.False(food.gameObject.active);
		Assert.Equal(3, EdibleContext.RemainingFoodEnergy);
		Assert.Equal(0.6f, Level.Sun.Energy, 4);
		Assert.Equal("teen", Z.characterPrefix);
		Assert.Same(Z.teen, Z.sprite.anim);
	}

	[Fact] // Job 16: a double-click hides (spot fades, no attack); a click elsewhere walks out
	public void Job16_Hide()
	{
		Begin();
		HidingContext h = Spot(new Vector3(0.5f, 0.2f, -0.5f));
		Scene.Run(0.2f);
		Hide(h);
		Assert.True(Near(Z.transform.position, h.HidePoint, 0.1f));
		Assert.False(Z.CanBeAttacked);
		Scene.Run(0.4f);
		Assert.Equal(0.5f, h.sprite.color.a, 3);
		Assert.Equal("tremble", Clip(Z.sprite));
		Vector3 goal = new Vector3(-1, 0, 0.5f);
		Click(goal);
		Assert.False(Z.Hidden);
		Assert.True(Scene.Until(() => Near(Z.transform.position, goal)));
		Assert.Equal(1, h.sprite.color.a, 3);
		Assert.True(Z.CanBeAttacked);
	}

	[Fact] // Job 17: a click on a warp hole walks in, hides, comes out of the target hole in its context
	public void Job17_Warp()
	{
		Begin();
		MotionContext burrow = Level.Context("Burrow", new Vector3(1, -2.5f, -1), new Vector3(3, 1, 3), true, "underground");
		WarpContext a = Warp(new Vector3(1, 0.1f, -1), "", burrow), b = Warp(new Vector3(1, -2, -1), "underground", Level.World);
		a.warpTarget = b;
		b.warpTarget = a;
		Scene.Run(0.2f);
		Click(a.transform.position);
		Assert.True(Scene.Until(() => Z.warping));
		Assert.True(Scene.Until(() => !Z.sprite.renderer.enabled, 1));
		Assert.True(Scene.Until(() => !Z.warping, 3));
		Assert.Same(burrow, Z.context);
		Assert.True(Z.Underground);
		Assert.True(Near(Z.transform.position, b.transform.position, 0.2f));
		Assert.True(Z.sprite.renderer.enabled);
		Assert.Equal(0.025f, Z.sprite.transform.localPosition.y, 4);
		Assert.True(Z.GetComponent<PathNexusSteeringAgent>().enabled);
		Assert.False(Zennevo.ControlLocked);
	}

	[Fact] // Job 18: the Scream key costs 4 energy, stuns every enemy, cooldown icon until 60 s after start
	public void Job18_Scream()
	{
		Begin();
		Mole m = Mole(new Vector3(2, 0, 2));
		Scene.Run(0.2f);
		Z.Energy = 4;
		Scene.Press(KeyCode.S);
		Assert.Equal(0, Z.Energy);
		Assert.Equal(2, GameObject.Find("Tag Scream").GetComponent<AudioSource>().clip.length, 3);
		Assert.Equal("teenScreamCooldown", Z.screamButton.icon.spriteName);
		Assert.True(Scene.Until(() => Clip(m.sprite) == "sleep", 0.5f));
		Scene.Run(57);
		Assert.Equal("teenScreamCooldown", Z.screamButton.icon.spriteName);
		Scene.Run(3);
		Assert.Equal("teenScream", Z.screamButton.icon.spriteName);
	}

	[Fact] // Job 19: the Web key webs every mole in reach (1 energy, cooldown); with none, in a tree, descends to the ground
	public void Job19_Web()
	{
		Begin();
		Vector3 p = Z.transform.position;
		Mole a = Mole(p + new Vector3(0.3f, 0, 0)), b = Mole(p + new Vector3(-0.3f, 0, 0.2f));
		MotionContext tree = Level.Context("Tree", new Vector3(2, 0.5f, -1), new Vector3(0.4f, 1, 0.4f), false, "tree");
		Scene.Run(0.3f);
		Z.Energy = 3;
		Scene.Press(KeyCode.W);
		Assert.Equal(2, Z.Energy);
		Assert.Equal("webCooldown", Z.webButton.icon.spriteName);
		Assert.StartsWith("web", Clip(a.sprite));
		Assert.StartsWith("web", Clip(b.sprite));
		Assert.True(Z.accessory.renderer.enabled);
		Z.SetContext(tree);
		Z.SetPosition(new Vector3(2, 1, -1));
		Scene.Run(2.6f);
		Assert.Equal("web", Z.webButton.icon.spriteName);
		Scene.Press(KeyCode.W);
		Assert.Equal(1, Z.Energy);
		Assert.True(Scene.Until(() => Z.context == Level.World, 3));
		Assert.True(Near(Z.transform.position, new Vector3(2, 0, -1), 0.01f));
		Assert.False(Z.GetComponent<LineRenderer>().enabled);
	}

	[Fact] // Job 20: Kill takes a life (icons tween), respawns blinking; at no lives the ghost plays and the lose screen loads
	public void Job20_LivesAndDeath()
	{
		Begin();
		Scene.Run(1.2f);
		GameObject[] icons = Z.livesIcons;
		Assert.Equal(2, Z.Lives);
		Assert.Equal(Vector3.one, icons[1].transform.localScale);
		Assert.Equal(Vector3.zero, icons[2].transform.localScale);
		Vector3 spawn = Z.transform.position;
		Z.SetPosition(spawn + Vector3.right);
		Z.SendMessage("Kill");
		Assert.True(Scene.Until(() => Z.Lives == 1, 1));
		Assert.True(Near(Z.transform.position, spawn, 0.01f));
		Assert.False(Z.CanBeAttacked);
		Scene.Run(0.5f);
		Assert.True(icons[1].transform.localScale.x > 0 && icons[1].transform.localScale.x < 1);
		Scene.Run(0.6f);
		Assert.Equal(Vector3.zero, icons[1].transform.localScale);
		Assert.True(Scene.Until(() => Z.CanBeAttacked, 3));
		Z.SendMessage("Kill");
		Assert.True(Scene.Until(() => Z.GameOver && Z.accessory.renderer.enabled, 1));
		Assert.Equal(0, Z.Lives);
		Assert.True(Loaded("loseScreen_load", 10));
	}

	[Fact] // Job 21: full energy on level 3 walks to the endgame spot, cocoons, loads the outro; on level 1 raises the level once, however often full energy is set, and reloads after the fade
	public void Job21_LevelComplete()
	{
		Begin(GameController.Difficulty.Normal, 3);
		Scene.Run(0.2f);
		Z.Energy = Z.maxEnergy;
		Assert.True(Scene.Until(() => Clip(Z.sprite) == "cocoon", 10));
		Assert.True(Near(Z.transform.position, Z.endgameLocation.position, 0.5f));
		Assert.True(Loaded("outro_load", 5));
		Assert.True(GameController.gameWon);
		Begin();
		Scene.Run(0.2f);
		Z.Energy = Z.maxEnergy;
		Z.Energy = Z.maxEnergy;
		Assert.False(Scene.Until(() => Level.Zennevo == null, 1));
		Assert.True(Scene.Until(() => Level.Zennevo == null, 3));
		Assert.Equal(2, GameController.level);
		Assert.False(GameController.gameWon);
	}

	[Fact] // Job 22: when the food left can't reach the goal, the bubble shows, then it sighs, walks off and loses
	public void Job22_OutOfFood()
	{
		Begin();
		Scene.Run(0.2f);
		Level.Collector.Consume();
		Assert.Equal(3, EdibleContext.RemainingFoodEnergy);
		Assert.True(Scene.Until(() => Z.bubble.gameObject.active, 3));
		Scene.Run(0.1f);
		Assert.Equal(0, Time.timeScale);
		Scene.Click(new Vector3(10, 10, 0));
		Assert.False(Z.bubble.gameObject.active);
		Assert.Equal(1, Time.timeScale);
		Assert.True(Scene.Until(() => Clip(Z.sprite) == "sigh", 3));
		Assert.True(Scene.Until(() => Near(Z.transform.position, new Vector3(-2.6f, 0, 4)), 20));
		Assert.True(Loaded("loseScreen_load", 3));
	}

	[Fact] // Job 23: the goal is 80 % of the food rounded up (6 -> 5), 70 % on Hard (43 -> 31)
	public void Job23_MaxEnergy()
	{
		Begin();
		Scene.Run(0.2f);
		Assert.Equal(5, Z.maxEnergy);
		Begin(GameController.Difficulty.Hard);
		Level.AddFood(new Vector3(0, 0, 2), 1, 37);
		Scene.Run(0.2f);
		Assert.Equal(31, Z.maxEnergy);
	}

	[Fact] // Job 24: without a save the wake stores the defaults; a saved binding is kept and wins over the default
	public void Job24_InputBindings()
	{
		Begin();
		Assert.Equal("Scream:115-32\nWeb:119-306\n", PlayerPrefs.GetString("GameControls"));
		Scene.Reset();
		PlayerPrefs.SetString("GameControls", "Scream:97-0\n");
		Level.Build();
		Scene.Run(0.2f);
		Assert.Equal("Scream:97-0\n", PlayerPrefs.GetString("GameControls"));
		Assert.Equal(KeyCode.W, Zennevo.tagiInput["Web"].code);
		Z.Energy = 4;
		Scene.Press(KeyCode.S);
		Assert.Equal(4, Z.Energy);
		Scene.Press(KeyCode.A);
		Assert.Equal(0, Z.Energy);
	}

	[Fact] // Fault: a tree of ten one-bite leaves counts each bite once (7 leaves left after 3 bites)
	public void Fault_TreeBitesCountedOnce()
	{
		Begin();
		EdibleContext tree = Level.AddFood(new Vector3(0, 0, -1.5f));
		tree.eatThis = false;
		tree.edibles = Enumerable.Range(0, 10).Select(i => Level.AddFood(new Vector3(0, 0.3f + 0.05f * i, -1.5f), 1, 1, tree.gameObject)).ToArray();
		foreach (EdibleContext leaf in tree.edibles) leaf.directlyEdible = false;
		Scene.Run(0.2f);
		Assert.Equal(16, EdibleContext.RemainingFoodEnergy);
		for (int i = 1; i <= 3; i++)
		{
			Click(tree.collider.bounds.center);
			Assert.True(Scene.Until(() => Z.Energy == i && !Z.eating));
		}
		Assert.Equal(7, tree.edibles.Count(l => l.gameObject.active));
		Assert.Equal(13, EdibleContext.RemainingFoodEnergy);
		Assert.True(tree.gameObject.active);
	}

	[Fact] // Fault: a context is out of reach unless it auto-switches from a non-exclusive one or an enabled interchange links them
	public void Fault_ContextReach()
	{
		Begin();
		MotionContext ledge = Level.Context("Ledge", new Vector3(1, 0, -1.5f), new Vector3(0.6f, 0.2f, 0.6f));
		ledge.autoSwitch = false;
		Scene.Run(0.2f);
		Vector3 top = new Vector3(1, 0.1f, -1.5f);
		Click(new Vector3(3, 0, 2));
		Click(top);
		Vector3 p = Z.transform.position;
		Scene.Run(1);
		Assert.True(Near(Z.transform.position, p, 0.001f));
		ContextInterchange link = Scene.Object("Link").AddComponent<ContextInterchange>();
		link.contextA = Level.World;
		link.contextB = ledge;
		Scene.Wake();
		Click(top);
		Assert.True(Scene.Until(() => Z.context == ledge && Near(Z.transform.position, top, 0.001f)));
		ledge.exclusive = true;
		link.enabled = false;
		p = Z.transform.position;
		Click(new Vector3(-1, 0, 0));
		Scene.Run(1);
		Assert.True(Near(Z.transform.position, p, 0.001f));
		Assert.Same(ledge, Z.context);
	}

	[Fact] // Fault: clearing waypoints keeps the indelible exit, so a held click still walks out through the entrance
	public void Fault_IndelibleExitWaypoint()
	{
		Begin();
		HidingContext h = Spot(new Vector3(0.5f, 0.2f, -0.5f));
		Scene.Run(0.2f);
		Hide(h);
		Input.mousePosition = Scene.ScreenPoint(Level.Camera, new Vector3(-1, 0, 0.5f));
		Input.SetMouseButton(0, true);
		Scene.Run(0.1f);
		Input.SetMouseButton(0, false);
		Assert.True(Z.waypoint.Indelible);
		Assert.True(Near(Z.waypoint.position, h.NearestEntrance(Vector3.zero), 0.001f));
		Assert.True(Scene.Until(() => Near(Z.transform.position, new Vector3(0.9f, 0, -0.5f), 0.11f), 3));
	}

	[Fact] // Fault: the binding parse skips lines without one colon, reads a missing alternate as None, and throws on a bad number
	public void Fault_TagiInputParse()
	{
		Scene.Reset();
		PlayerPrefs.SetString("GameControls", "Scream:97-98\nno colon\na:b:c\nWeb:119\n");
		Zennevo.InputDeserialize();
		Assert.Equal(new[] { "Scream", "Web" }, Zennevo.tagiInput.Keys.ToArray());
		Assert.Equal(KeyCode.A, Zennevo.tagiInput["Scream"].code);
		Assert.Equal((KeyCode)98, Zennevo.tagiInput["Scream"].codeAlt);
		Assert.Equal(KeyCode.None, Zennevo.tagiInput["Web"].codeAlt);
		Zennevo.InputSerialize();
		Assert.Equal("Scream:97-98\nWeb:119-0\n", PlayerPrefs.GetString("GameControls"));
		PlayerPrefs.SetString("GameControls", "Web:x-1");
		Assert.Throws<FormatException>(() => Zennevo.InputDeserialize());
	}

	[Fact] // Fault: lives by difficulty (Easy 3, Hard 1), a pearl adds one, none shows at 5, lives clamp to 0..5 and 0 is game over
	public void Fault_Lives()
	{
		Begin(GameController.Difficulty.Easy);
		Scene.Run(0.2f);
		Assert.Equal(3, Z.Lives);
		Level.Sound("Pearl Appears", 1);
		Level.Sound("Pearl Collected", 1);
		Func<Vector3, GameObject> pearl = p =>
		{
			GameObject go = Scene.Object("Pearl", null, p);
			go.AddComponent<MeshRenderer>();
			go.AddComponent<tk2dSprite>();
			go.AddComponent<SphereCollider>().isTrigger = true;
			go.AddComponent<ExtraLife>();
			Scene.Wake();
			Scene.Run(0.2f);
			return go;
		};
		Assert.False(pearl(Z.transform.position).renderer.enabled);
		Assert.Equal(4, Z.Lives);
		Z.Lives = 9;
		Assert.Equal(5, Z.Lives);
		Assert.False(pearl(Z.transform.position + Vector3.right).renderer.enabled);
		Z.Lives = -2;
		Assert.Equal(0, Z.Lives);
		Assert.True(Z.GameOver);
		Begin(GameController.Difficulty.Hard);
		Scene.Run(0.2f);
		Assert.Equal(1, Z.Lives);
	}

	[Fact] // Fault: a scream is refused below 4 energy and during its cooldown
	public void Fault_ScreamRefused()
	{
		Begin();
		Scene.Run(0.2f);
		Z.Energy = 3;
		Scene.Press(KeyCode.S);
		Assert.Equal(3, Z.Energy);
		Assert.Null(GameObject.Find("Tag Scream"));
		Z.Energy = 4;
		Scene.Press(KeyCode.S);
		Assert.Equal(0, Z.Energy);
		Scene.Run(2);
		Z.Energy = 4;
		Scene.Press(KeyCode.Space);
		Assert.Equal(4, Z.Energy);
	}
}
