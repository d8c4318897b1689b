// Menus and game flow (jobs 1-13), each through the first commit's MainMenu and friends built as a scene holds them.
using System.Collections;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test calls Scene.Reset, builds only the scene it needs, then drives it with clicks, key
/// presses and stepped frames while asserting on menu objects and on GameController and Zennevo
/// statics.
/// </summary>
public class MenuTests
{
	/// <summary>
	/// Set by Build: cam maps world positions to screen clicks, m is the menu under test, and hud
	/// is only assigned when Build adds a level.
	/// </summary>
	Camera cam;
	MainMenu m;
	GameObject hud;

	/// <summary>
	/// Each call makes a separate Diffuse material, so the fader's colour is read from its own
	/// material rather than a shared one.
	/// </summary>
	static Material Mat() { return new Material(Shader.Find("Diffuse")); }
	/// <summary>
	/// Compares to three decimal places, so a slider value of 0.2504 still matches an expected
	/// 0.25.
	/// </summary>
	static void Near(float e, float a) { Assert.Equal(e, a, 3); }
	/// <summary>
	/// The object must carry a tk2dSprite; tests use its alpha to tell faded-in splash images and
	/// shown or hidden buttons apart.
	/// </summary>
	static float Alpha(GameObject g) { return g.GetComponent<tk2dSprite>().color.a; }
	/// <summary>
	/// Clicks without waiting, so it can also hit items that are hidden or not yet ready; Go adds
	/// the readiness check.
	/// </summary>
	void Click(GuiItem g) { Scene.Click(cam, g.transform.position); }
	// Waits until the item is shown and clickable, then clicks it.
	void Go(GuiItem g)
	{
		// The item's name is the failure message, so a timed-out wait reports which button never
		// became clickable.
		Assert.True(Ready(g), g.name);
		Click(g);
	}
	/// <summary>
	/// An item counts as ready only when its object is active and its collider is enabled; the wait
	/// gives up after 5 seconds.
	/// </summary>
	static bool Ready(GuiItem g) { return Scene.Until(() => g.gameObject.active && g.collider.enabled, 5); }
	/// <summary>
	/// The exit button's collider is the marker that the main menu has finished appearing.
	/// </summary>
	bool Shown(MainMenu.MainMenuItem i) { return Scene.Until(() => i.exitButton.collider.enabled && i.gameObject.active, 5); }

	/// <summary>
	/// Titles and splash images are bare sprites because tests read only their colour.
	/// </summary>
	static GameObject Spr(string n, GameObject p)
	{
		GameObject g = Scene.Object(n, p);
		g.AddComponent<tk2dSprite>();
		return g;
	}

	/// <summary>
	/// The BoxCollider gives Click something to hit, and icon is the same object's sprite, whose
	/// alpha and spriteName the tests check.
	/// </summary>
	static GuiItem B(string n, GameObject p, float x, float y)
	{
		GameObject g = Scene.Object(n, p, new Vector3(x, y, 0));
		g.AddComponent<BoxCollider>();
		GuiItem b = g.AddComponent<GuiItem>();
		b.icon = g.AddComponent<tk2dSprite>();
		return b;
	}

	/// <summary>
	/// The handle sits at the slider's height, and positions -2..2 map to values 0..1. For example,
	/// a handle at x = -1 gives (-1 + 2) / 4 = 0.25, and x = 0 gives 0.5.
	/// </summary>
	static GuiSlider Slider(string n, GameObject p, float y)
	{
		GameObject g = Scene.Object(n, p, new Vector3(0, y, 0));
		GuiSlider s = g.AddComponent<GuiSlider>();
		s.handle = Scene.Object("handle", g, new Vector3(0, y, 0)).AddComponent<BoxCollider>();
		s.minPos = -2; s.maxPos = 2; s.minValue = 0; s.maxValue = 1;
		return s;
	}

	/// <summary>
	/// The defaults equal the starting codes, so Defaults restores exactly these; KeyCode.None as
	/// alt means no alternate key.
	/// </summary>
	static Zennevo.TagiInput Key(string n, KeyCode c, KeyCode alt)
	{
		return new Zennevo.TagiInput { name = n, code = c, codeAlt = alt, defaultCode = c, defaultCodeAlt = alt };
	}

