// Toolkit jobs 38-45 and their faults.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// xUnit tests that drive toolkit components through a scripted scene. Each test resets the scene,
/// builds objects, wakes them, then advances time with Frame or Scene.Run and checks the results.
/// </summary>
public class ToolkitTests
{
	/// <summary>
	/// One frame at 60 frames per second, about 0.0167 s; every Frame() call advances the player
	/// loop by this step.
	/// </summary>
	const float F = 1 / 60f;
	static void Frame() { PlayerLoop.Frame(F); }
	/// <summary>
	/// Absolute tolerance check with a default of 0.01, so expected values such as 0.364 only need
	/// to match to two decimals.
	/// </summary>
	static void Near(float e, float a, float tol = 0.01f) { Assert.InRange(a, e - tol, e + tol); }
	/// <summary>
	/// Compares vectors by the length of their difference and puts both vectors in the failure
	/// message.
	/// </summary>
	static void Near(Vector3 e, Vector3 a, float tol = 0.01f) { Assert.True((e - a).magnitude < tol, e + " != " + a); }
	static Vector3 V(float x, float y, float z) { return new Vector3(x, y, z); }
	/// <summary>
	/// A Rect matches when both its position and its size pass the vector check.
	/// </summary>
	static void Near(Rect e, Rect a) { Near(V(e.x, e.y, 0), V(a.x, a.y, 0)); Near(V(e.width, e.height, 0), V(a.width, a.height, 0)); }
	static void Sounds(params string[] names)
	{
		// Registers one sound per name, each holding a one-second mono clip (44100 samples at
		// 44100 Hz). Tests then look for GameObjects named after a sound to see that it played.
		ScriptableObject.CreateInstance<SoundRegistry>().sounds = names.Select(n => new RegistrySound { name = n, clips = new[] { AudioClip.Create(n, 44100, 1, 44100, false, false) } }).ToArray();
	}
	static FlexData Data(int shapes)
	{
		var d = ScriptableObject.CreateInstance<FlexData>();
		// Shape i gets a single delta built from its index. In the Flex tests, shape i at full
		// weight moves vertex i+1 by (i+1, 1, 0): shape 0 moves vertex 1 by (1,1,0), and shape 1
		// moves vertex 2 by (2,1,0).
		d.shapes = Enumerable.Range(0, shapes).Select(i => new FlexData.FlexShape("s" + i) { deltas = new[] { new FlexData.FlexDelta(i + 1, 1, 0, i + 1) } }).ToArray();
		return d;
	}
	/// <summary>
	/// Counts live AudioSources, so tests can see sources created by sounds and removed after them.
	/// </summary>
	static int Sources() { return UnityEngine.Object.FindObjectsOfType(typeof(AudioSource)).Length; }
	/// <summary>
	/// Three vertices and no triangles. The result is used as the source asset, so a test can check
	/// that blending leaves it unchanged.
	/// </summary>
	static Mesh Tri() { var m = new Mesh(); m.vertices = new[] { Vector3.zero, Vector3.up, Vector3.right }; return m; }
	/// <summary>
	/// Captures the global fog settings inside OnPreRender, while its camera renders. Tests compare
	/// these with the settings read after the frame ends.
	/// </summary>
	class FogProbe : MonoBehaviour { public bool fog; public float density; void OnPreRender() { fog = RenderSettings.fog; density = RenderSettings.fogDensity; } }

	[Fact] // Job 38: Flex blends shapes by value into its mesh copy; values sized and clamped; F2 toggles the demo
	public void Job38_FlexBlendsShapeKeys()
	{
		Scene.Reset();
		var asset = Tri();
		var go = Scene.Object("Face");
		go.AddComponent<MeshFilter>().mesh = asset;
		var flex = go.AddComponent<Flex>();
		flex.flexData = Data(2);
		// Waking Flex sizes values to the shape count, here 2.
		Scene.Wake();
		Assert.Equal(2, flex.values.Length);
		flex.values[0].currentValue = 0.5f;
		// 1.5 is above the default maximum of 1 that Fault_FlexClampAndValidate checks, so it acts
		// as 1.
		flex.values[1].currentValue = 1.5f;
		Frame();
		// The filter's mesh is read back while the original asset is checked separately. Blending
		// must therefore go to a copy.
		var v = go.GetComponent<MeshFilter>().mesh.vertices;
		// Vertex 1 is up + 0.5·(1,1,0) = (0.5, 1.5, 0).
		Near(V(0.5f, 1.5f, 0), v[1]);
		// Vertex 2 is right + 1·(2,1,0) = (3, 1, 0). This value shows the clamp from 1.5 down to
		// 1.
		Near(V(3, 1, 0), v[2]);
		Near(Vector3.right, asset.vertices[2]);
		// After F2 is pressed, the demo is expected to be off.
		Scene.Press(KeyCode.F2);
		Assert.False(flex.demo);
	}

	[Fact] // Job 39: SolveTangents gives unit tangents along +u, perpendicular to the normal, handedness in w
	public void Job39_MeshTangents()
	{
		Scene.Reset();
		// Builds a unit quad in the xy plane from two triangles with the given UVs, then returns
		// the solved tangents.
		Func<Vector2[], Vector4[]> solve = uv =>
		{
			var m = new Mesh();
			m.vertices = new[] { Vector3.zero, Vector3.up, Vector3.right, V(1, 1, 0) };
			m.uv = uv;
			m.triangles = new[] { 0, 1, 2, 2, 1, 3 };
			m.RecalculateNormals();
			bbMeshUtility.SolveTangents(m);
			return m.tangents;
		};
		// Here u grows along +x (vertex 2 at right has uv (1,0)), so every tangent is +x and this
		// layout gives handedness -1.
		foreach (var t in solve(new[] { Vector2.zero, Vector2.up, Vector2.right, Vector2.one })) { Near(Vector3.right, V(t.x, t.y, t.z)); Assert.Equal(-1, t.w); }
		// Swapping u and v makes u grow along +y. The tangent turns to +y, and the mirrored
		// mapping flips w to +1.
		foreach (var t in solve(new[] { Vector2.zero, Vector2.right, Vector2.up, Vector2.one })) { Near(Vector3.up, V(t.x, t.y, t.z)); Assert.Equal(1, t.w); }
	}

