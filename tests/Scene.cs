// The tests' one scene helper: a clean engine, objects built as a scene holds them, frames and clicks.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// The engine and the game keep static state, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Scene
{
	static readonly List<GameObject> made = new List<GameObject>();
	static StringWriter log;

	// An empty engine and the game's statics back at their start; the log is captured afresh.
	public static void Reset()
	{
		PlayerLoop.Clear();
		made.Clear();
		GameController.ForceUnpause();
		GameController.level = 1;
		GameController.difficulty = GameController.Difficulty.Normal;
		GameController.FreePlay = false;
		GameController.gameWon = false;
		GameController.loadOnStart = false;
		CameraFader.Instance = null;
		Time.timeScale = 1;
		log = new StringWriter();
		Console.SetOut(log);
	}

	// What the game logged since Reset.
	public static string Log { get { return log == null ? "" : log.ToString(); } }

	// An inactive object, as a scene holds it before loading: add components and set fields, then Wake.
	public static GameObject Object(string name, GameObject parent = null, Vector3 position = default(Vector3))
	{
		GameObject go = new GameObject(name);
		go.active = false;
		if (parent != null) go.transform.parent = parent.transform;
		go.transform.position = position;
		made.Add(go);
		return go;
	}

	// Activates the objects made since the last Wake, in the order they were made (Awake, OnEnable).
	public static void Wake()
	{
		GameObject[] due = made.ToArray();
		made.Clear();
		foreach (GameObject go in due) go.active = true;
	}

	// Frames until the condition holds (true) or the seconds run out (false).
	public static bool Until(Func<bool> condition, float seconds = 10)
	{
		for (float t = 0; t < seconds; t += 1 / 60f)
		{
			if (condition()) return true;
			PlayerLoop.Frame(1 / 60f);
		}
		return condition();
	}

	public static void Run(float seconds) { PlayerLoop.Run(seconds); }

	// The screen point of a world point seen through a camera (from its pose, fov and aspect).
	public static Vector3 ScreenPoint(Camera camera, Vector3 world)
	{
		Vector3 p = Quaternion.Inverse(camera.transform.rotation) * (world - camera.transform.position);
		float h = Mathf.Tan(camera.fov * 0.5f * Mathf.Deg2Rad) * p.z;
		return new Vector3((p.x / (h * camera.aspect) + 1) * 0.5f * Screen.width, (p.y / h + 1) * 0.5f * Screen.height, 0);
	}

	// A left click at a screen point: pressed for one frame, released the next.
	public static void Click(Vector3 screen)
	{
		Input.mousePosition = screen;
		Input.SetMouseButton(0, true);
		PlayerLoop.Frame(1 / 60f);
		Input.SetMouseButton(0, false);
		PlayerLoop.Frame(1 / 60f);
	}

	public static void Click(Camera camera, Vector3 world) { Click(ScreenPoint(camera, world)); }

	// A key held for one frame, then released.
	public static void Press(KeyCode key)
	{
		Input.SetKey(key, true);
		PlayerLoop.Frame(1 / 60f);
		Input.SetKey(key, false);
		PlayerLoop.Frame(1 / 60f);
	}
}
