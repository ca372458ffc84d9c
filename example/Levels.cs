// The example's level table: the host's part, which Unity takes from scene files. Each level is built from its
// row; a public field that a row leaves empty is filled as a scene would fill it: a game script with the one
// already in the level, Block and BlockColumn with prefabs, anything else with a new object named after the
// field. Art is a blank placeholder named after what it stands for.
using System;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Builds each level's objects when Engine.Frame calls Build through Engine.BuildLevel; during that
/// call Engine.Sync returns at once, so no Awake or OnEnable runs until every object is made and
/// every field is filled.
/// </summary>
public static class Levels {
	/// <summary>
	/// Name of the last level passed to Build, set even when the table lacks it; Program.Show
	/// prints it.
	/// </summary>
	public static string current;
	/// <summary>
	/// Reset to null by every Build and set only by MakeSlicer, so Program.Swipe refuses a level
	/// that has no slicer.
	/// </summary>
	public static GameObject slicer;
	/// <summary>
	/// Message target for buttons; Build does not reset it, so each case sets it before its Message
	/// calls.
	/// </summary>
	static GameObject manager;
	/// <summary>
	/// Counts the buttons of the current level to give each its own place; Build restarts it at
	/// zero.
	/// </summary>
	static int buttonCount;
	/// <summary>
	/// Indexed by the digit after sprite in a SpriteRenderer field's name (see Make).
	/// </summary>
	static readonly string[] blockNames = { "fire", "acorn", "arrow", "bear", "blank" };

	public static void Build(string level) {
		Console.WriteLine("== " + level + " ==");
		current = level;
		slicer = null;
		buttonCount = 0;
		switch (level) {
		case "Start Scene":
			AudioManager audioManager = Make<AudioManager>("AudioManager");
			// Toggle buttons made below name this tag instead of holding the object.
			audioManager.gameObject.tag = "AudioManager";
			audioManager.gameObject.AddComponent<AudioSource>();
			Make<StoreKitManager>("StoreKitManager").gameObject.tag = "StoreKitManager";
			Make<FirstTimeManager>("FirstTimeManager");
			manager = Make<NewGameManager>("NewGameManager").gameObject;
			Load("hunt", "Hunt Pre Game");
			Load("match", "Match Game");
			Load("tutorial", "Tutorial");
			Load("coins", "Hunt Get Coins").returnScene = "Start Scene";
			Toggle("music", "MusicEnabled", "MusicButtonWasToggled");
			Toggle("sfx", "SfxEnabled", "SfxButtonWasToggled");
			break;
		case "Tutorial":
			manager = Make<TutorialBoardManager>("TutorialBoardManager").gameObject;
			Make<GameBoard>("GameBoard").autoRefill = false;
			MakeSlicer<GameBoardSlicer>();
			Message("next", "NextButtonPressed");
			Message("arrows", "fireArrowsPressed");
			break;
		case "Hunt Pre Game":
			manager = Make<HuntPreGameManager>("HuntPreGameManager").gameObject;
			Load("go", "Hunt Game");
			break;
		case "Hunt Game":
			HuntGameManager hunt = Make<HuntGameManager>("HuntGameManager");
			manager = hunt.gameObject;
			MakeSlicer<Slicer>();
			Message("arrows", "FireArrowsManually");
			hunt.gameMenuButton = Message("menu", "ShowMenu").gameObject;
			// The menu buttons are made its children, so its active state shows or hides them all
			// at once; being set already, Fill leaves this field alone.
			hunt.gameMenu = new GameObject("gameMenu");
			Message("resume", "HideMenu", hunt.gameMenu);
			Message("reset", "ResetDayPressed", hunt.gameMenu);
			Message("quit", "ExitButtonPressed", hunt.gameMenu);
			Message("skip", "SkipToNextDay", hunt.gameMenu);
			break;
		case "Hunt Post Game":
			manager = Make<HuntPostGameManager>("HuntPostGameManager").gameObject;
			Load("next", "Hunt Pre Game");
			break;
		case "Hunt Reset Game":
			manager = Make<HuntResetGameManager>("HuntResetGameManager").gameObject;
			Message("continue", "RestartPressed");
			Message("end", "EndPressed");
			break;
		case "Hunt Get Coins":
			HuntGetCoinsManager coins = Make<HuntGetCoinsManager>("HuntGetCoinsManager");
			manager = coins.gameObject;
			Make<GoogleStoreManager>("GoogleStoreManager");
			coins.adButton = Message("ad", "WatchAdPressed").gameObject;
			coins.smallCoinsButton = Message("small", "BuySmallCoinsPressed").gameObject;
			coins.largeCoinsButton = Message("large", "BuyLargeCoinsPressed").gameObject;
			Tagged("small ios", "BuySmallCoins", "StoreKitManager");
			Tagged("large ios", "BuyLargeCoins", "StoreKitManager");
			Message("exit", "ExitButtonPressed");
			break;
		case "Hunt Game Over":
			manager = Make<HuntGameOverManager>("HuntGameOverManager").gameObject;
			Message("restart", "RestartChosen");
			Message("end", "EndChosen");
			break;
		case "Match Game":
			Make<MatchGameManager>("MatchGameManager");
			MakeSlicer<MatchSlicer>();
			break;
		case "Match Game Over":
			Make<MatchGameOverManager>("MatchGameOverManager");
			Load("again", "Match Game");
			Load("home", "Start Scene");
			break;
		// An unknown level gets no objects and skips Fill; Engine.Frame has already killed the old
		// level's root objects that were not kept.
		default:
			Debug.Log("Level " + level + " is not in the table");
			return;
		}
		// Only active objects in the scene are listed, and the array is taken before any filling;
		// scripts that Fill creates are filled through Make instead.
		foreach (Component c in Object.FindObjectsOfType(typeof(MonoBehaviour))) {
			Fill(c);
		}
	}