	/// <summary>
	/// The fader needs a MeshRenderer with a material; tests read overlay alpha as 0 when clear and
	/// 1 after a fade-out.
	/// </summary>
	static CameraFader Fader(GameObject p)
	{
		GameObject f = Scene.Object("fader", p);
		f.AddComponent<MeshRenderer>().sharedMaterial = Mat();
		return f.AddComponent<CameraFader>();
	}

	// The menu scene: a GUI camera holding the fader and the MainMenu with every menu's items; optionally a level's GameController.
	void Build(bool auto = false, bool level = false)
	{
		// The camera sits at z = -10 looking along +z, so the menus at z = 0 are in view and Click
		// can hit their colliders.
		GameObject c = Scene.Object("guiCamera", null, new Vector3(0, 0, -10));
		cam = c.AddComponent<Camera>();
		GameObject root = Scene.Object("menus", c);
		m = root.AddComponent<MainMenu>();
		m.fader = Fader(c);
		// Only Job01 sets this; it plays the splash sequence, which opens the main menu itself.
		m.playAutomatically = auto;
		m.versionText = Scene.Object("version", root).AddComponent<TextMesh>();
		GameObject g = Scene.Object("splash", root);
		m.splashScreen = new MainMenu.SplashItem { gameObject = g, title = Spr("title", g), child = Spr("child", g), adult = Spr("adult", g) };
		g = Scene.Object("main", root);
		m.mainMenu = new MainMenu.MainMenuItem { gameObject = g, title = Spr("title", g), newGameButton = B("new", g, 0, 3), continueButton = B("continue", g, 3, 0), helpButton = B("help", g, -3, 1), infoButton = B("info", g, -3, 0), optionsButton = B("options", g, -3, -1), exitButton = B("exit", g, 0, -3) };
		g = Scene.Object("levels", root);
		GameObject confirm = Scene.Object("confirm", g);
		// The confirm group is a child of level select, so Yes and No can show while the reset
		// button hides.
		m.levelSelect = new MainMenu.LevelSelectItem { gameObject = g, title = Spr("title", g), level1Button = B("1", g, -2, 1), level2Button = B("2", g, 0, 1), level3Button = B("3", g, 2, 1), resetButton = B("reset", g, 0, -1), confirmReset = confirm, confirmYes = B("yes", confirm, -1, -2), confirmNo = B("no", confirm, 1, -2), backButton = B("back", g, 0, -3) };
		g = Scene.Object("options", root);
		// The music slider sits at y = 0.5, so Job03 can drag horizontally from its handle to (-1,
		// 0.5).
		MainMenu.OptionsItem o = m.optionsMenu = new MainMenu.OptionsItem { gameObject = g, title = Spr("title", g), easyButton = B("easy", g, -2, 2), mediumButton = B("medium", g, 0, 2), hardButton = B("hard", g, 2, 2), controlsButton = B("controls", g, -2, -3), backButton = B("back", g, 2, -3), musicVolume = Slider("music", g, .5f), soundVolume = Slider("sound", g, -1) };
		o.easyIndicator = Scene.Object("e", g); o.mediumIndicator = Scene.Object("m", g); o.hardIndicator = Scene.Object("h", g);
		// The indicators get renderers because Job03 checks which one has renderer.enabled.
		foreach (GameObject i in new[] { o.easyIndicator, o.mediumIndicator, o.hardIndicator }) i.AddComponent<MeshRenderer>();
		g = Scene.Object("help", root);
		m.helpMenu = new MainMenu.HelpItem { gameObject = g, title = Spr("title", g), background = Scene.Object("bg", g), backButton = B("back", g, -2, -3), nextButton = B("next", g, 2, -3) };
		g = Scene.Object("info", root);
		m.infoMenu = new MainMenu.InfoItem { gameObject = g, title = Spr("title", g), background = Scene.Object("bg", g), text = Spr("text", g), backButton = B("back", g, -2, -3), creditsButton = B("credits", g, 0, -3), urlButton = B("url", g, 2, -3) };
		g = Scene.Object("controls", root);
		GameObject line = Scene.Object("line", g, new Vector3(-3, 2, 0));
		line.AddComponent<TextMesh>();
		// The key line holds the name as a TextMesh plus two clickable cells, one for the key and
		// one for the alternate, each with its own TextMesh.
		foreach (GuiItem k in new[] { B("key", line, -1, 2), B("altKey", line, 1, 2) })
		{
			k.gameObject.AddComponent<TextMesh>();
			((BoxCollider)k.collider).size = new Vector3(1, .3f, 1);
		}
		// There are two bindings: Scream S with no alternate, and Web W with alternate E. Saved as
		// KeyCode numbers, S = 115, W = 119 and E = 101, which is what Job04 expects after
		// Defaults.
		m.controlsMenu = new MainMenu.ControlsItem { gameObject = g, title = Spr("title", g), background = Scene.Object("bg", g), keyLine = line, backButton = B("back", g, -2, -3), defaultSettings = B("defaults", g, 2, -3), tagiInputDefinition = new[] { Key("Scream", KeyCode.S, KeyCode.None), Key("Web", KeyCode.W, KeyCode.E) } };
		g = Scene.Object("game", root);
		m.gameMenu = new MainMenu.GameMenuItem { gameObject = g, background = Spr("bg", g), saveButton = B("save", g, 0, 2), continueButton = B("continue", g, 0, 1), optionsButton = B("options", g, 0, 0), mainMenuButton = B("mainMenu", g, 0, -1) };
		// The level variant adds a HUD object and a GameController owning it, for the pause tests.
		if (level)
		{
			hud = Scene.Object("hud");
			Scene.Object("gameController").AddComponent<GameController>().hud = hud;
		}
		// Components wake and one 1/60 s frame runs before any test step; only the plain menu
		// scene then opens the main menu directly.
		Scene.Wake();
		PlayerLoop.Frame(1 / 60f);
		if (!auto && !level) m.SetMenu("MainMenu");
	}

