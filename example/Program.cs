// The example: plays the engine's part for the game's scripts. It builds the levels from the table in
// Levels.cs, runs frames, turns the commands on standard input (tap, swipe, wait, show) into touches, frames
// and the screen, and takes --prefs FILE and --seed N.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Program {
	static readonly string[] directions = { "N", "NE", "E", "SE", "S", "SW", "W", "NW" };

	public static void Main(string[] args) {
		string prefs = null;
		for (int i = 0; i + 1 < args.Length; i += 2) {
			if (args[i] == "--prefs") {
				prefs = args[i + 1];
			} else if (args[i] == "--seed") {
				UnityEngine.Random.InitState(int.Parse(args[i + 1]));
			}
		}
		if (prefs != null) {
			Engine.LoadPrefs(prefs);
		}
		Begin();
		for (string line; (line = Console.ReadLine()) != null;) {
			Do(line.Trim());
		}
		if (prefs != null) {
			Engine.SavePrefs(prefs);
		}
	}

	public static void Begin() {
		Engine.BuildLevel = Levels.Build;
		Application.LoadLevel("Start Scene");
		Play(new Touch[0]);
	}

	public static void Do(string command) {
		string[] words = command.Split(' ', 2);
		string argument = words.Length > 1 ? words[1] : string.Empty;
		switch (words[0]) {
		case "tap":
			Tap(argument);
			break;
		case "swipe":
			Swipe(argument);
			break;
		case "wait":
			int frames = (int)Math.Round(float.Parse(argument, CultureInfo.InvariantCulture) / Time.deltaTime);
			Play(Enumerable.Repeat(new Touch[0], frames).ToArray());
			break;
		case "show":
			Console.Write(Show());
			break;
		case "":
			break;
		default:
			Console.WriteLine("unknown command: " + command);
			break;
		}
	}

	// Runs a frame for each set of touches; a level loaded meanwhile starts before the command ends.
	static void Play(params Touch[][] frames) {
		bool loaded = false;
		foreach (Touch[] touches in frames) {
			Input.touches = touches;
			loaded |= Engine.Frame();
		}
		Input.touches = new Touch[0];
		while (loaded) {
			loaded = Engine.Frame();
		}
	}

	static Touch[] At(Vector3 position, TouchPhase phase) => new[] { new Touch { position = position, phase = phase } };

	static void Tap(string name) {
		Button button = Object.FindObjectsOfType(typeof(Button)).Cast<Button>().FirstOrDefault(b => b.name == name);
		if (button == null) {
			Console.WriteLine("no button: " + name);
			return;
		}
		Vector3 at = button.transform.position;
		Play(At(at, TouchPhase.Began), At(at, TouchPhase.Ended));
	}

	// Begins at the middle of the slicer's sector (row by row from the bottom left) and moves 100 units.
	static void Swipe(string argument) {
		string[] words = argument.Split(' ');
		int direction = Array.IndexOf(directions, words.Length == 2 ? words[1] : string.Empty);
		if (!Levels.slicer || direction < 0 || !int.TryParse(words[0], out int sector) || sector < 0 || sector > 8) {
			Console.WriteLine("cannot swipe: " + argument);
			return;
		}
		Vector3 from = Levels.slicer.transform.position + new Vector3((sector % 3 - 1) * 2f / 3, (sector / 3 - 1) * 2f / 3, 0);
		double angle = direction * Math.PI / 4;
		Vector3 to = from + new Vector3((float)Math.Sin(angle), (float)Math.Cos(angle), 0) * 100;
		Play(At(from, TouchPhase.Began), At(to, TouchPhase.Moved), At(to, TouchPhase.Ended));
	}

	// The screen: texts, the board from its top row, the other visible sprites, the buttons and the music.
	public static string Show() {
		StringBuilder s = new StringBuilder("level: " + Levels.current + "\n");
		foreach (TextMesh t in Object.FindObjectsOfType(typeof(TextMesh))) {
			if (t.text != string.Empty) {
				s.Append(t.name + ": " + t.text.Replace("\n", "\n  ") + "\n");
			}
		}
		BlockColumn[] columns = Object.FindObjectsOfType(typeof(BlockColumn)).Cast<BlockColumn>().OrderBy(c => c.transform.position.x).ToArray();
		for (int row = columns.Select(c => c.GetBlockListSize()).DefaultIfEmpty().Max() - 1; row >= 0; row--) {
			s.Append("board: " + string.Join(" ", columns.Select(c => (c.HasBlock(row) ? c.GetBlockAt(row).GetComponent<SpriteRenderer>().sprite.name : ".").PadRight(6))).TrimEnd() + "\n");
		}
		s.Append("sprites: " + string.Join(", ", Object.FindObjectsOfType(typeof(SpriteRenderer)).Cast<SpriteRenderer>()
			.Where(r => r.sprite != null && r.color.a > 0 && r.GetComponent<Block>() == null).Select(r => r.sprite.name)) + "\n");
		s.Append("buttons: " + string.Join(", ", Object.FindObjectsOfType(typeof(Button)).Cast<Button>()
			.Select(b => b.name + (b.isToggle ? (b.toggleUpGraphic.activeInHierarchy ? " on" : " off") : string.Empty))) + "\n");
		AudioManager audio = Object.FindObjectOfType(typeof(AudioManager)) as AudioManager;
		if (audio) {
			s.Append("music: " + (audio.musicSource.activeInHierarchy ? "on" : "off") + "\n");
		}
		return s.ToString();
	}
}
