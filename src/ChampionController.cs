/*
 * Drives one champion piece on the battle board. It handles two kinds of drag: an attack, where
 * the chip is dragged onto an enemy, and a reorder, where the whole piece snaps to a free grid
 * cell. It also owns the status that feeds the animator and turn bar, resolves hits and animates
 * the health bar, and syncs with a remote opponent through JSON messages. Input arrives from
 * ChipController as touched, then dragged, then released. A hit is stored in the postponed fields
 * and only shown when DisplayPostponedMessage runs, which then clears them. Battle and scene calls
 * go to the networked controller when its Instance exists, otherwise to the solo one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

using UnityEngine.UI;


public class ChampionController : MonoBehaviour {
	public GameObject Chip;
	public Image HealthBar;
	public Image TurnBar;

	public ChampionTextController TextController;

	public GameObject ParryReactionPrefab;

	public GameObject DieEffects;
	public GameObject AudioScream;
	public GameObject AudioExplosion;

	public GameObject BountyPrefab;

	/// <summary>
	/// Shared by all instances; it is set only while a reorder drag is in progress and is cleared
	/// when that drag is released.
	/// </summary>
	static public ChampionController currentlyDraggedChampion = null;
	
	private Animator mAnimator;
	private Transform chipTransform;
	private Transform mTransform;
	private Rigidbody chipRigidBody;

	/// <summary>
	/// For an attack drag this holds the chip's position after its pull toward the camera; for a
	/// reorder it holds the whole piece's position. Release restores the matching transform from
	/// it.
	/// </summary>
	private Vector3 mPositionBeforeDrag;
	/// <summary>
	/// The free, allowed grid cell under the pointer during a reorder, or null; it is read on
	/// release.
	/// </summary>
	private GridCellController orderingTarget;
	private float _waitPoints;

	private BountyController mBountyController = new BountyController();

	public ChampionController attackingTarget { get; set; }
	public ChampionStatus State { get; private set; }
	public Champion Champion { get; private set; }
	public GridCellController GridCell { get; set; }

	/// <summary>
	/// Setting this also refills the turn bar as 1 - value/100, so 100 wait points give an empty
	/// bar and 25 give 0.75.
	/// </summary>
	public float WaitPoints {
		get { return _waitPoints; }
		set {
			_waitPoints = value; 
			TurnBar.fillAmount = 1.0f - (float) value / 100;
		}
	}
	public int Hp { get; set; }
	public float Strength { get; set; }
	public float Magic { get; set; }
	public float Speed { get; set; }

	/// <summary>
	/// These fields are filled when a hit is resolved and consumed later by
	/// DisplayPostponedMessage, which resets all three.
	/// </summary>
	[HideInInspector]
	public int postponedDamage;
	[HideInInspector]
	public ReactionSkill postponedReaction;
	[HideInInspector]
	public AttackResult postponedAttack;
	
	/// <summary>
	/// The animator parameter id is hashed once and reused by every ChangeStatus call.
	/// </summary>
	private int mChampionStateHash = Animator.StringToHash("championState");

	public Position Position { get; set; }

	/// <summary>
	/// Requires Champion to be set, as Initialize does before calling this; it copies the base
	/// stats into the mutable battle stats and resets wait points to 100.
	/// </summary>
	public void PrepareForBattle()
	{
		WaitPoints = 100;
		Hp = Champion.Hp;
		Strength = Champion.Strength;
		Magic = Champion.Magic;
		Speed = Champion.Speed;
		this.Position = Champion.PreferredPosition;
	}

	void Awake()
	{
		mTransform = transform;
	}

	// Use this for initialization
	void Start () {
		chipTransform = Chip.transform;
		chipRigidBody = Chip.GetComponent<Rigidbody>();
		mAnimator = GetComponent<Animator>();
		// Re-applies the current State so the animator, fetched just above, picks up a status set
		// earlier by Initialize while mAnimator was still null.
		ChangeStatus(State);
	}

	/// <summary>
	/// Draggable starts an attack drag of the chip only; Orderable starts a reorder that moves the
	/// whole piece. The chip is pulled one unit toward the camera so it renders above the board.
	/// </summary>
	public void OnChampionChipTouched() {
		if (State == ChampionStatus.Draggable)
		{
			// The chip is made kinematic so physics does not fight the pointer-driven movement.
			chipRigidBody.isKinematic = true;
			chipTransform.position = chipTransform.position + Vector3.back;
			mPositionBeforeDrag = chipTransform.position;
			ChangeStatus(ChampionStatus.Dragging);
			// The battle controller refreshes every champion's status now that an attack drag has
			// begun.
			SetStatusForChampions();
		}
		else if (State == ChampionStatus.Orderable)
		{
			ChampionController.currentlyDraggedChampion = this;
			chipRigidBody.isKinematic = true;
			chipTransform.position = chipTransform.position + Vector3.back;
			mPositionBeforeDrag = mTransform.position;
			ChangeStatus(ChampionStatus.Ordering);
		}
	}
	
	/// <summary>
	/// Uses the networked BattleController when one exists, otherwise the solo controller.
	/// </summary>
	private void SetStatusForChampions() {
		if (BattleController.Instance != null)
		{
			BattleController.Instance.SetStatusForChampions();
		}
		else
		{
			SoloBattleController.Instance.SetStatusForChampions();
		}
	}
	
	public void OnChampionDragged() {
		if (State == ChampionStatus.Dragging)
		{
			// Projects the pointer to a world point 17 units from the camera, then keeps the drag
			// depth so the chip stays in front of the board.
			Vector3 newPosition = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 17.0f));
			newPosition.z = mPositionBeforeDrag.z;
			chipTransform.position = newPosition;
			
			// Notify movement
			if (MatchManager.Instance.Enemy != null)
			{
				// Each drag step is streamed to the opponent, but only in a match that has an
				// enemy.
				MessageManager.Instance.SendChampionMoved(Champion, chipTransform.position);
			}
			
			// Shoot a ray to see if it is colliding with another chip
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			
			// Only a ChipController counts as a target; any other hit, or no hit, leaves otherChip
			// null.
			ChipController otherChip = Physics.Raycast(ray, out hit) ? hit.transform.GetComponent<ChipController>() : null;
			if (otherChip != null) {
				
				// Update state of current target
				if (attackingTarget != null && !otherChip.ChampionController.Equals(attackingTarget)) {
					// When the pointer moves onto a different chip, all statuses are reset so the
					// old target and its splash marks are cleared.
					SetStatusForChampions();
				}
				
				// Set state right away for visual indications
				if (otherChip.ChampionController.State == ChampionStatus.InactiveTargetable) {
					// Only an InactiveTargetable chip becomes the new target; hovering over any
					// other chip leaves attackingTarget unchanged.
					attackingTarget = otherChip.ChampionController;
					attackingTarget.ChangeStatus(ChampionStatus.InactiveTargeted);
					
					// Inactivate neighbours
					SetNeighbouringChampionStatus();
				}
			} else if (attackingTarget != null) {
				// When the pointer leaves all chips, the target is dropped and statuses are reset.
				attackingTarget.ChangeStatus(ChampionStatus.InactiveTargetable);
				attackingTarget = null;
				SetStatusForChampions();
			}
			
		} else if (State == ChampionStatus.Ordering) {
			Vector3 newPosition = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 17.0f));
			newPosition.z = mPositionBeforeDrag.z;
			mTransform.position = newPosition;

			// Notify movement
			if (MatchManager.Instance.Enemy != null)
			{
				MessageManager.Instance.SendReorderingChampion(Champion, mTransform.position);
			}
			
			// Shoot a ray to find GridCell to snap to
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			// RaycastAll is used and the first hit tagged Grid wins, so other colliders on the ray
			// do not hide the cell.
			RaycastHit[] hits = Physics.RaycastAll(ray);
			GridCellController newTargetGridCell = null;
			foreach (RaycastHit hit in hits) {
				if (hit.transform.tag == "Grid") {
					newTargetGridCell = hit.transform.GetComponent<GridCellController>();
					break;
				}
			}
			
			if (newTargetGridCell != null)
			{
				if (!newTargetGridCell.IsOccupied)
				{
					// A champion whose basic skill is RangeSingleEnemy may only take a cell with Y
					// equal to 0. For example, such a champion hovering over a free cell at Y=1
					// gets a null orderingTarget.
					if ((Champion.CurrentJob.Basic.Range == SkillRange.RangeSingleEnemy && newTargetGridCell.Position.Y != 0) == false)
					{
						orderingTarget = newTargetGridCell;
					} else {
						orderingTarget = null;
					}
				} else {
					orderingTarget = null;
				}
				
			} else if (orderingTarget != null) {
				// With the pointer off the grid, the last candidate is forgotten so that release
				// snaps the piece back.
				orderingTarget = null;
			}
		}
	}

	public void OnChampionReleased() {
		if (State == ChampionStatus.Dragging)
		{
			chipRigidBody.isKinematic = false;
			// An attack drag always returns the chip to its start, whether or not it found a
			// target.
			chipTransform.position = mPositionBeforeDrag;
			if (MatchManager.Instance.Enemy != null)
			{
				MessageManager.Instance.SendChampionMovedFinish(Champion, chipTransform.position);
			}
			
			if (attackingTarget == null) {
				ChangeStatus (ChampionStatus.Draggable);
				SetStatusForChampions();
				
			} else {
				// Targets are collected from the enemy list rather than from attackingTarget
				// alone, so splash victims marked InactiveTargeted by
				// SetNeighbouringChampionStatus are included.
				List<ChampionController> affectedChampions = GetEnemyChampions();
				
				List<ChampionController> targets = new List<ChampionController>();
				for (int i = 0; i < affectedChampions.Count; i++) {
					if (affectedChampions[i].State == ChampionStatus.InactiveTargeted) {
						targets.Add(affectedChampions[i]);
					}
				}
				
				// Make sure there are targets (AoE attacks might not have targets)
				if (targets.Count > 0) {
					
					// Deactivate targeted champions and perform attack
					ChangeStatus(ChampionStatus.InactiveTargetable);
					// An empty target list, possible for area skills, falls to the else branch and
					// leaves the champion Draggable without applying anything.
					SetStatusForChampions();
					if (BattleController.Instance != null)
					{
						BattleController.Instance.ApplyCurrentSkill(targets);
					}
					else
					{
						SoloBattleController.Instance.ApplyCurrentSkill(targets, true);
					}
					
					// The target is cleared only after the skill has been applied.
					attackingTarget = null;
				} else {
					ChangeStatus(ChampionStatus.Draggable);
					SetStatusForChampions();
				}
			}
			
		} else if (State == ChampionStatus.Ordering) {
			ChampionController.currentlyDraggedChampion = null;
			chipRigidBody.isKinematic = false;
			ChangeStatus(ChampionStatus.Orderable);

			// With no valid cell, the piece returns to where the drag started.
			if (orderingTarget == null)
			{
				mTransform.position = mPositionBeforeDrag;
			} else {
				// Swap Gridcells and update champion's preferred position
					GridCell.IsOccupied = false;
					// The old cell has just been freed and the new one is claimed before the piece
					// moves to its x/y at the drag depth.
					GridCell = orderingTarget;
					GridCell.IsOccupied = true;
					mTransform.position = new Vector3(GridCell.transform.position.x, GridCell.transform.position.y, mPositionBeforeDrag.z);
					// PrepareForBattle copies PreferredPosition into Position, so the new place
					// carries into later battles.
					Champion.PreferredPosition = GridCell.Position;
				this.Position = GridCell.Position;
			}

			if (MatchManager.Instance.Enemy != null)
			{
				// The message is sent even when the piece snapped back, so the opponent always
				// receives the final position.
				MessageManager.Instance.SendReorderedChampion(Champion, this.Position, mTransform.position);
			}
		}
	}
	
	/// <summary>
	/// Clearing the target first makes an attack drag end like a release over empty space, with no
	/// skill applied; a reorder ends as usual.
	/// </summary>
	public void AbortCurrentMovement() {
		attackingTarget = null;
		OnChampionReleased();
	}

	private void UpdateUiFromCurrentHp() {
		// A dead unit is clamped to 0 HP and runs the death sequence, while a living unit shows
		// its chip and turn bar. The health bar animates in both cases.
		if (Hp <= 0) {
			Debug.Log("Unit " + Champion.Name + " is dead");
			Hp = 0;

			StartCoroutine(DieCoroutine());
			SetTurnBarVisible(false);
			
		} else {
			SetTurnBarVisible(true);
			Chip.SetActive(true);
		}
		StartCoroutine(ChangeHealthCoroutine());
		
	}

	/// <summary>
	/// Steps the bar by 0.01 per frame toward 1 - Hp/max Hp, then snaps to the exact value once
	/// within 0.01. A full bar therefore means no HP left. For example, with max 100 and Hp 40 the
	/// target is 0.6, and from 0.5 it takes about 10 frames to get there.
	/// </summary>
	private IEnumerator ChangeHealthCoroutine() {
		while (HealthBar.fillAmount != 1f - (float) Hp / Champion.Hp)
		{
			float targetHealth = 1f - (float) Hp / Champion.Hp;
			if (HealthBar.fillAmount - targetHealth > 0.01)
			{
				HealthBar.fillAmount -= 0.01f;
			} else if (HealthBar.fillAmount - targetHealth < -0.01) {
				HealthBar.fillAmount += 0.01f;
			} else {
				HealthBar.fillAmount = targetHealth;
			}
			
			yield return null;
		}
	}

	/// <summary>
	/// The sequence runs effects and scream, waits 1.2 s, plays the explosion, waits 0.2 s, then
	/// hides the chip.
	/// </summary>
	private IEnumerator DieCoroutine() {
		DieEffects.SetActive(true);

		AudioScream.SetActive(true);
		yield return new WaitForSeconds(1.2f);

		AudioExplosion.SetActive(true);
		yield return new WaitForSeconds(0.2f);
		
		Chip.SetActive(false);

			// A bounty is paid only for a champion outside the player's team whose job matches the
			// wanted champion's job; the reward pops up at the chip and is added to the player's
			// cash.
			if (!MatchManager.Instance.Player.Team.Champions.Contains(this.Champion) &&
				mBountyController.Wanted.CurrentJob.UntranslatedJobName.Equals(this.Champion.CurrentJob.UntranslatedJobName)) {
				BountyBattleController bountyDisplay = 
					(Instantiate(BountyPrefab, Chip.transform.position, Quaternion.identity) as GameObject).GetComponent<BountyBattleController>();
				bountyDisplay.amount.text = mBountyController.Reward.ToString();
				MatchManager.Instance.Player.Cash += mBountyController.Reward;
			}
	}

	/// <summary>
	/// Needs attackingTarget set, and acts only for multi-target skills. Dead candidates are
	/// skipped. A candidate in the same X column is marked when ColumnSpread is 1; one in the same
	/// Y row is marked when its X distance is at most RowSpread; every other candidate becomes
	/// targetable. With the target at (1,0) and RowSpread 1, (2,0) is marked and (3,0) is not.
	/// </summary>
	public void SetNeighbouringChampionStatus() {
		BasicSkill skill;
		if (BattleController.Instance != null)
		{
			skill = BattleController.Instance.CurrentSkill;
		}
		else
		{
			skill = SoloBattleController.Instance.CurrentSkill;
		}
		
		if (skill.IsMultipleTargetSkill()) {
			// Should not inactivate champion on own team, only enemies
			List<ChampionController> candidates = GetEnemyChampions();
			// If this champion is itself in the enemy list, the candidates switch to the player's
			// champions.
			if (candidates.Contains(this)) {
					candidates = GetPlayerChampions();
			}
			
			for (int i = 0; i < candidates.Count; i++) {
				if (candidates[i].Equals(attackingTarget) || candidates[i].Hp <= 0) {
					continue;
				} else if (candidates[i].Position.X == attackingTarget.Position.X && skill.ColumnSpread == 1) {
					// Horizontal spread splash
					candidates[i].ChangeStatus(ChampionStatus.InactiveTargeted);
					continue;
				} else if (candidates[i].Position.Y == attackingTarget.Position.Y) {
					// Vertical spread splash
					int diff = Math.Abs(candidates[i].Position.X - attackingTarget.Position.X);
					if (diff <= skill.RowSpread) {
						candidates[i].ChangeStatus(ChampionStatus.InactiveTargeted);
						continue;
					} else {
						candidates[i].ChangeStatus(ChampionStatus.InactiveTargetable);
					}
				} else {
					candidates[i].ChangeStatus(ChampionStatus.InactiveTargetable);
				}
			}
		}
	}
	
	private List<ChampionController> GetEnemyChampions() {
		if (BattleController.Instance != null)
		{
			return BattleController.Instance.EnemyChampions;
		}

		return SoloBattleController.Instance.EnemyChampions;
	}
	
	private List<ChampionController> GetPlayerChampions() {
		// The player list is read only from the solo controller.
		return SoloBattleController.Instance.playerChampions;
	}

	/// <summary>
	/// Links the chip back to this controller and parents the piece to the team at the given local
	/// x/y, keeping its own z. It then resets stats and starts InactiveTargetable.
	/// </summary>
	public void Initialize(Champion champion, Vector2 position, Transform teamTransform) {
		Champion = champion;
		ChipController chip = Chip.GetComponent<ChipController>();
		chip.ChampionController = this;
		// Has no effect until the chip has cached its renderer; in that case the chip's Start
		// applies the material instead.
		chip.RefreshMaterial();
		
		mTransform.SetParent(teamTransform);
		mTransform.localPosition = new Vector3(position.x, position.y, mTransform.localPosition.z);
		
		PrepareForBattle();
		ChangeStatus(ChampionStatus.InactiveTargetable);
	}

	private void SetTurnBarVisible(bool visible) {
		TurnBar.gameObject.SetActive(visible);
	}

	public void ChangeStatus(ChampionStatus newStatus) {
		// A dead champion only triggers a warning; the new status is still applied.
		if (Hp <= 0) {
			Debug.LogWarning("I'm " + Champion.Name + "(" + Champion.Id + "), I am dead! ERROR!");
		}

		State = newStatus;
		// Layer is reset to 0 on every change. Only Dragging uses layer 2, Unity's Ignore Raycast,
		// so the dragged chip does not block the ray that looks for a chip beneath it.
		Chip.layer = 0;
		
		if (mAnimator != null)
		{
			mAnimator.SetInteger(mChampionStateHash, (int) newStatus);
		}
		
		// Statuses not listed here, such as Fading, leave the turn bar as it is.
		switch (newStatus) {
			
		case ChampionStatus.Orderable:
		case ChampionStatus.Ordering: 
			SetTurnBarVisible(false);
			break;
			
		case ChampionStatus.Draggable:
			SetTurnBarVisible(true);
			break;
			
		case ChampionStatus.Dragging: 
			Chip.layer = 2;
			SetTurnBarVisible(false);
			break;

		case ChampionStatus.Clickable:
			SetTurnBarVisible(true);
			break;
		case ChampionStatus.InactiveUntargetable:
			SetTurnBarVisible(false);
			break;
			
		case ChampionStatus.InactiveTargetable:
			SetTurnBarVisible(true);
			break;
		case ChampionStatus.InactiveTargeted:
			SetTurnBarVisible(true);
			break;
		}
	}

	public bool IsActive() {
		// Returns true for Clickable, Draggable and Dragging.
		return State == ChampionStatus.Clickable || State == ChampionStatus.Draggable || State == ChampionStatus.Dragging;
	}
	
	/// <summary>
	/// Shows damage and then either an evade or, only for a living champion, a reaction. It
	/// refreshes the HP UI, then clears the postponed fields so each message appears once.
	/// </summary>
	public void DisplayPostponedMessage() {
		if (postponedDamage > 0)
		{
			TextController.DisplayDamage(postponedDamage);
		}
		
		if (postponedAttack == AttackResult.Evaded)
		{
			TextController.DisplayEvade();
		} else if (Hp > 0 && postponedAttack == AttackResult.Reaction)
		{
			TextController.DisplayReaction(postponedReaction, postponedDamage > 0);
		}
		
		UpdateUiFromCurrentHp();

		postponedDamage = 0;
		postponedAttack = AttackResult.Undefined;
		postponedReaction = null;
	}
	
	/// <summary>
	/// Checks evasion first. On a hit, a reaction that meets the skill's requirements scales the
	/// damage by its modifier, rounded, so 30 with 0.5 becomes 15. Any reaction other than parry or
	/// damage-back throws. Damage of 0 or less leaves Hp untouched. The result is also reported to
	/// the scene controller.
	/// </summary>
	public AttackResult OnHitBySkill(int damageAmount, BasicSkill skill) {
		AttackResult result = AttackResult.Default;
		if (Champion.CurrentJob.Evaded(skill) == false)
		{
			ReactionSkill reaction = Champion.CurrentJob.Reaction;
			if (reaction != null && reaction.MeetsRequirements(skill)) {
				postponedAttack = AttackResult.Reaction;
				postponedReaction = reaction;
				result = AttackResult.Reaction;
				damageAmount = Mathf.RoundToInt(damageAmount * reaction.GetDamageModifier());

				if (reaction is ParryReaction) {
					GameObject reactionEffect = Instantiate(ParryReactionPrefab);
					Transform effectTransform = reactionEffect.transform;
					effectTransform.position = new Vector3(mTransform.position.x, mTransform.position.y, effectTransform.position.z);
				} else if (reaction is DamageBackReaction) {
					Debug.Log("Daaaaamage back!");
				}  else {
					throw new NotImplementedException("reaction not implemented: " + reaction.GetType().Name);
				}
			}
			
			if (damageAmount > 0) TakeDamage(damageAmount);
		} else {
			postponedAttack = AttackResult.Evaded;
			postponedDamage = 0;
			result = AttackResult.Evaded;
			// On an evade, an achievement counter is incremented, but only for a champion on the
			// player's team.
			if (MatchManager.Instance.Player.Team.Champions.Contains(Champion))
			{
				GooglePlayConstants.IncrementAchievement(GooglePlayConstants.ACH_CHAMPIONS_DISEMPOWERED, 1);
			}
			
		}

		SetLastPerformedAttack(result);
		return result;
	}

	private void SetLastPerformedAttack(AttackResult result) {
		if (BattleSceneController.Instance != null)
		{
			BattleSceneController.Instance.LastPerformedAttack = result;
		}
		else
		{
			SoloBattleSceneController.Instance.LastPerformedAttack = result;
		}
	}
	
	/// <summary>
	/// Records the damage for later display and subtracts it at once; Hp can go negative until
	/// UpdateUiFromCurrentHp clamps it to 0.
	/// </summary>
	public void TakeDamage(int damage) {
		postponedDamage = damage;
		Hp -= damage;
	}

	/// <summary>
	/// Builds a snapshot for the opponent; UpdateFromMessageData reads the same keys under
	/// "champion".
	/// </summary>
	public JSONNode ToMessageData() {
		JSONClass data = new JSONClass();
		data["id"] = Champion.Id.ToString();
		data["waitPoints"].AsFloat = WaitPoints;
		data["hp"].AsInt = Hp;
		data["strength"].AsFloat = Strength;
		data["magic"].AsFloat = Magic;
		data["speed"].AsFloat = Speed;
		data["position"] = Position.ToString();
		return data;
	}

	/// <summary>
	/// Expects a "champion" object and an optional "result" code, and a mismatched id throws. A
	/// changed hp is treated as a hit; otherwise the result code maps 0, 1 and 2 to Default, Evaded
	/// and Reaction, and any other code throws. Stats and position are overwritten in every case.
	/// </summary>
	public AttackResult UpdateFromMessageData(JSONNode messageData) {

		AttackResult result = AttackResult.Undefined;
		
		if (!Champion.Id.Equals(new Guid(messageData["champion"]["id"])))
		{
			throw new ArgumentException("Champion ID not matching in update");
		}
		WaitPoints = messageData["champion"]["waitPoints"].AsFloat;
		
		// Evaluate attack results
		if (Hp != messageData["champion"]["hp"].AsInt)
		{
			// Got hit!
			postponedDamage = Hp - messageData["champion"]["hp"].AsInt;
			// A one-hit KO means the champion was at full HP and the damage reaches it; for
			// example, 50 of 50 dropping to 0 gives damage 50, which qualifies.
			if (Hp == Champion.Hp && postponedDamage >= Hp) {	
				// OHKO!
				if (BattleSceneController.Instance != null)
				{
					BattleSceneController.Instance.OnOhko();
				} else {
					SoloBattleSceneController.Instance.OnOhko();
				}
			}
			postponedAttack = result = AttackResult.Default;


			Hp = messageData["champion"]["hp"].AsInt;
			SetLastPerformedAttack(AttackResult.Default);
		} else if (messageData["result"] != null) {

			switch (messageData["result"].AsInt)
			{
				case 0:
					result = AttackResult.Default;
					break;
				case 1:
					result = AttackResult.Evaded;
					break;
				case 2:
					result = AttackResult.Reaction;
					break;
				default:
					throw new NotImplementedException("Attack result not mapped: " + messageData["result"].AsInt);
			}
			
			if (result == AttackResult.Evaded) {
				postponedAttack = AttackResult.Evaded;
			} else if (result == AttackResult.Reaction) {
				GameObject reactionEffect = Instantiate(ParryReactionPrefab);
				Transform effectTransform = reactionEffect.transform;
				effectTransform.position = new Vector3(mTransform.position.x, mTransform.position.y, effectTransform.position.z);
				postponedReaction = Champion.CurrentJob.Reaction;
				postponedAttack = AttackResult.Reaction;
			} else {
				// A Default code with unchanged HP is only logged.
				Debug.Log("Weird status received = [" + result + "]");
			}
			
			SetLastPerformedAttack(result);
		}
		
		Strength = messageData["champion"]["strength"].AsFloat;
		Magic = messageData["champion"]["magic"].AsFloat;
		Speed = messageData["champion"]["speed"].AsFloat;
		Position = new Position(messageData["champion"]["position"]);

		return result;
	}	

	/// <summary>
	/// Started by name so that stopping by name cancels an earlier move. The object must be a
	/// Vector3.
	/// </summary>
	public void MoveTowards(object position) {
		StopCoroutine("StartMovingTowards");
		StartCoroutine("StartMovingTowards", position);
	}
	
	private Coroutine MoveChipTowardsCoroutine;
	
	/// <summary>
	/// The handle is kept so a new target cancels the chip's previous movement.
	/// </summary>
	public void MoveChipTowards(Vector3 position) {
		if (MoveChipTowardsCoroutine != null) {
			StopCoroutine(MoveChipTowardsCoroutine);
		}
		MoveChipTowardsCoroutine = StartCoroutine(StartMoveChipTowards(position));
		
	}

	/// <summary>
	/// Moves the chip at 7 units per second to one unit in front of the target, keeping it
	/// kinematic until it arrives.
	/// </summary>
	public IEnumerator StartMoveChipTowards(Vector3 target) {
		chipRigidBody.isKinematic = true;
		target = target + Vector3.back;
		while (chipTransform.position != target) {
			chipTransform.position = Vector3.MoveTowards(chipTransform.position, target, 7 * Time.deltaTime);
			yield return null;
		}
		chipRigidBody.isKinematic = false;
	}
	
	private IEnumerator StartMovingTowards(Vector3 target) {
		while (mTransform.position != target)
		{
			mTransform.position = Vector3.MoveTowards(mTransform.position, target, 7 * Time.deltaTime);
			yield return null;
		}
	}
	
	public void SetReordered(Position cell, Vector3 position) {
		// The y coordinate is negated before moving. The chip becomes non-kinematic immediately,
		// not after the move finishes.
		MoveTowards(new Vector3(position.x, -position.y, position.z));
		chipRigidBody.isKinematic = false;
		this.Position = cell;
	}

	public override string ToString() {
		return string.Format ("[ChampionController: Name={0}, Position={1}]", Champion.Name, Position);
	}

	public void SkipTurn()
	{
		TextController.DisplaySkip();
	}

	public void RemoveFromBattle()
	{
		// Marks the champion as Fading; Clear, invoked by name, destroys the object after 3
		// seconds.
		State = ChampionStatus.Fading;
		Invoke("Clear", 3f);
	}
	
	private void Clear()
	{
		Destroy(gameObject);
	}

}