	[Fact] // Job 40: the Sun's beams and butterfly show the energy Zennevo sets; a rise or fall plays its sound
	public void Job40_SunBeamsShowEnergy()
	{
		Scene.Reset();
		Sounds("Sun Appear", "Sun Disappear");
		var sun = Scene.Object("Sun").AddComponent<Sun>();
		sun.butterfly = Scene.Object("Butterfly", sun.gameObject).AddComponent<tk2dSprite>();
		Scene.Wake();
		// No frame runs: Sun.Start reads Zennevo.Instance, which this scene has not.
		Sun.Instance.Energy = 0.375f;
		var m = sun.meshFilter.sharedMesh;
		var v = m.vertices;
		// 400 vertices and 600 indices make 100 beams, each a quad of 4 vertices and 2 triangles
		// (6 indices).
		Assert.Equal(400, v.Length);
		Assert.Equal(600, m.triangles.Length);
		// The radii fit 0.375 × 100 = 37.5 lit beams. Quad 36 is at the full radius of 5, quad 37
		// is halfway (3.5 between 2 and 5), and quad 38 stays at the base of 2.
		Near(5, v[36 * 4 + 1].magnitude);
		Near(3.5f, v[37 * 4 + 1].magnitude);
		Near(2, v[38 * 4 + 1].magnitude);
		// The butterfly's alpha equals the energy.
		Near(0.375f, sun.butterfly.color.a);
		// Moving to 0.375 is a fall, so only the disappear sound object exists.
		Assert.NotNull(GameObject.Find("Sun Disappear"));
		Assert.Null(GameObject.Find("Sun Appear"));
		// 1.5 is clamped to 1 and counts as a rise, which plays the appear sound.
		Sun.Instance.Energy = 1.5f;
		Assert.NotNull(GameObject.Find("Sun Appear"));
		Assert.Equal(1, sun.Energy);
		// The last beam is at full radius, so all 100 beams are lit.
		Near(5, sun.meshFilter.sharedMesh.vertices[399].magnitude);
		int n = Sources();
		// Setting the same energy again creates no new AudioSource, so no sound plays when the
		// value does not change.
		Sun.Instance.Energy = 1;
		Assert.Equal(n, Sources());
	}

	[Fact] // Job 41: Buoyancy/BuoyancyPoints float at cap depth; neutral radius hovers; center of mass; buoyant center
	public void Job41_BuoyancyFloats()
	{
		Scene.Reset();
		var b = Scene.Object("Buoy", null, V(0, 3, 0)).AddComponent<Buoyancy>();
		var p = Scene.Object("Raft", null, V(5, 3, 0)).AddComponent<BuoyancyPoints>();
		p.spheres = new[] { new BuoyancyPoints.BuoyantPoint { pos = V(-1, 0, 0) }, new BuoyancyPoints.BuoyantPoint { pos = V(1, 0, 0) } };
		var n = Scene.Object("Neutral", null, V(-5, -5, 0)).AddComponent<Buoyancy>();
		// The radius is computed before Wake, and the object at y = -5 must stay within 0.05 of
		// that height for 10 s.
		n.SetNeutralBuoyancyRadius();
		Near(0.62f, n.radius);
		Scene.Wake();
		// Ten simulated seconds give the bodies time to settle before their heights are checked.
		Scene.Run(10);
		Near(0.364f, b.transform.position.y, 0.03f);
		Near(0.569f, p.transform.position.y, 0.03f);
		Near(-5, n.transform.position.y, 0.05f);
		// The raft's two points sit at x = ±1 with equal settings, so their buoyant center is the
		// local origin.
		Near(Vector3.zero, p.CalculateBuoyantCenter());
		var c = Scene.Object("Off", null, V(0, 0, 50));
		c.AddComponent<SphereCollider>().center = V(0, 0.5f, 0);
		var cb = c.AddComponent<Buoyancy>();
		// With the sphere collider offset by (0, 0.5, 0), the buoyancy center is expected to move
		// to that offset.
		cb.MoveCenterToCenterOfMass();
		Near(V(0, 0.5f, 0), cb.center);
	}

	[Fact] // Job 42: FovZoom eases while the button is held; PinchCameraZoom zooms by middle mouse or two touches
	public void Job42_FovZoomAndPinchZoom()
	{
		Scene.Reset();
		var cam = Scene.Object("Cam").AddComponent<Camera>();
		cam.gameObject.AddComponent<FovZoom>();
		var pgo = Scene.Object("Pinch");
		var pcam = pgo.AddComponent<Camera>();
		pgo.AddComponent<PinchCameraZoom>();
		Scene.Wake();
		// One frame runs before any input, so the button press lands in a later frame.
		Frame();
		Input.SetButton("Fire2", true);
		Frame();
		// After one frame the field of view lies strictly between 60 and 20, which shows it eases
		// rather than jumps.
		Assert.InRange(cam.fov, 21, 59.9f);
		// Waits up to 3 simulated seconds for the exact target of 20, and later for the return to
		// 60.
		Assert.True(Scene.Until(() => cam.fov == 20, 3));
		Input.SetButton("Fire2", false);
		Assert.True(Scene.Until(() => cam.fov == 60, 3));
		// The middle-mouse drag starts 40 px right of the centre of the 1024×768 screen.
		Input.mousePosition = V(552, 384, 0);
		Input.SetMouseButton(2, true);
		Frame();
		Input.mousePosition = V(572, 384, 0);
		// Each 20 px drag to the right lowers the pinch camera's field of view by 6: 60 → 54 → 48.
		Frame();
		Near(54, pcam.fov);
		Input.mousePosition = V(592, 384, 0);
		Frame();
		Near(48, pcam.fov);
		Input.SetMouseButton(2, false);
		Input.multiTouchEnabled = true;
		// The two touches move toward each other by 10 px each, so their gap shrinks by 20 px. The
		// field of view then rises by 3, from 48 to 51.
		Input.touches = new[] { new Touch { position = new Vector2(400, 384), deltaPosition = new Vector2(10, 0) }, new Touch { position = new Vector2(624, 384), deltaPosition = new Vector2(-10, 0) } };
		Frame();
		// Touches are cleared after the frame so the pinch does not repeat.
		Input.touches = null;
		Near(51, pcam.fov);
	}

