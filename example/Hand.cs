/*
 * Drives simulated Input one frame at a time. Program calls BeforeFrame before each engine frame.
 * It either advances the running gesture coroutine by one step or picks a new one from what the
 * board shows. The order of choice is a shown Try harder button, then the one-off placement of the
 * team, then the turn of a draggable or clickable piece. The fields placed, turns and actingPiece
 * keep these choices from repeating, and Taps, SkipTurns, IdleTurns and ThinkSeconds shape each
 * gesture.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The user's hand, through Input only: it drags one champion to a free cell while placing, drags
/// the acting chip onto a chip that shows targetable, taps during Try harder and presses Skip. It
/// knows no rule of the game: it goes by what the pieces show.
/// </summary>
public class Hand {
	public int Taps = 10;
	public int SkipTurns;
	public int IdleTurns;
	public float ThinkSeconds = 2.5f;
	public TextWriter Out;

	private IEnumerator gesture;
	private bool placed;
	private int turns;
	private ChampionController actingPiece;

	public Hand(TextWriter output) {
		Out = output;
	}

	private static List<ChampionController> Mine() {
		return BattleController.Instance != null ? BattleController.Instance.playerChampions
			: SoloBattleController.Instance != null ? SoloBattleController.Instance.playerChampions : new List<ChampionController>();
	}

	/// <summary>Sets this frame's Input.</summary>
	public void BeforeFrame() {
		// The button is released every frame unless the running gesture holds it again in this
		// frame. For that reason Drag sets it on every step, and the single press in Act lasts one
		// frame.
		Input.mouseHeld[0] = false;
		// Once the acting piece leaves the draggable and clickable states, forgetting it lets that
		// piece's next turn start a fresh gesture.
		if (actingPiece != null && actingPiece.State != ChampionStatus.Draggable && actingPiece.State != ChampionStatus.Clickable) actingPiece = null;
		// A running gesture owns the frame; nothing new is chosen until MoveNext reports it
		// finished.
		if (gesture != null && gesture.MoveNext()) return;
		gesture = null;
		foreach (ButtonTargetController button in Object.FindObjectsOfType<ButtonTargetController>()) {
			if (button.ButtonTargetAnimator.GetBool("show")) {
				gesture = Tap(button);
				return;
			}
		}
		foreach (ChampionController piece in Mine()) {
			if (piece == null || piece.Hp <= 0) continue;
			// Placement happens at most once per Hand and waits until grid cells exist.
			if (piece.State == ChampionStatus.Orderable && !placed && Object.FindObjectsOfType<GridCellController>().Length > 0) {
				placed = true;
				gesture = Place();
			} else if (piece.State == ChampionStatus.Draggable || piece.State == ChampionStatus.Clickable) {
				// This piece's Turn already ran to its end while it still shows as acting, so
				// nothing starts until its state changes.
				if (piece == actingPiece) return;
				actingPiece = piece;
				gesture = Turn(piece);
			} else {
				continue;
			}
			// The first step runs now, so a drag's press lands in this same frame.
			if (gesture != null) gesture.MoveNext();
			return;
		}
	}

	/// <summary>A player takes a moment to look at the board, and lets the last skill's effects play out, before acting.</summary>
	private IEnumerator Turn(ChampionController piece) {
		// Waits at least ThinkSeconds, and longer while the scene animator's action flag is set.
		for (float end = Time.time + ThinkSeconds; Time.time < end || EffectsPlaying(); ) yield return null;
		turns++;
		// Turns are counted over all pieces. With SkipTurns 1 and IdleTurns 1, turn 1 presses
		// Skip, turn 2 lets the timer run out, and turns 3 onward act.
		if (turns <= SkipTurns) {
			Out.WriteLine("You press Skip with " + piece.Champion.Name);
			PressSkip();
		} else if (turns <= SkipTurns + IdleTurns) {
			Out.WriteLine("You let " + piece.Champion.Name + "'s turn run out");
		} else {
			IEnumerator act = Act(piece);
			while (act.MoveNext()) yield return null;
		}
	}

	private static bool EffectsPlaying() {
		Animator scene = BattleSceneController.Instance != null ? BattleSceneController.Instance.SceneAnimator
			: SoloBattleSceneController.Instance != null ? SoloBattleSceneController.Instance.SceneAnimator : null;
		return scene != null && scene.GetBool("action");
	}

	private static void PressSkip() {
		if (BattleController.Instance != null) BattleController.Instance.SkipTurn();
		else SoloBattleController.Instance.SkipTurn();
	}

	private static IEnumerable Drag(Vector3 from, Vector3 to) {
		Input.mousePosition = from;
		Input.mouseHeld[0] = true;
		yield return null;
		// Press at the start, then three frames at one third, two thirds and the full distance,
		// then release: five frames in all.
		for (int step = 1; step <= 3; step++) {
			Input.mousePosition = from + (to - from) * (step / 3f);
			Input.mouseHeld[0] = true;
			yield return null;
		}
		Input.mouseHeld[0] = false;
		yield return null;
	}

	private IEnumerator Place() {
		foreach (ChampionController piece in Mine().ToArray()) {
			GridCellController free = null;
			foreach (GridCellController cell in Object.FindObjectsOfType<GridCellController>()) {
				// Picks the free cell with the smallest Y * 10 + X, so rows come before columns.
				// Cell (3,0) scores 3 and beats (0,1) at 10.
				if (!cell.IsOccupied && (free == null || cell.Position.Y * 10 + cell.Position.X < free.Position.Y * 10 + free.Position.X)) free = cell;
			}
			if (free == null || piece.State != ChampionStatus.Orderable) yield break;
			Position before = piece.Position;
			foreach (object frame in Drag(piece.Chip.transform.position, free.transform.position)) yield return frame;
			// A changed position means the drop was accepted and one move is enough. Otherwise the
			// next piece is tried against a freshly chosen cell.
			if (!piece.Position.Equals(before)) {
				Out.WriteLine("You move " + piece.Champion.Name + " from cell " + before + " to cell " + piece.Position);
				yield break;
			}
			Out.WriteLine(piece.Champion.Name + " cannot stand on cell " + free.Position);
		}
	}

	private IEnumerator Act(ChampionController piece) {
		Vector3 start = piece.Chip.transform.position;
		Input.mousePosition = start;
		Input.mouseHeld[0] = true;
		yield return null;
		// For a clickable piece the one-frame press is the whole click; BeforeFrame releases it
		// next frame.
		if (piece.State == ChampionStatus.Clickable) {
			Out.WriteLine("You click " + piece.Champion.Name);
			yield break;
		}
		ChampionController target = null;
		foreach (ChampionController other in Object.FindObjectsOfType<ChampionController>()) {
			// Aims at the living targetable champion with the lowest HP; on a tie the first one
			// found stays.
			if (other.State == ChampionStatus.InactiveTargetable && other.Hp > 0 && (target == null || other.Hp < target.Hp)) target = other;
		}
		if (target == null) {
			Input.mouseHeld[0] = false;
			yield return null;
			Out.WriteLine(piece.Champion.Name + " has no target; you press Skip");
			PressSkip();
			yield break;
		}
		Out.WriteLine("You drag " + piece.Champion.Name + " onto " + target.Champion.Name);
		foreach (object frame in Drag(start, target.Chip.transform.position)) yield return frame;
	}

	private IEnumerator Tap(ButtonTargetController button) {
		// Each tap is a began touch and an ended touch one frame apart. Tapping stops early once
		// the button hides, and afterwards the gesture waits until it is hidden.
		for (int i = 0; i < Taps && button.ButtonTargetAnimator.GetBool("show"); i++) {
			Input.touches.Add(new Touch { phase = TouchPhase.Began });
			yield return null;
			Input.touches.Add(new Touch { phase = TouchPhase.Ended });
			yield return null;
		}
		Out.WriteLine("You tap " + Taps + " times for Try harder");
		while (button.ButtonTargetAnimator.GetBool("show")) yield return null;
	}
}
