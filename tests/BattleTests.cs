/*
 * Checks a two-copy battle by running the example program as its own process, matching lines of
 * its printed output and reading back the PlayerPrefs file each copy saved. BattleRun plays one
 * battle that the five BattleTests facts share through xUnit's class fixture, so that process runs
 * once for all of them. BattleEndTests starts its own runs for the no-contest and forfeit endings,
 * and drives BattleController inside this process for focus and pause. Lines starting with
 * "[opponent] " come from the second copy.
 */
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using SimpleJSON;
using UnityEngine;
using Xunit;

/// <summary>
/// One two-device battle between two copies of the example program: a strong level-14 Brawler
/// against one level-1 champion of each job.
/// </summary>
public class BattleRun {
	/// <summary>
	/// File paths of each side's PlayerPrefs, which the run saves into and the tests read back, and
	/// the whole printed output of both copies.
	/// </summary>
	public readonly string Prefs, OpponentPrefs, Output;
	public readonly float BrawlerStrength;

	public BattleRun() {
		string brawler = Play.Champion("Brawler", 14, "0,0", strength: 10, hp: 200, speed: 6, name: "Crixus");
		Prefs = Play.Prefs(brawler);
		OpponentPrefs = Play.Prefs(Play.Champion("Knight", 1, "0,0"), Play.Champion("Wizard", 1, "1,0"), Play.Champion("Brawler", 1, "2,0"), Play.Champion("Thief", 1, "3,0"));
		// The Brawler's computed Strength, parsed from the same JSON, gives the damage test its
		// base without repeating the game's formula.
		BrawlerStrength = new Champion(JSONNode.Parse(brawler), false).Strength;
		Output = Play.Example("battle", "--prefs", Prefs, "--opponent-prefs", OpponentPrefs);
	}

	public static User Saved(string prefs) {
		// Points the shared PlayerPrefs path at this file, and it stays set for whatever reads
		// PlayerPrefs next.
		PlayerPrefs.Path = prefs;
		return new User(JSONNode.Parse(PlayerPrefs.GetString("user")), false);
	}
}

public class BattleTests : IClassFixture<BattleRun> {
	private readonly BattleRun run;

	public BattleTests(BattleRun run) {
		this.run = run;
	}

	[Fact]
	public void BothCopiesPlayTheSameBattleToMirroredResults() {
		Assert.Contains("Room joined", run.Output);
		Assert.Contains("You move Crixus from cell 0,0 to cell 1,0", run.Output);
		Assert.Contains("[BattleResult/ResultText] You win!", run.Output);
		Assert.Contains("[opponent] [BattleResult/ResultText] You lose", run.Output);
		// Every hit line printed by the first copy that ends in damage, Skipped or Evaded must
		// also appear word for word in the opponent's output, so both copies resolved each action
		// the same way.
		foreach (string hit in Play.Lines(run.Output, "[")) {
			if (!hit.StartsWith("[opponent]") && Regex.IsMatch(hit, @"\(HP \d+/\d+\)\] (-\d+|Skipped|Evaded)$")) Assert.Contains("[opponent] " + hit, run.Output);
		}
		// Four deaths on the opponent's side, one for each of its four level-1 champions.
		Assert.Equal(4, Play.Lines(run.Output, "[opponent] ").FindAll(line => line.EndsWith(" dies")).Count);
		Assert.Contains("[opponent] You press Skip with", run.Output);
		Assert.Contains("'s turn run out", run.Output);
		// One Reward scene request from each copy.
		Assert.Equal(2, Regex.Matches(run.Output, "Scene asked for: Reward").Count);

		User winner = BattleRun.Saved(run.Prefs), loser = BattleRun.Saved(run.OpponentPrefs);
		Assert.Equal(1, winner.RankWins);
		Assert.Equal(1, loser.RankLosses);
		Assert.Equal(400, winner.Team.Champions[0].CurrentJob.Experience);
	}

	[Fact]
	public void TryHarderTapsRaiseTheBrawlersDamage() {
		Assert.Contains("You tap 10 times for Try harder", run.Output);
		// Every hit the opponent's copy shows on its own champions must equal this; with a
		// Strength of 10 it would be 10 × 3.1 × 1.10 = 34.1, rounded to 34.
		int expected = Mathf.RoundToInt(run.BrawlerStrength * 3.1f * 1.10f);
		foreach (string hit in Play.Lines(run.Output, "[opponent] [")) {
			Match damage = Regex.Match(hit, @"\(HP \d+/\d+\)\] -(\d+)$");
			if (damage.Success && !hit.Contains("Crixus")) Assert.Equal(expected, int.Parse(damage.Groups[1].Value));
		}
	}

