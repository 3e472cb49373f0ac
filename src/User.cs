/*
 * Holds a player's team, cash and ranked wins and losses, and converts them to and from JSON;
 * ToSavedData and the JSON constructor use the same keys, so one reads what the other writes.
 */
using System.Collections.Generic;
using SimpleJSON;

// A player: the team, the cash and the ranked results.
public class User {
	public Team Team { get; set; }
	public int Cash { get; set; }
	public int RankWins { get; set; }
	public int RankLosses { get; set; }

	public User(Team team) {
		Team = team;
	}

	/// <summary>
	/// fromNetwork is passed to every Champion, and MessageManager passes true when it builds the
	/// enemy from a "team" message.
	/// </summary>
	public User(JSONNode json, bool fromNetwork) {
		List<Champion> champions = new List<Champion>();
		for (int i = 0; i < json["team"].Count; i++) {
			champions.Add(new Champion(json["team"][i], fromNetwork));
		}
		Team = new Team(champions);
		Cash = json["cash"].AsInt;
		RankWins = json["rankWins"].AsInt;
		RankLosses = json["rankLosses"].AsInt;
	}

	public JSONNode ToSavedData() {
		JSONClass json = new JSONClass();
		JSONArray team = new JSONArray();
		foreach (Champion champion in Team.Champions) {
			team.Add(champion.ToSavedData());
		}
		json["team"] = team;
		json["cash"].AsInt = Cash;
		json["rankWins"].AsInt = RankWins;
		json["rankLosses"].AsInt = RankLosses;
		return json;
	}
}
