/*
 * Serialises battle events into JSON objects tagged with a "type" key and sends them as UTF-8 text
 * to every peer in the Play Games real-time room; on receipt it parses the text and dispatches on
 * that key. Champions are named by their Guid text, and positions travel as separate x, y and z
 * floats, which ChampionMessage writes and ReadPosition reads back. A "team" message goes to
 * MatchManager. Every other type needs a running BattleController and is dropped with a warning
 * when there is none.
 */
using System;
using System.Collections.Generic;
using System.Text;
using GooglePlayGames;
using SimpleJSON;
using UnityEngine;

// Turns each move of the battle into one JSON message for the room, and each message from the
// room back into the call it stands for.
public class MessageManager {

	public static MessageManager Instance { get; private set; }

	/// <summary>
	/// The static constructor creates Instance once, before its first use, so every caller shares
	/// one object; the class keeps no other state.
	/// </summary>
	static MessageManager() {
		Instance = new MessageManager();
	}

	private void Send(string type, JSONClass message) {
		// The type is written last, so a "type" key already in the message is overwritten.
		message["type"] = type;
		// Every message goes out as reliable, and OnMessageReceived parses the same UTF-8 JSON
		// text back.
		PlayGamesPlatform.Instance.RealTime.SendMessageToAll(true, Encoding.UTF8.GetBytes(message.ToString()));
	}

	private static JSONClass ChampionMessage(Champion champion, Vector3 position) {
		JSONClass message = new JSONClass();
		// The Guid travels as text, and the receiver rebuilds it with new Guid(string).
		message["id"] = champion.Id.ToString();
		message["x"].AsFloat = position.x;
		message["y"].AsFloat = position.y;
		message["z"].AsFloat = position.z;
		return message;
	}

	private static Vector3 ReadPosition(JSONNode message) {
		return new Vector3(message["x"].AsFloat, message["y"].AsFloat, message["z"].AsFloat);
	}

	public void SendTeamMessage(User player) {
		JSONClass message = new JSONClass();
		// The player's whole saved form is sent, and the receiver reads it back through the User
		// JSON constructor with fromNetwork set to true.
		message["user"] = player.ToSavedData();
		Send("team", message);
	}

	public void SendChampionMoved(Champion champion, Vector3 position) {
		Send("moved", ChampionMessage(champion, position));
	}

	public void SendChampionMovedFinish(Champion champion, Vector3 position) {
		Send("movedFinish", ChampionMessage(champion, position));
	}

	public void SendReorderingChampion(Champion champion, Vector3 position) {
		Send("reordering", ChampionMessage(champion, position));
	}

	public void SendReorderedChampion(Champion champion, Position cell, Vector3 position) {
		JSONClass message = ChampionMessage(champion, position);
		// The cell goes as Position's "X,Y" text, for example "2,1", which Position(string) parses
		// back into column 2 and row 1.
		message["position"] = cell.ToString();
		Send("reordered", message);
	}

	public void SendTurnEndedMessage(Champion champion, bool skipped) {
		JSONClass message = new JSONClass();
		message["id"] = champion.Id.ToString();
		message["skipped"].AsBool = skipped;
		Send("turnEnded", message);
	}

	public void SendAttackTargets(ChampionController source, BasicSkill skill, List<ChampionController> targets, float modifier = 1f) {
		JSONClass message = new JSONClass();
		message["source"] = source.Champion.Id.ToString();
		// The receiver gets only the skill's class name and not the skill object.
		message["skill"] = skill.GetType().Name;
		message["modifier"].AsFloat = modifier;
		JSONArray targetIds = new JSONArray();
		foreach (ChampionController target in targets) {
			targetIds.Add(target.Champion.Id.ToString());
		}
		message["targets"] = targetIds;
		Send("attack", message);
	}

	// Results go out as 0 default, 1 evaded, 2 reaction, with the after-effects there are.
	public void SendTargetsAfterAttack(Dictionary<ChampionController, AttackResult> results, ChampionController source, Dictionary<ChampionController, object[]> afterEffects) {
		JSONClass message = new JSONClass();
		// Indexing a missing key twice creates the nested object, so the result reads
		// {"source":{"champion":...}}.
		message["source"]["champion"] = source.ToMessageData();
		JSONArray targets = new JSONArray();
		foreach (KeyValuePair<ChampionController, AttackResult> result in results) {
			JSONClass target = new JSONClass();
			target["champion"] = result.Key.ToMessageData();
			// Any other result, Default included, is written as 0.
			target["result"].AsInt = result.Value == AttackResult.Evaded ? 1 : result.Value == AttackResult.Reaction ? 2 : 0;
			object[] effects;
			// A target with no entry gets neither key. Slot 0 holds the skill's after-effect and
			// slot 1 the reaction's, and each is sent only when it is not null.
			if (afterEffects.TryGetValue(result.Key, out effects)) {
				if (effects[0] != null) {
					target["skillAfterEffect"] = effects[0].ToString();
				}
				if (effects[1] != null) {
					target["reactionAfterEffect"] = effects[1].ToString();
				}
			}
			targets.Add(target);
		}
		message["targets"] = targets;
		Send("afterAttack", message);
	}

	public void OnMessageReceived(string text) {
		JSONNode message = JSONNode.Parse(text);
		string type = message["type"];
		// A team message is handled before the battle check, so it is accepted even when no battle
		// is running.
		if (type == "team") {
			MatchManager.Instance.SetEnemy(new User(message["user"], true));
			return;
		}
		BattleController battle = BattleController.Instance;
		if (battle == null) {
			Debug.LogWarning("Message " + type + " arrived with no battle running");
			return;
		}
		switch (type) {
		case "moved":
		case "movedFinish":
			// Both move types reach the same handler, so the receiver cannot tell an unfinished
			// move from a finished one.
			battle.OnChampionMovedReceived(new Guid(message["id"]), ReadPosition(message));
			break;
		case "reordering":
			battle.OnChampionReorderingReceived(new Guid(message["id"]), ReadPosition(message));
			break;
		case "reordered":
			battle.OnChampionReorderedReceived(new Guid(message["id"]), new Position(message["position"]), ReadPosition(message));
			break;
		case "turnEnded":
			battle.OnTurnEndedReceived(new Guid(message["id"]), message["skipped"].AsBool);
			break;
		case "attack":
			List<Guid> targetIds = new List<Guid>();
			// Target ids are rebuilt in the order SendAttackTargets wrote them.
			for (int i = 0; i < message["targets"].Count; i++) {
				targetIds.Add(new Guid(message["targets"][i]));
			}
			battle.ApplyReceivedAttack(new Guid(message["source"]), targetIds, message["skill"], message["modifier"].AsFloat);
			break;
		case "afterAttack":
			// The nested source object and the targets array are passed on as raw JSON for
			// BattleController to read.
			battle.UpdateAfterAttack(message["source"], message["targets"]);
			break;
		default:
			Debug.LogWarning("Unknown message type: " + type);
			break;
		}
	}
}