	[Fact]
	public void TheWantedJobsDeathPaysItsBounty() {
		// Multiline lets ^ match at any line start; the first Bounty/Amount line must equal the
		// winner's saved cash, which began at 0.
		Match bounty = Regex.Match(run.Output, @"^\[Bounty/Amount\] (\d+)", RegexOptions.Multiline);
		Assert.True(bounty.Success, run.Output);
		Assert.Equal(int.Parse(bounty.Groups[1].Value), BattleRun.Saved(run.Prefs).Cash);
	}

	[Fact]
	public void AchievementsAndScoresReachPlayGames() {
		Assert.Contains("[Play Games] Achievement unlocked: " + GooglePlayConstants.ACH_BATTLE_STARTED, run.Output);
		Assert.Contains("[Play Games] Score 1 on " + GooglePlayConstants.LEAD_VICTORIES, run.Output);
		Assert.Contains("[Play Games] Score " + BattleRun.Saved(run.Prefs).Cash + " on " + GooglePlayConstants.LEAD_CASH, run.Output);
	}

	[Fact]
	public void TheNextRunReadsBackTheSavedTeam() {
		Play.NewRun(run.Prefs);
		User player = MatchManager.Instance.Player;
		Assert.Equal("Crixus", player.Team.Champions[0].Name);
		Assert.Equal(14, player.Team.Champions[0].CurrentJob.Level);
		Assert.Equal(400, player.Team.Champions[0].CurrentJob.Experience);
		Assert.Equal(1, player.RankWins);
		Assert.True(player.Team.Champions[0].CurrentJob.Action is TryHarderAction);
	}
}

public class BattleEndTests {
	[Fact]
	public void NobodyComingEndsInNoContest() {
		string prefs = Play.Prefs(Play.Champion("Knight", 1, "0,0"));
		string output = Play.Example("battle", "--no-opponent", "--prefs", prefs);
		Assert.Contains("Scene asked for: Reward", output);
		PlayerPrefs.Path = prefs;
		Assert.Equal(-1, PlayerPrefs.GetInt("result"));
		Assert.Equal(0, BattleRun.Saved(prefs).RankWins + BattleRun.Saved(prefs).RankLosses);
	}

	[Fact]
	public void AKilledOpponentGivesAForfeitVictory() {
		string prefs = Play.Prefs(Play.Champion("Knight", 1, "0,0", hp: 900));
		string opponent = Play.Prefs(Play.Champion("Knight", 1, "0,0", hp: 900));
		string output = Play.Example("battle", "--prefs", prefs, "--opponent-prefs", opponent, "--kill-opponent", "4");
		Assert.Contains("The opponent's copy is killed", output);
		Assert.Contains("[BattleResult/ResultText] You win!", output);
		Assert.Equal(1, BattleRun.Saved(prefs).RankWins);
		PlayerPrefs.Path = prefs;
		Assert.Equal(1, PlayerPrefs.GetInt("result"));
	}

	/// <summary>A two-device battle in this process whose opponent's team has just arrived.</summary>
	private static void StartMatch() {
		Play.NewRun(Play.Prefs(Play.Champion("Knight", 1, "0,0")));
		Scenes.Battle(false);
		Engine.Frame();
		Send("OnApplicationFocus", true);
		Send("OnApplicationPause", false);
		Assert.Null(Application.loadedLevelName);
		// The opponent's team message, holding one level-1 Knight, in the form MessageManager
		// receives it.
		MessageManager.Instance.OnMessageReceived("{\"type\":\"team\",\"user\":{\"team\":[" + new Champion(JSONNode.Parse(Play.Champion("Knight", 1, "0,0")), false).ToSavedData() + "],\"cash\":\"0\",\"rankWins\":\"0\",\"rankLosses\":\"0\"}}");
	}

	/// <summary>An application message, sent by name as the engine sends it.</summary>
	private static void Send(string message, bool value) {
		// Calls the private handler by reflection on the live BattleController, then runs one
		// frame so its effects show.
		typeof(BattleController).GetMethod(message, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(BattleController.Instance, new object[] { value });
		Engine.Frame();
	}

	[Fact]
	public void LosingFocusOrPausingLosesOnlyARunningBattle() {
		StartMatch();
		BattleController.Instance.OnEnemyDisconnected();
		Send("OnApplicationFocus", false);
		// After the enemy has disconnected, losing focus must still end the battle within 30
		// seconds, storing a result of 1 as the forfeit win does.
		Assert.True(Program.RunUntil(() => Application.loadedLevelName != null, null, 30));
		Assert.Equal(1, PlayerPrefs.GetInt("result"));

		StartMatch();
		Send("OnApplicationPause", true);
		// Pausing a running battle asks for Reward by the end of Send's single frame and stores 0.
		Assert.Equal("Reward", Application.loadedLevelName);
		Assert.Equal(0, PlayerPrefs.GetInt("result"));
	}
}
