/// <summary>
/// Runs a set of menu panels as a small state machine keyed by panel name strings: splash, main,
/// level select, options, controls, help, info and the in-game menu. SetMenu records the current
/// and previous names and starts StartSetMenu. StartSetMenu runs the leaving panel's Transition
/// coroutine with false, hides every child not tagged MainMenu, activates the new panel and starts
/// its Start coroutine. That Start coroutine wires the button actions and plays the panel's
/// Transition with true, which staggers calls to the sprite, renderer and widget fade coroutines.
/// Update calls the optional per-panel UpdateCallback each frame, and the Controls panel rebinds
/// the keys in Zennevo.tagiInput using key events captured in OnGUI.
/// </summary>
public class MainMenu : UnityEngine.MonoBehaviour
{
	public MainMenu.SplashItem splashScreen;

	public MainMenu.MainMenuItem mainMenu;

	public MainMenu.LevelSelectItem levelSelect;

	public MainMenu.OptionsItem optionsMenu;

	public MainMenu.HelpItem helpMenu;

	public MainMenu.InfoItem infoMenu;

	public MainMenu.ControlsItem controlsMenu;

	public MainMenu.GameMenuItem gameMenu;

	/// <summary>
	/// Fades the whole view. LoadLevel and InfoGotoCredits wait on FadeOut before loading a scene,
	/// and Start waits on FadeIn before opening the splash screen.
	/// </summary>
	public CameraFader fader;

	/// <summary>
	/// When false, Start leaves every panel hidden after setup, and nothing shows until SetMenu is
	/// called.
	/// </summary>
	public bool playAutomatically;

	/// <summary>
	/// Shown only while the Info panel is open; Update rewrites its text every frame.
	/// </summary>
	public UnityEngine.TextMesh versionText;

	/// <summary>
	/// Set by SplashScreenCallback; every sprite fade loop that sees it true stops and jumps to its
	/// end colour.
	/// </summary>
	private bool skipSpriteFade;

	private bool skipRendererFade;

	/// <summary>
	/// Per-frame hook run by Update. It is cleared at the start of each menu change, and only the
	/// splash screen and Options set it.
	/// </summary>
	private MainMenu.UpdateCallback update;

	/// <summary>
	/// Transition coroutine of the panel now showing. The next menu change runs it with false
	/// before switching, then replaces it; it is null while no panel is shown.
	/// </summary>
	private MainMenu.Transition transition;

	/// <summary>
	/// Name of the panel shown before the current one; the Back buttons of Help, Options and Info
	/// return to it. The two-argument SetMenu with false leaves it unchanged.
	/// </summary>
	private string lastMenu;

	/// <summary>
	/// Most recently requested panel name. It changes inside SetMenu, before the outgoing
	/// transition runs, so GameMenuTransition already sees the target. An empty or unknown name
	/// means no panel.
	/// </summary>
	private string menu;

	/// <summary>
	/// Latest key-down event with a real key, written by OnGUI and polled by ControlsKeyStart.
	/// </summary>
	private UnityEngine.Event lastKeyDownEvent;

	public MainMenu()
	{
	}

	/// <summary>
	/// Starts the sprite fade as a coroutine and returns its handle, so a transition can yield on
	/// it and wait for the fade to end.
	/// </summary>
	private UnityEngine.Coroutine FadeSprite(UnityEngine.GameObject sprite, float delay, float time, bool fadeIn)
	{
		return this.StartCoroutine(this.StartFadeSprite(sprite, delay, time, fadeIn));
	}

	/// <summary>
	/// Fades every tk2dSprite under the object between transparent and opaque white. With time
	/// above zero it sets the start colour at once, waits out delay, then adds deltaTime / time to
	/// phase each frame; time 0.5 at a 0.02 s frame step takes about 25 frames. With time zero or
	/// less it skips the delay and sets the end colour at once, which is how callers hide items
	/// instantly.
	/// </summary>
	private System.Collections.IEnumerator StartFadeSprite(UnityEngine.GameObject sprite, float delay, float time, bool fadeIn)
	{
		tk2dSprite[] sprites = sprite.GetComponentsInChildren<tk2dSprite>();
		// An object without sprites ends the coroutine at once and leaves skipSpriteFade
		// untouched.
		if (sprites == null || sprites.Length == 0)
		{
			yield break;
		}
		UnityEngine.Color start;
		UnityEngine.Color end;
		if (fadeIn)
		{
			start = new UnityEngine.Color(1f, 1f, 1f, 0f);
			end = UnityEngine.Color.white;
		}
		else
		{
			start = UnityEngine.Color.white;
			end = new UnityEngine.Color(1f, 1f, 1f, 0f);
		}
		float phase = 0f;
		int length = sprites.Length;
		if (time > 0f)
		{
			for (int i = 0; i < length; i++)
			{
				sprites[i].color = start;
			}
			while (delay > 0f)
			{
				delay -= RealTime.deltaTime;
				yield return null;
			}
			// When skipSpriteFade is set, this loop ends early and the colour jumps to end below.
			while (phase < 1f && !this.skipSpriteFade)
			{
				yield return null;
				// Color.Lerp clamps a phase past 1, and the loop after the while sets end exactly.
				phase += RealTime.deltaTime / time;
				for (int i = 0; i < length; i++)
				{
					sprites[i].color = UnityEngine.Color.Lerp(start, end, phase);
				}
			}
		}
		for (int i = 0; i < length; i++)
		{
			sprites[i].color = end;
		}
		// Whichever sprite fade finishes first clears the flag, whether it was skipped or ran to
		// its end. A fade that checks the flag after that keeps running.
		this.skipSpriteFade = false;
	}

	private UnityEngine.Coroutine FadeRenderer(UnityEngine.GameObject render, float delay, float time, bool fadeIn)
	{
		return this.StartCoroutine(this.StartFadeRenderer(render, delay, time, fadeIn));
	}

	/// <summary>
	/// Works like StartFadeSprite, but on Renderer materials. Start and end take the RGB of the
	/// first renderer's material and change only alpha, and that colour is written to every
	/// renderer found. Children with another tint therefore take on the first one's RGB.
	/// </summary>
	private System.Collections.IEnumerator StartFadeRenderer(UnityEngine.GameObject renderObject, float delay, float time, bool fadeIn)
	{
		UnityEngine.Renderer[] renderers = renderObject.GetComponentsInChildren<UnityEngine.Renderer>();
		if (renderers == null || renderers.Length == 0)
		{
			yield break;
		}
		UnityEngine.Color start = renderers[0].material.color;
		UnityEngine.Color end = renderers[0].material.color;
		if (fadeIn)
		{
			start.a = 0f;
			end.a = 1f;
		}
		else
		{
			start.a = 1f;
			end.a = 0f;
		}
		float phase = 0f;
		int length = renderers.Length;
		if (time > 0f)
		{
			for (int i = 0; i < length; i++)
			{
				renderers[i].material.color = start;
			}
			while (delay > 0f)
			{
				delay -= RealTime.deltaTime;
				yield return null;
			}
			while (phase < 1f && !this.skipRendererFade)
			{
				yield return null;
				phase += RealTime.deltaTime / time;
				for (int i = 0; i < length; i++)
				{
					renderers[i].material.color = UnityEngine.Color.Lerp(start, end, phase);
				}
			}
		}
		for (int i = 0; i < length; i++)
		{
			renderers[i].material.color = end;
		}
		this.skipRendererFade = false;
	}

