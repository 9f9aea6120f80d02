/*
 * Runs the game from the console instead of the editor. Main builds the scene once and runs one
 * frame to print the first screen. It then passes each input line to Run, which turns the line
 * into input, a clipboard value or a wait, advances PlayerLoop frame by frame and returns what
 * Show reads back from the menu texts and game state. Build must finish before the first frame,
 * because it sets by hand every field the scripts read. Reading stops when a script asks
 * PlayerLoop to quit or input ends, and then PlayerLoop.Shutdown runs.
 */
using System;
using System.Globalization;
using System.Text;
using System.Threading;

using UnityEngine;

/// <summary>
/// Does the host's part: builds the scene the editor would have held, runs the frame loop at 50
/// frames a second and takes one command a line. An optional first argument is the quality level.
/// </summary>
public static class Game {
	//===============================================================================================//
	public static void Main(string[] args) {
		// The level is parsed with the current culture and throws on anything that is not a whole
		// number, before any object is built.
		if(args.Length > 0) QualitySettings.SetQualityLevel(int.Parse(args[0]));
		Build();
		// An empty line runs a single frame, so the first screen is printed after one frame has
		// run; 20 ms of sleep a frame paces play near 50 frames a second.
		Console.Write(Run(string.Empty, 20));
		string line;
		// Ends on end of input as well as when a script asks to quit.
		while(!PlayerLoop.quitRequested && (line = Console.ReadLine()) != null) {
			Console.Write(Run(line, 20));
		}
		PlayerLoop.Shutdown();
	}

	//===============================================================================================//
	// Created so that FatController, Player and MainMenu start in that order.
	public static void Build() {
		FatController fat = new GameObject("FatController").AddComponent<FatController>();
		fat.wind = Sound("Wind");
		fat.hit = Sound("Hit");
		fat.victory = Sound("Victory");
		fat.radio = Sound("Radio");
		// The radio is the only sound Build starts; the others are left for their scripts to play.
		fat.radio.Play();

		Player player = new GameObject("Player").AddComponent<Player>();
		// 5000 is the top of the Start Island box built below (centre 4999.5, height 1), so the
		// player starts on its surface.
		player.transform.position = new Vector3(0, 5000, 0);
		player.cameraPC = Camera.main = Child<Camera>("Monitor Camera", player.transform, new Vector3(0, 1.6f, 0));
		player.riftController = Child<OVRCameraController>("OVRCameraController", player.transform, new Vector3(0, 1.6f, 0));
		// The two eye cameras sit 0.03 either side of the controller, 6 cm apart.
		player.cameraRift = new OVRCamera[] {
			Child<OVRCamera>("CameraLeft", player.riftController.transform, new Vector3(-0.03f, 0, 0)),
			Child<OVRCamera>("CameraRight", player.riftController.transform, new Vector3(0.03f, 0, 0))
		};
		// Every image effect goes on the monitor camera's object, and the vignetting controller is
		// reused as the one vignetting effect.
		GameObject effects = player.cameraPC.gameObject;
		player.fisheyeController = effects.AddComponent<Fisheye>();
		player.vignettingController = effects.AddComponent<Vignetting>();
		player.effectMotionBlur = new MotionBlur[] { effects.AddComponent<MotionBlur>() };
		player.effectDepthOfField = new DepthOfFieldScatter[] { effects.AddComponent<DepthOfFieldScatter>() };
		player.effectSSAO = new SSAOEffect[] { effects.AddComponent<SSAOEffect>() };
		player.effectBloom = new Bloom[] { effects.AddComponent<Bloom>() };
		player.effectVignetting = new Vignetting[] { player.vignettingController };
		player.effectSunShafts = new SunShafts[] { effects.AddComponent<SunShafts>() };
		// No cloud objects are built, so the array is empty rather than null.
		player.effectClouds = new GameObject[0];
		player.speedParticles = Child<ParticleSystem>("Speed Particles", player.transform, Vector3.zero);

		MainMenu menu = new GameObject("MainMenu").AddComponent<MainMenu>();
		// World y 5001.6 is 1.6 above the island top, at z 4.
		menu.textSpawner = Child<Transform>("Text Spawner", menu.transform, new Vector3(0, 5001.6f, 4));
		menu.textFont = new Font();
		menu.textFontMaterial = new Material();
		menu.textSelector = Text("Selector", "<");
		menu.errorText = Text("Error Text", string.Empty);
		// The error text sits one unit below the text spawner.
		menu.errorText.transform.position = new Vector3(0, 5000.6f, 4);

		new GameObject("Countly").AddComponent<Countly>();
		new GameObject("MessengerHelper").AddComponent<MessengerHelper>();
		// The template stays inactive so its PlayerRemote does not wake and join
		// PlayerRemote.players; Object.Instantiate makes copies of it active and wakes them.
		GameObject slave = new GameObject("PlayerSlave");
		slave.SetActive(false);
		new GameObject("Server").AddComponent<Server>().playerSlave = slave.AddComponent<PlayerRemote>();

		// The play field: a player who walks off the island falls through the rocks.
		Box("Start Island", new Vector3(0, 4999.5f, 0), new Vector3(10, 1, 10), false);
		// The trigger spans 14 by 14 around the 10 by 10 island, from y 4997 to 5003.
		Box("Start Island Trigger", new Vector3(0, 5000, 0), new Vector3(14, 6, 14), true).AddComponent<startIsland>();
		AudioSource woosh = Sound("Woosh");
		// Rocks at y 4500, 3500 and 2500 score 5, 10 and 20, and all share one woosh source.
		int[] rockScores = { 5, 10, 20 };
		for(int x = 0; x < rockScores.Length; x++) {
			floatingRockScore rock = Box("Floating Rock", new Vector3(0, 4500 - 1000 * x, 0), new Vector3(60, 4, 60), true).AddComponent<floatingRockScore>();
			rock.scoreValue = rockScores[x];
			rock.woosh = woosh;
		}
		Box("Score Trigger", new Vector3(0, 1500, 0), new Vector3(60, 4, 60), true).AddComponent<scoreInc>();
		// A solid box spanning x 20 to 60 and y 440 to 460.
		Box("Obstacle", new Vector3(40, 450, 0), new Vector3(40, 20, 60), false);
		// The floor spans y 0 to 100, so its top is at y 100.
		Box("Floor", new Vector3(0, 50, 0), new Vector3(2000, 100, 2000), false);
	}

