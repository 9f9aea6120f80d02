/*
 * Builds a menu of world-space text meshes and runs it while GameStates.gameState is negative.
 * Start turns each named screen's label list into a group of centered TextMesh objects stacked
 * around textSpawner, and only one group is shown at a time. Update reads Up/Down/Accept and a
 * D-pad axis to move currentMenuSelect and a pulsing selector beside the chosen item. Enter acts
 * on the current screen and index: it switches screens, hosts or joins a server, saves the name or
 * closes the menu. Item 0 of "ipentry" and "nameentry" is editable text with a blinking '|'
 * cursor, and its values persist in PlayerPrefs.
 */
using System.Collections.Generic;

using UnityEngine;

public class MainMenu : MonoBehaviour {
	//===============================================================================================//
	public Transform textSpawner;
	public Font textFont;
	public Material textFontMaterial;
	public TextMesh textSelector;

	/// <summary>
	/// Index into menuItems[currentGroup]; MoveSelector wraps it into range after every change.
	/// </summary>
	private int currentMenuSelect = 0;

	/// <summary>
	/// World-space gap between item rows, also used to center each group on textSpawner.
	/// </summary>
	public float textHeight = 0.28f;

	/// <summary>
	/// Label strings per screen key; menuItems keeps the matching TextMesh objects in the same
	/// order, so one index selects the same item in both.
	/// </summary>
	private Dictionary<string,List<string>> texts = new Dictionary<string, List<string>>();
	private Dictionary<string,GameObject> groups = new Dictionary<string, GameObject>();
	private Dictionary<string, List<TextMesh>> menuItems = new Dictionary<string, List<TextMesh>>();
	private string currentGroup = string.Empty;
	/// <summary>
	/// Selector's original y scale, captured in Start; Update pulses the scale relative to it.
	/// </summary>
	private float selectorScale;

	private float time = 0;

	//===============================================================================================//
	public static MainMenu instance;

	private bool textEntryActive = false;
	private TextMesh textEntryTarget = null;
	/// <summary>
	/// Entry text without the blinking cursor; edits are built from this so the '|' never becomes
	/// part of the typed value.
	/// </summary>
	private string currentText = string.Empty;
	/// <summary>
	/// Latches the D-pad axis so one push past the threshold moves the selection only one step.
	/// </summary>
	private bool buttonPressed = false;
	/// <summary>
	/// Cycles from 0 to 2 seconds: the cursor is shown for the first second and hidden for the
	/// second.
	/// </summary>
	private float blinkerTime = 0;
	public TextMesh errorText;

	//===============================================================================================//
	private void Start () {
		// Reset at the end of Start calls Player.instance, so Player's Start must already have
		// assigned it.
		MainMenu.instance = this;

		// The IP field defaults to this machine's address unless a server was saved earlier.
		string ip = Network.player.ipAddress;
		if (PlayerPrefs.HasKey("LastServer")) {
			ip = PlayerPrefs.GetString("LastServer");
		}

		// On first run the default name is written to PlayerPrefs, so Cancel on the name screen
		// always has a value to restore.
		string name = "SkyDieVer";
		if (PlayerPrefs.HasKey("PlayerName")) {
			name = PlayerPrefs.GetString("PlayerName");
		} else {
			PlayerPrefs.SetString("PlayerName", name);
		}

		//Add menu items
		texts.Add("mainmenu", new List<string>(new string[] { "Play!", "Online", "Player Name", "Exit"}));
		texts.Add("online", new List<string>(new string[] { "Host Server", "Join Server", "Back" }));
		texts.Add("ipentry", new List<string>(new string[] { ip, "Paste from Clipboard", "Cancel" }));
		texts.Add("nameentry", new List<string>(new string[] { name, "Cancel" }));
		// The "Score: " row is only a display line; SetScore rewrites it, and MoveSelector never
		// lets the selection land on it.
		texts.Add("gameover", new List<string>(new string[] { "Score: ", "Jump Again!", "Main Menu" }));

		//Create the text objects
		foreach(KeyValuePair<string,List<string>> p in texts) {
			GameObject group = new GameObject("MenuGroup " + p.Key);
			group.transform.parent = this.transform;

			// Rows are spaced textHeight apart from half the group's height downward; with 4 items
			// and 0.28, the offsets are 0.56, 0.28, 0 and -0.28.
			for(int x=0; x<p.Value.Count; x++) {
				TextMesh textMesh = new GameObject("MenuItem " + p.Value[x]).AddComponent<TextMesh>();

				MeshRenderer renderer = textMesh.gameObject.GetComponent<MeshRenderer>();
				// Adds a MeshRenderer only when none came with the TextMesh, so the font material
				// can always be assigned.
				if(renderer == null) renderer = textMesh.gameObject.AddComponent<MeshRenderer>();

				renderer.material = textFontMaterial;
				textMesh.transform.parent = group.transform;

				textMesh.alignment = TextAlignment.Center;
				textMesh.anchor = TextAnchor.MiddleCenter;
				textMesh.font = textFont;
				textMesh.text = p.Value[x];
				textMesh.fontSize = 337;

				textMesh.transform.localScale = Vector3.one * 0.008624f;
				textMesh.transform.Rotate(textMesh.transform.up, 180);

				textMesh.transform.position = textSpawner.position + new Vector3(0, (p.Value.Count*textHeight)/2.0f - (x*textHeight), 0);

				// The list for a screen is created with its first item, and every later item is
				// appended in label order.
				if(x == 0)menuItems.Add(p.Key, new List<TextMesh>());

				menuItems[p.Key].Add(textMesh);
			}
			groups.Add(p.Key, group);
		}
		// Shows the main menu once before selectorScale is read; Reset then sets menu state and
		// shows it again.
		ChangeScreen("mainmenu");

		selectorScale = textSelector.transform.localScale.y;
		Reset("mainmenu");
	}

