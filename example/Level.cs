// The start's level: builds a small level as a scene holds it (objects inactive, fields set, then activated in scene order).
using System.Collections.Generic;
using UnityEngine;

public static class Level
{
	/// <summary>
	/// Each field below points at a piece of the level that Build makes, so code outside the class
	/// can reach it once Build has run.
	/// </summary>
	public static MotionContext World;
	public static Camera Camera;
	public static GameController GameController;
	public static Sun Sun;
	public static Zennevo Zennevo;
	public static EdibleCollector Collector;
	public static EdibleContext[] Food;
	public static SoundRegistry Sounds;

	/// <summary>
	/// Objects made but not yet activated, in the order Make created them; Wake empties it.
	/// </summary>
	static readonly List<GameObject> made = new List<GameObject>();
	/// <summary>
	/// False while Build runs, so helpers leave their objects waiting for the single Wake at the
	/// end; true after, so Done wakes each helper's objects straight away.
	/// </summary>
	static bool built;

	// The level: Awake and OnEnable run now, in scene order; Start on the first frame.
	public static void Build()
	{
		// Resetting here lets a second Build start from an empty level rather than adding to the
		// last one.
		built = false;
		made.Clear();
		Food = new EdibleContext[0];
		Sounds = ScriptableObject.CreateInstance<SoundRegistry>();
		// Sound copies this array into a List before appending, so it has to start as an empty
		// array rather than null.
		Sounds.sounds = new RegistrySound[0];
		// Each of these names gets a one-second blank clip; Tag Scream below gets two seconds.
		foreach (string s in "Sun Appear,Sun Disappear,Tag Eat,Tag Scurry,Tag Sigh,Tag Dance,Tag Want Food,Tag Enter Water,Tag Web,Tag Death Gong".Split(','))
			Sound(s, 1);
		Sound("Tag Scream", 2);

		// A box 1 high centred at y -0.5 has its top face at y 0, the plane that the food and
		// Zennevo stand on.
		World = Context("World", new Vector3(0, -0.5f, 0), new Vector3(10, 1, 10));
		World.tag = "World";
		GameObject cam = Make("Main Camera", null, new Vector3(0, 4, -5));
		cam.tag = "MainCamera";
		// Looking along minus the position aims the camera at the origin: from (0, 4, -5) it looks
		// along (0, -4, 5).
		cam.transform.rotation = Quaternion.LookRotation(-cam.transform.position);
		Camera = cam.AddComponent<Camera>();
		// The fader is a child of the camera and sits at its position; CameraFader's Awake takes
		// this object's renderer as the overlay.
		GameObject fader = Make("Fader", cam, cam.transform.position);
		fader.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Unlit/Transparent"));
		fader.AddComponent<CameraFader>();
		GameController = Make("GameController", null, Vector3.zero).AddComponent<GameController>();

		// The HUD: buttons, lives icons and the speech bubble under a GUI camera far off the level.
		GameObject gui = Make("GUI Camera", null, new Vector3(0, 100, 0));
		gui.AddComponent<Camera>().depth = 1;
		GameController.hud = gui;
		// GuiItem finds its camera by walking up the hierarchy, so the buttons must sit under the
		// GUI camera. They are 2.3 below it and 5 ahead of it.
		GuiItem web = Button("Web", gui, new Vector3(3.2f, 97.7f, 5)), scream = Button("Scream", gui, new Vector3(2.4f, 97.7f, 5));
		GameObject[] lives = new GameObject[5];
		for (int i = 0; i < lives.Length; i++)
			(lives[i] = Make("Life " + i, gui, new Vector3(-3.4f + 0.5f * i, 102.5f, 5))).AddComponent<tk2dSprite>();
		// Button already put a tk2dSprite on each icon, so only the sprite names are set here.
		web.icon.spriteName = "web";
		scream.icon.spriteName = "childScream";
		SpeechBubble bubble = Make("Speech Bubble", gui, new Vector3(0, 100, 5)).AddComponent<SpeechBubble>();

		GameObject sun = Make("Sun", null, new Vector3(0, 3, 3));
		Sun = sun.AddComponent<Sun>();
		Sun.butterfly = Make("Butterfly", sun, sun.transform.position).AddComponent<tk2dSprite>();

		GameObject bush = Make("Bush", null, Vector3.zero);
		Collector = bush.AddComponent<EdibleCollector>();
		// The bush is both the collector's container and the default parent that AddFood puts the
		// food under.
		Collector.edibleContainers = new[] { bush };
		// This becomes Food 0, the piece that Program clicks; the next one becomes Food 1.
		AddFood(new Vector3(1.5f, 0, 1));
		AddFood(new Vector3(-2, 0, 1.5f));

		GameObject z = Make("Zennevo", null, new Vector3(-1, 0, -0.5f));
		z.tag = "Player";
		z.AddComponent<Rigidbody>().useGravity = false;
		// With radius 0.05 and its centre 0.05 up, the sphere's bottom touches y 0.
		SphereCollider body = z.AddComponent<SphereCollider>();
		body.radius = 0.05f;
		body.center = new Vector3(0, 0.05f, 0);
		PathAgentComponent agent = z.AddComponent<PathAgentComponent>();
		z.AddComponent<NavigationAgentComponent>();
		z.AddComponent<SteeringAgentComponent>();
		z.AddComponent<PathNexusNavigationAgent>();
		z.AddComponent<PathNexusSteeringAgent>();
		Zennevo = z.AddComponent<Zennevo>();
		Zennevo._context = World;
		// ~(1 << 2) sets every bit except bit 2, the layer that the Reach object is put on below.
		Zennevo.hitMask = ~(1 << 2);
		Zennevo.pathAgent = agent;
		// The child and teen libraries are built separately but hold the same clips; the sprite
		// starts on the child's library.
		Zennevo.child = PlayerLibrary();
		Zennevo.teen = PlayerLibrary();
		Zennevo.sprite = Sprite("Sprite", z, Zennevo.child);
		Zennevo.accessory = Sprite("Accessory", z, Library(Clip("shootWeb", 6, 12, false), Clip("tagiGhost", 12, 12, false)));
		GameObject reach = Make("Reach", z, z.transform.position);
		reach.layer = 2;
		reach.AddComponent<TriggerCollector>().tags = new[] { "Enemy" };
		reach.GetComponent<SphereCollider>().isTrigger = true;
		Zennevo.livesIcons = lives;
		Zennevo.bubble = bubble;
		Zennevo.webButton = web;
		Zennevo.screamButton = scream;
		Zennevo.guiCamera = gui;
		// Each input has two keys: S or Space for Scream, W or Left Control for Web.
		Zennevo.tagiInputDefinition = new[] { Binding("Scream", KeyCode.S, KeyCode.Space), Binding("Web", KeyCode.W, KeyCode.LeftControl) };
		Zennevo.endgameLocation = new Zennevo.Waypoint(new Vector3(-2, 0, 2), World);

		// Activating in creation order runs Awake and OnEnable in that order. GameController is
		// made before the food, so its Awake clears the food list before any food registers.
		Wake();
		// Set only after Wake, so Done does not wake anything early while Build is still running.
		built = true;
	}