	[Fact] // Job 42: CursorCamera steers only with the cursor locked, looks by mouse, climbs by wheel and slides along a wall
	public void Job42_CursorCameraFliesAndSlides()
	{
		Scene.Reset();
		var cc = Scene.Object("Fly").AddComponent<CursorCamera>();
		// The camera is pitched up by 20 degrees, which wraps to 340 in eulerAngles.
		cc.transform.rotation = Quaternion.Euler(-20, 0, 0);
		// A 40×40 wall whose near face is at z = 2.9 blocks forward movement.
		Scene.Object("Wall", null, V(0, 0, 3)).AddComponent<BoxCollider>().size = V(40, 40, 0.2f);
		Scene.Wake();
		Input.SetAxis("Vertical", 1);
		Input.SetAxis("Horizontal", 1);
		Scene.Run(0.5f);
		// While the cursor is unlocked, axis input moves nothing.
		Assert.Equal(Vector3.zero, cc.transform.position);
		Screen.lockCursor = true;
		Scene.Run(2);
		var p = cc.transform.position;
		// Forward motion stops short of the wall, but x keeps growing past 3. The camera slides
		// along the wall instead of sticking to it.
		Assert.InRange(p.z, 1.5f, 2.55f);
		Assert.True(p.x > 3, p.ToString());
		Input.SetAxis("Vertical", 0);
		Input.SetAxis("Horizontal", 0);
		Input.SetAxis("Mouse X", 5);
		Input.SetAxis("Mouse ScrollWheel", 1);
		// Mouse and wheel input last for a single frame only.
		Frame();
		Input.SetAxis("Mouse X", 0);
		Input.SetAxis("Mouse ScrollWheel", 0);
		Scene.Run(2);
		// One frame of Mouse X turns the yaw to 20 and leaves the pitch at 340.
		Near(20, cc.transform.eulerAngles.y, 0.5f);
		Near(340, cc.transform.eulerAngles.x, 0.5f);
		// The single wheel tick keeps the camera climbing until it is 40 above its earlier height.
		Near(p.y + 40, cc.transform.position.y, 0.05f);
	}

	[Fact] // Job 42: Letterbox bars with a background camera; ObliqueProjection matrix; CameraFog only while its camera renders
	public void Job42_LetterboxProjectionFog()
	{
		Scene.Reset();
		var go = Scene.Object("Cam");
		var cam = go.AddComponent<Camera>();
		var op = go.AddComponent<ObliqueProjection>();
		var lb = go.AddComponent<Letterbox>();
		var fog = go.AddComponent<CameraFog>();
		fog.fog = true;
		fog.fogDensity = 0.5f;
		var probe = go.AddComponent<FogProbe>();
		Scene.Wake();
		Frame();
		// On the 1024×768 screen, a 16:9 view is 576 px tall, a height of 0.75. This leaves bars
		// of 0.125 at the top and bottom.
		Near(new Rect(0, 0.125f, 1, 0.75f), cam.rect);
		Assert.True(lb.letterboxCamera.enabled);
		// The background camera that draws the bars sits at depth -50, behind the main camera.
		Assert.Equal(-50, lb.letterboxCamera.depth);
		var m = cam.projectionMatrix;
		// m[0,0] is 1/(tan 30° · 16/9) and m[1,1] is 1/tan 30° ≈ 1.732, matching a 60-degree
		// vertical view at the 16:9 aspect.
		Near(1 / (Mathf.Tan(30 * Mathf.Deg2Rad) * 16 / 9f), m[0, 0]);
		Near(1.732f, m[1, 1]);
		Near(0, m[0, 2]);
		// The fog is on with density 0.5 only while this camera renders. After the frame the
		// global settings are back to off and 0.01.
		Assert.True(probe.fog);
		Assert.Equal(0.5f, probe.density);
		Assert.False(RenderSettings.fog);
		Assert.Equal(0.01f, RenderSettings.fogDensity);
		op.offset = new Vector2(0, 0.5f);
		// At 2560×1080, a 16:9 view is 1920 px wide, a width of 0.75. This gives side bars of
		// 0.125.
		Screen.SetResolution(2560, 1080, false);
		Frame();
		Near(new Rect(0.125f, 0, 0.75f, 1), cam.rect);
		Near(1, cam.projectionMatrix[0, 2]);
		op.custom = true;
		Screen.SetResolution(1920, 1080, false);
		Frame();
		// 1920×1080 is already 16:9, so the rect is full and the bar camera is disabled.
		Near(new Rect(0, 0, 1, 1), cam.rect);
		Assert.False(lb.letterboxCamera.enabled);
		// With custom set, the expected m[0,0] is 1.5.
		Near(1.5f, cam.projectionMatrix[0, 0]);
	}