	[Fact] // Job 1: splash images fade in one after another; input skips a fade, then opens the main menu.
	public void Job01_SplashScreen()
	{
		Scene.Reset();
		Build(true);
		MainMenu.SplashItem s = m.splashScreen;
		// The first title has started fading in while the fader overlay is still clear and the
		// child image is still invisible.
		Assert.True(Scene.Until(() => s.gameObject.active && Alpha(s.title) > 0, 2));
		Near(0, m.fader.overlay.material.color.a);
		Assert.True(Alpha(s.title) < 1);
		Assert.Equal(0, Alpha(s.child));
		// The first Space finishes the title's fade at once and starts the child's.
		Scene.Press(KeyCode.Space);
		Assert.Equal(1, Alpha(s.title));
		Assert.True(Alpha(s.child) < 1);
		Assert.True(Scene.Until(() => Alpha(s.adult) == 1, 2));
		Assert.Equal(1, Alpha(s.child));
		// With all three images fully shown, the splash waits for a second press before the main
		// menu opens.
		Assert.True(s.gameObject.active);
		Scene.Press(KeyCode.Space);
		Assert.True(Shown(m.mainMenu));
		Assert.False(s.gameObject.active);
	}

	[Fact] // Job 2: with a save the middle buttons spread in fifths; Continue loads the level, whose GameController restores the save.
	public void Job02_MainMenuContinue()
	{
		Scene.Reset();
		// A save of level 2 on Hard is written, then the statics change, so a later return to 2
		// and Hard can only come from the save.
		GameController.level = 2;
		GameController.difficulty = GameController.Difficulty.Hard;
		GameController.SerializeGame();
		GameController.level = 1;
		GameController.difficulty = GameController.Difficulty.Normal;
		Build();
		MainMenu.MainMenuItem i = m.mainMenu;
		Assert.True(Shown(i));
		// With a save, the four middle buttons split the span from 3 to -3 into fifths: 3 - 1.2k
		// for k = 1..4 gives 1.8, 0.6, -0.6, -1.8.
		float[] y = { 1.8f, .6f, -.6f, -1.8f };
		GuiItem[] mid = { i.continueButton, i.helpButton, i.infoButton, i.optionsButton };
		for (int k = 0; k < 4; k++) Near(y[k], mid[k].transform.localPosition.y + mid[k].transform.localPosition.x);
		Assert.Equal(1, Alpha(i.continueButton.gameObject));
		Go(i.continueButton);
		// Continue fades fully to black, loads "mainLevel_load" and sets loadOnStart.
		Assert.True(Scene.Until(() => Application.loadedLevelName == "mainLevel_load", 2));
		Near(1, m.fader.overlay.material.color.a);
		Assert.True(GameController.loadOnStart);
		// A GameController woken in the loaded level sees loadOnStart, restores level 2 and Hard,
		// and clears the flag.
		Scene.Object("gameController").AddComponent<GameController>();
		Scene.Wake();
		Assert.Equal(2, GameController.level);
		Assert.Equal(GameController.Difficulty.Hard, GameController.difficulty);
		Assert.False(GameController.loadOnStart);
	}

