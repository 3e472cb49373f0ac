/*
 * Runs single-copy features of the game inside the test process, each fact starting a fresh run on
 * its own temporary PlayerPrefs file. The facts cover hero-row refreshes, the first team and its
 * reload, levelling through Team.GainExperience, a solo battle played by a scripted hand, and the
 * credits scroll. They then check scene labels, saved prefs and recorded Play Games scores.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using SimpleJSON;
using UnityEngine;
using Xunit;

/// <summary>One test for each job that runs in one copy of the game.</summary>
public class JobTests {
	[Fact]
	public void HeroRowShowsAGeneratedChampionOnEachRefresh() {
		Play.NewRun(Play.TempFile("heroes.prefs"));
		HeroRowController row = Scenes.Heroes();
		Engine.Frame();
		HashSet<string> names = new HashSet<string>();
		for (int i = 0; i < 3; i++) {
			// Each of three refreshes must leave the labels and avatar matching the row's new
			// Champion, and at least two of the names must differ.
			row.OnRefreshClicked();
			Engine.Frame();
			names.Add(row.ChampionName.text);
			Assert.Equal(row.Champion.CurrentJob.JobName, row.ChampionJob.text);
			Assert.Equal("Level " + row.Champion.CurrentJob.Level, row.ChampionLevel.text);
			// The avatar sprite is named from the lowercased untranslated job, so a job named
			// Brawler gives brawler_avatar.
			Assert.Equal(row.Champion.CurrentJob.UntranslatedJobName.ToLower() + "_avatar", row.ChampionAvatar.sprite.name);
		}
		Assert.True(names.Count > 1);
	}

	[Fact]
	public void AFirstRunGetsFiveChampionsThatTheNextRunReadsBack() {
		string prefs = Play.TempFile("first.prefs");
		Play.NewRun(prefs);
		List<Champion> team = MatchManager.Instance.Player.Team.Champions;
		Assert.Equal(5, team.Count);
		// All five preferred positions must differ.
		Assert.Equal(5, new HashSet<Position>(team.ConvertAll(c => c.PreferredPosition)).Count);
		MatchManager.Instance.Player.Cash = 77;
		MatchManager.Instance.SaveUserTeam();

		Play.NewRun(prefs);
		User player = MatchManager.Instance.Player;
		Assert.Equal(77, player.Cash);
		for (int i = 0; i < 5; i++) {
			Assert.Equal(team[i].Id, player.Team.Champions[i].Id);
			Assert.Equal(team[i].CurrentJob.Level, player.Team.Champions[i].CurrentJob.Level);
			Assert.Equal(team[i].Hp, player.Team.Champions[i].Hp);
			Assert.Equal(team[i].PreferredPosition, player.Team.Champions[i].PreferredPosition);
		}
	}

	[Fact]
	public void ExperienceLevelsJobsUpWithTheirNewSkills() {
		Play.NewRun(Play.TempFile("progress.prefs"));
		List<Champion> champions = new List<Champion>();
		foreach (string json in new[] { Play.Champion("Brawler", 13, "0,0"), Play.Champion("Knight", 4, "1,0"), Play.Champion("Thief", 10, "2,0"), Play.Champion("Wizard", 3, "3,0"), Play.Champion("Brawler", 1, "4,0") }) {
			Champion champion = new Champion(JSONNode.Parse(json), false);
			// One point short of the next level, so the 400 gained levels every champion at least
			// once, which the count of five checks.
			champion.CurrentJob.Experience = champion.CurrentJob.ExperienceForNextLevel() - 1;
			champions.Add(champion);
		}
		float knightHp = champions[1].Hp;
		Dictionary<Champion, int> leveled = new Team(champions).GainExperience(400);

		Assert.Equal(5, leveled.Count);
		Assert.True(champions[0].CurrentJob.Action is TryHarderAction);
		Assert.True(champions[1].CurrentJob.Reaction is ParryReaction);
		Assert.True(champions[2].CurrentJob.Reaction is DamageBackReaction);
		Assert.Equal("Wind", champions[3].CurrentJob.Basic.GetName());
		Assert.Equal(knightHp + 1, champions[1].Hp);
		Assert.Equal(1, leveled[champions[3]]);
		Assert.Equal(2, leveled[champions[4]]);
		Assert.Equal(3, champions[4].CurrentJob.Level);
		// The level-1 Brawler rises two levels to 3 and must keep 128 experience, written as the
		// difference 580 - 181 - 271.
		Assert.Equal(580 - 181 - 271, champions[4].CurrentJob.Experience);
	}

	[Fact]
	public void SoloBattleAgainstTheComputerPlaysToItsEnd() {
		string prefs = Play.Prefs(Play.Champion("Knight", 3, "0,0", strength: 20, hp: 300, speed: 3, name: "Hero"));
		string output = Play.Solo(prefs);

		Match first = Regex.Match(output, @"\[TopText\] (Your turn|Enemy's turn)");
		Assert.Equal("Enemy's turn", first.Groups[1].Value);
		// After the first Enemy's turn banner, any Skills lines may come before the enemy's first
		// act, which must land on Hero as damage or Evaded.
		Assert.Matches(@"Enemy's turn[^\[]*(\[Skills[^\n]*\n)*\[Hero \(HP \d+/\d+\)\] (-\d+|Evaded)", output);
		Assert.Contains("[BattleResult/ResultText] You win!", output);
		Assert.Equal("Reward", Application.loadedLevelName);

		PlayerPrefs.Path = prefs;
		Assert.Equal(1, PlayerPrefs.GetInt("result"));
		Assert.Equal(1, PlayerPrefs.GetInt("soloVictories"));
		// NewRun cleared the scores, so the solo-victory board holds exactly one score, of 1.
		Assert.Equal(new List<long> { 1 }, Social.Scores[GooglePlayConstants.LEAD_SOLO_VICTORIES]);
		User saved = new User(JSONNode.Parse(PlayerPrefs.GetString("user")), false);
		// The Knight was saved at level 3 with 0 experience and ends at level 4.
		Assert.Equal(4, saved.Team.Champions[0].CurrentJob.Level);
		Assert.Equal(400 - Job.ExperienceForLevel(4), saved.Team.Champions[0].CurrentJob.Experience);
	}

	[Fact]
	public void CreditsScrollToTheirEndThenAskForMain() {
		Play.NewRun(Play.TempFile("credits.prefs"));
		CreditsScroller credits = Scenes.Credits();
		Assert.True(Program.RunUntil(() => Application.loadedLevelName != null, null, 30));
		Assert.Equal("Main", Application.loadedLevelName);
		// By the time Main is asked for, the credits have climbed to at least -3.7 on y.
		Assert.True(credits.transform.position.y >= -3.7f);
	}
}