	[Fact] // Job 42: bbCameraUtility frames points in view and finds the mouse's point on a plane
	public void Job42_CameraUtilityFramesAndPicks()
	{
		Scene.Reset();
		var cam = Scene.Object("Main").AddComponent<Camera>();
		cam.gameObject.tag = "MainCamera";
		cam.transform.rotation = Quaternion.Euler(30, 20, 0);
		Scene.Wake();
		var pts = new[] { V(-4, 0, 0), V(4, 1, 0), V(0, -1, 0), V(1, 2, 0) };
		Vector3 pos;
		// Computes the camera position for the given rotation, view angle, aspect and zero margin.
		Assert.True(bbCameraUtility.FrameWorldPoints(out pos, cam.transform.rotation, cam.fov, cam.aspect, 0, pts));
		cam.transform.position = pos;
		var s = pts.Select(x => Scene.ScreenPoint(cam, x)).ToArray();
		// Every point must land on the 1024×768 screen, with 1 px of slack.
		Assert.All(s, x => { Assert.InRange(x.x, -1, 1025); Assert.InRange(x.y, -1, 769); });
		// At least one point lies within 30 px of an edge. This proves the points are framed
		// tightly rather than just from far away.
		Assert.Contains(s, x => x.x < 30 || x.x > 994 || x.y < 30 || x.y > 738);
		cam.transform.position = V(0, 5, -5);
		cam.transform.rotation = Quaternion.Euler(45, 0, 0);
		// The mouse is placed on the screen projection of (1,0,2), so the ray through it must hit
		// the y = 0 plane at that same point.
		Input.mousePosition = Scene.ScreenPoint(cam, V(1, 0, 2));
		Vector3 hit;
		Assert.True(bbCameraUtility.MouseOnPlane(out hit, Vector3.up, 0));
		Near(V(1, 0, 2), hit);
	}

	[Fact] // Job 43: dragging the GuiSlider handle sets the value between its ends; setting Value places the handle
	public void Job43_GuiSliderDrag()
	{
		Scene.Reset();
		Sounds("Click");
		var gui = Scene.Object("GuiCam").AddComponent<Camera>();
		var s = Scene.Object("Slider", gui.gameObject, V(0, 0, 5)).AddComponent<GuiSlider>();
		var h = Scene.Object("Handle", s.gameObject, V(0, 0, 5)).AddComponent<BoxCollider>();
		h.size = Vector3.one * 0.3f;
		s.handle = h;
		// The handle's local x range of -1..1 maps to values 0..10. A value of 2.5 gives x = -1 +
		// 2·0.25 = -0.5.
		s.minPos = -1; s.maxPos = 1; s.maxValue = 10;
		Scene.Wake();
		s.Value = 2.5f;
		Near(V(-0.5f, 0, 0), h.transform.localPosition);
		Input.mousePosition = Scene.ScreenPoint(gui, h.transform.position);
		Input.SetMouseButton(0, true);
		// Pressing over the handle grabs it.
		Frame();
		Input.mousePosition = Scene.ScreenPoint(gui, V(0.5f, 0, 5));
		Frame();
		// Dragging to world x 0.5 gives (0.5+1)/2·10 = 7.5. While dragged, the handle sits at
		// local z 0.1.
		Near(7.5f, s.Value);
		Near(V(0.5f, 0, 0.1f), h.transform.localPosition);
		Input.mousePosition = Scene.ScreenPoint(gui, V(3, 0, 5));
		Frame();
		// Dragging past the end clamps the value to 10 and the handle's x to 1.
		Near(10, s.Value);
		Near(V(1, 0, 0.1f), h.transform.localPosition);
		Input.SetMouseButton(0, false);
		Frame();
		Input.mousePosition = Scene.ScreenPoint(gui, V(-0.5f, 0, 5));
		Frame();
		// After release, moving the mouse leaves the value unchanged.
		Near(10, s.Value);
	}

	[Fact] // Job 44: World/FlightDepthRegulator hide renderers, TriggerChildren, Crawl wanders, ResetInput clears input
	public void Job44_HidersTriggersCrawlResetInput()
	{
		Scene.Reset();
		var leaf = Scene.Object("Leaf").AddComponent<MeshRenderer>();
		var world = Scene.Object("World");
		leaf.transform.parent = world.transform;
		var ground = world.AddComponent<MeshRenderer>();
		world.AddComponent<World>();
		var fly = Scene.Object("Regulator").AddComponent<MeshRenderer>();
		fly.gameObject.AddComponent<FlightDepthRegulator>();
		var kid = Scene.Object("Kid").AddComponent<SphereCollider>();
		var trig = Scene.Object("Triggers");
		kid.transform.parent = trig.transform;
		var box = trig.AddComponent<BoxCollider>();
		trig.AddComponent<TriggerChildren>();
		var crawl = Scene.Object("Bug", null, V(10, 0, 0)).AddComponent<Crawl>();
		crawl.crawlDistance = V(2, 1, 5);
		Scene.Object("Reset").AddComponent<ResetInput>();
		Scene.Wake();
		// World turns off its own renderer and its child's renderer on wake.
		Assert.False(leaf.enabled || ground.enabled);
		Assert.True(fly.enabled);
		// TriggerChildren marks both its own collider and its child's collider as triggers.
		Assert.True(kid.isTrigger && box.isTrigger);
		Input.SetKey(KeyCode.Space, true);
		Input.SetAxis("Vertical", 1);
		Frame();
		// FlightDepthRegulator's renderer is still on after wake and off after the first frame.
		Assert.False(fly.enabled);
		// ResetInput clears the held key and the axis within the same frame.
		Assert.False(Input.GetKey(KeyCode.Space));
		Assert.Equal(0, Input.GetAxis("Vertical"));
		Frame();
		// On the next frame, Space does not report a new press either.
		Assert.False(Input.GetKeyDown(KeyCode.Space));
		var seen = new System.Collections.Generic.HashSet<Vector3>();
		// Over 6 s, the crawler stays inside crawlDistance in x and y (with a 10% margin) and at z
		// 0, even though crawlDistance.z is 5.
		for (int i = 0; i < 60; i++)
		{
			Scene.Run(0.1f);
			var p = crawl.transform.localPosition;
			Assert.InRange(p.x, -2.2f, 2.2f);
			Assert.InRange(p.y, -1.1f, 1.1f);
			Assert.Equal(0, p.z);
			seen.Add(p);
		}
		// More than 50 distinct positions out of 60 samples show that it keeps moving.
		Assert.True(seen.Count > 50);
	}

