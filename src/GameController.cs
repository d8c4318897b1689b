using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One in each level. The game's state lives in statics so it survives level loads; pauses are
/// held by key and the world's time stops while any is held.
/// </summary>
public class GameController : MonoBehaviour {
	public enum Difficulty { Easy = 1, Normal = 2, Hard = 3 }

	public static int level = 1;
	public static Difficulty difficulty = Difficulty.Normal;
	public static bool FreePlay;
	public static bool gameWon;
	public static bool loadOnStart;
	public static GameController Instance;

	// The in-game HUD that HideGUI and ShowGUI switch.
	public GameObject hud;

	static HashSet<int> pauses = new HashSet<int>();

	// Easy 0, Normal 0.5, Hard 1.
	public static float NormalizedDifficulty {
		get { return ((int)difficulty - 1) / 2f; }
	}

	public static float InverseNormalizedDifficulty {
		get { return 1f - NormalizedDifficulty; }
	}

	public static Camera mainCamera {
		get { return Camera.main; }
	}

	public static bool ContainsSaveData {
		get { return PlayerPrefs.HasKey("savedLevel"); }
	}

	public static void Pause(int id) {
		pauses.Add(id);
		Time.timeScale = 0f;
	}

	public static void Unpause(int id) {
		pauses.Remove(id);
		if (pauses.Count == 0)
			Time.timeScale = 1f;
	}

	public static bool Paused() {
		return pauses.Count > 0;
	}

	public static void ForceUnpause() {
		pauses.Clear();
		Time.timeScale = 1f;
	}

	public static void TutorialUnlock() {
		PlayerPrefs.SetInt("tutorialUnlocked", 1);
		LevelExclusivity.Evaluate();
	}

	public static bool TutorialUnlocked() {
		return PlayerPrefs.GetInt("tutorialUnlocked", 0) == 1;
	}

	public static bool LevelsUnlocked() {
		return TutorialUnlocked();
	}

	public static void SerializeGame() {
		PlayerPrefs.SetInt("savedLevel", level);
		PlayerPrefs.SetInt("savedDifficulty", (int)difficulty);
	}

	public static void ResetProgress() {
		PlayerPrefs.DeleteKey("savedLevel");
		PlayerPrefs.DeleteKey("savedDifficulty");
		PlayerPrefs.DeleteKey("tutorialUnlocked");
		level = 1;
	}

	public void HideGUI() {
		if (hud != null)
			hud.SetActiveRecursively(false);
	}

	public void ShowGUI() {
		if (hud != null)
			hud.SetActiveRecursively(true);
	}

	void Awake() {
		Instance = this;
		if (loadOnStart && ContainsSaveData) {
			level = PlayerPrefs.GetInt("savedLevel", level);
			difficulty = (Difficulty)PlayerPrefs.GetInt("savedDifficulty", (int)difficulty);
		}
		loadOnStart = false;
		// Awake comes before every Start of the level, where the food registers itself.
		EdibleContext.Clear();
	}

	void Update() {
		if (Input.GetKeyDown(KeyCode.Escape) && !Paused()) {
			MainMenu menu = (MainMenu)FindObjectOfType(typeof(MainMenu));
			if (menu != null)
				menu.SetMenu("GameMenu");
		}
	}
}