	[Fact] // Job 3: difficulty buttons and indicators; sliders set sound volumes at once and are saved on leaving by Back.
	public void Job03_Options()
	{
		Scene.Reset();
		SoundRegistry r = ScriptableObject.CreateInstance<SoundRegistry>();
		// At 44100 samples per second, 4410000 samples last 100 s, so the music keeps playing
		// through the test.
		r.sounds = new[] { new RegistrySound { name = "Theme", music = true, clips = new[] { AudioClip.Create("theme", 4410000, 1, 44100, false, false) } } };
		AudioSource theme = SoundRegistry.PlayOneShot("Theme", 1);
		// A saved sound volume of 0.5 places its handle at x = 0, the middle of -2..2.
		PlayerPrefs.SetFloat("soundVolume", .5f);
		Build();
		Go(m.mainMenu.optionsButton);
		MainMenu.OptionsItem o = m.optionsMenu;
		Go(o.hardButton);
		Assert.Equal(GameController.Difficulty.Hard, GameController.difficulty);
		Assert.True(o.hardIndicator.renderer.enabled);
		Assert.False(o.mediumIndicator.renderer.enabled || o.easyIndicator.renderer.enabled);
		Near(0, o.soundVolume.handle.transform.localPosition.x);
		// The drag is press on the music handle, move to x = -1 and release, with one frame each.
		Input.mousePosition = Scene.ScreenPoint(cam, o.musicVolume.handle.transform.position);
		Input.SetMouseButton(0, true);
		PlayerLoop.Frame(1 / 60f);
		Input.mousePosition = Scene.ScreenPoint(cam, new Vector3(-1, .5f, 0));
		PlayerLoop.Frame(1 / 60f);
		Input.SetMouseButton(0, false);
		PlayerLoop.Frame(1 / 60f);
		// The new value 0.25 reaches the slider, the static music volume and the playing theme at
		// once, but is not saved until Back.
		Near(.25f, o.musicVolume.Value);
		Near(.25f, RegistrySound.musicVolume);
		Near(.25f, theme.volume);
		Assert.False(PlayerPrefs.HasKey("musicVolume"));
		Go(o.backButton);
		Assert.True(Shown(m.mainMenu));
		Near(.25f, PlayerPrefs.GetFloat("musicVolume", 0));
		Near(.5f, PlayerPrefs.GetFloat("soundVolume", 0));
	}

	[Fact] // Job 4: Controls binds a clicked key (clearing it elsewhere), Backspace unbinds, a click cancels, Defaults; saved as "GameControls".
	public void Job04_Controls()
	{
		Scene.Reset();
		Build();
		Go(m.mainMenu.optionsButton);
		Go(m.optionsMenu.controlsButton);
		MainMenu.ControlsItem c = m.controlsMenu;
		Assert.True(Ready(c.defaultSettings));
		// There is one key line for each definition, in definition order.
		MainMenu.ControlsItem.KeyLine scream = c.keyLines[0], web = c.keyLines[1];
		Assert.Equal("Scream S None", scream.keyName.text + " " + scream.key.text + " " + scream.altKey.text);
		Assert.Equal("Web W E", web.keyName.text + " " + web.key.text + " " + web.altKey.text);
		// Clicking a cell shows a prompt; binding S to Web then removes S from Scream.
		Click(web.key.GetComponent<GuiItem>());
		Assert.Equal("press any key", web.key.text);
		Scene.Press(KeyCode.S);
		Assert.Equal("S", web.key.text);
		Assert.Equal("None", scream.key.text);
		Click(web.altKey.GetComponent<GuiItem>());
		Scene.Press(KeyCode.Backspace);
		Assert.Equal("None", web.altKey.text);
		// A click elsewhere cancels the prompt and leaves the cell unbound.
		Click(scream.altKey.GetComponent<GuiItem>());
		Scene.Click(Vector3.zero);
		Assert.Equal("None", scream.altKey.text);
		// Each line is saved as name:code-alt. Web now has S (115) and no alternate (0), and
		// Scream has nothing.
		Assert.Equal("Scream:0-0\nWeb:115-0\n", PlayerPrefs.GetString("GameControls"));
		Go(c.defaultSettings);
		Assert.Equal("S W E", scream.key.text + " " + web.key.text + " " + web.altKey.text);
		Assert.Equal("Scream:115-0\nWeb:119-101\n", PlayerPrefs.GetString("GameControls"));
		// Reading the saved string back restores E as Web's alternate.
		Zennevo.InputDeserialize();
		Assert.Equal(KeyCode.E, Zennevo.tagiInput["Web"].codeAlt);
		Go(c.backButton);
		Go(m.optionsMenu.backButton);
		Assert.True(Shown(m.mainMenu));
	}