	[Fact] // Job 44: GardenerHut flags, MolePath add/insert/remove and world path
	public void Job44_GardenerHutAndMolePath()
	{
		Scene.Reset();
		var hut = Scene.Object("Hut").AddComponent<GardenerHut>();
		var path = Scene.Object("Burrow", null, V(10, 0, 0)).AddComponent<MolePath>();
		path.transform.localScale = Vector3.one * 2;
		path.paths = new[] { new MolePath.MotionPath { points = new[] { Vector3.zero, Vector3.right } } };
		Scene.Wake();
		Assert.True(hut.gardenerInHut);
		hut.GardenerExitHut();
		Assert.False(hut.gardenerInHut);
		hut.GardenerEnterHut();
		Scene.Run(0.1f);
		// Re-entry is checked after 0.1 s of simulated time.
		Assert.True(hut.gardenerInHut);
		path.AddPoint(V(2, 0, 0));
		path.InsertPoint(V(0.5f, 0, 0), 1);
		path.RemovePoint(0);
		// Steps: [0, 1] → add 2 → [0, 1, 2] → insert 0.5 at index 1 → [0, 0.5, 1, 2] → remove
		// index 0 → [0.5, 1, 2].
		Assert.Equal(new[] { V(0.5f, 0, 0), Vector3.right, V(2, 0, 0) }, path.CurrentPath);
		// The world path scales by 2 and adds the x offset of 10: 0.5 → 11, 1 → 12, 2 → 14.
		Assert.Equal(new[] { V(11, 0, 0), V(12, 0, 0), V(14, 0, 0) }, path.CurrentWorldPath);
	}

	[Fact] // Job 44: HidingContext, MotionContext and WarpContext helpers; Enemy's base stun
	public void Job44_ContextHelpersAndEnemyStun()
	{
		Scene.Reset();
		var hide = Scene.Object("Bush", null, V(1, 0, 0)).AddComponent<HidingContext>();
		hide.hidePoint = V(0, 1, 0);
		hide.hideEntrances = new[] { V(-1, 0, 0), V(1, 0, 0) };
		var mc = Scene.Object("Ground", null, V(5, 0, 0));
		mc.tag = "World";
		mc.AddComponent<BoxCollider>();
		var motion = mc.AddComponent<MotionContext>();
		motion.collide = false;
		motion.interchangePoints = new[] { V(0, 0, 1), V(0, 0, -1) };
		var warp = Scene.Object("Hole", null, V(0, 0, 20)).AddComponent<WarpContext>();
		var ws = warp.gameObject.AddComponent<SphereCollider>();
		ws.radius = 0.7f;
		ws.isTrigger = true;
		var rock = Scene.Object("Rock", null, V(0, 2, 20));
		rock.AddComponent<Rigidbody>();
		rock.AddComponent<SphereCollider>();
		var foe = Scene.Object("Foe").AddComponent<Enemy>();
		Scene.Wake();
		Assert.Same(hide, HidingContext.In(hide.gameObject));
		// The hide point is an offset from the object: (1,0,0) + (0,1,0).
		Near(V(1, 1, 0), hide.HidePoint);
		// Entrances are offsets from the world hide point (1,1,0), giving (0,1,0) and (2,1,0). The
		// nearer one to (3,0,0) is (2,1,0).
		Near(V(2, 1, 0), hide.NearestEntrance(V(3, 0, 0)));
		Frame();
		// With collide off, the ground collider becomes a trigger after a frame.
		Assert.True(motion.collider.isTrigger);
		// The object tagged World is registered as the world context.
		Assert.Same(motion, Context.WorldContext);
		Assert.Same(motion, MotionContext.Get(mc));
		Assert.Null(MotionContext.Get(null));
		// The interchange points become (5,0,1) and (5,0,-1) in the world, and (5,0,-1) is nearest
		// to (5,0,-3).
		Near(V(5, 0, -1), motion.NearestPoint(V(5, 0, -3)));
		Assert.Same(warp, WarpContext.Get(warp.gameObject));
		// The warp radius is taken from the trigger sphere.
		Near(0.7f, warp.radius);
		Assert.True(Scene.Until(() => rock.transform.position.y < 20 - 2, 2));
		Assert.Null(warp.warpObject);
		foe.Stun();
		Frame();
		Assert.False(foe.WebStun());
		// Calling the base Enemy's stun methods must not log any exception.
		Assert.DoesNotContain("Exception", Scene.Log);
	}

