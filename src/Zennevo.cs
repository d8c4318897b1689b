/*
 * Drives the player creature: it reads mouse clicks and rebindable keys, turns each click into a
 * queue of waypoints, and hands the head of that queue to whichever navigation agent the current
 * motion context enables. Update sends path requests and picks sprite animations from measured
 * velocity, while FixedUpdate detects arrival, switches contexts and triggers eating, hiding or
 * warping. Timed actions (eating, screaming, webbing, dying, finishing a level and the out-of-food
 * ending) run as coroutines. They coordinate through a shared static control-lock counter and the
 * animationLock, isIdle and waypointComplete flags. Energy drives the sun display, the switch to
 * the teen sprite set and level completion.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Zennevo : MonoBehaviour {

	#region Static
	
	/// <summary>
	/// Nesting counter rather than a flag, so several coroutines can hold the lock at once. Each
	/// ControlLock must be matched by one ControlUnlock, and input stays blocked until the count is
	/// back to zero. Awake resets it to zero for each new scene.
	/// </summary>
	static int controlLock = 0;
	
	/// <summary>
	/// Key bindings by action name, filled from PlayerPrefs by InputDeserialize and topped up from
	/// tagiInputDefinition in InputInit. UpdateInput indexes it with "Scream" and "Web" directly,
	/// so both names must be present.
	/// </summary>
	public static Dictionary<string, TagiInput> tagiInput;
	
	#endregion
	
	#region Fields
	
	public bool eating = false;
	
	public MotionContext _context;

	public float speed = 1.0f;
	
	public LayerMask hitMask = -1;

	public tk2dAnimatedSprite sprite;
	public tk2dAnimatedSprite accessory;
	
	public float energy = 0;
	public float lastXVel = 0;
	
	public SpeechBubble bubble;
	
	public tk2dSpriteAnimation child;
	public tk2dSpriteAnimation teen;
	
	
	/// <summary>
	/// -1 means "not yet evaluated"; Start calls EvaluateMaxEnergy only while it is still negative.
	/// </summary>
	float _maxEnergy = -1;
	
	[HideInInspector] 
	public string characterPrefix = "child";
	
	public GameObject[] livesIcons;
	
	[System.Serializable]
	public class Waypoint
	{
		public Vector3 position;
		/// <summary>
		/// Always a real context after construction, because the constructor puts
		/// Context.WorldContext in place of null.
		/// </summary>
		public Context context;
		
		/// <summary>
		/// Indelible waypoints survive WaypointsClear and leave the queue only when FixedUpdate
		/// pops them on arrival.
		/// </summary>
		public bool Indelible = false;
		
		public Waypoint (Vector3 newPosition, Context newContext)
		{
			position = newPosition;
			context = newContext;
			if (context == null)
			{
				context = Context.WorldContext;
			}
		}
		
		/// <summary>
		/// These typed accessors cast without checking, so call the matching Is* property first; a
		/// mismatched cast throws InvalidCastException.
		/// </summary>
		public EdibleContext edibleContext {
			get { return (EdibleContext)context; }
		}
		public HidingContext hidingContext {
		get { return (HidingContext)context; }
		}
		public MotionContext motionContext {
		get { return (MotionContext)context; }
		}
		public WarpContext warpContext {
		get { return (WarpContext)context; }
		}
		
		/// <summary>
		/// The comparison is on the exact runtime type, so an instance of a subclass of
		/// EdibleContext reports false here, and the same holds for the other Is* checks.
		/// </summary>
		public bool IsEdibleContext {
			get { return (context != null) && (context.GetType() == typeof(EdibleContext)); }
		}
		public bool IsHidingContext {
			get { return (context != null) && (context.GetType() == typeof(HidingContext)); }
		}
		public bool IsMotionContext {
			get { return (context != null) && (context.GetType() == typeof(MotionContext)); }
		}
		public bool IsWarpContext {
			get { return (context != null) && (context.GetType() == typeof(WarpContext)); }
		}
	}
	
	/// <summary>
	/// True means no navigation request is in flight, and Update may send one for the head
	/// waypoint. Update sets it false, while arrival, the navigation callbacks and WaypointsClear
	/// set it back to true.
	/// </summary>
	bool _waypointComplete = true;
	bool waypointComplete { get { return _waypointComplete; } set { _waypointComplete = value; } }
	bool _animationLock = false;
	/// <summary>
	/// While set, Update leaves the sprite's animation, rotation and facing alone so that a
	/// scripted animation can play out.
	/// </summary>
	bool animationLock { get { return _animationLock; } set { _animationLock = value; } }
	bool _warping = false;
	public bool warping { get { return _warping; } set { _warping = value; } }
	
	int lives = 3;
	
	public PathAgentComponent pathAgent;
	
	private NavigationAgentComponent navigationAgent;
	private PathNexusNavigationAgent nexusNavigationAgent;

	private SteeringAgentComponent steer;
	private PathNexusSteeringAgent nexusSteer;
	
	bool isIdle = false;
	bool gameOver = false;
	bool gameComplete = false;
	
	bool invulnerable = false;
	
	float doubleClickTime = 0.3f;
	bool doubleClick = false;
	
	bool eatingAnim = false;
	
	float lastClickTime = 0;
	
	bool dead = false;
	
	bool hidden = false;
	
	bool insufficientEnergy = false;
	
	bool _attackCooldown = false;
	
	bool _webCooldown = false;
	
	/// <summary>
	/// Starts far in the past so the 0.1 s throttle in Update never delays the first request.
	/// </summary>
	float lastRequest = -1000;
	
	Vector3 spawnPoint;
	MotionContext spawnContext;
	
	LineRenderer line;	
	
	HidingContext hidingContext = null;

	TriggerCollector collector;
	
	/// <summary>
	/// FIFO queue of targets; index 0 is the current target, which the waypoint property exposes.
	/// </summary>
	Waypoint[] waypoints;
	
	/// <summary>
	/// Arrival radius last used by FixedUpdate, kept only for the gizmo sphere.
	/// </summary>
	float error;
	
	public GuiItem webButton;
	public GuiItem screamButton;
	
	public GameObject guiCamera;
	
	public Waypoint endgameLocation;
	
	#endregion
	
	#region Propertys
	private static Zennevo instance = null;
	public static Zennevo Instance { get { return instance; } }
	
	public static void ControlLock ()
	{
		// Every call must be paired with one ControlUnlock, or input stays locked.
		++controlLock;
	}
	
	public static bool ControlLocked {
		get { return controlLock > 0; }
	}
	
	public static void ControlUnlock ()
	{
		// Floors at zero, so an extra unlock cannot make the counter negative and cancel a later
		// lock.
		if (controlLock > 0) {
			--controlLock;	
		}
	}
	
	public static float CreatureStunTime {
		get {
			// Seconds an enemy stays stunned; for example, an inverse difficulty of 0.5 gives 3 +
			// 3.5 = 6.5 s.
			return 3.0f + 7.0f*GameController.InverseNormalizedDifficulty;
		}
	}
	
	public bool SurfaceBound {
		get {
			// The empty contextState marks ordinary surface movement, while the other properties
			// below test the named states.
			return context != null && context.contextState == string.Empty;
		}
	}
	
	public bool TreeBound {
		get {
			return context != null && context.contextState == "tree";
		}
	}
	
	public bool Underground {
		get {
			return context != null && context.contextState == "underground";
		}
	}
	
	public bool Underwater {
		get {
			return context != null && context.contextState == "underwater";
		}
	}
	
	public bool Under {
		get { return Underground || Underwater; }
	}
	
	public float maxEnergy {
		get { return _maxEnergy; }
		set {
			_maxEnergy = value;
			// Reassigning energy reruns the Energy setter, so the sun display, the teen switch and
			// the completion check are refreshed against the new maximum.
			Energy = energy;
		}
	}
	
	public bool CanBeAttacked {
		get { return ! invulnerable && ! hidden && ! GameController.FreePlay && ! warping && ! dead; }
	}
	
	public int Lives {
		get {
			return lives;
		}
		set {
			// Clamped to 0..5. Icons with index below the count grow to full size and the rest
			// shrink to zero, and a count of zero ends the game.
			lives = Mathf.Clamp(value,0,5);
			for (int i = 0; i < livesIcons.Length; ++i) {
				if (i < lives)
				{
					// While the game is paused the icon scale is set at once instead of through an
					// iTween animation.
					if (GameController.Paused())
					{
						livesIcons[i].transform.localScale = Vector3.one;
					}
					else
					{
						iTween.ScaleTo(livesIcons[i],iTween.Hash("scale", Vector3.one, "time", 1.0f, "easeType", iTween.EaseType.spring));
					}
				}
				else
				{
					if (GameController.Paused())
					{
						livesIcons[i].transform.localScale = Vector3.zero;
					}
					else
					{
						iTween.ScaleTo(livesIcons[i],iTween.Hash("scale", Vector3.zero, "time", 1.0f, "easeType", iTween.EaseType.easeOutCubic));
					}
				}
			}
			if (lives <= 0)
			{
				gameOver = true;
			}
		}
	}
	
	public bool GameOver {
		get { return gameOver || gameComplete; }
	}
	
	bool attackCooldown {
		get {
			return _attackCooldown;
		}
		set {
			_attackCooldown = value;
			// Icon names are built from the prefix, so the teen set needs its own "teenScream" and
			// "teenScreamCooldown" sprites.
			screamButton.SetIconSprite(characterPrefix + (_attackCooldown ? "ScreamCooldown" : "Scream"));
		}
	}
	
	bool webCooldown {
		get {
			return _webCooldown;
		}
		set {
			_webCooldown = value;
			webButton.SetIconSprite(_webCooldown ? "webCooldown" : "web");
		}
	}
	
	LineRenderer Line {
		get {
			// Lazily finds or adds a LineRenderer and gives it an additive particle material the
			// first time it is needed.
			if (line == null)
			{
				line = gameObject.GetComponent<LineRenderer>();
				if (line == null)
				{
					line = gameObject.AddComponent<LineRenderer>();
				}
			}
			if (line.sharedMaterial == null)
			{
				line.sharedMaterial = new Material (Shader.Find("Particles/Additive (Soft)"));
			}
			return line;
		}
	}
	
	public static Zennevo Get (GameObject gameObject)
	{
		return gameObject.GetComponent<Zennevo>();
	}
	
	public static bool In (GameObject testGameObject)
	{
	    // Converts the component through Unity's object bool operator, so it is true only when a
	    // live Zennevo is attached.
	    return (bool)Get(testGameObject);
	}
	
	public MotionContext context {
		get { return _context; }
		set {
			// Captured before the swap so the water-entry sound plays only on a real change into
			// the underwater state.
			string prevContextState = (_context != null) ? _context.contextState : string.Empty;
			_context = value;

			if (_context == null)
			{
				// Assigning WorldContext reruns this whole setter; if WorldContext is also null,
				// _context stays null and nothing else is configured.
				if (Context.WorldContext != null)
				{
					context = Context.WorldContext;
				}
				return;	
			}

			if (_context.contextState == "underground")
			{
				// Underground the sprite sits at half the usual height offset.
				sprite.transform.localPosition = new Vector3(0.0f,0.025f,-0.035f);
			}
			else
			{
				sprite.transform.localPosition = new Vector3(0.0f,0.05f,-0.035f);
			}
			
			if (_context.contextState == "underwater")
			{
				sprite.color = new Color(0.5f,0.7f,1.0f);
				if (prevContextState != _context.contextState)
				{
					SoundRegistry.PlayOneShotAtPoint("Tag Enter Water",transform.position);
				}
			}
			else
			{
				sprite.color = new Color(1.0f,1.0f,1.0f);
			}
			
			pathAgent.PathManager = context.pathManager;
			PathNexusSteeringAgent nexusSteer = this.nexusSteer;
			// Only one pair of agents is switched on: nexus agents for a PathNexusComponent
			// terrain and grid agents for a PathGridComponent terrain. Both checks use the exact
			// type, so any other terrain type disables all four.
			bool enabled = pathAgent.PathManager.m_pathTerrainComponent.GetType() == typeof(PathNexusComponent);
			nexusNavigationAgent.enabled = enabled;
			nexusSteer.enabled = enabled;
			SteeringAgentComponent steer = this.steer;
			enabled = pathAgent.PathManager.m_pathTerrainComponent.GetType() == typeof(PathGridComponent);
			navigationAgent.enabled = enabled;
			steer.enabled = enabled;
			
			// Path smoothing follows the grid steering agent, so it is on only for grid terrain.
			navigationAgent.m_usePathSmoothing = steer.enabled;
			
			// Contexts with zero or negative gravity disable Unity gravity on the rigidbody.
			rigidbody.useGravity = (context.gravity > 0);
		}
	}
	
	public TriggerCollector Collector {
		get {
			if (collector == null)
			{
				// Cached after the first lookup in the children.
				collector = GetComponentInChildren<TriggerCollector>();
			}
			return collector;
		}
	}
	
	public bool Hidden {
		get { return hidden; }
	}
	
	public float NormalizedEnergy {
		// With the initial maxEnergy of -1 and energy 0 this gives 0. After evaluation, energy 40
		// of 80 gives 0.5, and any overshoot is capped at 1.
		get { return Mathf.Clamp01(energy / maxEnergy); }
	}
	
	public float Energy
	{
		get { 
			return energy;
		}
		set {
			energy = value;
			
			Sun.Instance.Energy = NormalizedEnergy;
			
			// Switches only while the ratio is strictly above 0.5 and never switches back, so
			// losing energy later keeps the teen sprites.
			if (characterPrefix != "teen" && NormalizedEnergy > 0.5f)
			{
				characterPrefix = "teen";
				// Reassigning attackCooldown to itself refreshes the scream icon under the new
				// prefix.
				attackCooldown = attackCooldown;
				sprite.SwitchAnimation(teen);
				sprite.Play("idle01");
			}
			
			// GameComplete starts on the first Energy assignment made while the ratio is at or
			// above 1; further gains at full energy start no other run.
			if (NormalizedEnergy >= 1.0f && !gameComplete)
			{
				StartCoroutine(GameComplete());
			}
		}
	}
	
	
	public Waypoint waypoint
	{
		get {
			// Null when the queue is empty; callers in FixedUpdate and Update rely on this to mean
			// "nothing to do".
			if (waypoints == null || waypoints.Length == 0)
				return null;
			else
				return waypoints[0];
		}
	}
	
	
	#endregion

	#region Hardware
	
	public static void InputDeserialize ()
	{
		// Always replaced with an empty dictionary first, so missing prefs leave only the defaults
		// that InputInit adds.
		tagiInput = new Dictionary<string, TagiInput>();
		if (! PlayerPrefs.HasKey("GameControls"))
		{
			return;
		}
		string lines = PlayerPrefs.GetString("GameControls");
		// Each line has the form "name:code-codeAlt". Lines that do not split into exactly two
		// parts on ':' are skipped, which includes the empty piece after a trailing newline. A
		// repeated name makes Dictionary.Add throw an ArgumentException.
		string[] linesSplit = lines.Split('\n');
		foreach (string line in linesSplit) {
			string[] lineSplit = line.Split(':');
			if (lineSplit.Length != 2)
			{
				continue;
			}
			tagiInput.Add(lineSplit[0],new TagiInput(lineSplit[0],lineSplit[1]));
		}
	}
	public static void InputSerialize ()
	{
		if (tagiInput == null)
			return;
		string serial = string.Empty;
		foreach (KeyValuePair<string, TagiInput> kvpair in tagiInput)
		{
			// Writes the enum values as integers in the same format that InputDeserialize and the
			// TagiInput string constructor read back.
			serial += string.Format("{0}:{1}-{2}\n", kvpair.Key, (int)kvpair.Value.code, (int)kvpair.Value.codeAlt);
		}
		PlayerPrefs.SetString("GameControls",serial);
	}
	
	public TagiInput[] tagiInputDefinition;
	
	void InputInit ()
	{
		InputDeserialize();
		// Stored bindings win, and definitions only fill in names the saved data does not contain.
		foreach (TagiInput input in tagiInputDefinition)
		{
			if (! tagiInput.ContainsKey(input.name))
				tagiInput.Add(input.name,input);
		}
	}
	
	void Awake () {
		
		// The speech bubble stays hidden until the out-of-food sequence shows it.
		bubble.gameObject.SetActiveRecursively(false);
		
		navigationAgent = GetComponent<NavigationAgentComponent>();
		nexusNavigationAgent = GetComponent<PathNexusNavigationAgent>();
		
		steer = GetComponent<SteeringAgentComponent>();
		nexusSteer = GetComponent<PathNexusSteeringAgent>();
		
		hidingContext = null;
		
		controlLock = 0;
		// Other scripts reach the player through Instance, which points at the most recently
		// awakened one.
		instance = this;
		
		invulnerable = false;
		webButton.clickAction = StartButtonWeb;
		screamButton.clickAction = StartButtonScream;
		
		accessory.renderer.enabled = false;
		
		InputInit();
		
		// Writes the merged default bindings back when nothing usable is stored yet.
		if (!PlayerPrefs.HasKey("GameControls") || PlayerPrefs.GetString("GameControls") == string.Empty)
		{
			InputSerialize();
		}
	}
	
	public IEnumerator EatFood (float foodEnergy)
	{
		// Guard against overlapping meals; a second call while eating adds no energy.
		if (eating)
			yield break;
		
		eating = true;
		
		SpritePlaySafe("idle01");
		SoundRegistry.PlayOneShotOnTransform("Tag Eat",transform);
		
		Energy += foodEnergy;
		
		sprite.transform.eulerAngles = new Vector3(18.0f, 0, 0);
		WaypointsClear();
		NavigationClear();
		eatingAnim = true;
		float time = SpritePlaySafe("eating");
		
		ControlLock();
		animationLock = true;
		
		// Controls stay locked for the first 45% of the eating animation, and the remaining 55%
		// plays while input is free. For example, a 2 s animation locks for 0.9 s and frees
		// controls for the last 1.1 s. eatingAnim keeps Update from swapping to idle during the
		// whole run.
		yield return new WaitForSeconds(time * 0.45f);
		
		ControlUnlock();
		animationLock = false;
		yield return new WaitForSeconds(time * 0.55f);
		eatingAnim = false;
		
		eating = false;
	}
	
	void OnNavigationRequestSucceeded ()
	{
		waypointComplete = true;
	}
	
	void OnNavigationRequestFailed ()
	{
		waypointComplete = true;
	}
	
	
	Vector3 lastPos = Vector3.zero;
	
	Vector3 velocity;
	
	void FixedUpdate ()
	{
		Vector3 currentPos = transform.position;
		// Measured from the position change between steps, so teleports and physics pushes count
		// as movement; Update reads this value to pick animations and facing.
		velocity = (currentPos - lastPos) / Time.deltaTime;
		lastPos = currentPos;
		
		if (this.waypoints == null || this.waypoints.Length == 0)
			return;

		Vector3 vel = rigidbody.velocity;
		
		Vector3 tgt = Vector3.zero;
		tgt = waypoints[0].position - transform.position;

		float mag = tgt.magnitude;
		
		float radius = 0.1f;

		// The arrival radius depends on the target: a warp uses its own radius and a hiding spot
		// uses 0.1. A context change involving an interchange point uses the current context's
		// interchange radius, and any other target keeps 0.1.
		if (waypoint.IsWarpContext)
		{
			radius = waypoint.warpContext.radius;
		}
		else if (waypoint.IsHidingContext)
		{
			radius = 0.1f;
		}
		else if ((waypoint != null && waypoint.IsMotionContext
		&& waypoint.motionContext != _context && waypoint.motionContext.useInterchangePoint) || _context.useInterchangePoint)
		{
			radius = _context.interchangeRadius;
		}
		
		
		error = radius;
		
		if (mag > radius)
		{
			tgt = tgt / mag * speed * Time.fixedDeltaTime;
		}
		else
		{
			// Arrival: the context switches before the pop, so any eat, hide or warp action that
			// follows runs with the new context already active.
			waypointComplete = true;
			
			if (waypoint.IsMotionContext)
			{
				context = waypoint.motionContext;
			}
			
			
			Waypoint w = WaypointsPop();
			
			// Eating and hiding trigger only when not already eating or hidden, so repeated
			// arrivals cannot stack them.
			if (!eating && w.IsEdibleContext)
			{
				w.edibleContext.Eat(this);
			}

			if (!hidden && w.IsHidingContext)
			{
				hidingContext = w.hidingContext;
				hidden = true;
				hidingContext.Hidden(hidden);
			}
			if (w.IsWarpContext)
			{
				WarpContext warpContext = w.warpContext;
				// A warp runs here only when autoWarp is set; GotoSurface and the underwater click
				// path set it.
				if (warpContext.autoWarp)
				{
					warpContext.DoWarp(this);
				}
			}
		}
		
		// Plays the scurry sound only while moving in a tree and fades it in every other case.
		if (vel.sqrMagnitude > 0.001f && context.contextState == "tree")
		{
			SoundRegistry.PlayOneShotOnTransform("Tag Scurry",transform);
		}
		else
		{
			SoundRegistry.Fade("Tag Scurry",0.1f);
		}
	}
	
	IEnumerator Flicker ()
	{
		invulnerable = true;
		// Ten blink cycles of 0.25 s each, giving 2.5 s in which CanBeAttacked is false.
		for (int i = 0; i < 10; ++i)
		{
			yield return new WaitForSeconds(0.125f);
			sprite.renderer.enabled = false;
			yield return new WaitForSeconds(0.125f);
			sprite.renderer.enabled = true;
		}
		// Forces the sprite visible at the end in case a cycle was cut short.
		sprite.renderer.enabled = true;
		invulnerable = false;
	}
	
	IEnumerator GotoSurface ()
	{
		WarpContext[] warps = (WarpContext[])FindObjectsOfType(typeof(WarpContext));
		WarpContext closest = null;
		// Picks the warp nearest in straight-line distance to the player.
		float minDist = 100000;
		foreach (WarpContext w in warps)
		{
			float d = Vector3.Distance(w.transform.position,transform.position);
			if (d < minDist)
			{
				minDist = d;
				closest = w;
			}
		}
		
		if (Underwater)
		{
			// Underwater the player first heads to the nearest point in the water context. That
			// waypoint carries the warp target's context, so arriving there switches context
			// before the final leg.
			WaypointsAdd(context.NearestPoint(closest.transform.position),closest.warpTarget.targetContext);
		}
		WaypointsAdd(closest.transform.position,closest);
		
		closest.autoWarp = true;
		yield return new WaitForSeconds(0.5f);
		// The 0.5 s wait gives Update time to send the navigation request, which clears
		// waypointComplete; without it the loop could exit before any movement starts.
		while (! waypointComplete && waypoints.Length > 0)
		{
			yield return null;
		}
		// Called even though autoWarp would also fire on arrival, so the warp still happens if the
		// walk ends early.
		closest.DoWarp(this);
		
		yield return new WaitForSeconds(0.5f);
		while (warping)
		{
			yield return null;
		}
	}
	
	IEnumerator GameComplete ()
	{
		// The GUI camera is switched off for every level, including ones neither branch handles.
		guiCamera.SetActiveRecursively(false);
		if (GameController.level == 3)
		{
			GameController.FreePlay = true;
			isIdle = false;
			gameComplete = true;
			steer.m_maxSpeed = 0.8f;
			
			ControlLock();

			WaypointsClear();
			NavigationClear();
			
			while (eating)
			{
				yield return new WaitForSeconds(0.1f);
			}
			
			// Repeats until the player is off underground and underwater states, since one warp
			// may not reach the surface.
			while (Under)
			{
				yield return StartCoroutine(GotoSurface());
			}
			yield return StartCoroutine(CameraZoom());
			WaypointsClear();
			
			NavigationClear();
			
			// When the current context differs from the endgame one, the route leaves a tree
			// context at its nearest point and then enters the endgame context at its nearest
			// point.
			if (context != endgameLocation.context)
			{
				if (context.contextState == "tree")
				{
					WaypointsAdd(context.NearestPoint(endgameLocation.position),null);
				}
				WaypointsAdd(((MotionContext)endgameLocation.context).NearestPoint(endgameLocation.position),endgameLocation.context);
			}
			
			WaypointsAdd(endgameLocation.position,endgameLocation.context);
			
			yield return new WaitForSeconds(0.5f);
			while (! waypointComplete && waypoints.Length > 0)
			{
				yield return new WaitForSeconds(0.1f);
			}
	
			// Counts as missed if the player ends more than 0.5 units from the goal. The run
			// releases its lock and restarts itself, and the restarted run takes the lock again.
			if (Vector3.Distance(endgameLocation.position,transform.position) > 0.5f)
			{
				ControlUnlock();
				StartCoroutine(GameComplete());
				yield break;
			}
			
			
			animationLock = true;
	
			sprite.transform.eulerAngles = new Vector3(18.0f, 0, 0);
			yield return new WaitForSeconds(SpritePlaySafe("cocoon"));
			
			yield return CameraFader.Instance.FadeOut(1.5f);
			animationLock = false;
			ControlUnlock();
			GameController.FreePlay = false;
			GameController.gameWon = true;
			Application.LoadLevel("outro_load");
		}
		else if (GameController.level == 1 || GameController.level == 2)
		{
			GameController.FreePlay = true;
			gameComplete = true;
			ControlLock();
			yield return CameraFader.Instance.FadeOut(1.5f);
			ControlUnlock();
			GameController.FreePlay = false;
			// Levels 1 and 2 advance the level counter and reload the current scene instead of
			// loading an outro.
			GameController.level ++;
			Application.LoadLevel(Application.loadedLevel);
		}
	}
	
	public void HideEnd ()
	{
		animationLock = false;
	}

	public void HideStart ()
	{
		animationLock = true;
		SpritePlaySafe("tremble");
	}
	
	public void Idle ()
	{
		sprite.transform.eulerAngles = new Vector3(18.0f, 0, 0);
		// Restarting IdleStart every frame is harmless, because the coroutine returns at once
		// while isIdle is already set.
		StartCoroutine(IdleStart());
	}
	
	IEnumerator IdleStart ()
	{
		// Idle animations are suppressed during the out-of-food sequence.
		if (isIdle || insufficientEnergy)
			yield break;
		
		isIdle = true;
		string idleAnimation = "idle01";
		string idleSound = string.Empty;
		while (true)
		{
			// Calls sprite.PlaySafe directly instead of SpritePlaySafe, since the latter would
			// clear isIdle and end this loop at once.
			sprite.PlaySafe("idle01");
			idleSound = string.Empty;
			float timer = 10.0f;
			while (timer > 0)
			{
				// Any SpritePlaySafe call elsewhere clears isIdle, which ends this loop within one
				// frame.
				if (!isIdle)
					break;
				timer -= Time.deltaTime;
				yield return null;	
			}
			
			if (!isIdle)
				break;
	
			// Random.Range with ints excludes the upper bound, so only cases 0, 1 and 2 occur.
			switch (Random.Range(0,3))
			{
				case 0:
					idleAnimation = "sigh";
					idleSound = "Tag Sigh";
					break;
				case 1:
					idleAnimation = "dancing";
					idleSound = "Tag Dance";
					break;
				case 2:
					idleAnimation = "wantToEat";
					idleSound = "Tag Want Food";
					break;
			}
			
				
	
			timer = sprite.PlaySafe(idleAnimation);
			SoundRegistry.PlayOneShotOnTransform(idleSound,transform);
			while (timer > 0)
			{
				if (!isIdle)
					break;
				timer -= Time.deltaTime;
				yield return null;	
			}
			SoundRegistry.Fade(idleSound,0.2f);
			
			if (!isIdle)
				break;
		}
	}
	
	IEnumerator KillFinal ()
	{
		float floatSpeed = 0;
		
		accessory.transform.localScale = Vector3.zero;
		
		SoundRegistry.PlayOneShot("Tag Death Gong",1.0f);
		
		// Loops with no exit and stops only when the object or scene goes away, which Kill brings
		// about by loading the lose screen.
		while (true)
		{
			// floatSpeed reaches 1 after one second. The colour fades from black to white within
			// the first 0.2 s, and the scale grows to twice size over the full second.
			floatSpeed = Mathf.Min(floatSpeed + Time.deltaTime,1.0f);
			accessory.color = Color.Lerp(Color.black, Color.white, Mathf.Clamp01(floatSpeed * 5.0f));
			accessory.transform.localScale = Vector3.Lerp(Vector3.zero,Vector3.one * 2,floatSpeed);
			accessory.transform.position += Vector3.up * floatSpeed * Time.deltaTime;
			yield return null;
		}
	}
	
	IEnumerator Kill ()
	{
		// Ignores repeated kills while a death is already playing out.
		if (dead)
			yield break;
		ControlLock();
		dead = true;
		isIdle = false;
		
		WaypointsClear();
		NavigationClear();
		float phase = 0;
		Vector3 pos = sprite.transform.localPosition;
		while (phase < 1)
		{
			// Shrinks the sprite toward the body origin over about 0.1 s.
			phase += Time.deltaTime / 0.1f;
			sprite.transform.localScale = Vector3.Lerp(sprite.transform.localScale, Vector3.zero, phase);
			sprite.transform.localPosition = Vector3.Lerp(pos,Vector3.zero,phase);
			yield return null;
		}
		sprite.renderer.enabled = false;
		// Decrementing through the Lives setter updates the icons and sets gameOver when the count
		// reaches zero.
		Lives--;
		if (gameOver)
		{
			guiCamera.SetActiveRecursively(false);
			rigidbody.isKinematic = true;
			accessory.renderer.enabled = true;
			StartCoroutine(KillFinal());
			// Waits five times the ghost animation length before fading out.
			yield return new WaitForSeconds(accessory.PlaySafe("tagiGhost") * 5.0f);
			CameraFader.Instance.FadeOut(1.5f);
			yield return new WaitForSeconds(2.0f);
			accessory.renderer.enabled = false;
			Application.LoadLevel("loseScreen_load");
		}
		else
		{
			sprite.renderer.enabled = true;
			sprite.transform.localScale = Vector3.one * 1.1f;
			sprite.transform.localPosition = pos;
			// On respawn, the context is reset through its setter before the teleport so the right
			// agents and gravity apply at the spawn point.
			context = spawnContext;
			transform.position = spawnPoint;
			dead = false;
			ControlUnlock();
			StartCoroutine(Flicker());
		}
	}
	
	bool MouseClickHit (out RaycastHit hit)
	{
		// Without a main camera no ray is cast and an empty hit is returned.
		if (GameController.mainCamera == null)
		{
			hit = new RaycastHit();
			return false;
		}
		return Physics.Raycast(GameController.mainCamera.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity, hitMask);
	}
	
	public void NavigationClear ()
	{
		// Cancels both agents whatever their enabled state, so no request survives a context
		// switch.
		nexusNavigationAgent.CancelActiveRequest();
		navigationAgent.CancelActiveRequest();
	}
	
	void OnDrawGizmos ()
	{
		if (sprite.renderer.enabled)
		{
			Gizmos.color = new Color(1.0f,0.5f,0.5f,1.0f);
			Gizmos.DrawSphere(transform.position,0.05f);
		}
		if (hidingContext != null)
			Gizmos.color = Color.magenta;
		if (waypoints != null && waypoints.Length > 0)
		{
			Gizmos.DrawLine(transform.position, waypoints[0].position);
			for (int i = 1; i < waypoints.Length; ++i)
			{
				Gizmos.color = Color.white;
				Gizmos.DrawLine(waypoints[i-1].position,waypoints[i].position);
				Gizmos.DrawWireSphere(waypoints[i-1].position,0.05f);
				
				Gizmos.color = Color.yellow;
				Gizmos.DrawLine(waypoints[i-1].position, waypoints[i-1].context.transform.position);
			}
			Gizmos.color = Color.white;
			Gizmos.DrawWireSphere(waypoints[waypoints.Length -1].position,0.05f);
			
			Gizmos.color = Color.yellow;
			Gizmos.DrawLine(waypoints[waypoints.Length -1].position, waypoints[waypoints.Length -1].context.transform.position);
		}
		
		Gizmos.color = new Color(1.0f,0.0f,0.0f,Random.value);
		if (waypoint != null)
		{
			Gizmos.DrawSphere(waypoint.position,error);
		}
	}
	
	float SpritePlaySafe (string animationName)
	{
		// Clears isIdle so any running IdleStart loop stops before the new animation takes over.
		isIdle = false;
		return sprite.PlaySafe(animationName);
	}
	
	void ResetSpawn ()
	{
		// Records the current position and context as the respawn point used by Kill.
		spawnPoint = transform.position;
		spawnContext = context;
	}
	
	IEnumerator Scream ()
	{
		// A scream needs at least 4 energy and no active cooldown, and it costs exactly 4.
		if (attackCooldown || energy < 4)
			yield break;
		
		ControlLock();
		NavigationClear();
		WaypointsClear();
		attackCooldown = true;
		
		// dampen speed
		SetPosition(transform.position);

		animationLock = true;
		
		sprite.transform.eulerAngles = new Vector3(18.0f, 0, 0);
		
		SpritePlaySafe("shrill");
		
		AudioSource src = SoundRegistry.PlayOneShotOnTransform("Tag Scream",transform);
		Energy -= 4;
		
		// The stun fires 5% into the scream clip and the lock holds for a further 55%. For a 2 s
		// clip this means a stun at 0.1 s and release about 1.2 s in. Both waits abort if the
		// out-of-food sequence starts.
		float time = src.clip.length * 0.05f;
		bool stopped = false;
		
		while (time > 0)
		{
			time -= Time.deltaTime;
			if (insufficientEnergy)
			{
				stopped = true;
				break;
			}
			yield return null;
		}
		
		if (!stopped)
		{
			// Stuns every Enemy in the scene, with no range check.
			Enemy[] enemies = (Enemy[])FindObjectsOfType(typeof(Enemy));
			foreach (Enemy enemy in enemies)
			{
				enemy.Stun();
			}
			
			time = src.clip.length * 0.55f;
			
			while (time > 0)
			{
				time -= Time.deltaTime;
				if (insufficientEnergy)
					break;
				yield return null;
			}
		}
		
		if (insufficientEnergy)
		{
			SoundRegistry.Fade("Tag Scream",0.2f);
		}
		
		animationLock = false;
		ControlUnlock();
		// The cooldown ends 60 s after the scream clip starts, counting the time already spent.
		// For a 2 s clip, the icon returns 58 s after controls unlock.
		yield return new WaitForSeconds(60.0f - src.clip.length);
		attackCooldown = false;
	}

	public void SetContext (MotionContext setContext)
	{
		context = setContext;
	}
	
	public void SetPosition (Vector3 position)
	{
		// Clearing first stops FixedUpdate from steering back toward an old target.
		WaypointsClear();
		
		transform.position = position;
	}
	
	public void EvaluateMaxEnergy ()
	{
		
		EdibleContext.RemainingFoodEnergy = -1;
		if (GameController.difficulty == GameController.Difficulty.Hard)
		{
			// The maximum is a rounded-up fraction of the food energy the level reports: 70% on
			// Hard and 80% otherwise. A report of 95 gives ceil(66.5) = 67 on Hard and 76 on other
			// settings.
			maxEnergy = Mathf.Ceil(EdibleContext.RemainingFoodEnergy * 0.7f);
		}
		else
		{
			maxEnergy = Mathf.Ceil(EdibleContext.RemainingFoodEnergy * 0.8f);
		}
	}
	
	IEnumerator Start ()
	{
		GameController.gameWon = false;
		gameOver = false;
		gameComplete = false;
		
		Input.ResetInputAxes();
		
		
		// Reassigning the inspector value runs the context setter, which configures agents, sprite
		// offset and gravity for the starting context.
		context = _context;
		
		ResetSpawn();
		
		// One frame passes before the energy maximum is evaluated.
		yield return null;
		
		if (maxEnergy < 0)
		{
			EvaluateMaxEnergy();
		}
		
		// Lives range from 1 to 3: an inverse difficulty of 1 gives 3, 0.5 gives 2, and 0 gives 1.
		Lives = 1 + (int)(GameController.InverseNormalizedDifficulty * 2.0f);
		
		StartCoroutine(InsufficientFoodEnergy());
		
		yield return new WaitForSeconds(1.0f);
		
		if (GameController.level == 3)
		{
			GameController.TutorialUnlock();
		}
	}
	
	IEnumerator CameraZoom ()
	{
		CameraController camCon = (CameraController)FindObjectOfType(typeof(CameraController));
		if (camCon != null)
		{
			float phase = 1;
			while (phase > 0)
			{
				camCon.AdjustCameraZoom(0.008f);
				phase -= Time.deltaTime;
				yield return null;
			}
		}
	}

	IEnumerator InsufficientFoodEnergy ()
	{
		yield return new WaitForSeconds(1.0f);
		isIdle = false;
		insufficientEnergy = false;
		// Polls every 0.25 s until the remaining food can no longer fill the gap to maxEnergy. For
		// example, maxEnergy 80 with energy 50 ends the wait once less than 30 food energy
		// remains.
		while (EdibleContext.RemainingFoodEnergy >= (maxEnergy - energy))
		{
			yield return new WaitForSeconds(0.25f);
		}
		if (gameOver)
			yield break;
			
		Vector3 targetPosition = new Vector3(-2.6f,0,4);
		
		GameController.FreePlay = true;
		
		insufficientEnergy = true;
		ControlLock();
		
		WaypointsClear();
		NavigationClear();
		
		while (warping)
		{
			yield return null;
		}

		if (Under)
		{
			yield return StartCoroutine(GotoSurface());
		}
		
		WaypointsClear();
		NavigationClear();
		
		
		guiCamera.SetActiveRecursively(false);

		// Pulls the player back inside the horizontal band from -2.2 to 1.6 before the speech
		// bubble appears.
		if (transform.position.x > 1.6f)
		{
			Vector3 goal = transform.position;
			goal.x = 1.6f;
			WaypointsAdd(goal,null);
			// The one-frame yield lets Update send the request and clear waypointComplete, since
			// WaypointsClear had left it true.
			yield return null;			
			while (! waypointComplete)
			{
				// Wait for waypoint completion
				yield return null;
			}
		}
		
		if (transform.position.x < -2.2f)
		{			Vector3 goal = transform.position;
			goal.x = -2.2f;
			WaypointsAdd(goal,null);
			yield return null;			
			while (! waypointComplete)
			{
				// Wait for waypoint completion
				yield return null;
			}
		}
		
		bubble.gameObject.SetActiveRecursively(true);
		NavigationClear();
		WaypointsClear();
		rigidbody.velocity = Vector3.zero;
		animationLock = true;
		SpritePlaySafe("idle");
		// Waits until something else deactivates the bubble.
		while (bubble.gameObject.active)
		{
			yield return null;
		}
		
		
		if (hidden) {
			// The indelible entrance waypoint added by Unhide makes the player leave the hiding
			// spot before the final walk.
			Unhide(targetPosition);
			while (! waypointComplete)
			{
				yield return new WaitForSeconds(0.1f);
			}
		}
		
		yield return StartCoroutine(CameraZoom());
		animationLock = true;
		SoundRegistry.PlayOneShotOnTransform("Tag Sigh",transform);
		yield return new WaitForSeconds(SpritePlaySafe("sigh"));
		animationLock = false;
		// A fixed slow walking speed, which Update leaves alone while insufficientEnergy is set.
		steer.m_maxSpeed = 0.4f;
		WaypointsClear();
		NavigationClear();
		
		if (context != Context.WorldContext)
		{
			WaypointsAdd(context.NearestPoint(targetPosition), null);
		}
		WaypointsAdd(targetPosition,null);
		
		yield return new WaitForSeconds(0.5f);
		while (! waypointComplete)
		{
			// Wait for waypoint completion
			yield return new WaitForSeconds(0.1f);
		}
			

		CameraFader.Instance.FadeOut(1.5f);
		yield return new WaitForSeconds(2.0f);
		ControlUnlock();
		Application.LoadLevel("loseScreen_load");
	
	}
	
	void Unhide (Vector3 point)
	{
		hidden = false;
		if (hidingContext != null)
		{
			// Marked indelible so the WaypointsClear calls that follow keep the
			// exit-through-entrance step at the head of the queue.
			WaypointsAdd(hidingContext.NearestEntrance(point),null).Indelible = true;
			
			hidingContext.Hidden(hidden);
		}
		hidingContext = null;
	}
	
	void StartScream ()
	{
		StartCoroutine(Scream());
	}
	
	void StartWeb ()
	{
		StartCoroutine(Web());
	}
	
	void StartButtonScream (GuiItem clickedItem) { StartScream(); }
	void StartButtonWeb (GuiItem clickedItem) { StartWeb(); }
	
	void UpdateInput ()
	{
		if (Application.isEditor)
		{
			// Editor-only shortcuts add 10 energy, raise the maximum by 10, or kill the player.
			if (Input.GetKeyDown(KeyCode.E))
			{
				Energy += 10;
			}
			if (Input.GetKeyDown(KeyCode.D))
			{
				maxEnergy += 10;
			}
			if (Input.GetKeyDown(KeyCode.K))
			{
				StartCoroutine(Kill());
			}
		}
		if (Input.GetMouseButton(0) || Input.GetMouseButtonUp(0) || Input.GetMouseButtonDown(0))
		{
			// A press that lands on a GUI item is handled there and does not move the player.
			if (GuiItem.TestAll())
			{
				return;
			}
		}

		
		if (!ControlLocked)
		{
	#region Button Tests
			// The primary key works only while not hidden, while the alternate key works even when
			// hidden.
			if ((!hidden && Input.GetKeyDown(tagiInput["Scream"].code)) || Input.GetKeyDown(tagiInput["Scream"].codeAlt))
			{
				StartScream();	
			}
			if ((!hidden && Input.GetKeyDown(tagiInput["Web"].code)) || Input.GetKeyDown(tagiInput["Web"].codeAlt))
			{
				StartWeb();
			}
	#endregion
			
			if (Input.touchCount > 1)
				return;
					
			if (Input.GetMouseButtonDown(0))
			{
				// A press counts as a double click when it comes within 0.3 s of the previous
				// press.
				doubleClick = (lastClickTime + doubleClickTime > Time.time);
	
				RaycastHit hit;
			    if(MouseClickHit(out hit))
				{
					if (doubleClick)
					{
						HidingContext h = HidingContext.In(hit.collider.gameObject);
						WaypointsClear();
						// Hiding is allowed only above ground and only in a spot other than the
						// current context. The route leaves the current context, walks to the
						// spot's nearest entrance and ends at its hide point, whose waypoint
						// carries the HidingContext so arrival hides the player.
						if (! Under && h != null && h.gameObject != context.gameObject)
						{
							if (context != Context.WorldContext)
							{
								WaypointsAdd(context.NearestPoint(transform.position), null);
							}
							else if (context.useInterchangePoint)
							{
								WaypointsAdd(context.NearestPoint(transform.position), context);	
							}
							
							WaypointsAdd(h.NearestEntrance(transform.position), null);
							WaypointsAdd(h.HidePoint,h);
						}
						else
						{
							// An invalid double click falls through to the hold branch below,
							// which treats it as a normal move.
							doubleClick = false;
						}
					}
				}
				lastClickTime = Time.time;
			}
			
			// While the button is held, the route is cleared and rebuilt every frame toward the
			// point under the cursor.
			if (Input.GetMouseButton(0) && ! doubleClick)
			{
			    RaycastHit hit;
			    if(MouseClickHit(out hit) && ! ControlLocked)
				{
					WaypointsClear();
					Unhide(hit.point);
					
					if(MotionContext.In(hit.collider.gameObject))
					{
						MotionContext mc = MotionContext.Get(hit.collider.gameObject);

						// A click on another context that cannot be reached is refused and the
						// player stops in place. That happens when the target is not linked to the
						// current context and either does not auto-switch or the current context
						// is exclusive.
						if (mc != context && (! mc.autoSwitch || context.exclusive) && ! ContextInterchange.Linked(context,mc))
						{
							NavigationClear();
							SetPosition(this.transform.position);
							return;
						}
						
						if (mc != context)
						{
							if (context.useInterchangePoint)
							{
								// Leaving through an interchange point: the exit waypoint keeps
								// the current context. The next waypoint either switches to the
								// target context when the two are linked or, when they are not,
								// falls back to the world context.
								WaypointsAdd(context.NearestPoint(hit.point),context);	
								if (! ContextInterchange.Linked(context,mc))
								{
								WaypointsAdd(context.NearestPoint(hit.point),null);
								}
								else
								{
								WaypointsAdd(context.NearestPoint(hit.point),mc);									
								}
							}
							if (mc.useInterchangePoint)
							{
								WaypointsAdd(mc.NearestPoint(hit.point),mc);							
							}
						}
						
						WaypointsAdd(hit.point,mc);						
					}
					else
					{
						WarpContext w = WarpContext.Get(hit.collider.gameObject);
						if (w != null)
						{
							// A warp in the same context state is walked to directly. From a tree,
							// a surface warp first needs the tree's nearest point, and underwater
							// the route passes through the warp target's context with autoWarp
							// set.
							if (context.contextState == w.validContextState)
							{
								WaypointsAdd(w.transform.position,w);
							}
							else if (context.contextState == "tree" && w.validContextState == string.Empty)
							{
								if (! Under && context != Context.WorldContext)
								{
									WaypointsAdd(context.NearestPoint(hit.point),null);
								}

								WaypointsAdd(w.transform.position,w);
							}
							else if (Underwater)
							{
								WaypointsAdd(context.NearestPoint(hit.point),w.warpTarget.targetContext);
								WaypointsAdd(w.transform.position,w);
								w.autoWarp = true;
							}
						}
						EdibleContext e = EdibleContext.Get(hit.collider.gameObject);
						if (e != null)
						{
							// Reaching food in a different context that uses interchange points
							// means first leaving the current context. When the contexts are not
							// linked and the player is underground or underwater, the click is
							// ignored.
							if (context != e.parentContext && e.parentContext.useInterchangePoint)
							{
								if (context.useInterchangePoint)
								{
								if (! ContextInterchange.Linked(context,e.parentContext))
								{
									if (Under) return;
									
									WaypointsAdd(context.NearestPoint(hit.point),null);	
								}
								else
								{
									WaypointsAdd(context.NearestPoint(hit.point),e.parentContext);										
								}
								}
								WaypointsAdd(e.parentContext.NearestPoint(transform.position),e.parentContext);														
							}
							else if (context != e.parentContext && e.parentContext == Context.WorldContext && ! Under)
							{
								WaypointsAdd(context.NearestPoint(hit.point),null);
							}
							// Food that cannot be eaten directly redirects to its parent edible.
							if (! e.directlyEdible && e.parentEdible != null)
							{
								e = e.parentEdible;
							}
							
							if (e.InRange(this))
							{
								WaypointsAdd(e.Position,e);
							}
							else
							{
								WaypointsAdd(e.Position,e);
							}
						}
					}
				}
			}
		}
	}
	
	void Update () {
		 
		if (! insufficientEnergy)
		{
			// The steering speed is 0.4 plus up to 0.35 scaled by inverse difficulty, so an
			// inverse difficulty of 1 gives 0.75. The out-of-food sequence keeps its own speed.
			steer.m_maxSpeed = GameController.InverseNormalizedDifficulty * (0.35f) + 0.4f;
		}
	    UpdateInput();
		
		// Sends at most one request every 0.1 s, and only when the previous one has finished.
		if (waypointComplete && waypoint != null && lastRequest + 0.1f < Time.time)
		{
			if (navigationAgent.enabled)
			{
				navigationAgent.MoveToPosition(waypoint.position,0.2f);
			}
			if (nexusNavigationAgent.enabled)
			{
				nexusNavigationAgent.MoveToPosition(waypoint.position,0.2f);
			}
			waypointComplete = false;
			lastRequest = Time.time;
		}

		Vector3 scale = sprite.scale;
		
		Vector3 vel = velocity;
		
		// Horizontal speed must exceed 0.04 before the sprite flips, so small jitter does not
		// flip-flop it.
		if (Mathf.Abs(vel.x) > 0.04f)
		{
			if (vel.x < 0)
			{
				scale.x = -Mathf.Abs(scale.x);
			}
			else if (vel.x > 0)
			{
				scale.x = Mathf.Abs(scale.x);
			}
		}		
		
		if (!animationLock)
		{
			if (vel.magnitude > 0.1f)
			{
				if (TreeBound || Underground)
				{
					vel.z = 0;
					// The climb angle is measured from straight down: moving up gives acos(-1) =
					// 180 degrees. Leftward motion mirrors it to 360 - angle, so 60 becomes 300.
					float angle = Mathf.Acos(Vector3.Dot(Vector3.down,vel.normalized)) * Mathf.Rad2Deg;
					if (vel.x < 0)
					{
						angle = 180.0f - (angle - 180.0f);;
					}
					// Turns smoothly at up to 360 degrees per second once tilted, and snaps into
					// place from an upright sprite.
					if (sprite.transform.eulerAngles.z != 0)
					{
						sprite.transform.rotation = Quaternion.RotateTowards(sprite.transform.rotation,Quaternion.Euler(18.0f,0,angle),Time.deltaTime * 360.0f);
					}
					else
					{
						sprite.transform.rotation = Quaternion.Euler(18.0f,0,angle);
					}
					SpritePlaySafe("climb");
				}
				else if (Underwater)
				{
					vel.z = 0;
					// For swimming the angle is offset by -90 degrees so horizontal travel gives a
					// level sprite.
					float angle = Mathf.Acos(Vector3.Dot(Vector3.down,vel.normalized)) * Mathf.Rad2Deg - 90.0f;
					if (vel.x < 0)
					{
						angle = 180.0f - (angle - 180.0f);;
					}
					if (sprite.transform.eulerAngles.z != 0)
					{
						sprite.transform.rotation = Quaternion.RotateTowards(sprite.transform.rotation,Quaternion.Euler(18.0f,0,angle),Time.deltaTime * 360.0f);
					}
					else
					{
						sprite.transform.rotation = Quaternion.Euler(18.0f,0,angle);
					}
					SpritePlaySafe("swimming");
				}
				else
				{
					vel.y = 0;
					sprite.transform.eulerAngles = new Vector3(18.0f,0,0);
					// The dot product with world forward picks the animation: below -0.75 walks
					// down, below -0.25 diagonal down, below 0.25 sideways, above 0.75 up, and
					// anything else diagonal up. For example, 0.5 gives walkUpDiag.
					float angle = Vector3.Dot(Vector3.forward,vel.normalized);
					if (angle < -0.75f)
						SpritePlaySafe("walkDown");
					else if (angle < -0.25f)
						SpritePlaySafe("walkDownDiag");
					else if (angle < 0.25f)
						SpritePlaySafe("walkLR");
					else if (angle > 0.75f)
						SpritePlaySafe("walkUp");
					else
						SpritePlaySafe("walkUpDiag");
				}
			}
			else
			{
				if (!eatingAnim)
				{
					// The sprite idles when nearly still, unless the eating animation is running.
					Idle();	
				}
			}
			sprite.scale = scale;
		}
	}
	
	Waypoint WaypointsAdd (Vector3 wayPosition, Context wayContext) {
		
		Waypoint wayPoint = new Waypoint(wayPosition,wayContext);
		
		waypoints = bbArrayUtility<Waypoint>.Appended(waypoints, wayPoint);
		
		// The new waypoint is returned so that callers such as Unhide can mark it Indelible.
		return wayPoint;
	}
	
	void WaypointsClear ()
	{
		// Set even on an empty queue so that Update may send the next request at once.
		this.waypointComplete = true;
		if (waypoints == null)
			return;
		// Walks back to front so deleting index i never shifts entries not yet visited.
		for (int i = waypoints.Length - 1; i >= 0; --i)
		{
			if (waypoints[i].Indelible)
			{
				continue;
			}
			waypoints = bbArrayUtility<Waypoint>.Deleted(waypoints, i, 1);
		}
	}
	
	Waypoint WaypointsPop ()
	{
		// Assumes a non-empty queue; FixedUpdate calls it only after confirming there is a head
		// waypoint.
		Waypoint waypoint = waypoints[0];
		waypoints = bbArrayUtility<Waypoint>.Deleted(waypoints, 0, 1);
		return waypoint;
	}
	
	bool CollectorEnemiesWebStun ()
	{
		Enemy[] enemies = Collector.GetOfType<Enemy>();
		bool success = false;
		foreach (Enemy e in enemies)
		{
			Debug.DrawLine(transform.position,e.transform.position,Color.white,2);
			// Only enemies in the trigger collector with no Obstacle-layer collider between them
			// and the player are webbed.
			if (! Physics.Linecast(transform.position,e.transform.position,1 << LayerMask.NameToLayer("Obstacle")))
			{
				// WebStun is called before the OR, so every reachable enemy is stunned even after
				// one has already succeeded.
				success = e.WebStun() || success;
			}
		}
		return success;
	}
	
	IEnumerator Web ()
	{
		// A web costs 1 energy. When no enemy is stunned, it instead lowers the player from a
		// tree.
		bool webStun = (!webCooldown && Energy >= 1 && CollectorEnemiesWebStun());
		if (!webStun)
		{
			if (Energy < 1)
				yield break;
			if (context.contextState == "tree")
			{
				NavigationClear();
				WaypointsClear();
				RaycastHit hit;
				// The strand drops straight down to the world collider, and without a hit nothing
				// happens and no energy is spent.
				if (Context.WorldContext.collider.Raycast(new Ray(transform.position,Vector3.down),out hit, Mathf.Infinity))
				{
					Energy--;
					animationLock = true;
					// Descends at five times walking speed, so a 1 unit drop at speed 1 takes 0.2
					// s.
					float descentSpeed = speed * 5.0f;
					
					rigidbody.useGravity = false;
					
					ControlLock();
					
					sprite.transform.rotation = Quaternion.Euler(18.0f,0,0);
					yield return new WaitForSeconds(SpritePlaySafe("spinStrand"));
					SpritePlaySafe("climb");
					
					float distance = Vector3.Distance(hit.point,transform.position);
					float time = distance / descentSpeed;
					
					Line.enabled = true;
					Line.SetWidth(0.01f,0.01f);
					Line.SetColors(new Color(1.0f,1.0f,1.0f,0.5f),new Color(1.0f,1.0f,1.0f,0.5f));
					Line.SetVertexCount(2);
					
					Line.SetPosition(0,transform.position);

					while (time > 0)
					{
						// Stops lowering early if the player dies mid-descent.
						if (dead)
							break;
						transform.position = Vector3.MoveTowards(transform.position,hit.point,descentSpeed * Time.deltaTime);
						
						Line.SetPosition(1,transform.position);
						
						time -= Time.deltaTime;
						yield return null;
					}
					
					if (!dead)
					{
						yield return new WaitForSeconds(0.2f);
						
						Idle();
					}
					
					ControlUnlock();
					animationLock = false;
					
					Line.enabled = false;
	
					// Setting null falls back through the context setter to the world context at
					// the landing point.
					context = null;
				}
			}
			yield break;
		}
		
		if (webStun)
		{
			webCooldown = true;
			Energy--;
			SoundRegistry.PlayOneShotOnTransform("Tag Web",transform);
			ControlLock();

			SpritePlaySafe("walk");
			accessory.renderer.enabled = true;
			yield return new WaitForSeconds(accessory.PlaySafe("shootWeb"));
			accessory.renderer.enabled = false;
			
			
			ControlUnlock();
			// The web cooldown lasts 2 s after the shooting animation ends and controls unlock.
			yield return new WaitForSeconds(2.0f);
			webCooldown = false;
		}
		
	}
	#endregion
	[System.Serializable]
	public class TagiInput {
		public string name;
		public KeyCode code;
		public KeyCode codeAlt;
		
		public KeyCode defaultCode;
		public KeyCode defaultCodeAlt;
		
		public TagiInput ()
		{
			
		}
		
		public TagiInput (string inputName, string keyPair)
		{
			// Parses "code-codeAlt" as integer KeyCode values. Split always returns at least one
			// piece, so code is always parsed, and int.Parse throws a FormatException on a
			// non-numeric piece.
			string[] keyPairSplit = keyPair.Split('-');
			if (keyPairSplit.Length >= 1)
				this.code = (KeyCode)int.Parse(keyPairSplit[0]);
			if (keyPairSplit.Length >= 2)
				this.codeAlt = (KeyCode)int.Parse(keyPairSplit[1]);
			this.name = inputName;
		}
	}
}