	// Activates the objects made since the last Wake, in the order they were made. Helpers called after Build wake their own.
	public static void Wake()
	{
		// Copying and clearing before activation means any object made during an Awake or OnEnable
		// lands in the fresh list. It waits for the next Wake and does not change the loop below.
		GameObject[] due = made.ToArray();
		made.Clear();
		foreach (GameObject go in due) go.active = true;
	}

	// A motion context: a box the mouse ray can hit and a path manager on a grid or nexus terrain.
	public static MotionContext Context(string name, Vector3 position, Vector3 size, bool nexus = false, string state = "")
	{
		GameObject go = Make(name, null, position);
		go.AddComponent<BoxCollider>().size = size;
		MotionContext mc = go.AddComponent<MotionContext>();
		mc.contextState = state;
		mc.pathManager = go.AddComponent<PathManagerComponent>();
		// The cast gives both branches of the conditional one type: a nexus terrain when asked
		// for, a grid terrain otherwise.
		mc.pathManager.m_pathTerrainComponent = nexus ? (PathTerrainComponent)go.AddComponent<PathNexusComponent>() : go.AddComponent<PathGridComponent>();
		// During Build this only returns; afterwards it also activates the new context at once.
		return Done(mc);
	}

	// A piece of food standing at the point: one sprite frame a bite, a trigger capsule, under the collector's bush by default.
	public static EdibleContext AddFood(Vector3 position, int bites = 1, float energyPerBite = 3, GameObject parent = null)
	{
		// The name takes the current count, so the first piece is "Food 0". With no parent given,
		// Collector must already exist.
		GameObject go = Make("Food " + Food.Length, parent ?? Collector.gameObject, position);
		CapsuleCollider c = go.AddComponent<CapsuleCollider>();
		c.isTrigger = true;
		c.radius = 0.1f;
		c.height = 0.3f;
		c.center = new Vector3(0, 0.15f, 0);
		EdibleContext e = go.AddComponent<EdibleContext>();
		// One frame per bite at 1 fps, not looping; the default of one bite gives a single frame.
		e.sprite = Sprite(go, Library(Clip("bites", bites, 1, false)));
		e.energyPerBite = energyPerBite;
		e.parent = go;
		// The array is rebuilt one longer on each call, so indices stay in the order the food was
		// added.
		Food = new List<EdibleContext>(Food) { e }.ToArray();
		return Done(e);
	}