	[Fact] // Job 45: bbArrayUtility as its callers use it, and its other helpers
	public void Job45_ArrayHelpers()
	{
		Scene.Reset();
		int[] a = null;
		// Appending to null starts a new array.
		for (int i = 1; i <= 3; i++) a = bbArrayUtility<int>.Appended(a, i);
		Assert.Equal(new[] { 1, 2, 3 }, a);
		Assert.Equal(new[] { 1, 9, 2, 3 }, bbArrayUtility<int>.Inserted(a, 1, 9));
		Assert.Equal(new[] { 2, 3 }, bbArrayUtility<int>.Deleted(a, 0, 1));
		Assert.Equal(new[] { 1, 2 }, bbArrayUtility<int>.Resized(a, 2));
		Assert.Equal(new[] { 1, 2, 3, 0 }, bbArrayUtility<int>.Resized(a, 4));
		Assert.Equal(2, bbArrayUtility<string>.CountValues(new[] { "Player", "Food", "Player" }, "Player"));
		Assert.Equal(new[] { 1, 2, 3, 4 }, bbArrayUtility<int>.Joined(a, new[] { 4 }));
		// Appending a value that is already present returns the same array instance.
		Assert.Same(a, bbArrayUtility<int>.AppendedUniqueValue(a, 2));
		Assert.Equal(new[] { 1, 3 }, bbArrayUtility<int>.RemovedValues(a, 2));
		var c = bbArrayUtility<int>.ShallowCopy(a);
		// Moving index 0 to index 2 in the copy turns [1, 2, 3] into [2, 3, 1] and leaves a
		// unchanged.
		Assert.True(bbArrayUtility<int>.Move(c, 0, 2));
		Assert.Equal(new[] { 2, 3, 1 }, c);
		Assert.True(bbArrayUtility<int>.Swap(c, 0, 1));
		bbArrayUtility<int>.Fill(a, 7);
		// Fill works in place, and StringDump prints the count in brackets followed by the items.
		Assert.Equal("[3]: 7, 7, 7", bbArrayUtility<int>.StringDump(a));
	}

	[Fact] // Job 45: bbGeometryUtility, bbMath, bbDebugUtility and bbAudioUtility
	public void Job45_GeometryMathDebugAudio()
	{
		Scene.Reset();
		// (3,4,0) has length 5, so scaling it to length 10 gives (6,8,0). Adding 5 to the length
		// gives the same result.
		Near(V(6, 8, 0), bbGeometryUtility.AtMagnitude(V(3, 4, 0), 10));
		Near(V(6, 8, 0), bbGeometryUtility.AddedMagnitude(V(3, 4, 0), 5));
		// The component with the largest magnitude, -3 on y, wins and keeps its sign.
		Assert.Equal(V(0, -1, 0), bbGeometryUtility.AxisNormalized(V(1, -3, 2)));
		float mu, mu2;
		// Projecting (3,5,0) onto the line from 0 to (2,0,0) gives x = 3, which is 1.5 segment
		// lengths. The result may lie beyond the end.
		Assert.True(bbGeometryUtility.ClosestPointLinePoint(out mu, Vector3.zero, V(2, 0, 0), V(3, 5, 0)));
		Near(1.5f, mu);
		// A ray from y = 5 pointing down meets the plane y = 1 after 4 units.
		Assert.True(bbGeometryUtility.IntersectRayPlane(out mu, V(0, 5, 0), Vector3.down, Vector3.up, 1));
		Near(4, mu);
		Assert.True(bbGeometryUtility.IntersectRaySphere(out mu, V(0, 0, -5), Vector3.forward, Vector3.zero, 1));
		Near(4, mu);
		// The two-result overload returns the far hit of 6 first and the near hit of 4 second.
		Assert.True(bbGeometryUtility.IntersectRaySphere(out mu, out mu2, V(0, 0, -5), Vector3.forward, Vector3.zero, 1));
		Near(6, mu); Near(4, mu2);
		// The normal (0,2,0) is not normalized. Points with normal·p = 4 lie at y = 2, so (1,5,1)
		// projects to (1,2,1).
		Near(V(1, 2, 1), bbGeometryUtility.ProjectPointOnPlane(V(1, 5, 1), V(0, 2, 0), 4));
		Near(V(1, 1, 0), bbGeometryUtility.Reflect(V(1, -1, 0), Vector3.up));
		// The nearest point of the segment to (4,0,0) is its end at (2,0,0), so the squared
		// distance is 2² = 4.
		Near(4, bbGeometryUtility.SqrDistanceLineSegmentPoint(Vector3.zero, V(2, 0, 0), V(4, 0, 0)));
		// A segment of zero length acts as a point: 3² + 4² = 25.
		Near(25, bbGeometryUtility.SqrDistanceLineSegmentPoint(V(1, 1, 0), V(1, 1, 0), V(4, 5, 0)));
		Near(V(2, 0, 0), bbGeometryUtility.FromEulerAngleY(90, 2));
		Near(V(-45, 90, 0), bbGeometryUtility.ToEulerAngles(V(1, 1, 0)));
		var t = Scene.Object("T", null, V(1, 0, 0)).transform;
		t.rotation = Quaternion.Euler(0, 90, 0);
		// Local right rotated 90 degrees about y becomes (0,0,-1), and adding the position (1,0,0)
		// gives (1,0,-1).
		Near(V(1, 0, -1), bbGeometryUtility.TransformedPoint(new[] { Vector3.right }, t)[0]);
		float v = 10, d = 2;
		// Slice takes value·step/duration: 10·0.5/2 = 2.5, which leaves 7.5 over 1.5.
		Near(2.5f, bbMath.Slice(ref v, ref d, 0.5f));
		Near(7.5f, v); Near(1.5f, d);
		// A step longer than the time left returns the whole remainder and sets the duration to 0.
		Near(7.5f, bbMath.Slice(ref v, ref d, 2));
		Assert.Equal(0, d);
		v = -90; d = 2;
		// Each step is -90·0.5/2 = -22.5, and then -67.5·0.5/1.5 = -22.5, which leaves -45.
		Near(-22.5f, bbMath.SliceAngle(ref v, ref d, 0.5f));
		Near(-22.5f, bbMath.SliceAngle(ref v, ref d, 0.5f));
		Near(-45, v);
		Assert.Equal(330, bbMath.WrapAngle(-30));
		// 1000 - 2·360 = 280.
		Assert.Equal(280, bbMath.WrapAngle(1000));
		Assert.Equal(-1, bbMath.SignOrZero(-0.5f));
		// Returns the caller's name as the class name, a dot and the method name.
		Assert.Equal("ToolkitTests.Job45_GeometryMathDebugAudio", bbDebugUtility.GetCurrentMethodName());
		var clip = AudioClip.Create("beep", 44100, 1, 44100, false, false);
		var src = bbAudioUtility.PlayAudioClip(clip, V(1, 2, 3), 0.5f, 2);
		Assert.True(src.isPlaying);
		Assert.Equal(V(1, 2, 3), src.transform.position);
		bbAudioUtility.PlayOnceAudioClip(clip, Vector3.zero, 1, 1);
		Scene.Run(0.6f);
		// The one-second clip has stopped by 0.6 s, but its source is still alive.
		Assert.False(src.isPlaying);
		Assert.Equal(2, Sources());
		Scene.Run(0.6f);
		// The play-once source is removed after its clip ends, while the first source stays.
		Assert.Equal(1, Sources());
		Assert.True(src);
	}