	public void ErrorMsg(string msg) {
		errorText.text = msg;
	}

	//===============================================================================================
	public void ChangeScreen(string screenname = "mainmenu") {
		// Unknown screen names are ignored and leave the current screen and selection unchanged.
		if(!groups.ContainsKey(screenname)) return;
		// Sends one Countly navigation event per screen change, segmented by screen name, only
		// when a Countly instance exists.
		if(Countly.Instance) {
			CountlyEvent ce = new CountlyEvent();
			ce.Key = "Navigate Menu";
			ce.Count = 1;
			ce.Segmentation = new Dictionary<string, string>();
			ce.Segmentation.Add("Section", screenname);
			Countly.Instance.PostEvent(ce);
		}
		currentGroup = screenname;
		errorText.text = string.Empty;

		foreach(KeyValuePair<string, GameObject> p in groups) {
			p.Value.gameObject.SetActive(false);
		}

		groups[screenname].gameObject.SetActive(true);
		// Game over opens on item 1 because item 0 is the score line.
		if(screenname == "gameover") {
			SetScore(GameStates.gameScore);
			currentMenuSelect = 1;

		} else {
			currentMenuSelect = 0;
		}

		MoveSelector();
	}

	public void SetScore(int score) {
		menuItems["gameover"][0].text = "Score: " + score.ToString();
	}

	//===============================================================================================//
	public void Reset(string menu = "mainmenu") {
		// -1 is menu mode: this class reads menu input only while the state is negative, and
		// Player treats it as pre-game.
		GameStates.gameState = -1;
		Player.instance.Reset();
		textEntryActive = false;

		ChangeScreen(menu);
	}
	//===============================================================================================//

	private void CloseMenu() {
		// Leaves the menu by hiding every group and the selector; state 0 lets Player start moving
		// on the ground.
		foreach(KeyValuePair<string, GameObject> p in groups) {
			p.Value.gameObject.SetActive(false);
		}

		textSelector.gameObject.SetActive(false);
		GameStates.gameScore = 0;
		GameStates.gameState = 0;
	}
	
	//===============================================================================================//
	private void Enter() {
		// Strips a trailing blink cursor so the saved or used text never ends in '|'.
		textEntryActive = false;
		if(textEntryTarget != null) {
			if(textEntryTarget.text.Length > 0 && textEntryTarget.text[textEntryTarget.text.Length-1] == '|') {
				textEntryTarget.text = textEntryTarget.text.Substring(0, textEntryTarget.text.Length-1);
			}
		}

		//===========================================================================================//
		switch(currentGroup) {
		// Outer cases are screen keys, and inner cases are item indices in the order of Start's
		// label lists.
		case "mainmenu":
			switch(currentMenuSelect) {
			case 0:
				CloseMenu();
				break;
			case 1:
				ChangeScreen("online");
				break;
			case 2:
				ChangeScreen("nameentry");
				break;
			case 3:
				Application.Quit();
				break;
			}
			break;
		case "online":
			switch(currentMenuSelect) {
			case 0:
				// Hosting starts the server and then closes the menu straight into play.
				Server.instance.StartServer(0);
				CloseMenu();
				break;
			case 1:
				ChangeScreen("ipentry");
				break;
			case 2:
				ChangeScreen("mainmenu");
				break;
			}
			break;
		case "ipentry":
			switch(currentMenuSelect) {
				case 0:
				// The address is saved before joining so the next Start fills the IP field with
				// it.
				PlayerPrefs.SetString("LastServer", textEntryTarget.text);
				Debug.Log("Joining server " + textEntryTarget.text);
				CloseMenu();
				Server.instance.JoinServer(textEntryTarget.text, 0);
				break;
			case 1:
				// textEntryTarget here is the IP item, set by MoveSelector when this screen opened
				// on index 0.
				textEntryTarget.text = ClipboardHelper.clipBoard;
				break;
			case 2:
				ChangeScreen("online");
				break;
			}
			break;
		case "nameentry":
			switch(currentMenuSelect) {
			case 0:
				PlayerPrefs.SetString("PlayerName", textEntryTarget.text);
				ChangeScreen("mainmenu");
				break;
			case 1:
				// Cancel restores the last saved name on the entry before going back.
				textEntryTarget.text = PlayerPrefs.GetString("PlayerName");
				ChangeScreen("mainmenu");
				break;
			}
			break;
		case "gameover":
			// Both game-over choices fade the victory sound out and the radio in over 4 units.
			FadeSound.FadeOut(FatController.instance.victory, 4);
			FadeSound.FadeIn(FatController.instance.radio, 4);
			switch(currentMenuSelect) {
			case 1:
				CloseMenu();
				break;
			case 2:
				Server.instance.Stop();
				ChangeScreen("mainmenu");
				break;
			}
			break;
		}
	}

