/*
 * Parses the command line into a flag table and resolves each setting from a flag, an environment
 * variable or a default. It writes the results into static engine and scene settings, then runs
 * the named program. Each program loads scenes through Scenes, except credits and heroes, which
 * only load their own scene. Steps then run through RunUntil, or for heroes through direct
 * Engine.Frame calls. RunUntil prints what appears on screen until a scene load is asked for or
 * the time limit passes, and EndScene turns that outcome into the exit code. A battle may start a
 * second copy of this executable as the opponent and relay its output.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// The start: does the engine's part for one program (battle, solo, credits, heroes), then prints
/// the scene asked for at the end. Settings are flags or environment variables (see README.md).
/// </summary>
public static class Program {
	private static readonly Dictionary<string, string> flags = new Dictionary<string, string>();

	/// <summary>
	/// A flag beats an environment variable, which beats the fallback.
	/// </summary>
	private static string Setting(string flag, string variable, string fallback) {
		string value;
		if (flags.TryGetValue(flag, out value)) return value;
		return Environment.GetEnvironmentVariable(variable) ?? fallback;
	}

	public static int Main(string[] args) {
		if (args.Length == 0) {
			Console.WriteLine("usage: example battle|solo|credits|heroes [--prefs FILE] [--port N] [--placement S] [--turn S] [--timed-out-turn S] [--taps N] [--no-opponent] [--kill-opponent S] [--escape]");
			return 2;
		}
		// After the program name, a flag takes the next argument as its value unless that one also
		// starts with --; otherwise it gets "true". A repeated flag keeps its last value. Example:
		// --taps 5 --escape gives --taps = 5 and --escape = true.
		for (int i = 1; i < args.Length; i++) {
			bool hasValue = i + 1 < args.Length && !args[i + 1].StartsWith("--");
			flags[args[i]] = hasValue ? args[++i] : "true";
		}
		PlayerPrefs.Path = Setting("--prefs", "PLAYERPREFS_FILE", "player.prefs");
		// int.Parse throws on a value that is not a whole number.
		GooglePlayGames.LoopbackRoom.RoomPort = int.Parse(Setting("--port", "ROOM_PORT", "47811"));
		Scenes.TimeForReordering = int.Parse(Setting("--placement", "PLACEMENT_SECONDS", "5"));
		Scenes.TimeForRegularTurn = int.Parse(Setting("--turn", "TURN_SECONDS", "8"));
		Scenes.TimeForTimedOutTurn = int.Parse(Setting("--timed-out-turn", "TIMED_OUT_TURN_SECONDS", "4"));
		// Parsed with the invariant culture so 1.5 means the same under any locale.
		float limit = float.Parse(Setting("--max-seconds", "MAX_SECONDS", "900"), CultureInfo.InvariantCulture);
		Hand hand = new Hand(Console.Out) { Taps = int.Parse(Setting("--taps", "TAPS", "10")) };

		switch (args[0]) {
		case "battle":
			return Battle(hand, limit);
		case "solo":
			Scenes.Persistent();
			// Gives MatchManager's Start up to 10 seconds to create the player before the battle
			// scene is built.
			RunUntil(() => MatchManager.Instance.Player != null, null, 10);
			Scenes.Battle(true);
			return EndScene(RunUntil(() => Application.loadedLevelName != null, hand.BeforeFrame, limit));
		case "credits":
			CreditsScroller credits = Scenes.Credits();
			if (flags.ContainsKey("--escape")) Input.keysDown.Add(KeyCode.Escape);
			string shown = null;
			// Prints the scroller's height rounded to whole units, and only when that rounded
			// value changes.
			return EndScene(RunUntil(() => Application.loadedLevelName != null, () => {
				string y = credits.transform.position.y.ToString("F0", CultureInfo.InvariantCulture);
				if (y != shown) Console.WriteLine("Credits at y = " + (shown = y));
			}, limit));
		case "heroes":
			HeroRowController row = Scenes.Heroes();
			Engine.Frame();
			// Each click gets a frame to update the row before its texts are printed.
			for (int i = 0; i < int.Parse(Setting("--clicks", "CLICKS", "3")); i++) {
				row.OnRefreshClicked();
				Engine.Frame();
				Console.WriteLine("Hero: " + row.ChampionName.text + " | " + row.ChampionJob.text + " | " + row.ChampionLevel.text + " | avatar " + row.ChampionAvatar.sprite.name);
			}
			return 0;
		default:
			Console.WriteLine("Unknown program: " + args[0]);
			return 2;
		}
	}

	/// <summary>This copy and the opponent's copy, each with its own PlayerPrefs file, in one room.</summary>
	private static int Battle(Hand hand, float limit) {
		Process opponent = null;
		bool isOpponent = flags.ContainsKey("--opponent");
		if (isOpponent) {
			// The opponent copy presses Skip on its first turn, lets its second run out, then
			// acts.
			hand.SkipTurns = 1;
			hand.IdleTurns = 1;
		} else if (!flags.ContainsKey("--no-opponent")) {
			opponent = StartOpponent();
		}
		Scenes.Persistent();
		RunUntil(() => MatchManager.Instance.Player != null, null, 10);
		if (!flags.ContainsKey("--no-opponent")) {
			MatchManager.Instance.JoinRoom();
			// Waits up to 60 seconds. IsRoomSetupFinished turns true on success and failure alike,
			// so IsConnected tells which.
			RunUntil(() => MatchManager.Instance.IsRoomSetupFinished, null, 60);
			Console.WriteLine(MatchManager.Instance.IsConnected ? "Room joined" : "No opponent came to the room");
		}
		Scenes.Battle(false);
		// A negative value, the default, never kills the opponent.
		float killAt = float.Parse(Setting("--kill-opponent", "KILL_OPPONENT_SECONDS", "-1"), CultureInfo.InvariantCulture);
		float start = Time.time;
		bool done = RunUntil(() => Application.loadedLevelName != null, () => {
			hand.BeforeFrame();
			// HasExited keeps the kill from repeating on later frames.
			if (opponent != null && killAt >= 0 && Time.time - start > killAt && !opponent.HasExited) {
				Console.WriteLine("The opponent's copy is killed");
				opponent.Kill();
			}
		}, limit);
		int code = EndScene(done);
		Console.WriteLine("Ranked wins " + MatchManager.Instance.Player.RankWins + ", losses " + MatchManager.Instance.Player.RankLosses);
		if (opponent != null) {
			if (opponent.WaitForExit(120000)) opponent.WaitForExit();
		}
		return code;
	}

	private static Process StartOpponent() {
		// The opponent gets its own prefs file, by default this copy's path plus .opponent. It
		// also receives every other flag of this copy except --prefs and --kill-opponent, and a
		// value of true is passed as an argument and read back the same way.
		List<string> args = new List<string> { "battle", "--opponent", "--prefs", Setting("--opponent-prefs", "OPPONENT_PLAYERPREFS_FILE", PlayerPrefs.Path + ".opponent") };
		foreach (KeyValuePair<string, string> flag in flags) {
			if (flag.Key != "--prefs" && flag.Key != "--kill-opponent") {
				args.Add(flag.Key);
				args.Add(flag.Value);
			}
		}
		string self = Environment.ProcessPath;
		ProcessStartInfo info = new ProcessStartInfo(self) { RedirectStandardOutput = true, UseShellExecute = false };
		// When run through the dotnet host, ProcessPath names the host, so the assembly path must
		// come first.
		if (Path.GetFileNameWithoutExtension(self) == "dotnet") info.ArgumentList.Add(typeof(Program).Assembly.Location);
		foreach (string arg in args) info.ArgumentList.Add(arg);
		Process process = Process.Start(info);
		// Each opponent line is echoed with an [opponent] prefix; null data marks the end of its
		// output.
		process.OutputDataReceived += (sender, e) => { if (e.Data != null) Console.WriteLine("[opponent] " + e.Data); };
		process.BeginOutputReadLine();
		return process;
	}

	/// <summary>Runs frames until the condition holds or the time runs out; the printer shows each frame's changes.</summary>
	public static bool RunUntil(Func<bool> condition, Action beforeFrame, float seconds) {
		// Each call gets a fresh printer, so texts already on screen are printed again in its
		// first frame.
		ScreenPrinter printer = new ScreenPrinter(Console.Out);
		float end = Time.time + seconds;
		// The condition is checked before each frame, so this returns true without running a frame
		// when it already holds.
		while (!condition()) {
			if (Time.time > end) return false;
			if (beforeFrame != null) beforeFrame();
			Engine.Frame();
			printer.AfterFrame();
		}
		return true;
	}

	private static int EndScene(bool done) {
		// Exit code 1 means the time ran out; 0 means a scene was asked for.
		if (!done) {
			Console.WriteLine("Time ran out before a scene was asked for");
			return 1;
		}
		Console.WriteLine("Scene asked for: " + Application.loadedLevelName);
		if (MatchManager.Instance != null && MatchManager.Instance.Player != null) {
			Console.WriteLine("Cash: " + MatchManager.Instance.Player.Cash + ", result saved: " + PlayerPrefs.GetInt("result"));
		}
		Engine.UnloadScene();
		return 0;
	}
}