	private UnityEngine.Coroutine FadeWidget(UnityEngine.GameObject render, float delay, float time, bool fadeIn)
	{
		return this.StartCoroutine(this.StartFadeWidget(render, delay, time, fadeIn));
	}

	/// <summary>
	/// Fades Widget colour between transparent and opaque white. No skip flag stops it: it always
	/// sets the start colour, waits the delay and lerps until phase reaches 1.
	/// </summary>
	private System.Collections.IEnumerator StartFadeWidget(UnityEngine.GameObject renderObject, float delay, float time, bool fadeIn)
	{
		Widget[] widgets = renderObject.GetComponentsInChildren<Widget>();
		if (widgets == null || widgets.Length == 0)
		{
			yield break;
		}
		UnityEngine.Color start;
		UnityEngine.Color end;
		if (fadeIn)
		{
			start = new UnityEngine.Color(1f, 1f, 1f, 0f);
			end = UnityEngine.Color.white;
		}
		else
		{
			start = UnityEngine.Color.white;
			end = new UnityEngine.Color(1f, 1f, 1f, 0f);
		}
		float phase = 0f;
		int length = widgets.Length;
		for (int i = 0; i < length; i++)
		{
			widgets[i].colour = start;
		}
		while (delay > 0f)
		{
			delay -= RealTime.deltaTime;
			yield return null;
		}
		while (phase < 1f)
		{
			yield return null;
			phase += RealTime.deltaTime / time;
			for (int i = 0; i < length; i++)
			{
				widgets[i].colour = UnityEngine.Color.Lerp(start, end, phase);
			}
		}
		for (int i = 0; i < length; i++)
		{
			widgets[i].colour = end;
		}
	}

	/// <summary>
	/// Fades the screen out over 0.5 s, lifts any pause through GameController.ForceUnpause, then
	/// loads the named scene. Callers must start it with StartCoroutine.
	/// </summary>
	private System.Collections.IEnumerator LoadLevel(string levelName)
	{
		yield return this.fader.FadeOut(0.5f);
		GameController.ForceUnpause();
		UnityEngine.Application.LoadLevel(levelName);
	}

	/// <summary>
	/// Menu change that records the current panel as lastMenu.
	/// </summary>
	public void SetMenu(string menuName)
	{
		this.SetMenu(menuName, true);
	}

	/// <summary>
	/// Passing false for remapLast keeps lastMenu, so a chain of sub-panels can return past itself.
	/// Example: MainMenu to Options sets lastMenu to MainMenu. Options to Controls and Controls
	/// back to Options both pass false, so Options' Back still goes to MainMenu and not to
	/// Controls.
	/// </summary>
	public void SetMenu(string menuName, bool remapLast)
	{
		if (remapLast)
		{
			this.lastMenu = this.menu;
		}
		this.menu = menuName;
		this.StartCoroutine(this.StartSetMenu(menuName, 0f));
	}

	/// <summary>
	/// Like SetMenu(name), but waits delay seconds, counted with RealTime.deltaTime, before leaving
	/// the current panel.
	/// </summary>
	public void SetMenu(string menuName, float delay)
	{
		this.lastMenu = this.menu;
		this.menu = menuName;
		this.StartCoroutine(this.StartSetMenu(menuName, delay));
	}

	/// <summary>
	/// Performs the switch. The old update hook stops at once; then the delay passes and the old
	/// panel's transition out runs to completion before anything is hidden.
	/// </summary>
	private System.Collections.IEnumerator StartSetMenu(string menuName, float delay)
	{
		this.update = null;
		while (delay > 0f)
		{
			delay -= RealTime.deltaTime;
			yield return null;
		}
		if (this.transition != null)
		{
			yield return this.StartCoroutine(this.transition(false));
		}
		this.transition = null;
		// Every child not tagged MainMenu is turned off, so each panel starts hidden. With an
		// empty or unknown name nothing is reactivated and transition stays null; Start and
		// GameMenuContinue close all panels this way.
		foreach (UnityEngine.Transform child in this.transform)
		{
			if (!child.CompareTag("MainMenu"))
			{
				child.gameObject.SetActiveRecursively(false);
			}
		}
		this.versionText.gameObject.active = false;
		// In each case the transition delegate is set before the panel's Start coroutine begins.
		// That coroutine runs at once up to its first yield, where it calls this.transition(true).
		switch (menuName)
		{
		case "SplashScreen":
			this.splashScreen.gameObject.SetActiveRecursively(true);
			this.update = new MainMenu.UpdateCallback(this.SplashScreenCallback);
			this.transition = new MainMenu.Transition(this.SplashScreenTransition);
			this.StartCoroutine(this.SplashScreenStart());
			break;
		case "MainMenu":
			this.mainMenu.gameObject.SetActiveRecursively(true);
			this.transition = new MainMenu.Transition(this.MainMenuTransition);
			this.StartCoroutine(this.MainMenuStart());
			break;
		case "LevelSelect":
			this.levelSelect.gameObject.SetActiveRecursively(true);
			this.transition = new MainMenu.Transition(this.LevelSelectTransition);
			this.StartCoroutine(this.LevelSelectStart());
			break;
		case "Options":
			this.optionsMenu.gameObject.SetActiveRecursively(true);
			this.transition = new MainMenu.Transition(this.OptionsTransition);
			this.StartCoroutine(this.OptionsStart());
			this.update = new MainMenu.UpdateCallback(this.OptionsUpdate);
			break;
		case "Info":
			this.versionText.gameObject.active = true;
			this.infoMenu.gameObject.SetActiveRecursively(true);
			this.transition = new MainMenu.Transition(this.InfoTransition);
			this.StartCoroutine(this.InfoStart());
			break;
		case "Controls":
			this.controlsMenu.gameObject.SetActiveRecursively(true);
			this.transition = new MainMenu.Transition(this.ControlsTransition);
			this.StartCoroutine(this.ControlsStart());
			break;
		case "Help":
			this.helpMenu.gameObject.SetActiveRecursively(true);
			this.transition = new MainMenu.Transition(this.HelpTransition);
			this.StartCoroutine(this.HelpStart());
			break;
		case "GameMenu":
			this.gameMenu.gameObject.SetActiveRecursively(true);
			this.transition = new MainMenu.Transition(this.GameMenuTransition);
			this.StartCoroutine(this.GameMenuStart());
			break;
		}
	}

	private void OnGUI()
	{
		// Only key-down events that carry a key code are kept; events with KeyCode.None, such as
		// typed-character events, are ignored.
		if (UnityEngine.Event.current != null && UnityEngine.Event.current.type == UnityEngine.EventType.keyDown && UnityEngine.Event.current.keyCode != UnityEngine.KeyCode.None)
		{
			this.lastKeyDownEvent = UnityEngine.Event.current;
		}
	}

	private void OnEnable()
	{
		Cursor.showCursor = true;
	}

	/// <summary>
	/// Unity runs Start as a coroutine. SetMenu with an empty name hides all panels, and InputInit
	/// merges the binding definitions into the saved bindings before any Controls panel is built.
	/// </summary>
	private System.Collections.IEnumerator Start()
	{
		this.SetMenu(string.Empty);
		this.controlsMenu.InputInit();
		if (!this.playAutomatically)
		{
			yield break;
		}
		// With playAutomatically set, waits for the fader's 0.5 s fade-in before opening the
		// splash screen.
		yield return this.fader.FadeIn(0.5f);
		this.SetMenu("SplashScreen");
	}