	//===============================================================================================//
	private void MoveUp() {
		currentMenuSelect -= 1;
		MoveSelector();
	}

	private void MoveDown() {
		currentMenuSelect += 1;
		MoveSelector();
	}

	//===============================================================================================//
	private void MoveSelector() {
		textSelector.gameObject.SetActive(true);
		// Game over wraps between 1 and Count-1; with 3 items, moving up from 1 gives 0, which
		// becomes 2.
		if(currentGroup == "gameover") {
			if(currentMenuSelect < 1)currentMenuSelect = menuItems[currentGroup].Count - 1;
			if(currentMenuSelect >= menuItems[currentGroup].Count)currentMenuSelect = 1 ;
		} else {
			if(currentMenuSelect < 0)currentMenuSelect = menuItems[currentGroup].Count - 1;
			if(currentMenuSelect >= menuItems[currentGroup].Count)currentMenuSelect = 0;
		}

		if(currentGroup == "ipentry" || currentGroup == "nameentry") {
			// Landing on the text row starts entry, restarts the blink so the cursor shows at
			// once, and copies the text without its cursor.
			if(currentMenuSelect == 0) {
				textEntryTarget = menuItems[currentGroup][0];
				textEntryActive = true;
				blinkerTime = 0;
				currentText = textEntryTarget.text;
				if(currentText.Length > 0 && currentText[currentText.Length-1] == '|') {
					currentText = currentText.Substring(0, currentText.Length-1);
				}
			} else {
				textEntryActive = false;
			}
		} else {
			textEntryActive = false;
		}
		
		// Puts the selector to the +x side of the item's center, half the item's width plus one
		// selector width away, so it follows text whose width changes while typing.
		textSelector.transform.position = menuItems[currentGroup][currentMenuSelect].transform.position - new Vector3(-(menuItems[currentGroup][currentMenuSelect].renderer.bounds.size.x/2) - textSelector.transform.renderer.bounds.size.x, 0, 0);
	}

	//===============================================================================================//
	private void Update() {
		//===========================================================================================//
		if(textEntryActive) {
			// Adds the cursor during the first second of each cycle and removes it during the
			// second.
			blinkerTime += Time.deltaTime;
			if(blinkerTime <= 1) {
				if(textEntryTarget.text.Length == 0 || textEntryTarget.text[textEntryTarget.text.Length-1] != '|') {
					textEntryTarget.text = textEntryTarget.text + "|";
				}
			} else {
				if(textEntryTarget.text.Length > 0 && textEntryTarget.text[textEntryTarget.text.Length-1] == '|') {
					textEntryTarget.text = textEntryTarget.text.Substring(0, textEntryTarget.text.Length-1);
				}
			}

			if(blinkerTime > 2)blinkerTime = 0;

			// Handles the characters typed this frame; each edit writes the cursorless text, then
			// MoveSelector re-reads it into currentText and moves the selector to the new width.
			foreach(char c in Input.inputString) {
				if(c == "\b"[0]) {
					if(currentText.Length != 0) {
						textEntryTarget.text = currentText.Substring(0, currentText.Length - 1);
						MoveSelector();
					}
				} else if(c == "\n"[0] || c == "\r"[0]) {
					// Enter and Return only log here; the value is committed by the Accept button
					// through Enter.
					print("User entered his name: " + currentText);
				} else {
					textEntryTarget.text = currentText + c;
					MoveSelector();
				}
			}
		}
		//===========================================================================================//
		time += Time.deltaTime;

		// Pulses the selector's height between 0.5 and 1.0 times selectorScale, one cycle about
		// every 1.57 seconds.
		textSelector.transform.localScale = new Vector3(textSelector.transform.localScale.x, selectorScale * (0.75f + Mathf.Sin(time*4)/4), textSelector.transform.localScale.z);

		//===========================================================================================//
		if(GameStates.gameState < 0) {
			if(Input.GetButtonDown("Up"))MoveUp();
			if(Input.GetButtonDown("Down"))MoveDown();
			if(Input.GetButtonDown("Accept"))Enter();

			// A D-pad axis beyond ±0.8 counts as a press, negative moving up, and it must return
			// inside that range before it can fire again.
			if(Input.GetAxis("XboxDY") < -0.8f) {
				if(!buttonPressed) {
					buttonPressed = true;
					MoveUp();
				}
			} else if(Input.GetAxis("XboxDY") > 0.8f) {
				if(!buttonPressed) {
					buttonPressed = true;
					MoveDown();
				}
			} else {
				buttonPressed = false;
			}
		}
	}
}
