/*
 * Defines the Thief job, which is not available at the start. It begins with 0.3 speed and 0.1
 * evasion and grows speed, strength and evasion. It replaces its basic skill at levels 5 and 15
 * and gains a reaction at level 11.
 */
using UnityEngine;

public class ThiefJob : Job {

	public const string NAME = "Thief";

	public ThiefJob(Champion c) : base(c, NAME) {
		Basic = new HitBasicSkill();
		StrengthBonus = 2f;
		Evasion = 0.1f;
		HpBonus = 7;
		SpeedBonus = 0.3f;
		AvailableInBeginning = false;
	}

	/// <summary>
	/// base.LevelUp raises Level first, so each case applies on reaching that level. Every level
	/// from 2 to 20 adds speed, taking it from 0.3 to 2.4. Evasion rises in half-percent steps,
	/// plus a full percent at level 20, reaching 0.15.
	/// </summary>
	protected override void LevelUp(bool earnAchievements = true) { // Speed, luego Strength
		base.LevelUp(earnAchievements);
		switch(Level) {
			case 2:
				StrengthBonus += 0.34f;
				HpBonus += 3;
				SpeedBonus += 0.1f;
				break;
			case 3:
				StrengthBonus += 0.34f;
				HpBonus += 2;
				SpeedBonus += 0.1f;
				Evasion += 0.005f;
				break;
			case 4:
				StrengthBonus += 0.34f;
				HpBonus += 2;
				SpeedBonus += 0.2f;
				break;
			case 5:
				StrengthBonus += 0.34f;
				HpBonus += 1;
				SpeedBonus += 0.2f;
				// The Thief steps ACH_UNLOCKING_THE_SYSTEM twice, here and at level 15. Both steps
				// are skipped for AI level-ups and save replays, while the new skill is still
				// assigned.
				if(earnAchievements) GooglePlayConstants.IncrementAchievement(GooglePlayConstants.ACH_UNLOCKING_THE_SYSTEM, 1);
				Basic = new MugBasicSkill();
				break;

			case 6:
				StrengthBonus += 0.3f;
				HpBonus += 1;
				SpeedBonus += 0.1f;
				Evasion += 0.005f;
				break;
			case 7:
				StrengthBonus += 0.3f;
				HpBonus += 1;
				SpeedBonus += 0.1f;
				break;
			case 8:
				StrengthBonus += 0.35f;
				HpBonus += 1;
				SpeedBonus += 0.1f;
				break;
			case 9:
				StrengthBonus += 0.3f;
				HpBonus += 2;
				SpeedBonus += 0.1f;
				Evasion += 0.005f;
				break;
			case 10:
				StrengthBonus += 0.3f;
				SpeedBonus += 0.1f;
				break;

			case 11:
				StrengthBonus += 0.34f;
				HpBonus += 1;
				SpeedBonus += 0.1f;
				// Reaction stays null from the constructor until this level, so ToSavedData writes
				// a reaction key only from level 11 on.
				Reaction = new DamageBackReaction();
				break;
			case 12:
				StrengthBonus += 0.3f;
				HpBonus += 1;
				SpeedBonus += 0.1f;
				Evasion += 0.005f;
				break;
			case 13:
				StrengthBonus += 0.4f;
				HpBonus += 1;
				SpeedBonus += 0.1f;
				break;
			case 14:
				StrengthBonus += 0.4f;
				HpBonus += 1;
				SpeedBonus += 0.1f;
				break;
			case 15:
				if(earnAchievements) GooglePlayConstants.IncrementAchievement(GooglePlayConstants.ACH_UNLOCKING_THE_SYSTEM, 1);
				Basic = new QuickHandsBasicSkill();
				StrengthBonus += 0.3f;
				HpBonus += 2;
				SpeedBonus += 0.1f;
				Evasion += 0.005f;
				break;

			case 16:
				StrengthBonus += 0.4f;
				HpBonus += 1;
				SpeedBonus += 0.1f;
				break;
			case 17:
				StrengthBonus += 0.3f;
				HpBonus += 1;
				SpeedBonus += 0.1f;
				Evasion += 0.005f;
				break;
			case 18:
				StrengthBonus += 0.4f;
				HpBonus += 2;
				SpeedBonus += 0.1f;
				Evasion += 0.005f;
				break;
			case 19:
				StrengthBonus += 0.4f;
				HpBonus += 1;
				SpeedBonus += 0.1f;
				Evasion += 0.005f;
				break;
			case 20:
				StrengthBonus += 0.5f;
				HpBonus += 1;
				SpeedBonus += 0.1f;
				Evasion += 0.01f;
				break;
		}
	}

	public override bool isPhysical() {
		return true;
	}

}
