// Helpers: each test starts the engine anew and plays the levels as the example builds them, one test at a
// time, since the engine's state is shared.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Play {
	protected Play() {
		Engine.Reset();
	}

	// A later launch, unless firstLaunch: the first goes to the tutorial.
	protected static void Begin(bool firstLaunch = false) {
		if (!firstLaunch) {
			PlayerPrefs.SetInt("firstTimeLoaded", 1);
		}
		Program.Begin();
	}

	// Runs the example's commands and returns what they print.
	protected static string Do(params string[] commands) {
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		try {
			foreach (string c in commands) {
				Program.Do(c);
			}
		} finally {
			Console.SetOut(console);
		}
		return output.ToString();
	}

	protected static string Text(string name) => Object.FindObjectsOfType(typeof(TextMesh)).Cast<TextMesh>().First(t => t.name == name).text;

	protected static BlockColumn[] Columns() => Object.FindObjectsOfType(typeof(BlockColumn)).Cast<BlockColumn>().OrderBy(c => c.transform.position.x).ToArray();

	// From Start Scene to the first hunt day's board.
	protected static void Hunt() {
		Begin();
		Do("tap hunt", "tap go");
	}

	// A swipe of the bottom row once its blocks are of these types, left to right.
	protected static string Slash(int left, int middle, int right) {
		Row(0, left, middle, right);
		return Do("swipe 0 E");
	}

	// Sets the block types of a board row, left to right.
	protected static void Row(int row, params int[] types) {
		BlockColumn[] columns = Columns();
		for (int i = 0; i < 3; i++) {
			columns[i].GetBlockAt(row).SetBlockType(types[i]);
		}
	}

	// The bottom row is a combo of three fires where asked, else a mismatch, for 24 slashes: the moves.
	protected static void PlayMatch(params int[] combos) {
		for (int i = 0; i < 24; i++) {
			bool combo = combos.Contains(i);
			Slash(0, combo ? 0 : 1, combo ? 0 : 2);
		}
	}

	// Raw touches, one a frame, as a finger gives them.
	protected static void Touches(params Touch[] frames) {
		foreach (Touch t in frames) {
			Input.touches = new[] { t };
			Engine.Frame();
		}
		Input.touches = new Touch[0];
	}

	protected static Touch At(Vector2 position, TouchPhase phase) => new Touch { position = position, phase = phase };
}
