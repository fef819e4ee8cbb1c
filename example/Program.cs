// The start: does the engine's part for one scene. It builds the scene's objects and wires their fields
// as the scene file would, plays it, delivers the clicks or GUI presses named, and prints the scene.
using System;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;

public static class Program {
	/// <summary>
	/// Parent of the game scene's widgets; Add makes whatever part of this path is missing.
	/// </summary>
	private const string Panel = "UI Root (2D)/Camera/Anchor/Panel";

	public static void Main(string[] args) {
		// Resets scene, login, loaded level and GUI label once; Run keeps them, so tests can clear
		// only the scene.
		Engine.Reset();
		Run(args);
	}

	public static void Run(string[] args) {
		string scene = args.Length > 0 ? args[0] : string.Empty;
		// Arguments taken by the scene and its parameters; for finish 1 16000 10050 Button - Next
		// it is 4, leaving one click.
		int skip = 1;
		if (scene == "clamp") {
			Add<ExampleClamp>("ExampleClamp");
		} else if (scene == "level") {
			Level();
		} else if (scene == "game") {
			Game();
		} else if (scene == "finish" && args.Length >= 4) {
			Finish(args[1], args[2], args[3]);
			skip = 4;
		} else if (scene == "assets" && args.Length >= 2) {
			Assets(args[1]);
			skip = 2;
		} else {
			// Unknown scenes or too few arguments end here, before any frame is played or anything
			// printed.
			Console.WriteLine("usage: clamp | level [BUTTON...] | game [BUTTON...] | finish LEVEL SCORE MAXIMUM [BUTTON...] | assets HOST [PRESS...]");
			return;
		}
		Play();
		foreach (string name in args.Skip(skip)) {
			// Assets is driven by GUI buttons drawn in OnGUI, the rest by listener clicks; a press
			// is seen only in the next frame, hence the Play after each.
			if (scene == "assets") { GUI.Press(name); } else { Click(name); }
			Play();
		}
		Print();
	}

	// Plays frames until the scene's coroutines are done (ten seconds at most).
	public static void Play() {
		int frame = 0;
		// At least one frame always runs, so Start reaches new behaviours even with no coroutine
		// pending.
		do {
			Engine.Frame();
			// Real time must pass for WaitForSeconds and for WWW reads finishing on other threads.
			Thread.Sleep(10);
		} while (Engine.busy && ++frame < 1000);
	}

	public static void Click(string name) {
		// Takes the first object with that name, active or not; UIEventListener.Click then ignores
		// inactive objects and disabled buttons.
		GameObject button = Engine.objects.Find(o => o.name == name);
		if (button == null) { Console.WriteLine("no object " + name); } else { UIEventListener.Click(button); }
	}

	// Scene-Level: the button template (a prefab, kept under an inactive object) that DistributorObjects clones.
	public static LevelSceneController Level() {
		GameObject template = Add("Prefabs/Button - Level");
		// The inactive root keeps the template out of frames and GameObject.Find, while clones
		// copy the template's own active flag, true.
		Add("Prefabs").SetActive(false);
		template.AddComponent<UIEventListener>();
		template.AddComponent<UIButton>();
		Add<UILabel>("Prefabs/Button - Level/Label - Level");
		foreach (string sprite in new[] { "Star 1", "Star 2", "Star 3", "Lock" }) { Add<UISprite>("Prefabs/Button - Level/Sprite - " + sprite); }
		Add(Panel);
		Song("BackgroundSong", "menu").gameObject.AddComponent<BackgroundSong>();
		LevelSceneController scene = Add<LevelSceneController>("Scene-Level");
		scene.distributor = scene.gameObject.AddComponent<DistributorObjects>();
		scene.distributor.mainObject = template;
		return scene;
	}

	public static GameSceneController Game() {
		Application.loadedLevelName = "Scene-Game-" + CurrentGameData.currentlySelectedCharacter;
		GameSceneController scene = Add<GameSceneController>("Scene-Game");
		scene.ball = Add<BallController>(Panel + "/Ball");
		scene.ball.gameObject.AddComponent<Animation>();
		scene.ball.gameObject.AddComponent<iTween>();
		Add<CharacterGameController>(Panel + "/Character").gameObject.AddComponent<Animation>();
		Song("Guitar", "song").gameObject.AddComponent<SongPlayer>();
		scene.btnPause = Add<UIEventListener>(Panel + "/Button - Pause");
		scene.popupPause = Add(Panel + "/Popup - Pause");
		// While the popup is inactive its buttons ignore clicks, until Pause shows it.
		scene.popupPause.SetActive(false);
		scene.btnMenu = Add<UIEventListener>(Panel + "/Popup - Pause/Button - Menu");
		scene.btnReset = Add<UIEventListener>(Panel + "/Popup - Pause/Button - Reset");
		scene.btnClose = Add<UIEventListener>(Panel + "/Popup - Pause/Button - Close");
		return scene;
	}