	private void Update()
	{
		// Editor-only shortcut: pressing L sets GameController.level to 3.
		if (UnityEngine.Application.isEditor && UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.L))
		{
			GameController.level = 3;
		}
		// The version string is rebuilt every frame, whether or not the Info panel shows it.
		this.versionText.text = string.Format("Version {0}", VersionInfo.GetVersionNumber());
		if (this.update != null)
		{
			this.update();
		}
	}

	/// <summary>
	/// The back and default buttons get their actions, but their colliders stay off until the
	/// transition in ends, so they cannot be clicked mid-fade.
	/// </summary>
	private System.Collections.IEnumerator ControlsStart()
	{
		this.controlsMenu.backButton.clickAction = new GuiItem.ActionFunc(this.ControlsBack);
		this.controlsMenu.backButton.collider.enabled = false;
		this.controlsMenu.defaultSettings.clickAction = new GuiItem.ActionFunc(this.ControlsDefaultSettings);
		this.controlsMenu.defaultSettings.collider.enabled = false;
		// keyLines is built once per component lifetime: one clone of the keyLine template per
		// entry of Zennevo.tagiInput, in its enumeration order. Each clone sits 0.35 units below
		// the last, so the third line is 0.70 below the template.
		if (this.controlsMenu.keyLines == null)
		{
			this.controlsMenu.keyLines = new System.Collections.Generic.List<MainMenu.ControlsItem.KeyLine>();
			UnityEngine.Vector3 offset = UnityEngine.Vector3.zero;
			// Reloads the saved bindings, so each line shows and edits the currently stored
			// TagiInput.
			Zennevo.InputDeserialize();
			foreach (System.Collections.Generic.KeyValuePair<string, Zennevo.TagiInput> entry in Zennevo.tagiInput)
			{
				MainMenu.ControlsItem.KeyLine keyLine = new MainMenu.ControlsItem.KeyLine();
				keyLine.gameObject = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(this.controlsMenu.keyLine);
				keyLine.gameObject.transform.parent = this.controlsMenu.keyLine.transform.parent;
				keyLine.gameObject.transform.position = this.controlsMenu.keyLine.transform.position + offset;
				keyLine.input = entry.Value;
				keyLine.keyName = keyLine.gameObject.GetComponent<UnityEngine.TextMesh>();
				// Each clone needs children named key and altKey, each with a TextMesh and a
				// GuiItem. ControlsKeyStart later finds the line again through the clicked item's
				// parent.
				keyLine.key = keyLine.gameObject.transform.Find("key").GetComponent<UnityEngine.TextMesh>();
				keyLine.altKey = keyLine.gameObject.transform.Find("altKey").GetComponent<UnityEngine.TextMesh>();
				keyLine.keyName.text = entry.Key;
				// The "f" format gives the KeyCode name, such as Space.
				keyLine.key.text = entry.Value.code.ToString("f");
				keyLine.altKey.text = entry.Value.codeAlt.ToString("f");
				keyLine.key.GetComponent<GuiItem>().clickAction = new GuiItem.ActionFunc(this.ControlsKey);
				keyLine.altKey.GetComponent<GuiItem>().clickAction = new GuiItem.ActionFunc(this.ControlsAltKey);
				keyLine.key.GetComponent<GuiItem>().enabled = true;
				keyLine.altKey.GetComponent<GuiItem>().enabled = true;
				this.controlsMenu.keyLines.Add(keyLine);
				offset.y -= 0.35f;
			}
		}
		// The template stays hidden; only its clones are shown.
		this.controlsMenu.keyLine.SetActiveRecursively(false);
		this.ControlsUpdateLines();
		yield return this.StartCoroutine(this.transition(true));
		this.controlsMenu.backButton.collider.enabled = true;
		this.controlsMenu.defaultSettings.collider.enabled = true;
	}

	/// <summary>
	/// Rewrites both key texts of every line from its TagiInput and restores character size 0.045,
	/// undoing the smaller prompt size that ControlsKeyStart sets.
	/// </summary>
	private void ControlsUpdateLines()
	{
		foreach (MainMenu.ControlsItem.KeyLine current in this.controlsMenu.keyLines)
		{
			current.key.text = current.input.code.ToString("f");
			current.key.characterSize = 0.045f;
			current.altKey.text = current.input.codeAlt.ToString("f");
			current.altKey.characterSize = 0.045f;
		}
	}

	private void ControlsAltKey(GuiItem clickedItem)
	{
		this.StartCoroutine(this.ControlsKeyStart(clickedItem, true));
	}

	private void ControlsKey(GuiItem clickedItem)
	{
		this.StartCoroutine(this.ControlsKeyStart(clickedItem, false));
	}

	/// <summary>
	/// Waits for a new key for one slot of a line. Backspace clears the slot to KeyCode.None, any
	/// other key binds it, and a left mouse click leaves it unchanged. In all three cases the
	/// bindings are saved and every line is redrawn.
	/// </summary>
	private System.Collections.IEnumerator ControlsKeyStart(GuiItem clickedItem, bool isAltKey)
	{
		MainMenu.ControlsItem.KeyLine key = null;
		foreach (MainMenu.ControlsItem.KeyLine keyLine in this.controlsMenu.keyLines)
		{
			if (keyLine.gameObject == clickedItem.transform.parent.gameObject)
			{
				key = keyLine;
				break;
			}
		}
		if (key == null)
		{
			yield break;
		}
		if (isAltKey)
		{
			key.altKey.text = "press any key";
			key.altKey.characterSize = 0.025f;
		}
		else
		{
			key.key.text = "press any key";
			key.key.characterSize = 0.025f;
		}
		// Cleared so that a key pressed before the click is not taken.
		this.lastKeyDownEvent = null;
		while (true)
		{
			if (this.lastKeyDownEvent != null)
			{
				if (this.lastKeyDownEvent.keyCode == UnityEngine.KeyCode.Backspace)
				{
					if (isAltKey)
					{
						key.input.codeAlt = UnityEngine.KeyCode.None;
					}
					else
					{
						key.input.code = UnityEngine.KeyCode.None;
					}
					break;
				}
				if (isAltKey)
				{
					key.input.codeAlt = this.lastKeyDownEvent.keyCode;
				}
				else
				{
					key.input.code = this.lastKeyDownEvent.keyCode;
				}
				// Takes the new key away from other slots, so only the chosen slot holds it; the
				// other slot of the same line is cleared too. Example: setting Fire's primary key
				// to Space clears Space from every other line's code. It also clears Space from
				// every codeAlt, including Fire's own.
				foreach (MainMenu.ControlsItem.KeyLine keyLine in this.controlsMenu.keyLines)
				{
					if ((isAltKey || key != keyLine) && keyLine.input.code == this.lastKeyDownEvent.keyCode)
					{
						keyLine.input.code = UnityEngine.KeyCode.None;
					}
					if ((!isAltKey || key != keyLine) && keyLine.input.codeAlt == this.lastKeyDownEvent.keyCode)
					{
						keyLine.input.codeAlt = UnityEngine.KeyCode.None;
					}
				}
				break;
			}
			// A left click ends the wait without changing the binding.
			if (UnityEngine.Input.GetMouseButtonDown(0))
			{
				break;
			}
			yield return null;
		}
		Zennevo.InputSerialize();
		this.ControlsUpdateLines();
	}

	private void ControlsDefaultSettings(GuiItem item)
	{
		// The loop is bounded by the binding count while indexing keyLines by position; each line
		// takes the defaults of the definition with its name, and a line no longer defined keeps
		// its keys.
		for (int i = 0; i < Zennevo.tagiInput.Count; i++)
		{
			MainMenu.ControlsItem.KeyLine keyLine = this.controlsMenu.keyLines[i];
			// Defaults are matched by name against the inspector definitions, not by position.
			Zennevo.TagiInput definition = System.Array.Find(this.controlsMenu.tagiInputDefinition, d => d.name == keyLine.input.name);
			if (definition == null)
			{
				continue;
			}
			keyLine.input.code = definition.defaultCode;
			keyLine.input.codeAlt = definition.defaultCodeAlt;
			keyLine.key.text = keyLine.input.code.ToString("f");
			keyLine.altKey.text = keyLine.input.codeAlt.ToString("f");
		}
		this.ControlsUpdateLines();
		// Persists the reset bindings, as ControlsKeyStart does after each rebind.
		Zennevo.InputSerialize();
	}

	/// <summary>
	/// Going out, click actions are removed first, so a click during the fade does nothing. Going
	/// in, any earlier background clone is destroyed, and a fresh controlsBackground resource is
	/// placed at background, parented to it and faded in over 0.2 s. The title, lines and buttons
	/// start at 0.2 to 0.4 s and last 0.5 s, so the transition in ends after about 0.9 s.
	/// </summary>
	private System.Collections.IEnumerator ControlsTransition(bool transitionIn)
	{
		if (!transitionIn)
		{
			this.controlsMenu.backButton.clickAction = null;
			this.controlsMenu.defaultSettings.clickAction = null;
		}
		else
		{
			if (this.controlsMenu.backgroundImage != null)
			{
				UnityEngine.Object.Destroy(this.controlsMenu.backgroundImage);
			}
			this.controlsMenu.backgroundImage = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("controlsBackground"), this.controlsMenu.background.transform.position, this.controlsMenu.background.transform.rotation);
			this.controlsMenu.backgroundImage.transform.parent = this.controlsMenu.background.transform;
			this.FadeWidget(this.controlsMenu.backgroundImage, 0f, 0.2f, transitionIn);
		}
		this.FadeSprite(this.controlsMenu.title, 0.2f, 0.5f, transitionIn);
		foreach (MainMenu.ControlsItem.KeyLine keyLine in this.controlsMenu.keyLines)
		{
			this.FadeRenderer(keyLine.gameObject, 0.3f, 0.5f, transitionIn);
		}
		this.FadeRenderer(this.controlsMenu.defaultSettings.gameObject, 0.4f, 0.5f, transitionIn);
		if (transitionIn)
		{
			yield return this.FadeSprite(this.controlsMenu.backButton.gameObject, 0.4f, 0.5f, transitionIn);
		}
		else
		{
			this.FadeSprite(this.controlsMenu.backButton.gameObject, 0.4f, 0.5f, transitionIn);
			// Going out, the background fade starts at 0.9 s, once the other items have faded. The
			// clone is destroyed after that fade ends, at about 1.1 s.
			yield return this.FadeWidget(this.controlsMenu.backgroundImage, 0.9f, 0.2f, transitionIn);
			UnityEngine.Object.Destroy(this.controlsMenu.backgroundImage);
		}
	}

	private void ControlsBack(GuiItem clickedItem)
	{
		// Passes false, so lastMenu still names the panel Options was opened from.
		this.SetMenu("Options", false);
	}

	private System.Collections.IEnumerator GameMenuStart()
	{
		// Pauses under this component's instance id; GameMenuContinue unpauses with the same id.
		GameController.Pause(this.GetInstanceID());
		this.gameMenu.saveButton.clickAction = new GuiItem.ActionFunc(this.GameMenuSave);
		this.gameMenu.optionsButton.clickAction = new GuiItem.ActionFunc(this.GameMenuOptions);
		this.gameMenu.continueButton.clickAction = new GuiItem.ActionFunc(this.GameMenuContinue);
		this.gameMenu.mainMenuButton.clickAction = new GuiItem.ActionFunc(this.GameMenuMainMenu);
		this.gameMenu.saveButton.collider.enabled = this.gameMenu.mainMenuButton.collider.enabled = this.gameMenu.optionsButton.collider.enabled = this.gameMenu.continueButton.collider.enabled = false;
		yield return this.StartCoroutine(this.transition(true));
		this.gameMenu.saveButton.collider.enabled = this.gameMenu.mainMenuButton.collider.enabled = this.gameMenu.optionsButton.collider.enabled = this.gameMenu.continueButton.collider.enabled = true;
	}

	/// <summary>
	/// Going in, the background clone is replaced and the game GUI is hidden; both backgrounds then
	/// fade over 0.5 s. Going out, the GUI returns and the clone is destroyed only when menu is
	/// empty, as after Continue. Moving to Options keeps the game GUI hidden.
	/// </summary>
	private System.Collections.IEnumerator GameMenuTransition(bool transitionIn)
	{
		if (transitionIn)
		{
			if (this.gameMenu.backgroundImage != null)
			{
				UnityEngine.Object.Destroy(this.gameMenu.backgroundImage);
			}
			this.gameMenu.backgroundImage = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("gameMenuBackground"), this.gameMenu.background.transform.position, this.gameMenu.background.transform.rotation);
			this.gameMenu.backgroundImage.transform.parent = this.gameMenu.background.transform;
			GameController.Instance.HideGUI();
		}
		this.FadeSprite(this.gameMenu.backgroundImage, 0f, 0.5f, transitionIn);
		yield return this.FadeSprite(this.gameMenu.background, 0f, 0.5f, transitionIn);
		if (!transitionIn && this.menu == string.Empty)
		{
			GameController.Instance.ShowGUI();
			UnityEngine.Object.Destroy(this.gameMenu.backgroundImage);
		}
	}

	private void GameMenuSave(GuiItem clickedItem)
	{
		GameController.SerializeGame();
	}

	private void GameMenuContinue(GuiItem clickedItem)
	{
		GameController.Unpause(this.GetInstanceID());
		this.SetMenu(string.Empty);
	}

	private void GameMenuOptions(GuiItem clickedItem)
	{
		this.SetMenu("Options");
	}

	private void GameMenuMainMenu(GuiItem clickedItem)
	{
		// LoadLevel fades out and unpauses before loading the main menu scene.
		this.StartCoroutine(this.LoadLevel("mainMenu_load"));
	}

	private System.Collections.IEnumerator HelpStart()
	{
		// The back button stays inert until the transition in completes.
		this.helpMenu.backButton.clickAction = new GuiItem.ActionFunc(this.HelpBack);
		this.helpMenu.backButton.collider.enabled = false;
		yield return this.StartCoroutine(this.transition(true));
		this.helpMenu.backButton.collider.enabled = true;
	}

	/// <summary>
	/// Going in, three background clones are created under background: helpBackgroundPC,
	/// helpBackground offset by -0.1 along Vector3.forward, and helpBackgroundButtons.
	/// HelpAsPlatform(null) then shows the first page. Going out, the background fade starts at 0.9
	/// s, and all three clones are destroyed after it ends.
	/// </summary>
	private System.Collections.IEnumerator HelpTransition(bool transitionIn)
	{
		if (!transitionIn)
		{
			this.helpMenu.backButton.clickAction = null;
		}
		else
		{
			if (this.helpMenu.backgroundImage != null)
			{
				UnityEngine.Object.Destroy(this.helpMenu.backgroundImage);
			}
			if (this.helpMenu.backgroundButtonsImage != null)
			{
				UnityEngine.Object.Destroy(this.helpMenu.backgroundButtonsImage);
			}
			if (this.helpMenu.backgroundFullImage != null)
			{
				UnityEngine.Object.Destroy(this.helpMenu.backgroundFullImage);
			}
			UnityEngine.Transform background = this.helpMenu.background.transform;
			this.helpMenu.backgroundImage = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("helpBackgroundPC"), background.position, background.rotation);
			this.helpMenu.backgroundFullImage = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("helpBackground"), background.position - UnityEngine.Vector3.forward * 0.1f, background.rotation);
			this.helpMenu.backgroundButtonsImage = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("helpBackgroundButtons"), background.position, background.rotation);
			this.helpMenu.backgroundImage.transform.parent = background;
			this.helpMenu.backgroundButtonsImage.transform.parent = background;
			this.helpMenu.backgroundFullImage.transform.parent = background;
			this.HelpAsPlatform(null);
			this.FadeWidget(this.helpMenu.background, 0f, 0.2f, transitionIn);
		}
		this.FadeSprite(this.helpMenu.title, 0.2f, 0.5f, transitionIn);
		this.FadeSprite(this.helpMenu.nextButton.gameObject, 0.3f, 0.5f, transitionIn);
		if (transitionIn)
		{
			yield return this.FadeSprite(this.helpMenu.backButton.gameObject, 0.4f, 0.5f, transitionIn);
		}
		else
		{
			this.FadeSprite(this.helpMenu.backButton.gameObject, 0.4f, 0.5f, transitionIn);
			if (this.helpMenu.backgroundButtonsImage.active)
			{
				this.helpMenu.backgroundImage.SetActiveRecursively(false);
			}
			yield return this.FadeWidget(this.helpMenu.background, 0.9f, 0.2f, transitionIn);
			UnityEngine.Object.Destroy(this.helpMenu.backgroundImage);
			UnityEngine.Object.Destroy(this.helpMenu.backgroundButtonsImage);
			UnityEngine.Object.Destroy(this.helpMenu.backgroundFullImage);
		}
	}

	/// <summary>
	/// HelpAsPlatform and HelpAsButtons switch between two pages. Each swaps which image is active,
	/// changes the icons and points nextButton at the other method, so every Next click flips the
	/// page.
	/// </summary>
	private void HelpAsPlatform(GuiItem clickedItem)
	{
		this.helpMenu.backgroundButtonsImage.SetActiveRecursively(false);
		this.helpMenu.backgroundImage.SetActiveRecursively(true);
		this.helpMenu.nextButton.clickAction = new GuiItem.ActionFunc(this.HelpAsButtons);
		this.helpMenu.asButtons = false;
		this.helpMenu.backButton.SetIconSprite("helpBack");
		this.helpMenu.nextButton.SetIconSprite("helpNext");
	}

	private void HelpAsButtons(GuiItem clickedItem)
	{
		this.helpMenu.backgroundButtonsImage.SetActiveRecursively(true);
		this.helpMenu.backgroundImage.SetActiveRecursively(false);
		this.helpMenu.nextButton.clickAction = new GuiItem.ActionFunc(this.HelpAsPlatform);
		this.helpMenu.asButtons = true;
		this.helpMenu.backButton.SetIconSprite("helpMainMenu");
		this.helpMenu.nextButton.SetIconSprite("helpPrevious");
	}

	private void HelpBack(GuiItem clickedItem)
	{
		// Uses the recording overload, so lastMenu becomes Help afterwards.
		this.SetMenu(this.lastMenu);
	}

	/// <summary>
	/// Clears any pause, hides the reset confirmation and wires all buttons. The colliders of the
	/// five main buttons stay off until the staggered fade-in ends.
	/// </summary>
	private System.Collections.IEnumerator LevelSelectStart()
	{
		GameController.ForceUnpause();
		this.levelSelect.level1Button.clickAction = new GuiItem.ActionFunc(this.LevelSelectLevel1);
		this.levelSelect.level2Button.clickAction = new GuiItem.ActionFunc(this.LevelSelectLevel2);
		this.levelSelect.level3Button.clickAction = new GuiItem.ActionFunc(this.LevelSelectLevel3);
		this.levelSelect.confirmReset.SetActiveRecursively(false);
		this.levelSelect.confirmYes.clickAction = new GuiItem.ActionFunc(this.LevelSelectResetYes);
		this.levelSelect.confirmNo.clickAction = new GuiItem.ActionFunc(this.LevelSelectResetNo);
		this.levelSelect.resetButton.clickAction = new GuiItem.ActionFunc(this.LevelSelectReset);
		this.levelSelect.backButton.clickAction = new GuiItem.ActionFunc(this.LevelSelectBack);
		this.levelSelect.level1Button.collider.enabled = this.levelSelect.level2Button.collider.enabled = this.levelSelect.level3Button.collider.enabled = this.levelSelect.resetButton.collider.enabled = this.levelSelect.backButton.collider.enabled = false;
		yield return this.StartCoroutine(this.transition(true));
		this.levelSelect.level1Button.collider.enabled = this.levelSelect.level2Button.collider.enabled = this.levelSelect.level3Button.collider.enabled = this.levelSelect.resetButton.collider.enabled = this.levelSelect.backButton.collider.enabled = true;
	}

	/// <summary>
	/// Fades the items in order with delays of 0.1 to 0.5 s; the back button's fade is the one
	/// waited on, and it ends after about 1 s.
	/// </summary>
	private System.Collections.IEnumerator LevelSelectTransition(bool transitionIn)
	{
		if (!transitionIn)
		{
			this.levelSelect.backButton.clickAction = null;
		}
		this.FadeRenderer(this.levelSelect.title, 0.1f, 0.5f, transitionIn);
		this.FadeRenderer(this.levelSelect.level1Button.gameObject, 0.2f, 0.5f, transitionIn);
		this.FadeRenderer(this.levelSelect.level2Button.gameObject, 0.3f, 0.5f, transitionIn);
		this.FadeRenderer(this.levelSelect.level3Button.gameObject, 0.4f, 0.5f, transitionIn);
		this.FadeRenderer(this.levelSelect.resetButton.gameObject, 0.5f, 0.5f, transitionIn);
		yield return this.FadeSprite(this.levelSelect.backButton.gameObject, 0.5f, 0.5f, transitionIn);
	}

	/// <summary>
	/// Each level button sets GameController.level and loads mainLevel_load at once, without the
	/// fader that LoadLevel uses.
	/// </summary>
	private void LevelSelectLevel1(GuiItem clickedItem)
	{
		GameController.level = 1;
		UnityEngine.Application.LoadLevel("mainLevel_load");
	}

	private void LevelSelectLevel2(GuiItem clickedItem)
	{
		GameController.level = 2;
		UnityEngine.Application.LoadLevel("mainLevel_load");
	}

	private void LevelSelectLevel3(GuiItem clickedItem)
	{
		GameController.level = 3;
		UnityEngine.Application.LoadLevel("mainLevel_load");
	}

	/// <summary>
	/// Replaces the reset button with the Yes/No confirmation.
	/// </summary>
	private void LevelSelectReset(GuiItem clickedItem)
	{
		this.levelSelect.confirmReset.SetActiveRecursively(true);
		this.levelSelect.resetButton.gameObject.SetActiveRecursively(false);
	}

	/// <summary>
	/// After GameController.ResetProgress the panel returns to MainMenu.
	/// </summary>
	private void LevelSelectResetYes(GuiItem clickedItem)
	{
		GameController.ResetProgress();
		this.levelSelect.confirmReset.SetActiveRecursively(false);
		this.LevelSelectBack(clickedItem);
	}

	private void LevelSelectResetNo(GuiItem clickedItem)
	{
		this.levelSelect.confirmReset.SetActiveRecursively(false);
		this.levelSelect.resetButton.gameObject.SetActiveRecursively(true);
	}

	private void LevelSelectBack(GuiItem clickedItem)
	{
		this.SetMenu("MainMenu");
	}

	private System.Collections.IEnumerator InfoStart()
	{
		// The back button reuses OptionsBack, so it returns to lastMenu.
		this.infoMenu.backButton.clickAction = new GuiItem.ActionFunc(this.OptionsBack);
		this.infoMenu.urlButton.clickAction = new GuiItem.ActionFunc(this.InfoURL);
		this.infoMenu.creditsButton.clickAction = new GuiItem.ActionFunc(this.InfoCredits);
		this.infoMenu.backButton.collider.enabled = false;
		yield return this.StartCoroutine(this.transition(true));
		this.infoMenu.backButton.collider.enabled = true;
	}

	/// <summary>
	/// Follows the same background-clone pattern as ControlsTransition, using the infoBackground
	/// resource.
	/// </summary>
	private System.Collections.IEnumerator InfoTransition(bool transitionIn)
	{
		if (!transitionIn)
		{
			this.infoMenu.backButton.clickAction = null;
		}
		else
		{
			if (this.infoMenu.backgroundImage != null)
			{
				UnityEngine.Object.Destroy(this.infoMenu.backgroundImage);
			}
			this.infoMenu.backgroundImage = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("infoBackground"), this.infoMenu.background.transform.position, this.infoMenu.background.transform.rotation);
			this.infoMenu.backgroundImage.transform.parent = this.infoMenu.background.transform;
			this.FadeWidget(this.infoMenu.backgroundImage, 0f, 0.2f, transitionIn);
		}
		this.FadeSprite(this.infoMenu.title, 0.1f, 0.5f, transitionIn);
		this.FadeSprite(this.infoMenu.text, 0.2f, 0.5f, transitionIn);
		if (transitionIn)
		{
			yield return this.FadeSprite(this.infoMenu.backButton.gameObject, 0.4f, 0.5f, transitionIn);
		}
		else
		{
			this.FadeSprite(this.infoMenu.backButton.gameObject, 0.4f, 0.5f, transitionIn);
			yield return this.FadeWidget(this.infoMenu.backgroundImage, 0.9f, 0.2f, transitionIn);
			UnityEngine.Object.Destroy(this.infoMenu.backgroundImage);
		}
	}

	private void InfoCredits(GuiItem clickedItem)
	{
		this.StartCoroutine(this.InfoGotoCredits());
	}

	private System.Collections.IEnumerator InfoGotoCredits()
	{
		// Fades out over 1 s before loading credits_load.
		yield return this.fader.FadeOut(1f);
		UnityEngine.Application.LoadLevel("credits_load");
	}

	private void InfoURL(GuiItem clickedItem)
	{
	}

	/// <summary>
	/// Colliders go off in both directions; MainMenuStart turns them back on after the transition
	/// in. The title fades only when the previous panel was not the splash, because MainMenuStart
	/// then slides it in instead. Without save data the continue button is hidden at once. Delays
	/// run from 0.1 to 0.6 s, so waiting on the exit button ends after about 1.1 s.
	/// </summary>
	private System.Collections.IEnumerator MainMenuTransition(bool transitionIn)
	{
		this.mainMenu.newGameButton.collider.enabled = this.mainMenu.continueButton.collider.enabled = this.mainMenu.optionsButton.collider.enabled = this.mainMenu.infoButton.collider.enabled = this.mainMenu.helpButton.collider.enabled = this.mainMenu.exitButton.collider.enabled = false;
		if (this.lastMenu != "SplashScreen")
		{
			this.FadeSprite(this.mainMenu.title, 0f, 0.5f, transitionIn);
		}
		this.FadeSprite(this.mainMenu.newGameButton.gameObject, 0.1f, 0.5f, transitionIn);
		if (GameController.ContainsSaveData)
		{
			this.FadeSprite(this.mainMenu.continueButton.gameObject, 0.2f, 0.5f, transitionIn);
		}
		else
		{
			this.FadeSprite(this.mainMenu.continueButton.gameObject, 0f, 0f, false);
		}
		this.FadeSprite(this.mainMenu.helpButton.gameObject, 0.3f, 0.5f, transitionIn);
		this.FadeSprite(this.mainMenu.infoButton.gameObject, 0.4f, 0.5f, transitionIn);
		this.FadeSprite(this.mainMenu.optionsButton.gameObject, 0.5f, 0.5f, transitionIn);
		yield return this.FadeSprite(this.mainMenu.exitButton.gameObject, 0.6f, 0.5f, transitionIn);
	}

	private System.Collections.IEnumerator MainMenuStart()
	{
		if (this.lastMenu == "SplashScreen")
		{
			// iTween.MoveFrom moves the title over 1 s from the splash title's position to its
			// own.
			iTween.MoveFrom(this.mainMenu.title, this.splashScreen.title.transform.position, 1f);
		}
		this.mainMenu.newGameButton.clickAction = new GuiItem.ActionFunc(this.MainMenuNewGame);
		if (GameController.ContainsSaveData)
		{
			this.mainMenu.continueButton.clickAction = new GuiItem.ActionFunc(this.MainMenuContinue);
		}
		this.mainMenu.optionsButton.clickAction = new GuiItem.ActionFunc(this.MainMenuOptions);
		this.mainMenu.helpButton.clickAction = new GuiItem.ActionFunc(this.MainMenuHelp);
		this.mainMenu.infoButton.clickAction = new GuiItem.ActionFunc(this.MainMenuInfo);
		this.mainMenu.exitButton.clickAction = new GuiItem.ActionFunc(this.MainMenuExit);
		this.mainMenu.newGameButton.collider.enabled = this.mainMenu.continueButton.collider.enabled = this.mainMenu.optionsButton.collider.enabled = this.mainMenu.infoButton.collider.enabled = this.mainMenu.helpButton.collider.enabled = this.mainMenu.exitButton.collider.enabled = false;
		// Spaces the middle buttons evenly between newGame and exit. Example: with save data there
		// are four, step is (exit - newGame) / 5, and they sit 1 to 4 steps from newGame. Without
		// save data there are three, placed at quarters.
		System.Collections.Generic.List<UnityEngine.Transform> buttons = new System.Collections.Generic.List<UnityEngine.Transform>();
		if (GameController.ContainsSaveData)
		{
			buttons.Add(this.mainMenu.continueButton.transform);
		}
		buttons.Add(this.mainMenu.helpButton.transform);
		buttons.Add(this.mainMenu.infoButton.transform);
		buttons.Add(this.mainMenu.optionsButton.transform);
		UnityEngine.Vector3 start = this.mainMenu.newGameButton.transform.localPosition;
		UnityEngine.Vector3 end = this.mainMenu.exitButton.transform.localPosition;
		UnityEngine.Vector3 step = (end - start) / (float)(buttons.Count + 1);
		start += step;
		for (int i = 0; i < buttons.Count; i++)
		{
			buttons[i].localPosition = start + step * (float)i;
		}
		yield return this.StartCoroutine(this.transition(true));
		this.mainMenu.newGameButton.collider.enabled = this.mainMenu.continueButton.collider.enabled = this.mainMenu.optionsButton.collider.enabled = this.mainMenu.infoButton.collider.enabled = this.mainMenu.helpButton.collider.enabled = this.mainMenu.exitButton.collider.enabled = true;
	}

	private void MainMenuNewGame(GuiItem clickedItem)
	{
		// With levels unlocked the player picks a level; otherwise mainLevel_load is loaded
		// directly through the fader.
		if (GameController.LevelsUnlocked())
		{
			this.SetMenu("LevelSelect");
		}
		else
		{
			this.StartCoroutine(this.LoadLevel("mainLevel_load"));
		}
	}

	private void MainMenuContinue(GuiItem clickedItem)
	{
		GameController.loadOnStart = true;
		this.StartCoroutine(this.LoadLevel("mainLevel_load"));
	}

	private void MainMenuOptions(GuiItem clickedItem)
	{
		this.SetMenu("Options");
	}

	private void MainMenuHelp(GuiItem clickedItem)
	{
		this.SetMenu("Help");
	}

	private void MainMenuInfo(GuiItem clickedItem)
	{
		this.SetMenu("Info");
	}

	private void MainMenuExit(GuiItem clickedItem)
	{
		UnityEngine.Application.Quit();
	}

	private System.Collections.IEnumerator OptionsStart()
	{
		this.optionsMenu.easyButton.clickAction = new GuiItem.ActionFunc(this.OptionsEasy);
		this.optionsMenu.mediumButton.clickAction = new GuiItem.ActionFunc(this.OptionsMedium);
		this.optionsMenu.hardButton.clickAction = new GuiItem.ActionFunc(this.OptionsHard);
		this.optionsMenu.backButton.clickAction = new GuiItem.ActionFunc(this.OptionsBack);
		this.optionsMenu.controlsButton.clickAction = new GuiItem.ActionFunc(this.OptionsControls);
		// Sliders are filled from PlayerPrefs, defaulting to 0.75 for sound and 1 for music;
		// OptionsTransition writes them back when the panel closes.
		this.optionsMenu.soundVolume.Value = UnityEngine.PlayerPrefs.GetFloat("soundVolume", 0.75f);
		this.optionsMenu.musicVolume.Value = UnityEngine.PlayerPrefs.GetFloat("musicVolume", 1f);
		this.optionsMenu.easyButton.collider.enabled = this.optionsMenu.mediumButton.collider.enabled = this.optionsMenu.hardButton.collider.enabled = this.optionsMenu.backButton.collider.enabled = false;
		yield return this.StartCoroutine(this.transition(true));
		this.optionsMenu.easyButton.collider.enabled = this.optionsMenu.mediumButton.collider.enabled = this.optionsMenu.hardButton.collider.enabled = this.optionsMenu.backButton.collider.enabled = true;
	}

	/// <summary>
	/// Going out, all five click actions are removed and both volumes are saved. In both
	/// directions, each indicator shows only if GameController.difficulty matches it.
	/// </summary>
	private System.Collections.IEnumerator OptionsTransition(bool transitionIn)
	{
		if (!transitionIn)
		{
			this.optionsMenu.easyButton.clickAction = this.optionsMenu.mediumButton.clickAction = this.optionsMenu.hardButton.clickAction = this.optionsMenu.backButton.clickAction = this.optionsMenu.controlsButton.clickAction = null;
			UnityEngine.PlayerPrefs.SetFloat("soundVolume", this.optionsMenu.soundVolume.Value);
			UnityEngine.PlayerPrefs.SetFloat("musicVolume", this.optionsMenu.musicVolume.Value);
		}
		this.optionsMenu.easyIndicator.renderer.enabled = GameController.difficulty == GameController.Difficulty.Easy;
		this.optionsMenu.mediumIndicator.renderer.enabled = GameController.difficulty == GameController.Difficulty.Normal;
		this.optionsMenu.hardIndicator.renderer.enabled = GameController.difficulty == GameController.Difficulty.Hard;
		this.FadeSprite(this.optionsMenu.easyButton.gameObject, 0.1f, 0.5f, transitionIn);
		this.FadeSprite(this.optionsMenu.mediumButton.gameObject, 0.2f, 0.5f, transitionIn);
		this.FadeSprite(this.optionsMenu.hardButton.gameObject, 0.3f, 0.5f, transitionIn);
		this.FadeSprite(this.optionsMenu.musicVolume.gameObject, 0.4f, 0.5f, transitionIn);
		this.FadeSprite(this.optionsMenu.soundVolume.gameObject, 0.5f, 0.5f, transitionIn);
		this.FadeSprite(this.optionsMenu.controlsButton.gameObject, 0.6f, 0.5f, transitionIn);
		yield return this.FadeSprite(this.optionsMenu.backButton.gameObject, 0.7f, 0.5f, transitionIn);
	}

	/// <summary>
	/// Each difficulty button sets GameController.difficulty and shows only its own indicator.
	/// </summary>
	private void OptionsEasy(GuiItem clickedItem)
	{
		GameController.difficulty = GameController.Difficulty.Easy;
		this.optionsMenu.easyIndicator.renderer.enabled = true;
		this.optionsMenu.mediumIndicator.renderer.enabled = false;
		this.optionsMenu.hardIndicator.renderer.enabled = false;
	}

	private void OptionsMedium(GuiItem clickedItem)
	{
		GameController.difficulty = GameController.Difficulty.Normal;
		this.optionsMenu.easyIndicator.renderer.enabled = false;
		this.optionsMenu.mediumIndicator.renderer.enabled = true;
		this.optionsMenu.hardIndicator.renderer.enabled = false;
	}

	private void OptionsHard(GuiItem clickedItem)
	{
		GameController.difficulty = GameController.Difficulty.Hard;
		this.optionsMenu.easyIndicator.renderer.enabled = false;
		this.optionsMenu.mediumIndicator.renderer.enabled = false;
		this.optionsMenu.hardIndicator.renderer.enabled = true;
	}

	private void OptionsControls(GuiItem clickedItem)
	{
		// Passes false, so Options' Back after Controls still returns to where Options was opened
		// from.
		this.SetMenu("Controls", false);
	}

	private void OptionsBack(GuiItem clickedItem)
	{
		this.SetMenu(this.lastMenu);
	}

	/// <summary>
	/// Runs every frame while Options is open, so slider changes are heard at once through
	/// RegistrySound.UpdateVolumes.
	/// </summary>
	private void OptionsUpdate()
	{
		RegistrySound.musicVolume = this.optionsMenu.musicVolume.Value;
		RegistrySound.soundVolume = this.optionsMenu.soundVolume.Value;
		RegistrySound.UpdateVolumes();
	}

	private System.Collections.IEnumerator SplashScreenStart()
	{
		GameController.ForceUnpause();
		// Resets phase to 0, so SplashScreenCallback only skips fades until the sequence finishes.
		this.splashScreen.phase = 0;
		yield return this.StartCoroutine(this.transition(true));
	}

	/// <summary>
	/// Going out does nothing, so StartSetMenu simply hides the splash items. Going in, the three
	/// items are made transparent at once with time 0, then faded in one after another over 0.5 s
	/// each. phase counts the finished fades and reaches 3 at the end.
	/// </summary>
	private System.Collections.IEnumerator SplashScreenTransition(bool transitionIn)
	{
		if (!transitionIn)
		{
			yield break;
		}
		this.FadeSprite(this.splashScreen.title, 0f, 0f, false);
		this.FadeSprite(this.splashScreen.child.gameObject, 0f, 0f, false);
		this.FadeSprite(this.splashScreen.adult, 0f, 0f, false);
		yield return this.FadeSprite(this.splashScreen.title, 0f, 0.5f, transitionIn);
		this.splashScreen.phase = 1;
		yield return this.FadeSprite(this.splashScreen.child.gameObject, 0f, 0.5f, transitionIn);
		this.splashScreen.phase = 2;
		yield return this.FadeSprite(this.splashScreen.adult, 0f, 0.5f, transitionIn);
		this.splashScreen.phase = 3;
	}

	/// <summary>
	/// Runs each frame on the splash screen. Any key or touch before phase 3 sets skipSpriteFade,
	/// which snaps the running fade to opaque so the sequence moves on; a press at phase 3 opens
	/// MainMenu. Example: a press during the child fade shows the child at once, phase becomes 2,
	/// and the adult fade then plays normally.
	/// </summary>
	private void SplashScreenCallback()
	{
		if (!UnityEngine.Input.anyKeyDown && UnityEngine.Input.touchCount <= 0)
		{
			return;
		}
		if (this.splashScreen.phase == 3)
		{
			this.SetMenu("MainMenu");
		}
		else
		{
			this.skipSpriteFade = true;
		}
	}

	/// <summary>
	/// Inspector-filled references for the main menu panel; gameObject is the root that
	/// StartSetMenu activates.
	/// </summary>
	[System.Serializable]
	public class MainMenuItem
	{
		public UnityEngine.GameObject gameObject;

		public UnityEngine.GameObject title;

		public GuiItem newGameButton;

		public GuiItem continueButton;

		public GuiItem helpButton;

		public GuiItem infoButton;

		public GuiItem optionsButton;

		public GuiItem exitButton;

		public MainMenuItem()
		{
		}
	}

	/// <summary>
	/// References for the Options panel; the three indicators mark the current difficulty.
	/// </summary>
	[System.Serializable]
	public class OptionsItem
	{
		public UnityEngine.GameObject gameObject;

		public UnityEngine.GameObject title;

		public GuiItem easyButton;

		public UnityEngine.GameObject easyIndicator;

		public GuiItem mediumButton;

		public UnityEngine.GameObject mediumIndicator;

		public GuiItem hardButton;

		public UnityEngine.GameObject hardIndicator;

		public GuiItem controlsButton;

		public GuiItem backButton;

		public GuiSlider musicVolume;

		public GuiSlider soundVolume;

		public OptionsItem()
		{
		}
	}

	/// <summary>
	/// References for level select; confirmReset holds the Yes/No buttons shown in place of
	/// resetButton.
	/// </summary>
	[System.Serializable]
	public class LevelSelectItem
	{
		public UnityEngine.GameObject gameObject;

		public UnityEngine.GameObject title;

		public GuiItem level1Button;

		public GuiItem level2Button;

		public GuiItem level3Button;

		public GuiItem resetButton;

		public UnityEngine.GameObject confirmReset;

		public GuiItem confirmYes;

		public GuiItem confirmNo;

		public GuiItem backButton;

		public LevelSelectItem()
		{
		}
	}

	/// <summary>
	/// References for the Controls panel. tagiInputDefinition holds the default bindings, keyLine
	/// is the template row cloned for each binding, and the NonSerialized fields exist only at run
	/// time.
	/// </summary>
	[System.Serializable]
	public class ControlsItem
	{
		/// <summary>
		/// One displayed binding row: its clone, the TagiInput it edits, and the texts for the
		/// name, primary key and alternate key.
		/// </summary>
		public class KeyLine
		{
			public UnityEngine.GameObject gameObject;

			public Zennevo.TagiInput input;

			public UnityEngine.TextMesh keyName;

			public UnityEngine.TextMesh key;

			public UnityEngine.TextMesh altKey;

			public KeyLine()
			{
			}
		}

		public UnityEngine.GameObject gameObject;

		public UnityEngine.GameObject title;

		public UnityEngine.GameObject background;

		[System.NonSerialized]
		public UnityEngine.GameObject backgroundImage;

		public Zennevo.TagiInput[] tagiInputDefinition;

		[System.NonSerialized]
		public System.Collections.Generic.List<MainMenu.ControlsItem.KeyLine> keyLines;

		public UnityEngine.GameObject keyLine;

		public GuiItem backButton;

		public GuiItem defaultSettings;

		public ControlsItem()
		{
		}

		/// <summary>
		/// Loads the saved bindings, adds each definition whose name is not yet stored, then saves.
		/// Stored bindings win, so customised keys survive while newly defined actions get their
		/// defaults.
		/// </summary>
		public void InputInit()
		{
			Zennevo.InputDeserialize();
			Zennevo.TagiInput[] array = this.tagiInputDefinition;
			for (int i = 0; i < array.Length; i++)
			{
				Zennevo.TagiInput value = array[i];
				if (!Zennevo.tagiInput.ContainsKey(value.name))
				{
					Zennevo.tagiInput.Add(value.name, value);
				}
			}
			Zennevo.InputSerialize();
		}
	}

	/// <summary>
	/// References for Help; the NonSerialized images are the clones that HelpTransition creates and
	/// destroys.
	/// </summary>
	[System.Serializable]
	public class HelpItem
	{
		public UnityEngine.GameObject gameObject;

		public UnityEngine.GameObject title;

		public UnityEngine.GameObject background;

		[System.NonSerialized]
		public UnityEngine.GameObject backgroundImage;

		[System.NonSerialized]
		public UnityEngine.GameObject backgroundButtonsImage;

		[System.NonSerialized]
		public UnityEngine.GameObject backgroundFullImage;

		[System.NonSerialized]
		public bool asButtons;

		public GuiItem backButton;

		public GuiItem nextButton;

		public HelpItem()
		{
		}
	}

	[System.Serializable]
	public class InfoItem
	{
		public UnityEngine.GameObject gameObject;

		public UnityEngine.GameObject title;

		public UnityEngine.GameObject background;

		[System.NonSerialized]
		public UnityEngine.GameObject backgroundImage;

		public UnityEngine.GameObject text;

		public GuiItem backButton;

		public GuiItem creditsButton;

		public GuiItem urlButton;

		public InfoItem()
		{
		}
	}

	[System.Serializable]
	public class GameMenuItem
	{
		public UnityEngine.GameObject gameObject;

		public UnityEngine.GameObject background;

		[System.NonSerialized]
		public UnityEngine.GameObject backgroundImage;

		public GuiItem saveButton;

		public GuiItem continueButton;

		public GuiItem optionsButton;

		public GuiItem mainMenuButton;

		public GameMenuItem()
		{
		}
	}

	/// <summary>
	/// References for the splash screen; phase counts the finished splash fades, from 0 to 3.
	/// </summary>
	[System.Serializable]
	public class SplashItem
	{
		public UnityEngine.GameObject gameObject;

		public UnityEngine.GameObject title;

		public UnityEngine.GameObject adult;

		public UnityEngine.GameObject child;

		[System.NonSerialized]
		public int phase;

		public SplashItem()
		{
		}
	}

	/// <summary>
	/// Panel animation run as a coroutine: called with true when the panel opens and with false
	/// before it is replaced.
	/// </summary>
	public delegate System.Collections.IEnumerator Transition(bool transitionIn);

	/// <summary>
	/// Per-frame hook that Update calls while it is set.
	/// </summary>
	public delegate void UpdateCallback();
}
