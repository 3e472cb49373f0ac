/*
 * Runs a battle on one device. Once the player's data is ready, it builds a computer team that
 * mirrors the player's, puts both teams on one action line and gives the player a timed phase to
 * place their champions. WaitForTurn then drains wait points until the first champion in the
 * sorted line reaches zero, and hands the turn either to the player, with a countdown, or to
 * ComputerTurn. ApplySkillCoroutine resolves each hit, moves the dead to the cemetery, and then
 * either ends the game or starts the next wait. BattleTimer's expiry event is swapped between
 * handlers at each phase.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

/// <summary>
/// The battle against the computer: BattleController's counterpart without the room. The
/// computer plays the enemy team's turns, and every hit is worked out here.
/// </summary>
public class SoloBattleController : MonoBehaviour {

	/// <summary>
	/// Set in Awake and cleared in OnDestroy and Finish. TryHarderAction.OnActionFinished calls
	/// back through it when BattleController.Instance is null.
	/// </summary>
	public static SoloBattleController Instance {
		get;
		private set;
	}

	public Transform PlayerTeamPosition;
	public Transform EnemyTeamPosition;

	public GameObject ChampionPrefab;

	public Text TopText;

	public GameObject SkipTurnButton;

	public GridController Grid;
	/// <summary>
	/// The turn times are in seconds. After a player turn that ran out, TimeForTimedOutTurn
	/// replaces TimeForRegularTurn for that player's next turn.
	/// </summary>
	public int TimeForReordering;
	public int TimeForRegularTurn;
	public int TimeForTimedOutTurn;
	/// <summary>
	/// The pause, in seconds, before the computer acts.
	/// </summary>
	public float TimeForComputerThinking = 1f;

	public TimerController BattleTimer;

	public SoloBattleSceneController SceneController;

	public SkillsController SkillsController;

	private enum BattleState {
		WaitingForPlayers,
		WaitingForPositioning,
		PlayerTurn,
		EnemyTurn,
		Victory,
		Loss
	};

	private BattleState state;

	private Team playerTeam;
	private Team enemyTeam;

	/// <summary>
	/// Holds the living champions of both teams, re-sorted on every tick. The dead move to the
	/// cemetery and stay there until EndGame.
	/// </summary>
	private List<ChampionController> actionLine = new List<ChampionController>();
	private List<ChampionController> cemetery = new List<ChampionController>();

	[HideInInspector]
	public List<ChampionController> playerChampions = new List<ChampionController>();

	[HideInInspector]
	public List<ChampionController> EnemyChampions = new List<ChampionController>();

	/// <summary>
	/// Set by the SkillsController selection event, and it decides which champions each turn can
	/// target.
	/// </summary>
	public BasicSkill CurrentSkill;

	private ChampionController currentChampion;

	/// <summary>
	/// Written only at the end of player turns, so the computer's turns leave it unchanged.
	/// </summary>
	private bool timedOutInLastTurn;

	private void Awake () {
		Instance = this;
	}

	private void OnDestroy () {
		Instance = null;
		SkillsController.OnSkillSelectedEvent -= OnSkillSelectedChanged;
	}

	void Start () {
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		state = BattleState.WaitingForPlayers;
		SkillsController.OnSkillSelectedEvent += OnSkillSelectedChanged;
		// When the player data has not loaded yet, the match waits for the event, and the handler
		// unsubscribes itself so StartMatch runs once.
		if(MatchManager.Instance.Player == null) {
			MatchManager.Instance.OnPlayerReady += OnPlayerDataReady;
		} else {
			StartMatch(MatchManager.Instance.Player.Team);
		}
	}

	private void OnPlayerDataReady(User player) {
		MatchManager.Instance.OnPlayerReady -= OnPlayerDataReady;
		StartMatch(player.Team);
	}

	// The computer's team mirrors the player's: one generated champion for each, levelled up to its level.
	private Team GenerateEnemyTeam() {
		List<Champion> champions = new List<Champion>();
		foreach(Champion playerChampion in playerTeam.Champions) {
			Champion champion = Champion.GenerateChampion();
			// Experience is cleared first, then LevelUpAI repeats until the level reaches the
			// player champion's. Against a level 4 player champion it stops as soon as Level is 4
			// or more.
			champion.CurrentJob.Experience = 0;
			while(champion.CurrentJob.Level < playerChampion.CurrentJob.Level) {
				champion.CurrentJob.LevelUpAI();
			}
			// Copying the preferred position makes the enemy formation mirror the player's.
			champion.PreferredPosition = playerChampion.PreferredPosition;
			champions.Add(champion);
		}
		return new Team(champions);
	}

	private void StartMatch(Team team) {
		playerTeam = team;
		enemyTeam = GenerateEnemyTeam();

		playerTeam.Position = PlayerTeamPosition;
		SpawnChampions(playerTeam, false, playerChampions);
		// Only the player's champions feed the grid, because only they are placed during
		// positioning.
		Grid.UpdateGridState(playerChampions);

		enemyTeam.Position = EnemyTeamPosition;
		SpawnChampions(enemyTeam, true, EnemyChampions);
		foreach(ChampionController champion in EnemyChampions) {
			// The enemies stay inactive while the player places their champions.
			champion.ChangeStatus(ChampionStatus.InactiveTargetable);
		}

		state = BattleState.WaitingForPositioning;
		SceneController.StartingReorder();
		BattleTimer.OnCountdownExpired += OnTimeForReorderingEnded;
		BattleTimer.Count(TimeSpan.FromSeconds(TimeForReordering));

		TopText.text = Lean.LeanLocalization.GetTranslationText("Place your champions");
	}

	private void SpawnChampions(Team team, bool top, ICollection<ChampionController> teamControllers) {
		foreach(Champion champion in team.Champions) {
			GameObject go = GameObject.Instantiate(ChampionPrefab);
			ChampionController controller = go.GetComponent<ChampionController>();
			go.name = champion.Name;
			// Columns and rows are 1.15 units apart, and the bottom team's rows are negated. A
			// preferred position of (2,1) gives (2.3, -1.15) for the player and (2.3, 1.15) for
			// the enemy.
			controller.Initialize(champion, new Vector2(champion.PreferredPosition.X*1.15f,
			                                             champion.PreferredPosition.Y*(top ? 1.15f : -1.15f)), team.Position);
			// Both teams share the single actionLine, which decides the turn order.
			actionLine.Add(controller);
			teamControllers.Add(controller);
		}
	}

	private void OnTimeForReorderingEnded () {
		foreach(ChampionController controller in playerChampions) {
			// Any drag still in progress is stopped when placement time runs out.
			controller.AbortCurrentMovement();
		}
		BattleTimer.OnCountdownExpired -= OnTimeForReorderingEnded;
		StartCoroutine(WaitForTurn());
		Grid.gameObject.SetActive(false);
		// With no current champion, SetStatusForChampions makes every champion InactiveTargetable.
		currentChampion = null;
		SetStatusForChampions();
	}

	private IEnumerator WaitForTurn() {
		yield return new WaitForEndOfFrame ();
		while (true) {
			actionLine.Sort(BattleController.actionLineComparer);
			// Only the first champion after sorting is checked, and it takes the turn once its
			// wait points are zero or below.
			if(actionLine[0].WaitPoints <= 0) {
				currentChampion = actionLine[0];
				this.SkillsController.SetSkillsForChampion(currentChampion);
				if(playerTeam.Champions.Contains(currentChampion.Champion)) {
					this.TopText.text = Lean.LeanLocalization.GetTranslationText("Your turn");
					state = BattleState.PlayerTurn;
					SetStatusForCurrentChampion();
					SkipTurnButton.SetActive (true);
					BattleTimer.OnCountdownExpired += OnCurrentTurnExpired;
					// The countdown is shorter or longer depending on whether the player's
					// previous turn timed out.
					BattleTimer.Count(TimeSpan.FromSeconds(timedOutInLastTurn ? TimeForTimedOutTurn : TimeForRegularTurn));
				} else {
					this.TopText.text = Lean.LeanLocalization.GetTranslationText("Enemy's turn");
					state = BattleState.EnemyTurn;
					SkipTurnButton.SetActive (false);
					StartCoroutine(ComputerTurn());
				}
				break;
			}
			this.TopText.text = string.Empty;
			foreach(ChampionController champion in actionLine) {
				// Each tick subtracts half of each champion's speed. At speed 10, 100 wait points
				// take 20 ticks, each at least 0.033 seconds long.
				champion.WaitPoints -= champion.Speed / 2f;
			}
			SkipTurnButton.SetActive (false);
			yield return new WaitForSeconds(0.033f);
		}
	}

	public void OnSkillSelectedChanged(BasicSkill newSkill) {
		this.CurrentSkill = newSkill;
		// The grid takes input only for skills aimed at an empty tile.
		this.Grid.enabled = this.CurrentSkill.Range == SkillRange.RangeEmptyTile;
	}

	private void SetStatusForCurrentChampion () {
		// Group skills are clicked and all other skills are dragged onto a target.
		currentChampion.ChangeStatus(IsGroupSkill(CurrentSkill) ? ChampionStatus.Clickable : ChampionStatus.Draggable);
	}

	private static bool IsGroupSkill(BasicSkill skill) {
		return skill.Range == SkillRange.RangeAll || skill.Range == SkillRange.RangeAllAllies || skill.Range == SkillRange.RangeAllEnemies;
	}

	private bool HasChampionInFrontRow(List<Champion> team) {
		// The front row is Y == 0, counted among living champions only, so a front row that has
		// died no longer shields the back row.
		return actionLine.Exists(champion => team.Contains(champion.Champion) && champion.Position.Y == 0);
	}

	/// <summary>
	/// The range and melee-row rules of BattleController.SetStatusForChampions, seen from the side
	/// that is acting, whether the player or the computer.
	/// </summary>
	public void SetStatusForChampions() {
		// Choosing the teams by state lets the computer's turn apply the same rules from the enemy
		// side.
		Team myTeam = (state == BattleState.EnemyTurn ? enemyTeam : playerTeam);
		Team otherTeam = (state == BattleState.EnemyTurn ? playerTeam : enemyTeam);
		foreach (ChampionController controller in actionLine) {
			if(controller.Equals(currentChampion)) {
				continue;
			}
			// Until the current champion is being clicked or dragged, every other champion is
			// shown as neutral.
			if(currentChampion == null || (currentChampion.State != ChampionStatus.Clickable && currentChampion.State != ChampionStatus.Dragging)) {
				controller.ChangeStatus(ChampionStatus.InactiveTargetable);
				continue;
			}
			bool mine = myTeam.Champions.Contains(controller.Champion);
			bool targetable;
			switch(CurrentSkill.Range) {
			case SkillRange.RangeAll:
				controller.ChangeStatus(ChampionStatus.InactiveTargeted);
				continue;
			case SkillRange.RangeAllAllies:
			case SkillRange.RangeAllEnemies:
				// For RangeAllAllies, mine must be true to be targeted; for RangeAllEnemies, mine
				// must be false. The rest become untargetable.
				controller.ChangeStatus(mine == (CurrentSkill.Range == SkillRange.RangeAllAllies) ? ChampionStatus.InactiveTargeted : ChampionStatus.InactiveUntargetable);
				continue;
			case SkillRange.RangeSingleAlly:
				targetable = mine;
				break;
			case SkillRange.RangeSingleEnemy:
				targetable = !mine;
				break;
			case SkillRange.RangeSingleMelee:
				// A back-row champion cannot strike while a teammate stands in front; while the other
				// side has a front row, only its front row can be struck.
				targetable = !mine && !(currentChampion.Position.Y == 1 && HasChampionInFrontRow(myTeam.Champions))
					&& (controller.Position.Y == 0 || !HasChampionInFrontRow(otherTeam.Champions));
				break;
			default:
				// Self and empty-tile skills leave every other champion untargetable.
				targetable = false;
				break;
			}
			controller.ChangeStatus(targetable ? ChampionStatus.InactiveTargetable : ChampionStatus.InactiveUntargetable);
		}
	}

	/// <summary>
	/// The computer aims as a player would: it takes up the piece, picks one of the champions the
	/// rules leave targetable, marks the splash around it and lets go.
	/// </summary>
	private IEnumerator ComputerTurn() {
		yield return new WaitForSeconds(TimeForComputerThinking);
		// Setting Clickable or Dragging is what makes SetStatusForChampions compute this skill's
		// targets.
		currentChampion.ChangeStatus(IsGroupSkill(CurrentSkill) ? ChampionStatus.Clickable : ChampionStatus.Dragging);
		SetStatusForChampions();
		if(!IsGroupSkill(CurrentSkill)) {
			List<ChampionController> candidates = actionLine.FindAll(champion => champion.State == ChampionStatus.InactiveTargetable);
			// With no legal target, the computer's champion is reset and skips its turn.
			if(candidates.Count == 0) {
				currentChampion.ChangeStatus(ChampionStatus.InactiveTargetable);
				SkipTurn();
				yield break;
			}
			// Random.Range with integers excludes the upper bound, so each candidate is equally
			// likely.
			currentChampion.attackingTarget = candidates[UnityEngine.Random.Range(0, candidates.Count)];
			currentChampion.attackingTarget.ChangeStatus(ChampionStatus.InactiveTargeted);
			currentChampion.SetNeighbouringChampionStatus();
			// attackingTarget is set only for the call to SetNeighbouringChampionStatus and
			// cleared afterwards.
			currentChampion.attackingTarget = null;
		}
		// Targets are collected from the InactiveTargeted status, so a group skill picks up every
		// champion SetStatusForChampions marked.
		List<ChampionController> targets = actionLine.FindAll(champion => champion.State == ChampionStatus.InactiveTargeted);
		currentChampion.ChangeStatus(ChampionStatus.InactiveTargetable);
		// Statuses are reset before the skill runs, so no champion stays highlighted.
		SetStatusForChampions();
		ApplyCurrentSkill(targets, false);
	}

	private void OnCurrentTurnExpired() {
		this.SkillsController.Clear();
		currentChampion.AbortCurrentMovement();
		BattleTimer.OnCountdownExpired -= OnCurrentTurnExpired;
		// A turn that runs out counts as timed out, which shortens or lengthens the player's next
		// countdown.
		OnTurnEnded(true);
	}

	public void SkipTurn () {
		this.SkillsController.Clear();
		currentChampion.SkipTurn();
		BattleTimer.OnCountdownExpired -= OnCurrentTurnExpired;
		// Stopping the timer keeps the countdown from firing after the skip.
		BattleTimer.StopTimer();
		OnTurnEnded (false);
	}

	private void OnTurnEnded (bool playerTimedOut) {
		if(state == BattleState.PlayerTurn) {
			this.timedOutInLastTurn = playerTimedOut;
		}
		// The acting champion goes back to 100 wait points and waits again like everyone else.
		currentChampion.WaitPoints = 100f;
		currentChampion.ChangeStatus(ChampionStatus.InactiveTargetable);
		SetStatusForChampions();
		StartCoroutine (WaitForTurn());
	}

	/// <summary>
	/// The player's hit waits for the job's action when it applies; the computer's uses a random
	/// modifier in place of the taps.
	/// </summary>
	public void ApplyCurrentSkill(List<ChampionController> targets, bool isPlayer) {
		// The turn countdown is removed first, so it cannot end the turn while the skill is
		// resolving.
		BattleTimer.OnCountdownExpired -= OnCurrentTurnExpired;
		BattleTimer.StopTimer ();
		this.SkillsController.Clear();
		SkipTurnButton.SetActive(false);

		ActionSkill action = currentChampion.Champion.CurrentJob.Action;
		float modifier = 1f;
		if (action != null && action.MeetsRequirements(this.CurrentSkill)) {
			if (isPlayer) {
				// For the player, the same BattleTimer then runs a 3.5 second action window, and
				// when it ends action.OnActionFinished calls ApplyCurrentSkill(action).
				action.Targets = targets;
				BattleTimer.OnCountdownExpired += action.OnActionFinished;
				SceneController.StartAction(action);
				BattleTimer.Count (TimeSpan.FromSeconds (3.5));
				return;
			}
			// For example, with TryHarderAction 12 random taps give a modifier of 1.12.
			modifier = action.GetRandomDamageModifier();
		}
		StartCoroutine(ApplySkillCoroutine(currentChampion, targets, modifier));
	}

	public void ApplyCurrentSkill(ActionSkill action) {
		// The handler is removed so a later countdown does not apply the action again.
		BattleTimer.OnCountdownExpired -= action.OnActionFinished;
		this.SceneController.StopAction (action);
		StartCoroutine(ApplySkillCoroutine(currentChampion, action.Targets, action.GetDamageModifier()));
	}

	/// <summary>
	/// Works the hit out, shows it, then applies the skill's and the reactions' after-effects and
	/// moves the dead to the cemetery.
	/// </summary>
	private IEnumerator ApplySkillCoroutine(ChampionController source, List<ChampionController> targets, float modifier) {
		// The skill is captured before the yields, so a change to CurrentSkill during the
		// animations does not affect this hit.
		BasicSkill usedSkill = CurrentSkill;
		// Results are worked out before the animation, which only shows them.
		Dictionary<ChampionController, AttackResult> results = usedSkill.Hit(source, targets, modifier);
		Debug.Log(source.Champion.Name + " used " + usedSkill.GetName() + " with modifier " + modifier);

		yield return StartCoroutine(SceneController.ApplySkill(usedSkill, source, targets));

		foreach(KeyValuePair<ChampionController, AttackResult> result in results) {
			// An evaded target gets neither the skill's after-effect nor a reaction.
			if(result.Value == AttackResult.Evaded) {
				continue;
			}
			ChampionController target = result.Key;
			string afterEffect = usedSkill.GetAfterEffect();
			if(afterEffect != null) {
				yield return StartCoroutine(ApplyAfterEffect(afterEffect, usedSkill, target));
			}
			ReactionSkill reaction = target.Champion.CurrentJob.Reaction;
			// A reaction fires only if the target survived the hit.
			if(reaction != null && reaction.MeetsRequirements(usedSkill) && target.Hp > 0) {
				string reactionAfterEffect = reaction.GetAfterEffect(target);
				if(reactionAfterEffect != null) {
					yield return StartCoroutine(ApplyReactionAfterEffect(reactionAfterEffect, reaction, source));
				}
			}
		}

		int championsKilled = 0;
		// Iterating over a copy allows removal from actionLine inside the loop.
		foreach(ChampionController champion in actionLine.ToArray()) {
			if(champion.Hp <= 0) {
				actionLine.Remove(champion);
				cemetery.Add(champion);
				championsKilled++;
			}
		}
		// The multi-kill achievement needs more than one death from a single skill.
		if(championsKilled > 1) {
			GooglePlayConstants.UnlockAchievement(GooglePlayConstants.ACH_MULTI_KILL);
		}

		if(this.IsBattleOver()) {
			// EndGame is invoked by name after 2 seconds.
			this.Invoke("EndGame", 2);
		} else {
			OnTurnEnded(false);
		}
	}

	// Cash is gained when stealing from the computer and lost when it steals, never below zero.
	private IEnumerator ApplyAfterEffect(string afterEffect, BasicSkill usedSkill, ChampionController target) {
		switch(usedSkill.GetName()) {
		case "Mug":
		case "Quick hands":
			int cashEarned = int.Parse(afterEffect);
			// Stealing 50 from an enemy adds 50. When the computer steals 50 from a player with 30
			// cash, 30 - 50 = -20, which the next line raises to 0.
			MatchManager.Instance.Player.Cash += cashEarned*(EnemyChampions.Contains(target) ? 1 : -1);
			MatchManager.Instance.Player.Cash = Mathf.Max (MatchManager.Instance.Player.Cash, 0);
			yield return StartCoroutine(SceneController.ApplyAfterEffectSkill(usedSkill, target, afterEffect));
			break;
		}
	}

	private IEnumerator ApplyReactionAfterEffect(string afterEffect, ReactionSkill usedSkill, ChampionController attacker) {
		switch(usedSkill.GetName()) {
		case "Damage back":
			attacker.TakeDamage(int.Parse(afterEffect));
			// The postponed reaction is recorded on the attacker for SceneController to show with
			// the after-effect.
			attacker.postponedAttack = AttackResult.Reaction;
			attacker.postponedReaction = usedSkill;
			SceneController.LastPerformedAttack = AttackResult.Default;
			yield return StartCoroutine(SceneController.ApplyReactionAfterEffectSkill(usedSkill, attacker, afterEffect));
			break;
		}
	}

	private bool IsBattleOver () {
		bool enemyHasChampions = actionLine.Exists(champion => enemyTeam.Champions.Contains(champion.Champion));
		bool selfHasChampions = actionLine.Exists(champion => playerTeam.Champions.Contains(champion.Champion));
		// Loss is checked first, so if both sides are emptied at once the battle counts as lost.
		if (!selfHasChampions) {
			this.state = BattleState.Loss;
			return true;
		}
		if(!enemyHasChampions) {
			this.state = BattleState.Victory;
			return true;
		}
		return false;
	}

	// A win gives 400 experience and a loss 100, as in a two-device battle.
	private void EndGame () {
		Debug.Log("End game. State = " + state);
		// Every champion, living or dead, is removed from the scene before the lists are cleared.
		foreach(ChampionController champion in actionLine) {
			champion.RemoveFromBattle();
		}
		foreach(ChampionController champion in cemetery) {
			champion.RemoveFromBattle();
		}
		actionLine.Clear();
		cemetery.Clear();
		BattleTimer.OnCountdownExpired -= OnCurrentTurnExpired;
		BattleTimer.StopTimer();
		this.SkillsController.Clear ();
		SkipTurnButton.SetActive (false);

		bool victory = state == BattleState.Victory;
		if(victory) {
			GooglePlayConstants.UnlockAchievement(GooglePlayConstants.ACH_BATTLE_STARTED);
		}
		// GainExperience returns only the champions that levelled up, which ShowBattleEnd
		// receives.
		Dictionary<Champion, int> experiencesObtained = playerTeam.GainExperience(victory ? 400 : 100);
		SceneController.ShowBattleEnd (victory, experiencesObtained);
	}

	/// <summary>
	/// Saves the team, stores the result as 1 for a win and 0 for a loss, reports the solo
	/// victories and asks for the Reward scene.
	/// </summary>
	public void Finish () {
		Instance = null;
		MatchManager.Instance.SaveUserTeam ();
		if (state == BattleState.Victory) {
			// The solo victory count is kept in PlayerPrefs and reported with each win.
			int soloVictories = PlayerPrefs.GetInt("soloVictories") + 1;
			PlayerPrefs.SetInt("soloVictories", soloVictories);
			GooglePlayConstants.RankingSoloVictories(soloVictories);
		}
		// The Reward scene reads "result" from PlayerPrefs, which Save writes out before the scene
		// loads.
		PlayerPrefs.SetInt ("result", state == BattleState.Victory ? 1 : 0);
		PlayerPrefs.Save ();
		Application.LoadLevel ("Reward");
	}
}