	[Fact] // Fault (issue mend): Defaults finds each saved binding's definition by name, whatever the saved order or an entry no longer defined.
	public void Controls_DefaultsByName()
	{
		Scene.Reset();
		// Web comes before Scream, and "Old" has no definition; Defaults leaves Old untouched and
		// resets the others in place.
		PlayerPrefs.SetString("GameControls", "Old:1-2\nWeb:0-0\nScream:0-0\n");
		Build();
		Go(m.mainMenu.optionsButton);
		Go(m.optionsMenu.controlsButton);
		Go(m.controlsMenu.defaultSettings);
		Assert.Equal("Old:1-2\nWeb:119-101\nScream:115-0\n", PlayerPrefs.GetString("GameControls"));
	}

	[Fact] // Job 5: Help shows the platform page, Next/Previous toggle the buttons page, Back returns.
	public void Job05_Help()
	{
		Scene.Reset();
		Build();
		Go(m.mainMenu.helpButton);
		MainMenu.HelpItem h = m.helpMenu;
		Assert.True(Ready(h.backButton));
		// Help opens on the platform page; Next swaps to the buttons page and changes the button
		// icons to Previous and Main Menu.
		Assert.True(h.backgroundImage.active && !h.backgroundButtonsImage.active);
		Click(h.nextButton);
		Assert.True(h.backgroundButtonsImage.active && !h.backgroundImage.active);
		Assert.Equal("helpPrevious", h.nextButton.icon.spriteName);
		Assert.Equal("helpMainMenu", h.backButton.icon.spriteName);
		Click(h.nextButton);
		Assert.True(h.backgroundImage.active && !h.backgroundButtonsImage.active);
		Assert.Equal("helpNext", h.nextButton.icon.spriteName);
		Go(h.backButton);
		Assert.True(Shown(m.mainMenu));
		Assert.False(h.gameObject.active);
	}

	[Fact] // Job 6: Info shows the version, Back returns, Credits fades out and loads "credits_load".
	public void Job06_Info()
	{
		Scene.Reset();
		Build();
		Go(m.mainMenu.infoButton);
		MainMenu.InfoItem i = m.infoMenu;
		Assert.True(Ready(i.backButton));
		// The version text is active only while Info is shown.
		Assert.True(m.versionText.gameObject.active);
		Assert.Equal("Version " + VersionInfo.GetVersionNumber(), m.versionText.text);
		Go(i.backButton);
		Assert.True(Shown(m.mainMenu));
		Assert.False(m.versionText.gameObject.active);
		Go(m.mainMenu.infoButton);
		Go(i.creditsButton);
		Assert.True(Scene.Until(() => Application.loadedLevelName == "credits_load", 3));
		Near(1, m.fader.overlay.material.color.a);
	}

