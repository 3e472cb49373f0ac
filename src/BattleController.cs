/*
 * Runs one networked battle between the local player's team and a remote enemy team, from waiting
 * for both teams' data to the result screen. Start subscribes to MatchManager events, and
 * StartMatch runs once both teams exist: it spawns champions and opens a timed reordering phase.
 * After that, the WaitForTurn coroutine drains each champion's wait points to choose who acts
 * next. Local skills go out through MessageManager. Attacks received from the opponent are
 * computed here and sent back, and results for local attacks are applied in
 * UpdateAfterAttackCoroutine. The actionLine and cemetery lists hold living and dead champions,
 * and IsBattleOver reads them to route the battle into EndGame and Finish.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using UnityEngine.Analytics;

public class BattleController : MonoBehaviour {

	/// <summary>
	/// Static handle on the live controller; Awake sets it, and OnDestroy and Finish clear it to
	/// null.
	/// </summary>
	public static BattleController Instance {
		get;
		private set;
	}

	public Transform PlayerTeamPosition;
	public Transform EnemyTeamPosition;

	public GameObject ChampionPrefab;

	public Text TopText;

	public GameObject SkipTurnButton;

	private DateTime timeStartBattle;

	public GridController Grid;
	/// <summary>
	/// Durations in seconds, turned into TimeSpans for BattleTimer: the reordering phase, a normal
	/// player turn, and a player turn that follows a timed-out one.
	/// </summary>
	public int TimeForReordering;
	public int TimeForRegularTurn;
	public int TimeForTimedOutTurn;

	public TimerController BattleTimer;

	public BattleSceneController SceneController;

	public SkillsController SkillsController;

	private enum BattleState {
		WaitingForPlayers,
		WaitingForPositioning,
		PlayerTurn,
		EnemyTurn,
		Victory,
		VictoryByForfeit,
		Loss,
		NoContest
	};

	private BattleState _state;

	/// <summary>
	/// Setting WaitingForPositioning calls SceneController.StartingReorder before the value is
	/// stored, so the scene reacts to the reordering phase when the state is assigned.
	/// </summary>
	private BattleState state {
		get {
			return _state;
		}
		set {
			if (value == BattleState.WaitingForPositioning) {
				SceneController.StartingReorder();
			}
			_state = value;
		}
	}
	
	private Team playerTeam;
	private Team enemyTeam;

	/// <summary>
	/// Living champions of both teams, sorted by wait points whenever WaitForTurn runs; index 0 is
	/// the next to act.
	/// </summary>
	private List<ChampionController> actionLine = new List<ChampionController>();
	/// <summary>
	/// Dead champions moved out of actionLine; they can still be hit, and one whose Hp comes back
	/// above zero returns to actionLine.
	/// </summary>
	private List<ChampionController> cemetery = new List<ChampionController>();

	/// <summary>
	/// Filled once by SpawnChampions; deaths move controllers between actionLine and cemetery but
	/// never remove them from this list or EnemyChampions.
	/// </summary>
	[HideInInspector]
	public List<ChampionController> playerChampions = new List<ChampionController>();

	[HideInInspector]
	public List<ChampionController> EnemyChampions = new List<ChampionController>();

	public BasicSkill CurrentSkill;

	private ChampionController currentChampion;

	/// <summary>
	/// Set by OnTurnEnded and read when the next local turn starts, to choose between
	/// TimeForTimedOutTurn and TimeForRegularTurn.
	/// </summary>
	private bool timedOutInLastTurn;
	/// <summary>
	/// Becomes true when the first enemy turn starts; a kill made before then unlocks an
	/// achievement in UpdateAfterAttackCoroutine.
	/// </summary>
	private bool hasEnemyPlayed;

	private Coroutine WaitEnemyOrTimeOutCoroutine;
	
	/// <summary>
	/// Sorts by fewest wait points first. On a tie it compares Champion.Id, so the order depends
	/// only on champion data and not on the order in which controllers were added to the list.
	/// </summary>
	internal static readonly Comparison<ChampionController> actionLineComparer = delegate( ChampionController p1, ChampionController p2) {
		int compareByWaitPoints = p1.WaitPoints.CompareTo( p2.WaitPoints);
		if(compareByWaitPoints == 0) {
			return p1.Champion.Id.CompareTo(p2.Champion.Id);
		}
		return compareByWaitPoints;
	};

	/// <summary>
	/// If an earlier instance still exists, it is destroyed before this one takes the static slot.
	/// </summary>
	private void Awake () {
		if (Instance != null) {
			Debug.LogWarning ("Battle controller is not null, this is bad!");
			Destroy (Instance);
		}
		Instance = this;
	}

	private void OnDestroy () {
		Debug.Log("BattleController destroyed");
		Instance = null;
		// Undoes the subscriptions made in Start and while waiting for players, so the long-lived
		// MatchManager keeps no handlers on a destroyed controller.
		SkillsController.OnSkillSelectedEvent -= OnSkillSelectedChanged;
		MatchManager.Instance.OnEnemyReady -= OnEnemyDataReady;
		MatchManager.Instance.OnPlayerReady -= OnPlayerDataReady;
	}
	
	/// <summary>
	/// Polls for both users with a doubling delay of 1, 2, 4 and 8 seconds. It leaves after the
	/// 8-second wait because 8 &gt; 5, so it gives up after about 15 seconds in total. StartMatch
	/// stops it early once both teams are known.
	/// </summary>
	private IEnumerator WaitEnemyOrTimeOut () {
		float waitCount = 1;
		while(MatchManager.Instance.Enemy == null || MatchManager.Instance.Player == null ) {
			Debug.Log("Waiting for player. Retrying after " + waitCount + " seconds");
			yield return new WaitForSeconds(waitCount);
			if(waitCount > 5) {
				break;
			}
			waitCount*=2;
		}

		// Reached either when both users exist or when the wait ran out. Only the second case ends
		// the battle as NoContest.
		if(MatchManager.Instance.Enemy == null || MatchManager.Instance.Player == null ) {
			state = BattleState.NoContest;
			this.Finish();
		}
	}

	void Start () {
		// Keeps the screen awake for the whole battle.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		state = BattleState.WaitingForPlayers;
		
		
		// Each team is read now if already known; otherwise a ready event supplies it later, and
		// whichever handler completes the pair calls StartMatch.
		if(MatchManager.Instance.Enemy == null) {
			MatchManager.Instance.OnEnemyReady += OnEnemyDataReady;
		} else {
			enemyTeam = MatchManager.Instance.Enemy.Team;
		}

		if(MatchManager.Instance.Player == null) {
			MatchManager.Instance.OnPlayerReady += OnPlayerDataReady;
		} else {
			// The local team is announced to the opponent as soon as it is known, whether here or
			// in OnPlayerDataReady.
			MessageManager.Instance.SendTeamMessage(MatchManager.Instance.Player);
			playerTeam = MatchManager.Instance.Player.Team;
		}
		
		if(enemyTeam != null && playerTeam != null) {
			StartMatch();
		} else {
			WaitEnemyOrTimeOutCoroutine = StartCoroutine(WaitEnemyOrTimeOut());
		}

		// These subscriptions stay active until EndGame or Finish removes them.
		MatchManager.Instance.OnEnemyDisconnected += OnEnemyDisconnected;
		MatchManager.Instance.OnDisconnected += OnDisconnected;
		SkillsController.OnSkillSelectedEvent += OnSkillSelectedChanged;
		hasEnemyPlayed = false;
	}

	private void OnPlayerDataReady(User player) {
		playerTeam = player.Team;
		// Unsubscribes before starting the match, so a repeated ready event cannot spawn the team
		// twice.
		MatchManager.Instance.OnPlayerReady -= OnPlayerDataReady;
		MessageManager.Instance.SendTeamMessage(player);
		if(enemyTeam != null) {
			StartMatch();
		}
	}
	
	private void OnEnemyDataReady(User enemy) {
		// A null enemy means the opponent could not be loaded, so the battle ends immediately as
		// NoContest.
		if(enemy == null) {
			state = BattleState.NoContest;
			this.Finish();
		} else {
			enemyTeam = enemy.Team;
			MatchManager.Instance.OnEnemyReady -= OnEnemyDataReady;
			if(playerTeam != null) {
				StartMatch();
			}
		}
	}

	public void StartMatch() {

		// Stops the retry loop so it cannot declare NoContest after the match has begun.
		if(WaitEnemyOrTimeOutCoroutine != null) {
			StopCoroutine(WaitEnemyOrTimeOutCoroutine);
		}

		this.timeStartBattle = System.DateTime.Now;
		playerTeam.Position = this.PlayerTeamPosition;
		SpawnChampions(playerTeam, false, playerChampions);
		// Only the player's champions are given to the grid, since only they are reordered
		// locally.
		Grid.UpdateGridState(playerChampions);
		
		enemyTeam.Position = this.EnemyTeamPosition;
		SpawnChampions(enemyTeam, true, EnemyChampions);
		// Enemy champions start as inactive but targetable.
		foreach(ChampionController champion in EnemyChampions) {
			champion.ChangeStatus(ChampionStatus.InactiveTargetable);
		}

		// Level averages for analytics divide the summed job levels by a fixed 5. For example,
		// player levels 1, 2, 3, 4 and 5 sum to 15, giving 3.0, which is logged as 300 in the x100
		// event.
		float avgLevelForPlayer = 0;
		float avgLevelForEnemy = 0;
		bool allBasicJobs = true;

		foreach(ChampionController controller in playerChampions) {
			avgLevelForPlayer += controller.Champion.CurrentJob.Level;
			if(!controller.Champion.CurrentJob.IsBasic()) {
				allBasicJobs = false;
			}
		}
		foreach(ChampionController controller in EnemyChampions) {
			avgLevelForEnemy += controller.Champion.CurrentJob.Level;
		}

		avgLevelForPlayer /= 5f;
		avgLevelForEnemy /= 5f;

		GoogleAnalyticsV4.instance.LogEvent(new EventHitBuilder()
		                                    .SetEventCategory("Battle").SetEventAction("Battle begin"));
		GoogleAnalyticsV4.instance.LogEvent(new EventHitBuilder()
		                                    .SetEventCategory("Battle").SetEventAction("Average player level (x100)")
		                                    .SetEventValue((int)(avgLevelForPlayer * 100)));
		GoogleAnalyticsV4.instance.LogEvent(new EventHitBuilder()
		                                    .SetEventCategory("Battle").SetEventAction("Average difference from enemy (x100)")
		                                    .SetEventValue((int)((avgLevelForPlayer - avgLevelForEnemy) * 100)));

		Analytics.CustomEvent("battleBegin", new Dictionary<string, object>
		                      {
			{ "avgPlayerLevel", avgLevelForPlayer },
			{ "onlyBasicJobs", allBasicJobs },
			{ "avgDiffFromEnemy", Mathf.Abs( avgLevelForPlayer- avgLevelForEnemy )}
		});
		                      
		Debug.Log("Avg player level: " + avgLevelForPlayer + ", avg enemy level: " + avgLevelForEnemy);
	              
		// This assignment triggers SceneController.StartingReorder through the state setter.
		state = BattleState.WaitingForPositioning;

		// When the reordering countdown expires, OnTimeForReorderingEnded closes the phase and
		// starts the turn loop.
		BattleTimer.OnCountdownExpired += OnTimeForReorderingEnded;
		BattleTimer.Count(TimeSpan.FromSeconds(TimeForReordering));

		TopText.text = Lean.LeanLocalization.GetTranslationText("Place your champions");
	}

	/// <summary>
	/// Ends the reordering phase: it cancels any drag still in progress, stops listening to the
	/// timer, and starts WaitForTurn on the next frame.
	/// </summary>
	private void OnTimeForReorderingEnded () {
		foreach(ChampionController controller in playerChampions) {
			controller.AbortCurrentMovement();
		}
		BattleTimer.OnCountdownExpired -= OnTimeForReorderingEnded;
		StartCoroutine(WaitForTurn());
		Grid.gameObject.SetActive(false);
		// With no current champion, SetStatusForChampions takes its fallback branch and marks
		// every champion InactiveTargetable.
		currentChampion = null;
		SetStatusForChampions();
	}

	/// <summary>
	/// An enemy leaving before both teams are ready ends the battle as NoContest. Later, unless the
	/// battle is already decided, it counts as a win by forfeit and goes through EndGame, which
	/// grants experience.
	/// </summary>
	public void OnEnemyDisconnected() {
		if(this.state == BattleState.WaitingForPlayers) {
			this.state = BattleState.NoContest;
			Finish();
		} else if(state != BattleState.Loss && state != BattleState.Victory){
			this.state = BattleState.VictoryByForfeit;
			GoogleAnalyticsV4.instance.LogEvent(new EventHitBuilder()
			                                    .SetEventCategory("Battle"));
			EndGame();
		}
	}

	/// <summary>
	/// A local disconnect during the battle is recorded as a Loss and goes straight to Finish, so
	/// the experience handout in EndGame is not reached. A battle already won or lost is left
	/// unchanged.
	/// </summary>
	public void OnDisconnected() {
		if(this.state == BattleState.WaitingForPlayers) {
			this.state = BattleState.NoContest;
			Finish();
		} else if(state != BattleState.Loss && state != BattleState.Victory && state != BattleState.VictoryByForfeit) {
			GoogleAnalyticsV4.instance.LogEvent(new EventHitBuilder()
			                                    .SetEventCategory("Battle").SetEventAction("Disconnected"));
			this.state = BattleState.Loss;
			Finish();
		}
	}

	private void OnApplicationPause(bool isPaused) {
		Debug.Log("Application paused: " + isPaused);
		// Pausing the app or losing focus is treated the same as a network disconnect.
		if(isPaused) {
			OnDisconnected();
		}
	}

	private void OnApplicationFocus(bool isFocused) {
		Debug.Log("Application focus: " + isFocused);
		if(!isFocused) {
			OnDisconnected();
		}
	}

	/// <summary>
	/// Creates one controller per champion and adds it to both actionLine and the given side list.
	/// The preferred grid position is scaled by 1.15, and Y is mirrored by side: preferred (2, 1)
	/// becomes (2.3, 1.15) for the top/enemy team and (2.3, -1.15) for the player.
	/// </summary>
	private void SpawnChampions(Team team, bool top, ICollection<ChampionController> teamControllers) {
		foreach(Champion champion in team.Champions) {
			GameObject go = GameObject.Instantiate(ChampionPrefab);
			ChampionController controller = go.GetComponent<ChampionController>();
			go.name = champion.Name;
			controller.Initialize(champion, new Vector2(champion.PreferredPosition.X*1.15f, 
			                                             champion.PreferredPosition.Y*(top ? 1.15f : -1.15f)), team.Position);
			actionLine.Add(controller);
			teamControllers.Add(controller);
		}
	}

	/// <summary>
	/// The turn scheduler. It waits one frame, then every 0.033 s it subtracts Speed/2 from each
	/// living champion's wait points until the lowest one reaches zero or less. For example, Speed
	/// 10 drains a reset value of 100 in 20 ticks, about 0.66 s. The coroutine ends once a turn has
	/// been handed out, and OnTurnEnded or OnTurnEndedReceived starts it again.
	/// </summary>
	private IEnumerator WaitForTurn() {
		yield return new WaitForEndOfFrame ();
		while (true) {
			// The opponent's turn-ended message can arrive before this copy has moved the champions
			// its last hit killed, so the dead leave the action line here as well.
			foreach(ChampionController dead in actionLine.FindAll(champion => champion.Hp <= 0)) {
				actionLine.Remove(dead);
				cemetery.Add(dead);
			}
			// The sort must come after the dead are removed so that index 0 is a living champion.
			actionLine.Sort(actionLineComparer);
			if(actionLine[0].WaitPoints <= 0) {
				currentChampion = actionLine[0];
				// Team membership decides whose turn it is. A local turn enables input and the
				// skip button and starts the countdown to OnCurrentTurnExpired. An enemy turn only
				// waits for network messages.
				if(playerTeam.Champions.Contains(currentChampion.Champion)) {
					this.TopText.text = Lean.LeanLocalization.GetTranslationText("Your turn");
					state = BattleState.PlayerTurn;
					this.SetSkillsForCurrentChampion();
					this.SetStatusForCurrentChampion();
					SkipTurnButton.SetActive (true);
					BattleTimer.OnCountdownExpired += OnCurrentTurnExpired;
					// A turn that follows a timed-out turn uses TimeForTimedOutTurn instead of the
					// regular length.
					BattleTimer.Count(TimeSpan.FromSeconds(timedOutInLastTurn ? TimeForTimedOutTurn : TimeForRegularTurn));
				} else {
					this.TopText.text = Lean.LeanLocalization.GetTranslationText("Enemy's turn");
					state = BattleState.EnemyTurn;
    				SkipTurnButton.SetActive (false);
					hasEnemyPlayed = true;
				}
				break;
			}
			this.TopText.text = string.Empty;
			foreach(ChampionController champion in actionLine) {
				champion.WaitPoints -= champion.Speed / 2f;
			}
			SkipTurnButton.SetActive (false);
			yield return new WaitForSeconds(0.033f); //30fps. small enough to make gauges move
		}
	}

	/// <summary>
	/// Called when the local player lets the turn clock run out. It cancels selection and any drag,
	/// then ends the turn marked as timed out and not skipped.
	/// </summary>
	private void OnCurrentTurnExpired() {
		this.SkillsController.Clear();
		currentChampion.AbortCurrentMovement();
		BattleTimer.OnCountdownExpired -= OnCurrentTurnExpired;
		OnTurnEnded(true, false);
	}
	
	private void SetSkillsForCurrentChampion() {
		this.SkillsController.SetSkillsForChampion(this.currentChampion);
	}

	public void OnSkillSelectedChanged(BasicSkill newSkill) {
		this.CurrentSkill = newSkill;
		// The grid is interactive only for skills that target an empty tile.
		this.Grid.enabled = this.CurrentSkill.Range == SkillRange.RangeEmptyTile;
	}

	/// <summary>
	/// Reads CurrentSkill, so WaitForTurn calls it after SetSkillsForCurrentChampion. Skills that
	/// hit all champions, all allies or all enemies are cast by clicking the champion; every other
	/// skill is dragged onto a target.
	/// </summary>
	private void SetStatusForCurrentChampion () {
		if (CurrentSkill.Range == SkillRange.RangeAll || CurrentSkill.Range == SkillRange.RangeAllAllies 
		    || CurrentSkill.Range == SkillRange.RangeAllEnemies) {
			currentChampion.ChangeStatus (ChampionStatus.Clickable);
		} else {
			currentChampion.ChangeStatus (ChampionStatus.Draggable);
		}
	}

	/// <summary>
	/// Recomputes the status of every champion except the current one from the current champion's
	/// state and the skill's range. Targets are highlighted only while that champion is Clickable
	/// or Dragging; in any other state, everyone is simply InactiveTargetable.
	/// </summary>
	public void SetStatusForChampions() {
		foreach (ChampionController controller in actionLine) {
			if(controller.Equals(currentChampion)) {
				continue;
			} else if(currentChampion != null) {
				switch (currentChampion.State) {
				case ChampionStatus.Clickable:
				case ChampionStatus.Dragging:
					// Any state other than PlayerTurn, including EnemyTurn, treats enemyTeam as
					// the acting side.
					Team myTeam = (state == BattleState.PlayerTurn ? playerTeam: enemyTeam);
					switch(CurrentSkill.Range) {
					case SkillRange.RangeAll:
						controller.ChangeStatus(ChampionStatus.InactiveTargeted);
						break;
					case SkillRange.RangeAllAllies:
						if((state == BattleState.PlayerTurn && playerTeam.Champions.Contains (controller.Champion)) || 
						   (state == BattleState.EnemyTurn && enemyTeam.Champions.Contains (controller.Champion))) {
							controller.ChangeStatus (ChampionStatus.InactiveTargeted);
						} else {
							controller.ChangeStatus (ChampionStatus.InactiveUntargetable);
						}
						break;
					case SkillRange.RangeAllEnemies:
						if((state == BattleState.EnemyTurn && playerTeam.Champions.Contains (controller.Champion)) || 
						   (state == BattleState.PlayerTurn && enemyTeam.Champions.Contains (controller.Champion))) {
							controller.ChangeStatus (ChampionStatus.InactiveTargeted);
						} else {
							controller.ChangeStatus (ChampionStatus.InactiveUntargetable);
						}
						break;
					// Self-cast and empty-tile skills target no champion, so every other champion
					// becomes untargetable.
					case SkillRange.RangeSelf:
					case SkillRange.RangeEmptyTile:
						controller.ChangeStatus (ChampionStatus.InactiveUntargetable);
						break;
					case SkillRange.RangeSingleAlly:
						if(myTeam.Champions.Contains(controller.Champion)) {
							controller.ChangeStatus (ChampionStatus.InactiveTargetable);
						} else {
							controller.ChangeStatus (ChampionStatus.InactiveUntargetable);
						}
						break;
					case SkillRange.RangeSingleEnemy:
						if(myTeam.Champions.Contains(controller.Champion)) {
							controller.ChangeStatus (ChampionStatus.InactiveUntargetable);
						} else {
							controller.ChangeStatus (ChampionStatus.InactiveTargetable);
						}
						break;
					case SkillRange.RangeSingleMelee:
						// A row-1 champion cannot use melee while a teammate stands in row 0.
						bool currentChampionTeamHasChampionAtTop = false;
						// The scan runs over the whole actionLine, including the current champion
						// itself, and looks only for living teammates in row 0.
						foreach(ChampionController opponent in actionLine) {
							if(myTeam.Champions.Contains(opponent.Champion) && opponent.Position.Y == 0) {
								currentChampionTeamHasChampionAtTop = true;
								break;
							}
						}

						if(currentChampion.Position.Y == 1 && currentChampionTeamHasChampionAtTop) {
							controller.ChangeStatus(ChampionStatus.InactiveUntargetable);
						} else if(myTeam.Champions.Contains(controller.Champion)) {
							controller.ChangeStatus(ChampionStatus.InactiveUntargetable);
						} else {
							// If the opposing team has anyone alive in row 0, only its row-0
							// champions can be hit. For example, enemies at Y=0 and Y=1 leave only
							// the Y=0 one targetable; if only a Y=1 enemy survives, it becomes
							// targetable.
							bool myOpponentTeamHasChampionAtTop = false;
							foreach(ChampionController opponent in actionLine) {
								if(!myTeam.Champions.Contains(opponent.Champion) && opponent.Position.Y == 0) {
									myOpponentTeamHasChampionAtTop = true;
									break;
								}
							}

							if(myOpponentTeamHasChampionAtTop) {
								if(controller.Position.Y == 1) {
									controller.ChangeStatus(ChampionStatus.InactiveUntargetable);
								} else {
									controller.ChangeStatus(ChampionStatus.InactiveTargetable);
								}
							} else {
								controller.ChangeStatus (ChampionStatus.InactiveTargetable);
							}
						}
						break;
					}
					break;
				default:
					controller.ChangeStatus(ChampionStatus.InactiveTargetable);
					break;
				}
			} else {
				//this shouldn't be called when the skill invokes a action animation, as the currentChampion wouldn`t be null
				controller.ChangeStatus(ChampionStatus.InactiveTargetable);
			}
		}
	}

	/// <summary>
	/// Local skip: clears selection, tells the champion to skip, and stops listening for timeout
	/// before ending the turn. It is not counted as a timeout, so the next local turn gets the
	/// regular length.
	/// </summary>
	public void SkipTurn () {
		this.SkillsController.Clear();
		currentChampion.SkipTurn();
		BattleTimer.OnCountdownExpired -= OnCurrentTurnExpired;
		OnTurnEnded (false, true);
	}


	/// <summary>
	/// Handles the opponent's end-of-turn message. An ID mismatch is only logged, and the local
	/// currentChampion is still the one reset. Unlike OnTurnEnded, it sends nothing back.
	/// </summary>
	public void OnTurnEndedReceived(Guid championId, bool skipped) {
		if(!championId.Equals(currentChampion.Champion.Id)) {
			Debug.LogError("ID received is different of current champion's ID! received " + championId + ", current is " + currentChampion.Champion.Id );
		}
		if(skipped) {
			currentChampion.SkipTurn();
		}
		// Resetting to 100 puts the champion at the back of the queue. The next WaitForTurn run
		// then drains points until someone reaches zero.
		currentChampion.WaitPoints = 100f;
		currentChampion.ChangeStatus(ChampionStatus.InactiveTargetable);

		SetStatusForChampions();
		StartCoroutine(WaitForTurn());
            
	}

	/// <summary>
	/// Ends the local champion's turn, records whether it timed out for the next turn's timer, and
	/// restarts scheduling.
	/// </summary>
	public void OnTurnEnded (bool playerTimedOut, bool skipped) {
		this.timedOutInLastTurn = playerTimedOut;

		//turn ended, reset the wait for this one
		currentChampion.WaitPoints = 100f;
		currentChampion.ChangeStatus(ChampionStatus.InactiveTargetable);

		SetStatusForChampions();
		StartCoroutine (WaitForTurn());

		// This still names the champion whose turn just ended, because WaitForTurn waits for the
		// end of the frame before it reassigns currentChampion.
		MessageManager.Instance.SendTurnEndedMessage(currentChampion.Champion, skipped);
                
	}

	/// <summary>
	/// Commits the chosen skill against the given targets after stopping the turn clock and hiding
	/// the turn controls. If the job's action skill accepts this skill, an action sequence plays
	/// first, and a 3.5-second countdown then calls action.OnActionFinished, which leads to the
	/// other overload. Otherwise the targets are sent to the opponent and the skill animation
	/// starts at once.
	/// </summary>
	public void ApplyCurrentSkill(List<ChampionController> targets) {
		BattleTimer.OnCountdownExpired -= OnCurrentTurnExpired;
		BattleTimer.StopTimer ();
		this.SkillsController.Clear();
        SkipTurnButton.SetActive(false);

		ActionSkill action = currentChampion.Champion.CurrentJob.Action;
		if (action != null && action.MeetsRequirements(this.CurrentSkill)) {	// should play active animation?
			Debug.Log ("Entrou no fluxo de action");
			action.Targets = targets;
			BattleTimer.OnCountdownExpired += action.OnActionFinished;
			SceneController.StartAction(action);

			BattleTimer.Count (TimeSpan.FromSeconds (3.5));
		} else {
			Debug.Log ("Sem action");
			MessageManager.Instance.SendAttackTargets (currentChampion, CurrentSkill, targets);
			StartCoroutine (SceneController.ApplySkill (this.CurrentSkill, currentChampion, targets));
		}

		// Achievements are keyed on the skill's runtime type. Shield bash increments a counter by
		// one, while the other two unlock.
		if(CurrentSkill is ThunderBasicSkill) {
			GooglePlayConstants.UnlockAchievement(GooglePlayConstants.ACH_POWER_OF_NATURE);
		} else if(CurrentSkill is MeteorBasicSkill) {
			GooglePlayConstants.UnlockAchievement(GooglePlayConstants.ACH_METEOR);
		}	else if(CurrentSkill is ShieldBashBasicSkill) {
			GooglePlayConstants.IncrementAchievement(GooglePlayConstants.ACH_SHIELD_BASHER, 1);
		}
	}
		
	/// <summary>
	/// Second stage of an action sequence: it stops listening to the action's countdown, ends the
	/// action scene, and sends the targets together with the damage modifier the action produced.
	/// </summary>
	public void ApplyCurrentSkill(ActionSkill action) {
		BattleTimer.OnCountdownExpired -= action.OnActionFinished;
		this.SceneController.StopAction (action);
		
		MessageManager.Instance.SendAttackTargets (currentChampion, CurrentSkill, action.Targets, action.GetDamageModifier ());
		StartCoroutine (SceneController.ApplySkill (this.CurrentSkill, currentChampion, action.Targets));
	}

	public void ApplyReceivedAttack(Guid sourceId, ICollection<Guid> targetIds, string skillType, float modifier) {
		StartCoroutine(this.ApplyReceivedAttackCoroutine(sourceId, targetIds, skillType, modifier));
	}

	/// <summary>
	/// Computes an attack the opponent declared. The source must be alive in actionLine or an
	/// ArgumentException is thrown. The skill used is always the source job's Basic skill;
	/// skillType appears only in the error text. Targets are collected from both living and dead
	/// champions.
	/// </summary>
	private IEnumerator ApplyReceivedAttackCoroutine (Guid sourceId, ICollection<Guid> targetIds, string skillType, float modifier) {
		BasicSkill usedSkill = null;

		List<ChampionController> targets = new List<ChampionController>();
		ChampionController source = actionLine.Find(champion => champion.Champion.Id.Equals(sourceId));
		if(source == null) {
			string streamlinedActionLine = "[";
			foreach(ChampionController champion in actionLine) {
				streamlinedActionLine += champion.Champion.Id + ", ";
			}
			streamlinedActionLine += "]";
			throw new ArgumentException("Unable to find source champion with id " + sourceId + ". Actionline is " + streamlinedActionLine);
		}
		
		usedSkill = source.Champion.CurrentJob.Basic;
		
		if(usedSkill == null) {
			throw new ArgumentException("Unable to find skill " + skillType + " in current champion");
		}

		foreach(ChampionController champion in actionLine) {
			if(targetIds.Contains (champion.Champion.Id)) {
				targets.Add (champion);
			}
		}

		foreach(ChampionController champion in cemetery) {
			if(targetIds.Contains (champion.Champion.Id)) {
				targets.Add (champion);
			}
		}

		// Hit returns an outcome for each target. Every non-evaded target gets a two-slot array
		// holding the skill's after-effect and, if its reaction accepts this skill, the reaction's
		// after-effect; these are sent back to the attacker together with the results.
		Dictionary<ChampionController, AttackResult> results = usedSkill.Hit (source, targets, modifier);
	
		Dictionary<ChampionController, object[]> afterEffects = new Dictionary<ChampionController, object[]>();
		foreach(KeyValuePair<ChampionController, AttackResult> result in results) {
			if(result.Value != AttackResult.Evaded) {
				object[] afterEffectsParams = new object[2];
				string afterEffect = usedSkill.GetAfterEffect();
				afterEffectsParams[0] = afterEffect;

				ReactionSkill currentReaction = result.Key.Champion.CurrentJob.Reaction;
				object reactionAfterEffect = null;
				if(currentReaction != null && currentReaction.MeetsRequirements(usedSkill)) {
					reactionAfterEffect = currentReaction.GetAfterEffect(result.Key);
					Debug.Log("Reaction after effect = " + reactionAfterEffect);
				}
				afterEffectsParams[1] = reactionAfterEffect;
				afterEffects.Add(result.Key, afterEffectsParams);
			}
		}
		MessageManager.Instance.SendTargetsAfterAttack(results, source, afterEffects);
		
		yield return StartCoroutine(BattleSceneController.Instance.ApplySkill(usedSkill, source, targets));
			
		// After-effects run one by one after the main animation. A reaction is applied only if its
		// owner is still alive, and it is aimed at currentChampion.
		foreach(KeyValuePair<ChampionController, object[]> afterEffect in afterEffects) {
			object skillAfterEffect = afterEffect.Value[0];
			object reactionAfterEffect = afterEffect.Value[1];
			ChampionController targetChampion = afterEffect.Key;
			if(skillAfterEffect != null) {
				yield return StartCoroutine(ApplyAfterEffect(skillAfterEffect.ToString(), usedSkill, source, targetChampion));
			}
			if(reactionAfterEffect != null && afterEffect.Key.Hp > 0) {
				yield return StartCoroutine(ApplyReactionAfterEffect(reactionAfterEffect.ToString(), targetChampion.Champion.CurrentJob.Reaction, targetChampion, currentChampion));
			}
		}
		
		// After damage and reactions, dead champions move to the cemetery and revived ones move
		// back to actionLine.
		if(source.Hp <= 0 && actionLine.Contains(source)) {
			actionLine.Remove(source);
			cemetery.Add (source);
		}
		
		foreach(ChampionController champion in targets) {
			if(champion.Hp <= 0 && actionLine.Contains(champion)) {
				actionLine.Remove(champion);
				cemetery.Add (champion);
			} else if(champion.Hp > 0 && cemetery.Contains (champion)) {
				cemetery.Remove(champion);
				actionLine.Add (champion);
			}
		}
		
		if(this.IsBattleOver()) {
			// The delay gives the last animations 2 seconds to play before the end screen.
			this.Invoke("EndGame", 2);
		}
	}

	/// <summary>
	/// Only skills named "Mug" and "Quick hands" do anything here. Their after-effect text is an
	/// integer amount of cash: it is added to the local player's cash when the target is an enemy
	/// and subtracted otherwise, and never goes below 0. For example, cash 10 and a stolen 25 from
	/// one of our own champions gives max(-15, 0) = 0.
	/// </summary>
	private IEnumerator ApplyAfterEffect(string afterEffect, BasicSkill usedSkill, ChampionController source, ChampionController target) {
		string skillName = usedSkill.GetName();
		switch(skillName) {
		case "Mug":
		case "Quick hands":
			int cashEarned = int.Parse(afterEffect);
			MatchManager.Instance.Player.Cash += cashEarned*(EnemyChampions.Contains(target) ? 1 : -1);
			if(EnemyChampions.Contains(target) && cashEarned > 15) {
				GooglePlayConstants.UnlockAchievement(GooglePlayConstants.ACH_EMPTY_POCKET);
			}
			MatchManager.Instance.Player.Cash = Mathf.Max (MatchManager.Instance.Player.Cash, 0);
			yield return StartCoroutine(BattleSceneController.Instance.ApplyAfterEffectSkill(usedSkill, target, afterEffect));
			break;
		}
	}

	/// <summary>
	/// Only the "Damage back" reaction is handled. The parsed damage is dealt to the target, the
	/// target is marked to show a postponed reaction, and it is moved to the cemetery if that
	/// damage kills it.
	/// </summary>
	private IEnumerator ApplyReactionAfterEffect(string afterEffect, ReactionSkill usedSkill, ChampionController source, ChampionController target) {
		string skillName = usedSkill.GetName();
		Debug.Log("Applying reaction "+ skillName);
		switch(skillName) {
		case "Damage back":
			target.TakeDamage(int.Parse(afterEffect));
			target.postponedAttack = AttackResult.Reaction;
			target.postponedReaction = usedSkill;
			if(target.Hp <= 0 && actionLine.Contains(target)) {
				cemetery.Add (target);
				actionLine.Remove(target);
			}
			BattleSceneController.Instance.LastPerformedAttack = AttackResult.Default;
			yield return StartCoroutine(BattleSceneController.Instance.ApplyReactionAfterEffectSkill(usedSkill, target, afterEffect));
			break;
		}
	}

	/// <summary>
	/// Unsubscribes itself and releases the wait loop at the end of UpdateAfterAttackCoroutine.
	/// </summary>
	public void OnSkillEffectsApplied() {
		BattleSceneController.Instance.SkillAppliedEvent -= OnSkillEffectsApplied;
		waitingSkillEffects = false;
	}

	public void UpdateAfterAttack(SimpleJSON.JSONNode sourceData, SimpleJSON.JSONNode targetsData) {
		StartCoroutine(this.UpdateAfterAttackCoroutine(sourceData, targetsData));
	}

	private bool waitingSkillEffects;
	/// <summary>
	/// Applies the opponent's results for an attack made by the local side. The flag is raised
	/// before subscribing to SkillAppliedEvent, so an event that fires during the yields below is
	/// not missed. The loop then waits for it before the turn can end.
	/// </summary>
	private IEnumerator UpdateAfterAttackCoroutine (SimpleJSON.JSONNode sourceData, SimpleJSON.JSONNode targetsData) {
		waitingSkillEffects = true;
		currentChampion.UpdateFromMessageData (sourceData);
		if (currentChampion.Hp <= 0) {
			actionLine.Remove(currentChampion);
			cemetery.Add(currentChampion);	
		}
		BattleSceneController.Instance.SkillAppliedEvent += OnSkillEffectsApplied;
		int championsKilled = 0;
		// Each target is looked up in actionLine first and then in the cemetery. An ID found in
		// neither list throws.
		for(int i=0; i < targetsData.Count; i++) {
			SimpleJSON.JSONNode targetData = targetsData[i]["champion"];
			Guid championId = new Guid(targetData["id"]);
			bool found = false;
			SimpleJSON.JSONNode skillAfterEffect = targetsData[i]["skillAfterEffect"];
			SimpleJSON.JSONNode reactionAfterEffect = targetsData[i]["reactionAfterEffect"];
			// Walking the list backwards keeps RemoveAt(j) safe, and the break stops the loop
			// right after the list changes.
			for(int j = actionLine.Count-1 ; j >= 0; j--) {
				if(championId.Equals(actionLine[j].Champion.Id)) {
					found = true;
					Debug.Log ("updating champion " + actionLine[j].Champion.Name);
					actionLine[j].UpdateFromMessageData(targetsData[i]);
					if(skillAfterEffect != null) {
						yield return StartCoroutine(ApplyAfterEffect(skillAfterEffect, CurrentSkill, currentChampion, actionLine[j]));
					}
					if(actionLine[j].Hp <= 0) {
						if(actionLine[j].Champion.CurrentJob.Level >= 10) {
							GooglePlayConstants.UnlockAchievement(GooglePlayConstants.ACH_HERO);
						}
						if(actionLine[j].Champion.CurrentJob.Level >= 20) {
							GooglePlayConstants.UnlockAchievement(GooglePlayConstants.ACH_HONOR);
						}

						cemetery.Add(actionLine[j]);
						actionLine.RemoveAt(j);
						championsKilled ++;
						if(currentChampion.Champion.CurrentJob.Basic as FireBasicSkill != null) {
							GooglePlayConstants.UnlockAchievement(GooglePlayConstants.ACH_FIRE_DEATH);
						}
						if(!hasEnemyPlayed) {
							GooglePlayConstants.UnlockAchievement(GooglePlayConstants.ACH_PROUD_OF_DEATH);
						}
					} else if(reactionAfterEffect != null) {
						yield return StartCoroutine(ApplyReactionAfterEffect(reactionAfterEffect, actionLine[j].Champion.CurrentJob.Reaction, actionLine[j], currentChampion));
					}
					break;
				}
			}
			if(found) {
				continue;
			}
			for(int j = cemetery.Count-1 ; j >= 0; j--) {
				if(championId.Equals(cemetery[j].Champion.Id)) {
					found = true;
					Debug.Log ("updating champion " + cemetery[j].Champion.Name);
					cemetery[j].UpdateFromMessageData(targetsData[i]);
					// A dead target whose updated Hp is above zero returns to actionLine.
					if(cemetery[j].Hp > 0) {
						actionLine.Add(cemetery[j]);
						cemetery.RemoveAt(j);	
					}
					break;
				}
			}
			if(!found) {
				throw new Exception ("Unable to find champion of id " + championId + " for updating");
			}
        }

		if(championsKilled > 1) {
			GooglePlayConstants.UnlockAchievement(GooglePlayConstants.ACH_MULTI_KILL);
		}
		
		while (waitingSkillEffects) {
			yield return null;
		}
		
		// Either the battle ends after 2 seconds, or the attacker's turn ends normally, which
		// resets its wait points and notifies the opponent.
		if(this.IsBattleOver()) {
			this.Invoke("EndGame", 2);
		} else {
			OnTurnEnded(false, false);
		}
	}

	/// <summary>
	/// Splits living champions by membership in playerTeam. Setting state is a side effect. Loss is
	/// checked first, so if both sides are wiped out together the result is a Loss.
	/// </summary>
	private bool IsBattleOver () {
		bool enemyHasChampions = false, selfHasChampions = false;
		foreach(ChampionController champion in actionLine) {
			if(playerTeam.Champions.Contains (champion.Champion)) {
				selfHasChampions = true;
			} else {
				enemyHasChampions = true;
			}
		}
		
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

	private void EndGame () {
		
		// Unsubscribes the disconnect handlers so a disconnect on the result screen cannot change
		// the recorded outcome.
		MatchManager.Instance.OnEnemyDisconnected -= OnEnemyDisconnected;
		MatchManager.Instance.OnDisconnected -= OnDisconnected;

		Debug.Log("End game. State = " + state);
		GoogleAnalyticsV4.instance.LogTiming(new TimingHitBuilder()
		                            .SetTimingCategory("Play time")
		                            .SetTimingInterval((long)(System.DateTime.Now - timeStartBattle).TotalMilliseconds)
		                            .SetTimingName("Battle duration"));
		GoogleAnalyticsV4.instance.LogEvent(new EventHitBuilder()
		                                    .SetEventCategory("Battle").SetEventAction("Battle ended").SetEventLabel(state.ToString()));
		Analytics.CustomEvent("battleEnd", new Dictionary<string, object>
		                      {
			{ "battleTime", (int)(System.DateTime.Now - timeStartBattle).TotalSeconds},
			{ "enemyLeft", state == BattleState.VictoryByForfeit}
		});
		
		//clear up stuff
		foreach(ChampionController champion in actionLine) {
			champion.RemoveFromBattle();
		}
		actionLine.Clear();
		BattleTimer.OnCountdownExpired -= OnCurrentTurnExpired;
		BattleTimer.StopTimer();
		this.SkillsController.Clear ();
		SkipTurnButton.SetActive (false);
		
		// The victory is flawless only if no player champion is in the cemetery; champions are
		// matched by Id.
		bool flawless = true;
		foreach(ChampionController champion in cemetery) {
			if(playerTeam.Champions.Exists(playerChampion => playerChampion.Id == champion.Champion.Id)) {
				flawless = false;
			}
			champion.RemoveFromBattle();
		}
		cemetery.Clear ();
		
		if(state == BattleState.Victory || state ==  BattleState.VictoryByForfeit) {
			GooglePlayConstants.UnlockAchievement(GooglePlayConstants.ACH_BATTLE_STARTED);
			// For example, a player team with 1000 experience needs an enemy with at least 1500 to
			// unlock this achievement.
			if(enemyTeam.Experience >= playerTeam.Experience * 1.5) {
				GooglePlayConstants.UnlockAchievement(GooglePlayConstants.ACH_BRAVE);
			}
			bool onlyMaxLevelChamps = true;
			bool onlyBrawlers = true;
			foreach(Champion champion in playerTeam.Champions) {
				if(champion.CurrentJob.Level < 10) {
					onlyMaxLevelChamps = false;
				}
				if(!(champion.CurrentJob is BrawlerJob)) {
					onlyBrawlers = false;
				}
			}
			if(onlyMaxLevelChamps) {
				GooglePlayConstants.UnlockAchievement(GooglePlayConstants.ACH_MASTER_ALLIANCE);
			}
			if(onlyBrawlers) {
				GooglePlayConstants.UnlockAchievement(GooglePlayConstants.ACH_BRAWLER_POWER);
			}
			if(flawless) {
				GooglePlayConstants.UnlockAchievement(GooglePlayConstants.ACH_FLAWLESS_VICTORY);
			}
			// A win grants 400 experience to the team and a loss grants 100. Both outcomes update
			// the player's rank counters before the end screen is shown.
			int experienceForBattle = 400;
			MatchManager.Instance.Player.RankWins ++;
			
			Dictionary<Champion, int> experiencesObtained = playerTeam.GainExperience(experienceForBattle);
			SceneController.ShowBattleEnd (true, experiencesObtained);			
		} else {
			int experienceForBattle = 100;

			MatchManager.Instance.Player.RankLosses ++;
			
			Dictionary<Champion, int> experiencesObtained = playerTeam.GainExperience(experienceForBattle);
			SceneController.ShowBattleEnd (false, experiencesObtained);
		}
	}


	/// <summary>
	/// Leaves the battle: it drops the disconnect handlers and the static instance, leaves the
	/// room, saves the team, and stores the outcome in PlayerPrefs under "result" as 1 for any win,
	/// 0 for a loss and -1 for anything else (such as NoContest). It then loads the "Reward" scene.
	/// </summary>
	public void Finish () {
		
		MatchManager.Instance.OnEnemyDisconnected -= OnEnemyDisconnected;
		MatchManager.Instance.OnDisconnected -= OnDisconnected;

		Instance = null;
		MatchManager.Instance.DisconnectFromRoom ();
		MatchManager.Instance.SaveUserTeam ();
		if (state == BattleState.Victory || state ==  BattleState.VictoryByForfeit) {
			PlayerPrefs.SetInt ("result", 1);
		} else if (state == BattleState.Loss) {
			PlayerPrefs.SetInt ("result", 0);
		} else {
			PlayerPrefs.SetInt ("result", -1);
		}
		PlayerPrefs.Save ();
		Application.LoadLevel ("Reward");
	}

	/// <summary>
	/// Searches only living champions, so messages naming a dead champion are rejected by the
	/// callers below.
	/// </summary>
	private ChampionController FindChampionById(Guid championId) {
		foreach(ChampionController champion in actionLine) {
			if(champion.Champion.Id.Equals(championId)) {
				return champion;
			}
		}
		return null;
	}

	/// <summary>
	/// Mirrors a drag in progress on the opponent's screen. Y is negated because each client places
	/// its own team on the opposite side of the Y axis, as in SpawnChampions.
	/// </summary>
	public void OnChampionReorderingReceived (Guid championId, Vector3 position) {
		ChampionController controller = FindChampionById(championId);
		if(controller == null) {
			Debug.LogError("Error id received is not valid!");
			return;
		}
		controller.MoveTowards(new Vector3(position.x, -position.y, position.z));
	}

	/// <summary>
	/// Applies the final cell and position the opponent chose for a champion at the end of
	/// reordering.
	/// </summary>
	public void OnChampionReorderedReceived (Guid championId, Position cell, Vector3 position) {
		ChampionController controller = FindChampionById(championId);
		if(controller == null) {
			Debug.LogError("Error id received is not valid!");
			return;
		}
		controller.SetReordered(cell, position);
	}

	/// <summary>
	/// Mirrors a chip movement from the opponent, using the same Y flip as the reordering message.
	/// </summary>
	public void OnChampionMovedReceived(Guid championId, Vector3 position) {
		ChampionController controller = FindChampionById(championId);
		if(controller == null) {
			Debug.LogError("Error id received is not valid!");
			return;
		}
		controller.MoveChipTowards(new Vector3(position.x, -position.y, position.z));
	}

}
