/*
 * Defines the Knight job, with high starting HP and a speed penalty. Each level adds mostly
 * strength and HP, with a parry reaction at level 5 and a shield-bash basic skill at level 10.
 */
using UnityEngine;

public class KnightJob : Job {

	public const string NAME = "Knight";

	public KnightJob(Champion c) : base(c, NAME) {
		Basic = new HitBasicSkill();
		StrengthBonus = 3f;
		HpBonus = 13;
		Evasion = 0.1f;
		SpeedBonus = -1.1f;
		AvailableInBeginning = true;
	}

	/// <summary>
	/// Level has already been raised by base.LevelUp, so each case matches the new level. Summed
	/// over every case, speed climbs from -1.1 to 0.2 and HP from 13 to 75 by level 20, while
	/// evasion stays at 0.1.
	/// </summary>
	protected override void LevelUp(bool earnAchievements = true) { // Primero Strength, luego HP
		base.LevelUp(earnAchievements);
		switch(Level) {
			case 2:
				StrengthBonus += 0.5f;
				HpBonus += 2;
				break;
			case 3:
				StrengthBonus += 0.5f;
				HpBonus += 2;
				SpeedBonus += 0.1f;
				break;
			case 4:
				StrengthBonus += 0.5f;
				HpBonus += 2;
				SpeedBonus += 0.1f;
				break;
			case 5:
				// This is also assigned during save replays, so a Knight restored at level 5 or
				// above has the reaction.
				Reaction = new ParryReaction();
				StrengthBonus += 0.5f;
				HpBonus += 1;
				SpeedBonus += 0.1f;
				break;

			case 6:
				StrengthBonus += 0.5f;
				HpBonus += 3;
				SpeedBonus += 0.1f;
				break;
			case 7:
				StrengthBonus += 0.5f;
				HpBonus += 2;
				break;
			case 8:
				StrengthBonus += 0.3f;
				HpBonus += 3;
				SpeedBonus += 0.1f;
				break;
			case 9:
				StrengthBonus += 0.3f;
				HpBonus += 2;
				break;
			case 10:
				// The step is counted only when earnAchievements is true; the skill swap that
				// follows happens either way.
				if(earnAchievements) GooglePlayConstants.IncrementAchievement(GooglePlayConstants.ACH_UNLOCKING_THE_SYSTEM, 1);
				Basic = new ShieldBashBasicSkill();
				StrengthBonus += 0.4f;
				HpBonus += 3;
				SpeedBonus += 0.1f;
				break;

			case 11:
				StrengthBonus += 0.3f;
				HpBonus += 2;
				SpeedBonus += 0.1f;
				break;
			case 12:
				StrengthBonus += 0.3f;
				HpBonus += 5;
				break;
			case 13:
				StrengthBonus += 0.4f;
				HpBonus += 5;
				break;
			case 14:
				StrengthBonus += 0.3f;
				HpBonus += 5;
				SpeedBonus += 0.1f;
				break;
			case 15:
				StrengthBonus += 0.3f;
				HpBonus += 5;
				SpeedBonus += 0.1f;
				break;

			case 16:
				StrengthBonus += 0.4f;
				HpBonus += 5;
				break;
			case 17:
				StrengthBonus += 0.5f;
				HpBonus += 5;
				SpeedBonus += 0.2f;
				break;
			case 18:
				StrengthBonus += 0.5f;
				HpBonus += 5;
				break;
			case 19:
				StrengthBonus += 0.5f;
				HpBonus += 5;
				SpeedBonus += 0.1f;
				break;
			case 20:
				StrengthBonus += 0.5f;
				SpeedBonus += 0.1f;
				break;
		}
	}

	public override bool isPhysical() {
		return true;
	}
}