	[Fact] // Job 7: unlocked New Game opens level select; Reset asks, No hides, Yes resets and returns; a level button loads it.
	public void Job07_LevelSelect()
	{
		Scene.Reset();
		// Unlocking the tutorial and saving level 2 makes New Game open level select and gives
		// Reset something to clear.
		GameController.TutorialUnlock();
		GameController.level = 2;
		GameController.SerializeGame();
		Build();
		MainMenu.LevelSelectItem l = m.levelSelect;
		Go(m.mainMenu.newGameButton);
		Go(l.resetButton);
		Assert.True(l.confirmReset.active && !l.resetButton.gameObject.active);
		Go(l.confirmNo);
		Assert.True(!l.confirmReset.active && l.resetButton.gameObject.active);
		Go(l.resetButton);
		// Yes clears both the unlock and the save and sets the level back to 1.
		Go(l.confirmYes);
		Assert.True(Shown(m.mainMenu));
		Assert.False(GameController.TutorialUnlocked() || GameController.ContainsSaveData);
		Assert.Equal(1, GameController.level);
		GameController.TutorialUnlock();
		Go(m.mainMenu.newGameButton);
		// A level button sets the level and loads "mainLevel_load" without a timed wait.
		Go(l.level3Button);
		Assert.Equal(3, GameController.level);
		Assert.Equal("mainLevel_load", Application.loadedLevelName);
	}

	[Fact] // Job 8: Escape pauses (game-time waits stop, real-time fades run), Save, Continue unpauses with the HUD, Main Menu loads.
	public void Job08_GameMenu()
	{
		Scene.Reset();
		Build(false, true);
		PlayerLoop.Frame(1 / 60f);
		MainMenu.GameMenuItem g = m.gameMenu;
		// Escape pauses with timeScale 0, so a coroutine waiting 0.1 s of game time does not
		// finish, yet the menu buttons still become ready.
		Scene.Press(KeyCode.Escape);
		Assert.True(g.gameObject.active && GameController.Paused());
		bool waited = false;
		IEnumerator Wait() { yield return new WaitForSeconds(.1f); waited = true; }
		m.StartCoroutine(Wait());
		Assert.True(Ready(g.saveButton));
		Assert.False(waited || hud.active);
		Assert.Equal(0, Time.timeScale);
		GameController.level = 2;
		Go(g.saveButton);
		// Save writes the current level under "savedLevel".
		Assert.Equal(2, PlayerPrefs.GetInt("savedLevel", 0));
		// Continue brings the HUD back and unpauses, after which the waiting coroutine finishes
		// within 0.5 s.
		Go(g.continueButton);
		Assert.True(Scene.Until(() => hud.active, 2));
		Assert.False(g.gameObject.active || GameController.Paused());
		Assert.True(Scene.Until(() => waited, .5f));
		Scene.Press(KeyCode.Escape);
		Go(g.mainMenuButton);
		Assert.True(Scene.Until(() => Application.loadedLevelName == "mainMenu_load", 2));
		Near(1, m.fader.overlay.material.color.a);
		// Leaving for the main menu also restores timeScale to 1.
		Assert.Equal(1, Time.timeScale);
	}

	// A credits scene: fader, the outro sound (3 s), the scroller with two credit lines.
	static CreditScroller Credits()
	{
		SoundRegistry r = ScriptableObject.CreateInstance<SoundRegistry>();
		// 132300 samples at 44100 Hz make a 3 s outro, which sets how long the credits roll.
		r.sounds = new[] { new RegistrySound { name = "OutroMenu", music = true, clips = new[] { AudioClip.Create("outro", 132300, 1, 44100, false, false) } } };
		Fader(null);
		GameObject proto = PlayerLoop.Asset("line");
		proto.AddComponent<MeshRenderer>().sharedMaterial = Mat();
		proto.AddComponent<TextMesh>();
		CreditScroller s = Scene.Object("credits").AddComponent<CreditScroller>();
		// Titles and credits share one prototype asset; endPosition y = 9 is where the roll stops.
		s.creditPrototype = s.titlePrototype = proto;
		s.endPosition = new Vector3(0, 9, 0);
		s.credits = new[] { new CreditScroller.Credit { text = "Cast", isTitle = true }, new CreditScroller.Credit { text = "Tagi" } };
		Scene.Wake();
		return s;
	}