	// Chooses the level in Scene-Level, then stands in for the game scene's play with the score given.
	public static FinishSceneController Finish(string level, string score, string maximum) {
		Level();
		Play();
		// Button numbers start at 1 and ChooseLevel stores a zero-based index, so level 1 selects
		// 0.
		Click("Button - Level " + level);
		Play();
		// Drops the level scene's objects and coroutines; the static level table and
		// CurrentGameData it filled stay.
		Engine.Clear();
		CurrentGameData.currentScoreObtained = score;
		CurrentGameData.maximumScore = maximum;
		Application.loadedLevelName = "Scene-Finish";

		FinishSceneController scene = Add<FinishSceneController>("Scene-Finish");
		scene.btnMenu = Add<UIEventListener>("Button - Menu");
		scene.btnReset = Add<UIEventListener>("Button - Reset");
		scene.btnNext = Add<UIEventListener>("Button - Next");
		scene.btnNext.gameObject.AddComponent<UIButton>();
		scene.btnBanner = Add<UIEventListener>("Button - Banner");
		scene.lblScore = Add<UILabel>("Label - Score");
		scene.lblBestScore = Add<UILabel>("Label - Best Score");
		scene.credits = Add<UILabel>("Label - Credits");
		scene.lblSocialBanner = Add<UILabel>("Label - Social Banner");
		scene.lblSocialBestScore = Add<UILabel>("Label - Social Best Score");
		scene.lblSocialBestScore.text = "New best score {0} on level {1} with {2}";
		scene.lblSocialNewLevel = Add<UILabel>("Label - Social New Level");
		scene.lblSocialNewLevel.text = "Level {0} opened with {1} points by {2}";
		for (int i = 1; i <= 3; i++) { scene.stars.Add(Add<UISprite>("Sprite - Star " + i)); }
		scene.effects = Add("Effects");
		scene.effects.SetActive(false);
		scene.indicator = Add("Indicator");
		scene.soundEffects = Add<SoundEffectsController>("SoundEffects");
		scene.soundEffects.gameObject.AddComponent<AudioSource>();
		// Clip order must follow SoundEffectsController.TypeSound: 0 achieve, 1 effect.
		scene.soundEffects.clips.Add(new AudioClip { name = "achieve" });
		scene.soundEffects.clips.Add(new AudioClip { name = "effect" });
		Song("BackgroundSong", "menu").gameObject.AddComponent<BackgroundSong>();
		scene.connectFacebook = Add<ConnectToFacebook>("ConnectToFacebook");
		return scene;
	}

	public static InicializaEscena Assets(string host) {
		GameObject scene = Add("InicializaEscena");
		scene.AddComponent<DownloadFile>();
		scene.AddComponent<LoadAssetsBundle>();
		scene.AddComponent<AudioSource>();
		InicializaEscena start = scene.AddComponent<InicializaEscena>();
		// Set before the first frame, so behaviours see the host from their first call.
		start.host = host;
		return start;
	}

	// The object at that path, made with its parents where they are missing.
	private static GameObject Add(string path) {
		Transform parent = null;
		foreach (string name in path.Split('/')) {
			// Matching name and parent keeps equal names under different parents apart; a new
			// GameObject adds itself to Engine.objects.
			GameObject found = Engine.objects.Find(o => o.name == name && o.transform.parent == parent) ?? new GameObject(name);
			found.transform.parent = parent;
			parent = found.transform;
		}
		return parent.gameObject;
	}

	private static T Add<T>(string path) where T : Component, new() {
		return Add(path).AddComponent<T>();
	}

	private static AudioSource Song(string path, string clip) {
		AudioSource song = Add<AudioSource>(path);
		song.clip = new AudioClip { name = clip };
		song.Play();
		return song;
	}

	public static void Print() {
		Console.WriteLine("-- scene --");
		foreach (GameObject o in Engine.objects) {
			string line = PathOf(o.transform) + ": " + (o.activeInHierarchy ? "active" : "inactive");
			Vector3 at = o.transform.localPosition;
			if (at.x != 0 || at.y != 0) { line += " at (" + at.x + ", " + at.y + ")"; }
			UILabel label = o.GetComponent<UILabel>();
			if (label != null) { line += ", label \"" + label.text + "\""; }
			UISprite sprite = o.GetComponent<UISprite>();
			if (sprite != null) { line += ", sprite \"" + sprite.spriteName + "\" " + (sprite.enabled ? "shown" : "hidden"); }
			UIButton button = o.GetComponent<UIButton>();
			if (button != null) { line += ", button " + (button.isEnabled ? "enabled" : "disabled"); }
			AudioSource audio = o.GetComponent<AudioSource>();
			if (audio != null && audio.clip != null) { line += ", audio \"" + audio.clip.name + "\" " + (audio.isPlaying ? "playing" : "paused") + " at volume " + audio.volume; }
			Animation animation = o.GetComponent<Animation>();
			if (animation != null) { line += ", animation " + (animation.enabled ? "running" : "paused"); }
			iTween tween = o.GetComponent<iTween>();
			if (tween != null) { line += ", tween " + (tween.enabled ? "running" : "paused"); }
			Console.WriteLine(line);
		}
		Console.WriteLine("loaded level: " + Application.loadedLevelName);
		Console.WriteLine("selected level: " + CurrentGameData.currentlySelectedLevel);
		Console.WriteLine("current scene: " + ScenesController.currentScene);
		Console.WriteLine("GUI label: " + GUI.label);
		// Every file in the persistent folder with its size; .wcsd files show their text, so tests
		// can read saved levels.
		foreach (string file in Directory.GetFiles(Application.persistentDataPath)) {
			Console.WriteLine("saved " + Path.GetFileName(file) + ": " + new FileInfo(file).Length + " bytes" + (file.EndsWith(".wcsd") ? ", " + File.ReadAllText(file) : string.Empty));
		}
	}

	private static string PathOf(Transform t) {
		// Joins names from the root by recursion, e.g. UI Root (2D)/Camera/Anchor/Panel/Ball.
		return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
	}
}