	[Fact] // Faults: Flex value range clamp, Validate grow/shrink/no data, skinned copy, no-mesh path
	public void Fault_FlexClampAndValidate()
	{
		Scene.Reset();
		var fv = new Flex.FlexValue { minValue = -1, maxValue = 2 };
		// Values are clamped to their own min and max when set.
		fv.currentValue = 5; Assert.Equal(2, fv.currentValue);
		fv.currentValue = -3; Assert.Equal(-1, fv.currentValue);
		var asset = Tri();
		asset.name = "Body";
		var go = Scene.Object("Skin");
		go.AddComponent<SkinnedMeshRenderer>().sharedMesh = asset;
		var flex = go.AddComponent<Flex>();
		flex.flexData = Data(2);
		// Three values for two shapes are trimmed to two, and the first instance is kept.
		flex.values = new[] { fv, new Flex.FlexValue(), new Flex.FlexValue() };
		var bare = Scene.Object("Bare").AddComponent<Flex>();
		Scene.Wake();
		Assert.Equal(2, flex.values.Length);
		Assert.Same(fv, flex.values[0]);
		// A Flex with no mesh disables itself.
		Assert.False(bare.enabled);
		var skin = go.GetComponent<SkinnedMeshRenderer>().sharedMesh;
		// The skinned renderer gets a renamed copy of its mesh. Only the copy is blended, and the
		// asset is left unchanged.
		Assert.StartsWith("ShapeKey-Body", skin.name);
		flex.values[1].currentValue = 1;
		Frame();
		Near(V(3, 1, 0), skin.vertices[2]);
		Near(Vector3.right, asset.vertices[2]);
		flex.flexData = Data(4);
		flex.Validate();
		// Growing to four shapes keeps the existing values and gives the new ones a maximum of 1.
		Assert.Equal(4, flex.values.Length);
		Assert.Same(fv, flex.values[0]);
		Assert.Equal(1, flex.values[3].maxValue);
		flex.flexData.Clear();
		// With no shape data, Validate leaves the values as they are.
		flex.Validate();
		Assert.Equal(4, flex.values.Length);
	}

	[Fact] // Faults: Buoyancy above water only falls, deep lift same at any depth, own gravity; buoyant center by radius
	public void Fault_BuoyancyAboveAndBelowWater()
	{
		Scene.Reset();
		// Each body is placed at x = 10·y, so the bodies stay apart.
		Func<float, Buoyancy> body = y => Scene.Object("B", null, V(y * 10, y, 0)).AddComponent<Buoyancy>();
		var dry = body(50);
		var deep = body(-20);
		var deeper = body(-40);
		var weightless = body(60);
		weightless.rigidbody.useGravity = false;
		weightless.gravityMultiplier = 2;
		var floating = body(70);
		floating.rigidbody.useGravity = false;
		floating.applyGravityToRigidbody = false;
		Scene.Wake();
		Scene.Run(0.5f);
		// Above water, only gravity acts: v = -9.81·0.5 after 0.5 s.
		Near(-9.81f * 0.5f, dry.rigidbody.velocity.y, 0.2f);
		// With Rigidbody gravity off, the component applies gravity itself at twice the strength.
		Near(-19.62f * 0.5f, weightless.rigidbody.velocity.y, 0.4f);
		// With both kinds of gravity off and no water contact, the body stays still.
		Assert.Equal(Vector3.zero, floating.rigidbody.velocity);
		Assert.True(deep.rigidbody.velocity.y > 0);
		// Lift below the surface is the same at -20 and at -40; it does not grow with depth.
		Near(deep.rigidbody.velocity.y, deeper.rigidbody.velocity.y, 0.001f);
		var pts = Scene.Object("P").AddComponent<BuoyancyPoints>();
		pts.spheres = new[] { new BuoyancyPoints.BuoyantPoint(), new BuoyancyPoints.BuoyantPoint { pos = V(4, 0, 0), radius = 3 } };
		Near(V(3, 0, 0), pts.CalculateBuoyantCenter());
		pts.spheres = new BuoyancyPoints.BuoyantPoint[0];
		// With no points, the center is zero.
		Assert.Equal(Vector3.zero, pts.CalculateBuoyantCenter());
	}

