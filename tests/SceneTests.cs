/*
 * Drives the scenes through Program, mostly via Program.Run, capturing what it prints and checking
 * the printed scene, the logs and the files saved in the persistent folder. The constructor gives
 * each test a reset engine and a new temporary persistent folder; static game data such as
 * CurrentGameData and the level table is not reset. Tests run one at a time for the assembly
 * because they share the engine's static state, the redirected console and port 80.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class SceneTests {
	private readonly string saved;

	public SceneTests() {
		Engine.Reset();
		// Set before anything reads the folder, so saved files never leak between tests.
		Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
		saved = Path.Combine(Application.persistentDataPath, "DataLevels.wcsd");
	}

	// Runs a scene from the start, as `dotnet run --project example -- ARGS` does, and returns what it prints.
	private static string Run(params string[] args) {
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		try {
			// Only the scene is cleared, not the login, so a Login done before Run still holds
			// inside it.
			Engine.Clear();
			Program.Run(args);
		} finally {
			// Restored in finally, so a throwing run does not leave the console captured.
			Console.SetOut(console);
		}
		return output.ToString();
	}

	[Fact]
	public void ClampLogsTheClampedValues() {
		// Only the start is fixed; the scene printout follows.
		Assert.StartsWith("8\n2\n3\n4\n5\n9\n7\n8\n9\n50\n", Run("clamp"));
	}

	[Fact]
	public void LevelMenuLaysOutTheLevelsAndChoosesAnOpenOne() {
		string output = Run("level", "Button - Level 2");
		// The expected positions form a three-column grid: x is -120, 0, 120 and y steps down by
		// 120 from 180, so level 5 sits at (0, 60).
		Assert.Contains("Panel/Button - Level 1: active at (-120, 180), button enabled", output);
		Assert.Contains("Panel/Button - Level 5: active at (0, 60), button disabled", output);
		Assert.Contains("Panel/Button - Level 9: active at (120, -60), button disabled", output);
		Assert.Contains("Button - Level 9/Label - Level: active, label \"9\"", output);
		Assert.Contains("Button - Level 1/Sprite - Lock: active, sprite \"\" hidden", output);
		Assert.Contains("Button - Level 2/Sprite - Lock: active, sprite \"\" shown", output);
		// Level 2 is locked in the bundled data, so its click is dropped and nothing loads.
		Assert.DoesNotContain("LoadLevel", output);

		// Preset to prove ChooseLevel overwrites it: Button - Level 1 gives index 0.
		CurrentGameData.currentlySelectedLevel = 5;
		output = Run("level", "Button - Level 1");
		Assert.Contains("selected level: 0", output);
		Assert.Contains("LoadLevel: Scene-Game-" + CurrentGameData.currentlySelectedCharacter, output);
	}

	[Fact]
	public void LevelMenuShowsTheSavedCopyOverTheBundledOne() {
		// Two levels, level 1 with two stars, so only two buttons and two lit stars.
		File.WriteAllText(saved, "1,500,2,False:2,0,0,False");
		string output = Run("level");
		Assert.Contains("Button - Level 1/Sprite - Star 2: active, sprite \"sd_wc-33-trofeo-icon\"", output);
		Assert.Contains("Button - Level 1/Sprite - Star 3: active, sprite \"\"", output);
		Assert.Contains("Panel/Button - Level 2: active at (0, 180), button enabled", output);
		Assert.DoesNotContain("Button - Level 3", output);
	}

	[Fact]
	public void FilesControllerReadsTheBundledFileBesideASavedOne() {
		FilesController files = new GameObject("Files").AddComponent<FilesController>();
		files.SaveTextFile("1,9,1,False", "DataLevels.wcsd");
		// No frame is played, so the assertions read what these coroutines set during
		// StartCoroutine's first step.
		files.StartCoroutine(files.ReadFile2("DataLevels.wcsd"));
		files.StartCoroutine(files.UpdateFileLevels("DataLevels.wcsd"));
		Assert.StartsWith("1,0,0,False:2,0,0,True:", files.response2);
		Assert.Equal(files.response2, files.responseUpdate);
	}

	/// <summary>
	/// The four things the pause controls toggle together: the Guitar song, the ball's tween and
	/// animation, and the character's animation.
	/// </summary>
	private static void AssertRunning(GameSceneController scene, bool running) {
		Assert.Equal(running, GameObject.Find("Guitar").GetComponent<AudioSource>().isPlaying);
		Assert.Equal(running, scene.ball.GetComponent<iTween>().enabled);
		Assert.Equal(running, scene.ball.animation.enabled);
		Assert.Equal(running, GameObject.Find("Character").GetComponent<Animation>().enabled);
	}

	[Fact]
	public void PausePopupPausesTheGameAndCloseResumesIt() {
		GameSceneController scene = Program.Game();
		Program.Play();
		// The popup is still inactive, so Close is ignored and the game keeps running.
		Program.Click("Button - Close");
		AssertRunning(scene, true);
		Program.Click("Button - Pause");
		Assert.True(scene.popupPause.activeSelf);
		AssertRunning(scene, false);
		Program.Click("Button - Close");
		Assert.False(scene.popupPause.activeSelf);
		AssertRunning(scene, true);
	}

	[Fact]
	public void PausePopupMenuAndResetAskForTheirScenes() {
		Assert.Contains("LoadLevel: Scene-Level", Run("game", "Button - Pause", "Button - Menu"));
		string output = Run("game", "Button - Pause", "Button - Reset");
		Assert.Contains("LoadLevel: Scene-Game-", output);
		Assert.Contains("Popup - Pause: inactive", output);
	}

	[Fact]
	public void GameButtonsAreIgnoredWhileTheBallIsHeld() {
		GameSceneController scene = Program.Game();
		Program.Play();
		Program.Click("Button - Pause");
		// Holding the ball is set after the popup opens, so the Close click that follows is
		// ignored.
		scene.ball.stateButtonPress = true;
		Program.Click("Button - Close");
		Assert.True(scene.popupPause.activeSelf);
		AssertRunning(scene, false);
	}

	[Fact]
	public void TutorialPausesWithoutThePopupAndHoldsOffPause() {
		GameSceneController scene = Program.Game();
		Program.Play();
		scene.PauseGameTutorial(true);
		Assert.True(scene.IsPopupPauseGameTutorial());
		AssertRunning(scene, false);
		Program.Click("Button - Pause");
		Assert.False(scene.popupPause.activeSelf);
		scene.PauseGameTutorial(false);
		AssertRunning(scene, true);
		Program.Click("Button - Pause");
		Assert.True(scene.popupPause.activeSelf);
	}

	[Fact]
	public void WinningScoreSavesTheLevelAndOpensTheNext() {
		// Level 1 with 16000 against a maximum of 10050: three stars, a marked best score, level 2
		// opened, and no feed post while logged out.
		string output = Run("finish", "1", "16000", "10050");
		Assert.Contains("Label - Best Score: active, label \"[FF0000]16000\"", output);
		Assert.Contains("Sprite - Star 3: active, sprite \"sd_wc-33-trofeo-icon\"", output);
		Assert.Contains("Effects: active", output);
		Assert.Contains("PlayOneShot: achieve", output);
		Assert.Contains("shareText = Level 2 opened with 16000 points by", output);
		Assert.DoesNotContain("FB.Feed", output);
		Assert.Contains("Button - Next: active, button enabled", output);
		// The whole nine-level table is written back, with only level 2's lock changed besides
		// level 1's score and stars.
		Assert.Equal("1,16000,3,False:2,0,0,False:3,0,0,True:4,0,0,True:5,0,0,True:6,0,0,True:7,0,0,True:8,0,0,True:9,0,0,True", File.ReadAllText(saved));

		// A fresh level menu must read the file just saved.
		output = Run("level");
		Assert.Contains("Panel/Button - Level 2: active at (0, 180), button enabled", output);
		Assert.Contains("Button - Level 1/Sprite - Star 3: active, sprite \"sd_wc-33-trofeo-icon\"", output);
	}

	[Fact]
	public void LowScoreDisablesNext() {
		// 4000 against 10050 lights no star, plays the other clip and leaves Next disabled, so
		// clicking it keeps Scene-Finish loaded.
		string output = Run("finish", "1", "4000", "10050", "Button - Next");
		Assert.Contains("shareText = New best score 4000 on level 1", output);
		Assert.Contains("PlayOneShot: effect", output);
		Assert.Contains("Sprite - Star 1: active, sprite \"\"", output);
		Assert.Contains("Button - Next: active, button disabled", output);
		Assert.Contains("loaded level: Scene-Finish", output);
	}

	[Fact]
	public void LastLevelDisablesNext() {
		// Only two levels saved, so level 2 is the last and there is no next one.
		File.WriteAllText(saved, "1,0,0,False:2,0,0,False");
		string output = Run("finish", "2", "16000", "10050", "Button - Next");
		Assert.Contains("Button - Next: active, button disabled", output);
		Assert.Contains("selected level: 1", output);
	}

	[Fact]
	public void ReplayWithALowerScoreKeepsTheStoredBest() {
		// A first win stores 16000; the lower replay must keep it, and level 2 stays open.
		Run("finish", "1", "16000", "10050");
		string output = Run("finish", "1", "4000", "10050");
		Assert.Contains("Label - Best Score: active, label \"16000\"", output);
		Assert.Contains("Button - Next: active, button enabled", output);
		Assert.StartsWith("1,16000,3,False:2,0,0,False:", File.ReadAllText(saved));
	}

	[Fact]
	public void LoggedInTheShareTextReachesTheFeed() {
		// Logged in before Run, which clears only the scene, so the banner hides and the share
		// text goes to the feed.
		FB.Login("publish_actions", delegate { });
		string output = Run("finish", "1", "16000", "10050");
		Assert.Contains("Button - Banner: inactive", output);
		Assert.Contains("FB.Feed: Level 2 opened with 16000 points by", output);
	}

	[Fact]
	public void FinishButtonsAskForTheirScenes() {
		Assert.Contains("loaded level: Scene-Level", Run("finish", "1", "16000", "10050", "Button - Menu"));
		string output = Run("finish", "1", "16000", "10050", "Button - Reset");
		Assert.Contains("loaded level: Scene-Game-", output);
		// The Reset click's fade must have ended with the menu song's volume at 0.
		Assert.Contains("BackgroundSong: active, audio \"menu\" playing at volume 0", output);
		output = Run("finish", "1", "16000", "10050", "Button - Next");
		Assert.Contains("selected level: 1", output);
		Assert.Contains("loaded level: Scene-Game-", output);
		// While logged out, the banner click asks for a login.
		Assert.Contains("FB.Login", Run("finish", "1", "16000", "10050", "Button - Banner"));
	}

	[Fact]
	public void DownloadSavesTheWholeFileEachTime() {
		// Files served come from the www folder beside the test binaries, by request path.
		string www = Path.Combine(AppContext.BaseDirectory, "www");
		HttpListener server = new HttpListener();
		server.Prefixes.Add("http://127.0.0.1:80/");
		server.Start();
		Task.Run(() => {
			while (server.IsListening) {
				HttpListenerContext context = server.GetContext();
				byte[] body = File.ReadAllBytes(www + context.Request.Url.AbsolutePath);
				context.Response.ContentLength64 = body.Length;
				context.Response.OutputStream.Write(body);
				context.Response.Close();
			}
		});
		try {
			// Two downloads, then a load from the server; the saved file must equal the served one
			// byte for byte, so the second download does not add to the first.
			string output = Run("assets", "127.0.0.1", "Descargar Archivo", "Descargar Archivo", "cargar desde el servidor");
			Assert.Contains("GUI label: Descarga finalizada", output);
			Assert.Contains("InicializaEscena: active, audio \"my name is jonas\" playing", output);
			Assert.Equal(File.ReadAllBytes(www + "/Unity/mynameisjonas.unity3d"), File.ReadAllBytes(Path.Combine(Application.persistentDataPath, "mynameisjonas.unity3d")));
		} finally {
			server.Stop();
		}
	}

	[Fact]
	public void DownloadEndsWhenTheServerClosesEarly() {
		// A raw socket server that announces 10 bytes, sends 3 and stops sending, so the download
		// ends short.
		TcpListener server = new TcpListener(IPAddress.Loopback, 80);
		server.Start();
		Task.Run(() => {
			using Socket client = server.AcceptSocket();
			// Reads the request before answering.
			client.Receive(new byte[1024]);
			client.Send(Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 10\r\n\r\nabc"));
			client.Shutdown(SocketShutdown.Send);
		});
		try {
			string output = Run("assets", "127.0.0.1", "Descargar Archivo");
			Assert.Contains("GUI label: Downloaded: 3 of 10 bytes", output);
			Assert.Contains("saved mynameisjonas.unity3d: 3 bytes", output);
		} finally {
			server.Stop();
		}
	}

	[Fact]
	public void BundleFromTheDevicePlaysItsClip() {
		// The bundle is copied into the persistent folder first, so the device load finds it.
		File.Copy(Path.Combine(AppContext.BaseDirectory, "www/Unity/mynameisjonas.unity3d"), Path.Combine(Application.persistentDataPath, "mynameisjonas.unity3d"));
		Assert.Contains("InicializaEscena: active, audio \"my name is jonas\" playing", Run("assets", "localhost", "cargar desde el dispositivo v2"));
	}

	[Fact]
	public void MissingBundleLogsTheErrorAndTheSceneGoesOn() {
		// The fresh folder holds no bundle, so the load fails, the error is logged and the label
		// keeps its text.
		string output = Run("assets", "localhost", "cargar desde el dispositivo v1");
		Assert.Contains("WWW download had an error", output);
		Assert.Contains("GUI label: Aun no hay archivos descargando", output);
	}

	[Fact]
	public void DownloadRefusesAFileOutsideThePersistentFolder() {
		DownloadFile download = Program.Assets("localhost").GetComponent<DownloadFile>();
		// A file name climbing out of the persistent folder must throw ArgumentException.
		Assert.Throws<ArgumentException>(() => download.Download("localhost", "/Unity", "../outside.unity3d"));
	}
}