	[Fact] // Job 9: credits fade in, roll over the outro's length, fade out to "winScreen_load" after a won game; a key ends early to the main menu.
	public void Job09_Credits()
	{
		Scene.Reset();
		GameController.gameWon = true;
		CreditScroller s = Credits();
		// At 1.5 s both lines exist; at 3.5 s the roll is partway up; at 5.8 s it is at 9 and
		// nothing has loaded until the fade-out ends.
		Scene.Run(1.5f);
		Assert.Equal("Cast Tagi", string.Join(" ", System.Array.ConvertAll(s.GetComponentsInChildren<TextMesh>(), t => t.text)));
		Scene.Run(2f);
		Assert.InRange(s.transform.position.y, 3, 6);
		Scene.Run(2.3f);
		Assert.InRange(s.transform.position.y, 8.9f, 9);
		Assert.Equal("", Application.loadedLevelName);
		Assert.True(Scene.Until(() => Application.loadedLevelName == "winScreen_load", 2));
		// The win screen load clears gameWon.
		Assert.False(GameController.gameWon);
		Scene.Reset();
		// Without gameWon, a key held after 2.5 s ends the credits early and loads the main menu.
		Credits();
		Scene.Run(2.5f);
		Input.SetKey(KeyCode.Space, true);
		Assert.True(Scene.Until(() => Application.loadedLevelName == "mainMenu_load", 1.2f));
	}

	static PlayVideoTexture Movie(string resource)
	{
		GameObject g = Scene.Object("movie");
		g.AddComponent<MeshRenderer>().sharedMaterial = Mat();
		g.AddComponent<AudioSource>();
		PlayVideoTexture v = g.AddComponent<PlayVideoTexture>();
		v.movieTextureResource = resource;
		// The level to load once the movie ends.
		v.loadLevel = "mainMenu_load";
		Scene.Wake();
		return v;
	}

	[Fact] // Job 10: the intro movie plays its resource on the renderer, then loads its level; without the resource the level loads at once.
	public void Job10_IntroMovie()
	{
		Scene.Reset();
		Renderer r = Movie("infoBackground").renderer;
		// Nothing has loaded after 0.9 s; the load follows within 0.3 s, with a MovieTexture on
		// the renderer and the cursor hidden.
		Scene.Run(.9f);
		Assert.Equal("", Application.loadedLevelName);
		Assert.True(Scene.Until(() => Application.loadedLevelName == "mainMenu_load", .3f));
		Assert.IsType<MovieTexture>(r.material.mainTexture);
		Assert.False(Screen.showCursor);
		Scene.Reset();
		// With a missing resource, the next frame loads the level and the cursor is shown.
		Movie("noSuchMovie");
		PlayerLoop.Frame(1 / 60f);
		Assert.Equal("mainMenu_load", Application.loadedLevelName);
		Assert.True(Screen.showCursor);
	}

	[Fact] // Job 11: the intermediate level loads the named level additively, then removes itself.
	public void Job11_IntermediateLevel()
	{
		Scene.Reset();
		GameObject keep = Scene.Object("keep");
		IntermediateLevel i = Scene.Object("loader").AddComponent<IntermediateLevel>();
		i.levelName = "mainLevel";
		Scene.Wake();
		Scene.Run(.05f);
		Assert.Equal("", Application.loadedLevelName);
		// The keep object survives the load, which shows it was additive; the loader then destroys
		// itself, so i compares equal to null.
		Assert.True(Scene.Until(() => Application.loadedLevelName == "mainLevel", 1));
		Assert.True(Scene.Until(() => i == null, .1f));
		Assert.True(keep != null && keep.active);
	}

	[Fact] // Job 12: objects hide below their minimum level, off their exclusive level, and (when marked) once the tutorial unlocks.
	public void Job12_LevelExclusivity()
	{
		Scene.Reset();
		GameController.level = 2;
		GameObject E(int min, int only, bool tutorial)
		{
			GameObject g = Scene.Object("x");
			Scene.Object("child", g);
			LevelExclusivity e = g.AddComponent<LevelExclusivity>();
			e.minLevel = min; e.exclusiveLevel = only; e.ignoreOnTutorialUnlock = tutorial;
			return g;
		}
		// At level 2: low needs level 3, here is exclusive to 2, other to 1, and tut has no
		// exclusive level (0) but hides on tutorial unlock.
		GameObject low = E(3, 0, false), here = E(1, 2, false), other = E(1, 1, false), tut = E(1, 0, true);
		Scene.Wake();
		PlayerLoop.Frame(1 / 60f);
		// A hidden object's child is inactive too.
		Assert.False(low.active || low.transform.GetChild(0).gameObject.active || other.active);
		Assert.True(here.active && tut.active);
		GameController.TutorialUnlock();
		Assert.False(tut.active);
		Assert.True(here.active);
	}

