// The start: builds the example level, clicks on a piece of food, lets Zennevo walk there and eat, prints what happened.
using System;
using System.IO;
using UnityEngine;

static class Program
{
	static void Main()
	{
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		Level.Build();
		PlayerLoop.Run(1);
		Zennevo z = Level.Zennevo;
		EdibleContext food = Level.Food[0];
		float energy = z.Energy, remaining = EdibleContext.RemainingFoodEnergy;
		int pieces = Pieces();

		// A left click on the food through the main camera: pressed one frame, released the next.
		Input.mousePosition = ScreenPoint(Level.Camera, food.collider.bounds.center);
		Input.SetMouseButton(0, true);
		PlayerLoop.Frame(1 / 60f);
		Input.SetMouseButton(0, false);
		float start = Time.time;
		while (z.Energy <= energy && Time.time - start < 20) PlayerLoop.Frame(1 / 60f);
		float walked = Time.time - start;
		PlayerLoop.Run(1.5f);
		Console.SetOut(console);

		Console.WriteLine("Clicked on {0}; Zennevo walked there and ate in {1:0.0} s.", food.name, walked);
		Console.WriteLine("Energy:    {0} -> {1} of {2}: the sun at {3:0%}, Zennevo now a {4}", energy, z.Energy, z.maxEnergy, Level.Sun.Energy, z.characterPrefix);
		Console.WriteLine("Food left: {0} ({1} energy) -> {2} ({3} energy)", pieces, remaining, Pieces(), EdibleContext.RemainingFoodEnergy);
		Console.WriteLine("Lives:     {0}", z.Lives);
		Console.WriteLine("What the game logged:");
		string lines = log.ToString().Trim();
		Console.WriteLine(lines.Length == 0 ? "  (nothing)" : "  " + lines.Replace("\n", "\n  "));
	}

	static int Pieces()
	{
		return Array.FindAll(Level.Food, f => f.gameObject.active).Length;
	}

	// The screen point of a world point seen through a camera (from its pose, fov and aspect).
	static Vector3 ScreenPoint(Camera camera, Vector3 world)
	{
		Vector3 p = Quaternion.Inverse(camera.transform.rotation) * (world - camera.transform.position);
		float h = Mathf.Tan(camera.fov * 0.5f * Mathf.Deg2Rad) * p.z;
		return new Vector3((p.x / (h * camera.aspect) + 1) * 0.5f * Screen.width, (p.y / h + 1) * 0.5f * Screen.height, 0);
	}
}
