using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Runs the game as the start runs it: in this process, or as the example program.</summary>
public static class Play {
	public static string TempFile(string name) {
		return Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N") + "-" + name);
	}

	public static string Champion(string job, int level, string position, int strength = 4, int hp = 50, float speed = 5, string name = null) {
		return "{\"currentJob\":{\"jobName\":\"" + job + "\",\"level\":\"" + level + "\",\"xp\":\"0\"},\"baseStrength\":\"" + strength
			+ "\",\"baseMagic\":\"4\",\"baseHp\":\"" + hp + "\",\"baseSpeed\":\"" + speed.ToString(System.Globalization.CultureInfo.InvariantCulture)
			+ "\",\"name\":\"" + (name ?? job + " " + position) + "\",\"position\":\"" + position + "\",\"id\":\"" + Guid.NewGuid() + "\"}";
	}

	/// <summary>A PlayerPrefs file holding a player with these champions.</summary>
	public static string Prefs(params string[] champions) {
		string path = TempFile("player.prefs");
		File.WriteAllText(path, "user\ts\t{\"team\":[" + string.Join(",", champions) + "],\"cash\":\"0\",\"rankWins\":\"0\",\"rankLosses\":\"0\"}\n");
		return path;
	}

	/// <summary>A new run of the game in this process, up to the moment the player is read.</summary>
	public static StringWriter NewRun(string prefs) {
		Engine.Quit();
		Social.Achievements.Clear();
		Social.Scores.Clear();
		PlayerPrefs.Path = prefs;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		Scenes.TimeForReordering = 1;
		Scenes.Persistent();
		Assert.True(Program.RunUntil(() => MatchManager.Instance.Player != null, null, 5));
		return output;
	}

	/// <summary>A solo battle scene with the user's hand, run until a scene is asked for.</summary>
	public static string Solo(string prefs, float seconds = 120) {
		StringWriter output = NewRun(prefs);
		Scenes.Battle(true);
		Hand hand = new Hand(output) { ThinkSeconds = 0.5f };
		Assert.True(Program.RunUntil(() => Application.loadedLevelName != null, hand.BeforeFrame, seconds), output.ToString());
		return output.ToString();
	}

	/// <summary>The example program as its own process, on a free loopback port.</summary>
	public static string Example(params string[] args) {
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		ProcessStartInfo info = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false };
		info.ArgumentList.Add(typeof(Program).Assembly.Location);
		foreach (string arg in args) info.ArgumentList.Add(arg);
		foreach (string arg in new[] { "--port", port.ToString(), "--placement", "1", "--turn", "3", "--timed-out-turn", "2", "--max-seconds", "150" }) info.ArgumentList.Add(arg);
		Process process = Process.Start(info);
		process.ErrorDataReceived += (sender, e) => { };
		process.BeginErrorReadLine();
		string output = process.StandardOutput.ReadToEnd();
		Assert.True(process.WaitForExit(200000), output);
		Assert.True(process.ExitCode == 0, output);
		return output;
	}

	public static List<string> Lines(string output, string prefix) {
		List<string> lines = new List<string>();
		foreach (string line in output.Split('\n')) {
			if (line.StartsWith(prefix)) lines.Add(line.TrimEnd('\r'));
		}
		return lines;
	}
}