	[Fact] // Job 13: a shown speech bubble locks control and pauses; a click (or a touch end) closes it, unpausing and unlocking.
	public void Job13_SpeechBubble()
	{
		Scene.Reset();
		while (Zennevo.ControlLocked) Zennevo.ControlUnlock();
		GameObject b = Scene.Object("bubble");
		b.AddComponent<SpeechBubble>();
		Scene.Wake();
		PlayerLoop.Frame(1 / 60f);
		// A default bubble both locks control and freezes the world.
		Assert.True(Zennevo.ControlLocked && GameController.Paused());
		Assert.Equal(0, Time.timeScale);
		Scene.Click(Vector3.zero);
		Assert.False(b.active || Zennevo.ControlLocked || GameController.Paused());
		Assert.Equal(1, Time.timeScale);
		b = Scene.Object("bubble");
		// With doFreezeWorld off, the bubble locks control without pausing, and a touch ending
		// closes it like a click.
		b.AddComponent<SpeechBubble>().doFreezeWorld = false;
		Scene.Wake();
		PlayerLoop.Frame(1 / 60f);
		Assert.True(Zennevo.ControlLocked);
		Assert.False(GameController.Paused());
		Input.touches = new[] { new Touch { phase = TouchPhase.Ended } };
		PlayerLoop.Frame(1 / 60f);
		Assert.False(b.active || Zennevo.ControlLocked);
	}

	[Fact] // Fault: pauses are held by key — Escape is refused while a bubble pauses; with the game menu and a bubble, closing one keeps the world paused.
	public void Pause_HoldersByKey()
	{
		Scene.Reset();
		while (Zennevo.ControlLocked) Zennevo.ControlUnlock();
		Build(false, true);
		GameObject b = Scene.Object("bubble");
		b.AddComponent<SpeechBubble>();
		Scene.Wake();
		// Escape is refused while the bubble holds the pause.
		Scene.Press(KeyCode.Escape);
		Scene.Run(.1f);
		Assert.False(m.gameMenu.gameObject.active);
		Scene.Click(Vector3.zero);
		Assert.False(GameController.Paused());
		Scene.Press(KeyCode.Escape);
		Assert.True(m.gameMenu.gameObject.active);
		// With both the game menu and a bubble holding pauses, closing the bubble leaves the game
		// paused until Continue.
		b = Scene.Object("bubble");
		b.AddComponent<SpeechBubble>();
		Scene.Wake();
		Assert.True(Ready(m.gameMenu.continueButton));
		Scene.Click(Vector3.zero);
		Assert.False(b.active);
		Assert.True(GameController.Paused());
		Assert.Equal(0, Time.timeScale);
		Go(m.gameMenu.continueButton);
		Assert.False(GameController.Paused());
		Assert.Equal(1, Time.timeScale);
	}

	[Fact] // Fault: without a save, three middle buttons spread in quarters and Continue stays hidden and dead; New Game loads the level; Exit quits.
	public void MainMenu_WithoutSave()
	{
		Scene.Reset();
		Build();
		MainMenu.MainMenuItem i = m.mainMenu;
		Assert.True(Shown(i));
		// Without a save, three buttons split the span in quarters: 3 - 1.5k for k = 1..3 gives
		// 1.5, 0, -1.5.
		float[] y = { 1.5f, 0, -1.5f };
		GuiItem[] mid = { i.helpButton, i.infoButton, i.optionsButton };
		for (int k = 0; k < 3; k++) Near(y[k], mid[k].transform.localPosition.y + mid[k].transform.localPosition.x);
		Assert.Equal(0, Alpha(i.continueButton.gameObject));
		// The hidden Continue does nothing: no flag is set and no level loads.
		Click(i.continueButton);
		Scene.Run(1);
		Assert.False(GameController.loadOnStart);
		Assert.Equal("", Application.loadedLevelName);
		int frame = Time.frameCount;
		Click(i.exitButton);
		Scene.Run(1);
		// Scene.Run(1) advances only two frames after Exit, the sign that the application quit.
		Assert.Equal(frame + 2, Time.frameCount);
		Click(i.newGameButton);
		Assert.True(Scene.Until(() => Application.loadedLevelName == "mainLevel_load", 2));
	}
}
