using System.Collections.Generic;
using UnityEngine;

public class Team {
	public List<Champion> Champions { get; private set; }

	// Where the team's pieces stand on the board during a battle.
	public Transform Position { get; set; }

	public Team(List<Champion> champions) {
		Champions = champions;
	}

	// All the experience the team's jobs have earned.
	public int Experience {
		get {
			int experience = 0;
			foreach (Champion champion in Champions) {
				for (int level = 2; level <= champion.CurrentJob.Level; level++) {
					experience += Job.ExperienceForLevel(level);
				}
				experience += champion.CurrentJob.Experience;
			}
			return experience;
		}
	}

	// Gives each champion's job the experience; returns the champions that levelled up and by how many levels.
	public Dictionary<Champion, int> GainExperience(int amount) {
		Dictionary<Champion, int> leveledUp = new Dictionary<Champion, int>();
		foreach (Champion champion in Champions) {
			int levels = champion.CurrentJob.AddExperience(amount);
			if (levels > 0) {
				leveledUp.Add(champion, levels);
			}
		}
		return leveledUp;
	}
}