	private static AudioSource Sound(string name) {
		return new GameObject(name).AddComponent<AudioSource>();
	}

	/// <summary>
	/// The position is set while the object has no parent, and setting parent keeps the world
	/// position, so the vector is where the child ends up in the world, not an offset from the
	/// parent.
	/// </summary>
	private static T Child<T>(string name, Transform parent, Vector3 position) where T : Component {
		GameObject child = new GameObject(name);
		child.transform.position = position;
		child.transform.parent = parent;
		// Every new GameObject already has a Transform, so Child<Transform> returns that one
		// instead of adding a second.
		return child.GetComponent<T>() ?? child.AddComponent<T>();
	}

	private static TextMesh Text(string name, string text) {
		TextMesh textMesh = new GameObject(name).AddComponent<TextMesh>();
		// The MeshRenderer gives the text a renderer for scripts to read.
		textMesh.gameObject.AddComponent<MeshRenderer>();
		textMesh.text = text;
		return textMesh;
	}

	/// <summary>
	/// Returns the GameObject so callers can add a script to the box.
	/// </summary>
	private static GameObject Box(string name, Vector3 position, Vector3 size, bool trigger) {
		BoxCollider box = new GameObject(name).AddComponent<BoxCollider>();
		box.transform.position = position;
		box.size = size;
		box.isTrigger = trigger;
		return box.gameObject;
	}

	//===============================================================================================//
	// A button or key name presses it for one frame; "NAME VALUE" holds an axis or button; "type
	// TEXT", "backspace", "copy TEXT" and "wait SECONDS". Returns what the screen shows after.
	public static string Run(string line, int millisecondsAFrame = 0) {
		// Splits at the first space only, so the rest of the line, spaces included, stays one
		// argument, as typed text needs.
		string[] words = line.Trim().Split(new char[] { ' ' }, 2);
		string rest = words.Length > 1 ? words[1] : string.Empty;
		int frames = 1;
		float value;
		switch(words[0]) {
		case "wait":
			// Converts seconds to frames. With a delta time of 0.02, "wait 2" runs 100 frames.
			// "wait 0" runs none, so the screen is shown without a frame. A missing or non-numeric
			// count throws.
			frames = (int)Math.Round(float.Parse(rest, CultureInfo.InvariantCulture) / Time.deltaTime);
			break;
		case "type":
			Input.Type(rest);
			break;
		case "backspace":
			Input.Type("\b");
			break;
		case "copy":
			ClipboardHelper.clipBoard = rest;
			break;
		// An empty line only runs one frame.
		case "":
			break;
		default:
			// "Horizontal -1" holds Horizontal at -1 and "Jump" presses Jump; a second word that
			// is not a number is ignored, and the first word is pressed.
			if(float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out value)) Input.Hold(words[0], value);
			else Input.Press(words[0]);
			break;
		}
		// Checking quitRequested every frame ends a long wait as soon as a script quits.
		for(int x = 0; x < frames && !PlayerLoop.quitRequested; x++) {
			PlayerLoop.Frame();
			// The default of 0 runs frames back to back; Main passes 20 to pace them in real time.
			Thread.Sleep(millisecondsAFrame);
		}
		return Show();
	}

	// The active menu's texts, a mark at the one the selector stands beside, the error text, and
	// while playing the game state, height and score.
	public static string Show() {
		StringBuilder screen = new StringBuilder();
		MainMenu menu = MainMenu.instance;
		Transform selector = menu.textSelector.transform;
		// Only objects active in the hierarchy are searched, so the texts of inactive menu pages
		// drop out.
		foreach(TextMesh text in UnityEngine.Object.FindObjectsOfType<TextMesh>()) {
			// Lists only texts whose parent is a direct child of the menu; the selector and error
			// text have no parent, so they are skipped here.
			if(text.transform.parent == null || text.transform.parent.parent != menu.transform) continue;
			// A text is marked when the selector is visible and within 0.01 of its height.
			bool marked = selector.gameObject.activeInHierarchy && Math.Abs(text.transform.position.y - selector.position.y) < 0.01f;
			screen.AppendLine((marked ? "> " : "  ") + text.text);
		}
		if(menu.errorText.text.Length > 0) screen.AppendLine("! " + menu.errorText.text.Replace("\n", " / "));
		// A negative game state leaves out the status line; the height prints with one decimal, as
		// in 5000.0.
		if(GameStates.gameState >= 0) {
			screen.AppendLine("state " + GameStates.gameState + " height " + Player.instance.transform.position.y.ToString("F1", CultureInfo.InvariantCulture) + " score " + GameStates.gameScore);
		}
		// The blank line at the end separates one screen from the next.
		return screen.AppendLine().ToString();
	}
}