	static T Make<T>(string name) where T : Component => new GameObject(name).AddComponent<T>();

	// The slicer's box is local -1..1, as GetPosSector reads it.
	static void MakeSlicer<T>() where T : Component {
		slicer = new GameObject(typeof(T).Name);
		slicer.AddComponent<Collider2D>().size = new Vector2(2, 2);
		slicer.AddComponent<T>();
	}

	// Each button has its own place and collider, clear of the others and of the slicer.
	static Button MakeButton(string name, GameObject parent = null) {
		GameObject g = new GameObject(name);
		g.transform.parent = parent?.transform;
		// Buttons sit at y 10 and x 10, 15, 20 and on, in the order made; with 2-wide boxes that
		// leaves 3 units between neighbours, and the first box (9 to 11) is well clear of the
		// slicer's box at the origin.
		g.transform.position = new Vector3(10 + 5 * buttonCount++, 10, 0);
		g.AddComponent<Collider2D>().size = new Vector2(2, 2);
		return g.AddComponent<Button>();
	}

	static Button Load(string name, string level) {
		Button b = MakeButton(name);
		b.levelToLoad = level;
		return b;
	}

	// Without a tag, a message goes to the level's manager object.
	static Button Message(string name, string message, GameObject parent = null) {
		Button b = MakeButton(name, parent);
		b.message = message;
		b.messageTarget = manager;
		return b;
	}

	/// <summary>
	/// Names a tag for the message's receiver and leaves messageTarget unset.
	/// </summary>
	static Button Tagged(string name, string message, string tag) {
		Button b = MakeButton(name);
		b.message = message;
		b.messageTargetTag = tag;
		return b;
	}

	static void Toggle(string name, string pref, string message) {
		Button b = Tagged(name, message, "AudioManager");
		b.isToggle = true;
		b.togglePref = pref;
	}

	/// <summary>
	/// Gives each public instance field of a UnityEngine.Object type a made or found value when it
	/// holds null or a destroyed object, which the as cast and the bool operator both turn into
	/// false; fields of other types and fields already set, such as autoRefill and gameMenu, are
	/// left as they are.
	/// </summary>
	static void Fill(Component c) {
		foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)) {
			if (typeof(Object).IsAssignableFrom(f.FieldType) && !(f.GetValue(c) as Object)) {
				f.SetValue(c, Make(f.FieldType, f.Name, c));
			}
		}
	}

	/// <summary>
	/// Chooses by field type, and the first case that matches wins: a bare AudioClip outside the
	/// scene, a fresh prefab pair for Block or BlockColumn (one per field, never shared), an active
	/// game script already in the scene, or else a new object that holds that component.
	/// </summary>
	static Object Make(Type type, string name, Component owner) {
		if (type == typeof(AudioClip)) {
			return new AudioClip { name = name };
		}
		if (type == typeof(Block) || type == typeof(BlockColumn)) {
			GameObject block = new GameObject("block");
			// Taken out of the scene at once, so it never wakes, FindObjectsOfType never lists it
			// and a level load does not kill it.
			Engine.Prefab(block);
			block.AddComponent<SpriteRenderer>();
			if (type == typeof(Block)) {
				return block.AddComponent<Block>();
			}
			GameObject column = new GameObject("column");
			Engine.Prefab(column);
			BlockColumn blockColumn = column.AddComponent<BlockColumn>();
			// The column's blockPrefab is a Block on its own removed object, which carries the
			// SpriteRenderer added above.
			blockColumn.blockPrefab = block.AddComponent<Block>();
			return blockColumn;
		}
		// True for types compiled with the game's scripts, in the same assembly as Block; engine
		// types such as SpriteRenderer or TextMesh are never looked up or filled.
		bool script = type.Assembly == typeof(Block).Assembly;
		if (script && Object.FindObjectOfType(type) is Object found) {
			return found;
		}
		GameObject g = new GameObject(name);
		// The block sprites are sources, kept out of the level as the prefabs are.
		if (owner is BlockSpriteManager) {
			Engine.Prefab(g);
		} else {
			// As a child of the field's owner it shares the owner's active state, and Engine's
			// Kill takes it along with the owner.
			g.transform.parent = owner.transform;
		}
		if (type == typeof(GameObject)) {
			return g;
		}
		Component c = g.AddComponent(type);
		if (c is SpriteRenderer r) {
			// For example, a field named sprite2Up gets a sprite named arrow Up, and sprite4 gets
			// blank; any other name gives the sprite the field's own name.
			Match m = Regex.Match(name, @"^sprite(\d)(\w*)$");
			r.sprite = new Sprite { name = m.Success ? (blockNames[m.Groups[1].Value[0] - '0'] + " " + m.Groups[2].Value).Trim() : name };
		}
		// Scripts made here were not in Build's list, so their fields are filled now, depth first.
		if (script) {
			Fill(c);
		}
		return c;
	}
}
