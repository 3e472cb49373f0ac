/*
 * Runs xUnit checks on the game's battle rules and model types, some against a live solo battle
 * scene and some on bare objects parsed from JSON. Board starts a new run from generated prefs,
 * opens the battle scene and waits until the enemy pieces exist. The tests then call skills,
 * status updates and simulated mouse input directly. The tests share static state
 * (SoloBattleController.Instance, MatchManager.Instance, Social.Achievements and the Input
 * fields), so a test that changes it resets it before or after use.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;
using Xunit;

/// <summary>A solo battle scene held in its placement phase: the pieces stand on the board; the computer's mirror the player's cells.</summary>
public class Board {
	/// <summary>
	/// These hold the controller's own lists, not copies, so changes the battle makes to them show
	/// through here.
	/// </summary>
	public readonly List<ChampionController> Mine, Theirs;

	/// <summary>
	/// placementSeconds sets Scenes.TimeForReordering before Scenes.Battle; 1000 keeps the board in
	/// placement for the whole test, while 1 lets the fight begin almost at once.
	/// </summary>
	public Board(int placementSeconds, params string[] champions) {
		Play.NewRun(Play.Prefs(champions));
		Scenes.TimeForReordering = placementSeconds;
		Scenes.Battle(true);
		// Fails the test unless enemy pieces appear within the limit of 5 passed to RunUntil; one
		// more frame then runs before the lists are read.
		Assert.True(Program.RunUntil(() => SoloBattleController.Instance.EnemyChampions.Count > 0, null, 5));
		Engine.Frame();
		Mine = SoloBattleController.Instance.playerChampions;
		Theirs = SoloBattleController.Instance.EnemyChampions;
	}

	/// <summary>
	/// List.Find returns null when no piece stands on that cell.
	/// </summary>
	public static ChampionController At(List<ChampionController> side, int x, int y) {
		return side.Find(piece => piece.Position.Equals(new Position(x, y)));
	}
}

public class SkillRuleTests {
	[Fact]
	public void SkillsDamageBySourceStatsAndModifierWithTheirAfterEffects() {
		// If Strength is 5, the expected damage is 5 * 3 * 1.5 = 22.5, which Mathf.RoundToInt
		// rounds to 22.
		Board board = new Board(1000, Play.Champion("Knight", 1, "0,0", strength: 5), Play.Champion("Brawler", 1, "1,0"));
		ChampionController source = board.Mine[0], target = board.Theirs[0];
		int hp = target.Hp;
		Dictionary<ChampionController, AttackResult> results = new HitBasicSkill().Hit(source, new List<ChampionController> { target }, 1.5f);
		Assert.Equal(AttackResult.Default, results[target]);
		Assert.Equal(hp - Mathf.RoundToInt(source.Strength * 3 * 1.5f), target.Hp);

		// The computer mirrors both player pieces, so Theirs has a second piece to test against.
		ChampionController other = board.Theirs[1];
		float speed = other.Speed;
		// Shield bash must leave the target at exactly 90% of its speed.
		Assert.Equal(AttackResult.Default, new ShieldBashBasicSkill().Hit(source, new List<ChampionController> { other }, 1f)[other]);
		Assert.Equal(speed * 0.9f, other.Speed);
		// Double hit and double shot hit one target twice, yet the result map keeps a single entry
		// for it.
		Assert.Single(new DoubleHitBasicSkill().Hit(source, new List<ChampionController> { other }, 1f));
		Assert.Single(new DoubleShotBasicSkill().Hit(source, new List<ChampionController> { other }, 1f));

		Assert.Null(new HitBasicSkill().GetAfterEffect());
		// The after-effects are random, so 50 draws are checked against the inclusive ranges 7–15
		// and 15–25.
		for (int i = 0; i < 50; i++) {
			Assert.InRange(int.Parse(new MugBasicSkill().GetAfterEffect()), 7, 15);
			Assert.InRange(int.Parse(new QuickHandsBasicSkill().GetAfterEffect()), 15, 25);
		}
	}

	[Fact]
	public void SplashMarksTheTargetsRowNeighboursAndColumn() {
		Board board = new Board(1000, Play.Champion("Wizard", 1, "0,0"), Play.Champion("Wizard", 1, "1,0"), Play.Champion("Wizard", 1, "2,0"),
			Play.Champion("Wizard", 1, "3,0"), Play.Champion("Wizard", 1, "1,1"));
		// The skill is set on the controller before SetNeighbouringChampionStatus runs, since the
		// test expects that call to use it.
		SoloBattleController.Instance.CurrentSkill = new MeteorBasicSkill();
		ChampionController source = board.Mine[0];
		source.attackingTarget = Board.At(board.Theirs, 1, 0);
		source.SetNeighbouringChampionStatus();
		// With the meteor aimed at (1,0), its row neighbours (0,0) and (2,0) and the cell (1,1) in
		// its column become targeted, while (3,0), two cells away, only stays targetable.
		Assert.Equal(ChampionStatus.InactiveTargeted, Board.At(board.Theirs, 0, 0).State);
		Assert.Equal(ChampionStatus.InactiveTargeted, Board.At(board.Theirs, 2, 0).State);
		Assert.Equal(ChampionStatus.InactiveTargeted, Board.At(board.Theirs, 1, 1).State);
		Assert.Equal(ChampionStatus.InactiveTargetable, Board.At(board.Theirs, 3, 0).State);
		Assert.False(new HitBasicSkill().IsMultipleTargetSkill());
	}

	[Fact]
	public void TheFastestActsFirstAndTargetsFollowRangeAndMeleeRows() {
		// Speed 60 against 1 makes Front act first, and the 1-second placement lets the turn
		// begin.
		Board board = new Board(1, Play.Champion("Knight", 1, "0,0", speed: 60, name: "Front"), Play.Champion("Knight", 1, "1,0", speed: 1),
			Play.Champion("Knight", 1, "2,1", speed: 1));
		ChampionController front = Board.At(board.Mine, 0, 0);
		// The wait ends either when Front becomes draggable or when any enemy piece starts fading,
		// for at most 10.
		Assert.True(Program.RunUntil(() => front.State == ChampionStatus.Draggable || board.Theirs.Exists(p => p.State == ChampionStatus.Fading), null, 10));
		// Pressing the button over Front's chip turns it into a drag and sets the targeting states
		// of every piece.
		Input.mousePosition = front.Chip.transform.position;
		Input.mouseHeld[0] = true;
		Engine.Frame();
		Assert.Equal(ChampionStatus.Dragging, front.State);
		Assert.Equal(ChampionStatus.InactiveTargetable, Board.At(board.Theirs, 0, 0).State);
		Assert.Equal(ChampionStatus.InactiveUntargetable, Board.At(board.Theirs, 2, 1).State);
		Assert.Equal(ChampionStatus.InactiveUntargetable, Board.At(board.Mine, 1, 0).State);
		// Hovering over a targetable enemy's chip marks it targeted.
		Input.mousePosition = Board.At(board.Theirs, 0, 0).Chip.transform.position;
		Engine.Frame();
		Assert.Equal(ChampionStatus.InactiveTargeted, Board.At(board.Theirs, 0, 0).State);
		// Moving the pointer onto a new collider far from the enemy puts that enemy back to merely
		// targetable.
		Input.mousePosition = new GameObject("Wall", typeof(BoxCollider)).transform.position = new Vector3(20, 20, 0);
		Engine.Frame();
		Assert.Equal(ChampionStatus.InactiveTargetable, Board.At(board.Theirs, 0, 0).State);

		// After moving Front to (0,1), recomputing the statuses leaves every enemy out of reach of
		// its current skill.
		front.Position = new Position(0, 1);
		SoloBattleController.Instance.SetStatusForChampions();
		Assert.True(board.Theirs.TrueForAll(p => p.State == ChampionStatus.InactiveUntargetable));

		// The ranged ice skill reaches every enemy but makes the player's own piece at (2,1)
		// untargetable.
		SoloBattleController.Instance.CurrentSkill = new IceBasicSkill();
		SoloBattleController.Instance.SetStatusForChampions();
		Assert.True(board.Theirs.TrueForAll(p => p.State == ChampionStatus.InactiveTargetable));
		Assert.Equal(ChampionStatus.InactiveUntargetable, Board.At(board.Mine, 2, 1).State);
		// The button is released so that the static held state does not carry into later tests.
		Input.mouseHeld[0] = false;
	}

	[Fact]
	public void EvasionOnlyAgainstRangedSingleEnemySkills() {
		// The champion is parsed straight from JSON with no scene, as in ModelRuleTests.Load.
		Job thief = new Champion(JSONNode.Parse(Play.Champion("Thief", 1, "0,0")), false).CurrentJob;
		int evadedMelee = 0, evadedRanged = 0;
		for (int i = 0; i < 2000; i++) {
			if (thief.Evaded(new HitBasicSkill())) evadedMelee++;
			if (thief.Evaded(new IceBasicSkill())) evadedRanged++;
		}
		Assert.Equal(0, evadedMelee);
		// Out of 2000 tries, 120 to 280 evasions means a rate between 6% and 14%.
		Assert.InRange(evadedRanged, 120, 280);
	}

	[Fact]
	public void ReactionsAnswerMeleeHits() {
		Board board = new Board(1000, Play.Champion("Knight", 5, "0,0"), Play.Champion("Thief", 11, "1,0"));
		ChampionController source = board.Theirs[0], knight = Board.At(board.Mine, 0, 0), thief = Board.At(board.Mine, 1, 0);
		// damage is the unreduced hit at modifier 1, round(Strength * 3).
		int knightHp = knight.Hp, thiefHp = thief.Hp, damage = Mathf.RoundToInt(source.Strength * 3);

		Assert.Equal(AttackResult.Reaction, new HitBasicSkill().Hit(source, new List<ChampionController> { knight }, 1f)[knight]);
		// The knight's reaction halves the hit, gives no after-effect and does not answer the
		// ranged ice skill.
		Assert.Equal(knightHp - Mathf.RoundToInt(damage * 0.5f), knight.Hp);
		Assert.Null(knight.Champion.CurrentJob.Reaction.GetAfterEffect(knight));
		Assert.False(knight.Champion.CurrentJob.Reaction.MeetsRequirements(new IceBasicSkill()));

		Assert.Equal(AttackResult.Reaction, new HitBasicSkill().Hit(source, new List<ChampionController> { thief }, 1f)[thief]);
		// The thief takes the full hit, and its reaction reports round(thief Strength * 1.5) as
		// text.
		Assert.Equal(thiefHp - damage, thief.Hp);
		Assert.Equal(Mathf.RoundToInt(thief.Strength * 1.5f).ToString(), thief.Champion.CurrentJob.Reaction.GetAfterEffect(thief));
	}
}

public class ModelRuleTests {
	private static Champion Load(string json) {
		return new Champion(JSONNode.Parse(json), false);
	}

	[Fact]
	public void ExperienceCurveAndLevelCap() {
		Assert.Equal(181, Job.ExperienceForLevel(2));
		Assert.Equal(271, Job.ExperienceForLevel(3));
		Job job = Load(Play.Champion("Wizard", 19, "0,0")).CurrentJob;
		// AddExperience returns the number of levels gained: a level-19 wizard rises only one
		// level to MAX_LEVEL however much it gets, and after that gains nothing.
		Assert.Equal(1, job.AddExperience(1000000));
		Assert.Equal(Job.MAX_LEVEL, job.Level);
		Assert.Equal(0, job.AddExperience(1000));
	}

	[Fact]
	public void OnlyThePlayersLevelUpsEarnAchievements() {
		// Achievements is a shared static map, so it is emptied first and the count of 1 comes
		// only from this test.
		Social.Achievements.Clear();
		Job ai = Load(Play.Champion("Brawler", 6, "0,0")).CurrentJob;
		ai.LevelUpAI();
		Assert.Equal(7, ai.Level);
		Assert.Empty(Social.Achievements);
		Job player = Load(Play.Champion("Brawler", 6, "0,0")).CurrentJob;
		player.AddExperience(player.ExperienceForNextLevel());
		Assert.Equal(1, Social.Achievements[GooglePlayConstants.ACH_UNLOCKING_THE_SYSTEM]);
	}

	[Fact]
	public void SavedAndNetworkDataReadBackTheSameChampion() {
		// Saved data must read back unchanged both when fromNetwork is false and when it is true,
		// including the exact float speed 4.9.
		Champion brawler = Load(Play.Champion("Brawler", 14, "3,1", strength: 5, speed: 4.9f));
		foreach (bool fromNetwork in new[] { false, true }) {
			Champion copy = new Champion(JSONNode.Parse(brawler.ToSavedData().ToString()), fromNetwork);
			Assert.Equal(brawler.Id, copy.Id);
			Assert.Equal(brawler.Strength, copy.Strength);
			Assert.Equal(brawler.Speed, copy.Speed);
			Assert.Equal(brawler.Hp, copy.Hp);
			Assert.Equal(new Position(3, 1), copy.PreferredPosition);
			Assert.True(copy.CurrentJob.Basic is ThrowStoneBasicSkill);
			Assert.True(copy.CurrentJob.Action is TryHarderAction);
		}
		Champion thief = Load(Play.Champion("Thief", 11, "0,0"));
		Assert.True(new Champion(JSONNode.Parse(thief.ToSavedData().ToString()), true).CurrentJob.Reaction is DamageBackReaction);
		// A job name the loader does not accept makes it throw ArgumentException.
		Assert.Throws<ArgumentException>(() => Load(Play.Champion("Bard", 1, "0,0")));
	}

	[Fact]
	public void TheOpponentsTeamMessageBecomesTheEnemy() {
		Play.NewRun(Play.TempFile("message.prefs"));
		User player = MatchManager.Instance.Player;
		User received = null;
		MatchManager.Instance.OnEnemyReady += enemy => received = enemy;
		// The player's own saved data, sent as a team message, stands in as the opponent; the
		// event's user must be the same object stored as Enemy, with its champions in the same
		// order.
		MessageManager.Instance.OnMessageReceived("{\"type\":\"team\",\"user\":" + player.ToSavedData().ToString() + "}");
		Assert.Same(received, MatchManager.Instance.Enemy);
		Assert.Equal(player.Team.Champions.ConvertAll(c => c.Id), received.Team.Champions.ConvertAll(c => c.Id));
	}

	[Fact]
	public void TheBountyIsTheDaysAndPaysByJob() {
		BountyController first = new BountyController(), second = new BountyController();
		// Two controllers built one after the other must agree on the wanted champion and the
		// reward.
		Assert.Equal(first.Wanted.Name, second.Wanted.Name);
		Assert.Equal(first.Reward, second.Reward);
		// A thief pays 50 to 70, and any other job 40 to 60.
		int low = first.Wanted.CurrentJob is ThiefJob ? 50 : 40;
		Assert.InRange(first.Reward, low, low + 20);
	}

	[Fact]
	public void TryHarderAddsAPercentATapUpToTwentyFive() {
		TryHarderAction action = new TryHarderAction();
		action.NumHits = 10;
		// Each tap adds 1%: 10 taps give 1.10, and 40 taps are capped at 1.25.
		Assert.Equal(1.10f, action.GetDamageModifier());
		action.NumHits = 40;
		Assert.Equal(1.25f, action.GetDamageModifier());
		for (int i = 0; i < 20; i++) Assert.InRange(action.GetRandomDamageModifier(), 1f, 1.25f);
		Assert.True(action.MeetsRequirements(new ThrowStoneBasicSkill()));
		Assert.False(action.MeetsRequirements(new IceBasicSkill()));
	}

	[Fact]
	public void EscapeLeavesTheCreditsAtOnce() {
		Play.NewRun(Play.TempFile("credits.prefs"));
		Scenes.Credits();
		// One frame loads the credits before Escape is pressed in the next frame.
		Engine.Frame();
		Input.keysDown.Add(KeyCode.Escape);
		Engine.Frame();
		Assert.Equal("Main", Application.loadedLevelName);
	}
}