	[Fact] // Faults: bbArrayUtility index clamping and trimming, out-of-range Move/Swap, MolePath's path index clamp
	public void Fault_ArrayIndexClamping()
	{
		Scene.Reset();
		var a = new[] { 0, 1, 2, 3, 4 };
		// A negative insert index is clamped to 0, and an index past the end appends.
		Assert.Equal(new[] { 9, 0, 1, 2, 3, 4 }, bbArrayUtility<int>.Inserted(a, -5, 9));
		Assert.Equal(new[] { 0, 1, 2, 3, 4, 9 }, bbArrayUtility<int>.Inserted(a, 99, 9));
		// A count past the end is trimmed to the end, and a negative count deletes nothing.
		Assert.Equal(new[] { 0, 1, 2 }, bbArrayUtility<int>.Deleted(a, 3, 10));
		Assert.Equal(a, bbArrayUtility<int>.Deleted(a, 1, -2));
		// A negative size change at index 2 removes two elements there.
		Assert.Equal(new[] { 0, 1, 4 }, bbArrayUtility<int>.ResizedAt(a, 2, -2));
		// Growing a null array by 2 gives two default elements.
		Assert.Equal(new int[2], bbArrayUtility<int>.ResizedAt(null, 0, 2));
		Assert.Empty(bbArrayUtility<int>.Resized(a, 0));
		Assert.Empty(bbArrayUtility<int>.RemovedValues(new[] { 1, 1 }, 1));
		// A source index out of range makes Move and Swap return false.
		Assert.False(bbArrayUtility<int>.Move(a, 5, 0));
		Assert.False(bbArrayUtility<int>.Swap(a, 0, 5));
		// Destination 99 is clamped to the last index, so 0 moves to the end.
		Assert.True(bbArrayUtility<int>.Move(a, 0, 99));
		Assert.Equal(new[] { 1, 2, 3, 4, 0 }, a);
		var path = Scene.Object("Burrow").AddComponent<MolePath>();
		path.paths = new[] { new MolePath.MotionPath { points = new[] { Vector3.zero } }, new MolePath.MotionPath { points = new[] { Vector3.up } } };
		// Reading CurrentPath clamps currentPath 7 to the last index, 1, and stores it.
		path.currentPath = 7;
		Assert.Equal(new[] { Vector3.up }, path.CurrentPath);
		Assert.Equal(1, path.currentPath);
	}

	[Fact] // Faults (issue mend): ToEulerAngleX/Y give 180 backward and stay in 0..360 for a zero numerator
	public void Fault_EulerAnglesStayInRange()
	{
		Scene.Reset();
		// A backward direction gives 180, and downward gives 180 on Z.
		Assert.Equal(180, bbGeometryUtility.ToEulerAngleY(Vector3.back));
		Assert.Equal(180, bbGeometryUtility.ToEulerAngleX(Vector3.back));
		Assert.Equal(180, bbGeometryUtility.ToEulerAngleZ(Vector3.down));
		Near(225, bbGeometryUtility.ToEulerAngleY(V(-1, 0, -1)));
		Near(315, bbGeometryUtility.ToEulerAngleX(V(0, -1, 1)));
		Assert.Equal(270, bbGeometryUtility.ToEulerAngleY(Vector3.left));
		Assert.Equal(180, bbGeometryUtility.ToEulerAngleZ(-Vector3.up));
		// Each of these directions with a negative z must give X and Y angles inside 0..360.
		foreach (var v in new[] { -Vector3.forward, Vector3.back, V(5, 0, -2), V(0, 3, -1), V(-2, 0, -0.5f), V(0, -2, -3) })
		{
			Assert.InRange(bbGeometryUtility.ToEulerAngleX(v), 0, 360);
			Assert.InRange(bbGeometryUtility.ToEulerAngleY(v), 0, 360);
		}
	}

	[Fact] // Faults: nothing to frame, ray missing the plane, toggle zoom, blocked corner, slider Value past its ends
	public void Fault_CameraHelperEdges()
	{
		Scene.Reset();
		Vector3 p;
		// With no points, framing fails and the position is zero.
		Assert.False(bbCameraUtility.FrameWorldPoints(out p, Quaternion.identity, 60, 1, 0, new Vector3[0]));
		Assert.Equal(Vector3.zero, p);
		var cam = Scene.Object("Main", null, V(0, 5, 0)).AddComponent<Camera>();
		cam.gameObject.tag = "MainCamera";
		cam.transform.rotation = Quaternion.Euler(90, 0, 0);
		var fz = cam.gameObject.AddComponent<FovZoom>();
		fz.zoomButtonToggle = true;
		var fly = Scene.Object("Fly").AddComponent<CursorCamera>();
		Scene.Object("WallZ", null, V(0, 0, 0.5f)).AddComponent<BoxCollider>().size = V(9, 9, 0.2f);
		Scene.Object("WallX", null, V(0.5f, 0, 0)).AddComponent<BoxCollider>().size = V(0.2f, 9, 9);
		var gui = Scene.Object("Gui", null, V(50, 0, 0)).AddComponent<Camera>();
		var s = Scene.Object("Slider", gui.gameObject, V(50, 0, 5)).AddComponent<GuiSlider>();
		s.handle = Scene.Object("Handle", s.gameObject, V(50, 0, 5)).AddComponent<BoxCollider>();
		s.minPos = -1; s.maxPos = 1; s.maxValue = 10;
		Scene.Wake();
		Input.mousePosition = V(512, 384, 0);
		// With the mouse at the screen centre and the camera at y = 5 looking straight down, the
		// ray hits the origin.
		Assert.True(bbCameraUtility.MouseOnPlane(out p, cam, new Plane(Vector3.up, 0)));
		Near(Vector3.zero, p);
		// A null camera falls back to the main camera. The plane y = 10 lies behind the downward
		// ray, so the call fails while p still ends 0.3 below the camera.
		Assert.False(bbCameraUtility.ScreenPointOnPlane(out p, null, V(512, 384, 0), new Plane(Vector3.up, -10)));
		Near(V(0, 5 - 0.3f, 0), p);
		Input.SetButton("Fire2", true);
		Scene.Run(1);
		Input.SetButton("Fire2", false);
		Scene.Run(1);
		// In toggle mode, releasing the button keeps the zoom at 20.
		Assert.Equal(20, cam.fov);
		Screen.lockCursor = true;
		Input.SetAxis("Vertical", 1);
		Input.SetAxis("Horizontal", 1);
		Scene.Run(1);
		// Walls just ahead in z and to the right in x block both directions of movement, so the
		// camera stays put.
		Assert.Equal(Vector3.zero, fly.transform.position);
		s.Value = 15;
		// A value past maxValue is stored as set, but the handle stays at maxPos.
		Assert.Equal(15, s.Value);
		Near(Vector3.right, s.handle.transform.localPosition);
	}
}