	// A registry sound with one blank clip of the given length.
	public static RegistrySound Sound(string name, float seconds)
	{
		// Mono at 44100 Hz, so the length in samples is seconds × 44100: 1 s gives 44100 samples,
		// 2 s gives 88200.
		RegistrySound s = new RegistrySound { name = name, clips = new[] { AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false, false) } };
		// The sound is appended the same way AddFood appends food, by copying into a List and
		// back.
		Sounds.sounds = new List<RegistrySound>(Sounds.sounds) { s }.ToArray();
		return s;
	}

	/// <summary>
	/// Builds an animation clip from a name, frame count and frame rate; clips loop unless told not
	/// to.
	/// </summary>
	public static tk2dSpriteAnimationClip Clip(string name, int frames, float fps, bool loop = true)
	{
		return new tk2dSpriteAnimationClip { name = name, frameCount = frames, fps = fps, loop = loop };
	}

	// An animation library with blank art, held outside the scene like an asset.
	public static tk2dSpriteAnimation Library(params tk2dSpriteAnimationClip[] clips)
	{
		tk2dSpriteAnimation library = PlayerLoop.Asset("Animation").AddComponent<tk2dSpriteAnimation>();
		library.clips = clips;
		return library;
	}

	// Every clip the player plays.
	static tk2dSpriteAnimation PlayerLibrary()
	{
		List<tk2dSpriteAnimationClip> clips = new List<tk2dSpriteAnimationClip>();
		// Eleven looping clips of 8 frames at 12 fps.
		foreach (string n in "idle01 idle walk walkLR walkUp walkDown walkUpDiag walkDownDiag climb swimming tremble".Split(' '))
			clips.Add(Clip(n, 8, 12));
		// Seven one-shot clips of 12 frames, one second each at 12 fps.
		foreach (string n in "eating sigh dancing wantToEat shrill spinStrand cocoon".Split(' '))
			clips.Add(Clip(n, 12, 12, false));
		return Library(clips.ToArray());
	}

	/// <summary>
	/// Each object starts inactive and queued, so components added to it do not wake until Wake
	/// activates it in creation order.
	/// </summary>
	static GameObject Make(string name, GameObject parent, Vector3 position)
	{
		GameObject go = new GameObject(name);
		go.active = false;
		if (parent != null) go.transform.parent = parent.transform;
		go.transform.position = position;
		made.Add(go);
		return go;
	}

	/// <summary>
	/// Passes its argument through, waking pending objects first when Build has already finished.
	/// </summary>
	static T Done<T>(T x)
	{
		if (built) Wake();
		return x;
	}

	static tk2dAnimatedSprite Sprite(string name, GameObject parent, tk2dSpriteAnimation library)
	{
		// The sprite object is a child placed at its parent's position.
		return Sprite(Make(name, parent, parent.transform.position), library);
	}

	static tk2dAnimatedSprite Sprite(GameObject go, tk2dSpriteAnimation library)
	{
		go.AddComponent<MeshRenderer>();
		tk2dAnimatedSprite sprite = go.AddComponent<tk2dAnimatedSprite>();
		sprite.anim = library;
		return sprite;
	}

	static GuiItem Button(string name, GameObject gui, Vector3 position)
	{
		GameObject go = Make(name + " Button", gui, position);
		// The box collider is what GuiItem raycasts against, so it sets the button's clickable
		// area.
		go.AddComponent<BoxCollider>().size = new Vector3(0.6f, 0.6f, 0.1f);
		GuiItem item = go.AddComponent<GuiItem>();
		item.icon = go.AddComponent<tk2dSprite>();
		return item;
	}

	static Zennevo.TagiInput Binding(string name, KeyCode code, KeyCode alt)
	{
		// The default keys are set to the same values as the current ones.
		return new Zennevo.TagiInput { name = name, code = code, codeAlt = alt, defaultCode = code, defaultCodeAlt = alt };
	}
}
