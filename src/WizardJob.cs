/*
 * Defines the Wizard job, the one job in this group whose isPhysical returns false. It starts with
 * magic instead of strength and with negative HP and speed bonuses. It moves through elemental
 * basic skills at levels 4, 10, 15 and 20.
 */
using UnityEngine;

public class WizardJob : Job {

	public const string NAME = "Wizard";

	public WizardJob(Champion c) : base(c, NAME) {
		Basic = new IceBasicSkill();
		MagicBonus = 4f;
		Evasion = 0.05f;
		// HpBonus can be negative: it starts at -5, and the per-level gains bring it to +20 by
		// level 20.
		HpBonus = -5;
		SpeedBonus = -0.7f;
		AvailableInBeginning = true;
	}

	/// <summary>
	/// As in the other jobs, base.LevelUp has already raised Level. Magic gains jump at levels 10
	/// and 11. Summing every case gives 17 magic, 0.065 evasion, and speed back up to 0.6 by level
	/// 20.
	/// </summary>
	protected override void LevelUp(bool earnAchievements = true) { // Siempre Magic
		base.LevelUp(earnAchievements);
		switch(Level) {
			case 2:
				MagicBonus += 0.5f;
				HpBonus += 2;
				SpeedBonus += 0.1f;
				break;
			case 3:
				MagicBonus += 0.5f;
				HpBonus += 1;
				SpeedBonus += 0.1f;
				break;
			case 4:
				// Each skill swap steps ACH_UNLOCKING_THE_SYSTEM by one, so a Wizard levelled by
				// the player reports four steps by level 20.
				if(earnAchievements) GooglePlayConstants.IncrementAchievement(GooglePlayConstants.ACH_UNLOCKING_THE_SYSTEM, 1);
				Basic = new WindBasicSkill();
				MagicBonus += 0.5f;
				HpBonus += 1;
				SpeedBonus += 0.1f;
				break;
			case 5:
				MagicBonus += 0.3f;
				HpBonus += 1;
				break;

			case 6:
				Evasion += 0.005f;
				MagicBonus += 0.2f;
				HpBonus += 1;
				SpeedBonus += 0.1f;
				break;
			case 7:
				MagicBonus += 0.5f;
				HpBonus += 1;
				SpeedBonus += 0.1f;
				break;
			case 8:
				MagicBonus += 0.5f;
				HpBonus += 1;
				SpeedBonus += 0.1f;
				break;
			case 9:
				Evasion += 0.005f;
				MagicBonus += 0.5f;
				HpBonus += 1;
				break;

			case 10:
				if(earnAchievements) GooglePlayConstants.IncrementAchievement(GooglePlayConstants.ACH_UNLOCKING_THE_SYSTEM, 1);
				Basic = new FireBasicSkill();
				MagicBonus += 1.5f;
				HpBonus += 1;
				SpeedBonus += 0.1f;
				break;
			case 11:
				MagicBonus += 2;
				HpBonus += 3;
				SpeedBonus += 0.1f;
				break;

			case 12:
				MagicBonus += 1;
				HpBonus += 1;
				SpeedBonus += 0.1f;
				break;
			case 13:
				Evasion += 0.005f;
				MagicBonus += 1;
				HpBonus += 1;
				SpeedBonus += 0.1f;
				break;
			case 14:
				MagicBonus += 0.5f;
				HpBonus += 2;
				SpeedBonus += 0.1f;
				break;
			case 15:
				if(earnAchievements) GooglePlayConstants.IncrementAchievement(GooglePlayConstants.ACH_UNLOCKING_THE_SYSTEM, 1);
				Basic = new ThunderBasicSkill();
				MagicBonus += 0.5f;
				HpBonus += 1;
				SpeedBonus += 0.1f;
				break;

			case 16:
				MagicBonus += 0.5f;
				HpBonus += 2;
				break;
			case 17:
				MagicBonus += 0.5f;
				HpBonus += 2;
				break;
			case 18:
				MagicBonus += 0.5f;
				HpBonus += 1;
				SpeedBonus += 0.1f;
				break;
			case 19:
				MagicBonus += 0.5f;
				HpBonus += 1;
				break;
			case 20:
				// At level 20, base.LevelUp has also unlocked ACH_MASTER_HERO, so this level sends
				// two achievement reports when earnAchievements is true.
				if(earnAchievements) GooglePlayConstants.IncrementAchievement(GooglePlayConstants.ACH_UNLOCKING_THE_SYSTEM, 1);
				Basic = new MeteorBasicSkill();
				MagicBonus += 1;
				HpBonus += 1;
				break;
		}
	}
	public override bool isPhysical() {
		return false;
	}
}
