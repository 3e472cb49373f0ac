/*
 * Defines the Brawler job, available from the start. The constructor sets the level-1 stats and a
 * hit basic skill. The level-up override then adds strength, HP and speed on top of the base step,
 * and swaps in new skills at levels 7 and 14.
 */
using UnityEngine;

public class BrawlerJob : Job {

	public const string NAME = "Brawler";

	public BrawlerJob(Champion c) : base(c, NAME) {
		Basic = new HitBasicSkill();
		StrengthBonus = 3f;
		Evasion = 0.05f;
		HpBonus = 7;
		AvailableInBeginning = true;
	}

	/// <summary>
	/// base.LevelUp runs first and raises Level, so the switch keys on the level just reached, from
	/// 2 to 20. FromSavedData rebuilds these bonuses by replaying this method, so editing a row
	/// also changes restored champions. Summed over every case, level 20 gives about 11.03
	/// strength, 32 HP, 1.5 speed and 0.07 evasion.
	/// </summary>
	protected override void LevelUp(bool earnAchievements = true) { // Siempre Strength
		base.LevelUp(earnAchievements);
		switch(Level) {
			case 2:
				StrengthBonus += 0.7f;
				HpBonus += 3;
				SpeedBonus += 0.1f;
				break;
			case 3:
				StrengthBonus += 0.3f;
				HpBonus += 2;
				SpeedBonus += 0.1f;
				break;
			case 4:
				StrengthBonus += 0.7f;
				HpBonus += 2;
				SpeedBonus += 0.1f;
				break;
			case 5:
				StrengthBonus += 0.3f;
				HpBonus += 1;
				SpeedBonus += 0.1f;
				break;

			case 6:
				StrengthBonus += 0.5f;
				HpBonus += 1;
				SpeedBonus += 0.1f;
				break;
			case 7:
				// The skill is assigned even when earnAchievements is false, so AI and restored
				// jobs get it; only the achievement step is skipped.
				Basic = new ThrowStoneBasicSkill();
				if(earnAchievements) GooglePlayConstants.IncrementAchievement(GooglePlayConstants.ACH_UNLOCKING_THE_SYSTEM, 1);
				StrengthBonus += 0.5f;
				SpeedBonus += 0.1f;
				break;
			case 8:
				Evasion += 0.005f;
				StrengthBonus += 0.33f;
				HpBonus += 2;
				SpeedBonus += 0.1f;
				break;
			case 9:
				StrengthBonus += 0.7f;
				HpBonus += 2;
				SpeedBonus += 0.1f;
				break;
			case 10:
				StrengthBonus += 0.3f;
				SpeedBonus += 0.1f;
				break;

			case 11:
				Evasion += 0.005f;
				StrengthBonus += 0.3f;
				HpBonus += 1;
				SpeedBonus += 0.1f;
				break;
			case 12:
				StrengthBonus += 0.3f;
				HpBonus += 1;
				break;
			case 13:
				StrengthBonus += 0.1f;
				HpBonus += 1;
				SpeedBonus += 0.1f;
				break;
			case 14:
				Action = new TryHarderAction();
				StrengthBonus += 0.3f;
				HpBonus += 1;
				break;
			case 15:
				StrengthBonus += 0.3f;
				HpBonus += 2;
				SpeedBonus += 0.1f;
				break;

			case 16:
				StrengthBonus += 0.4f;
				HpBonus += 1;
				break;
			case 17:
				StrengthBonus += 0.5f;
				HpBonus += 1;
				SpeedBonus += 0.1f;
				break;
			case 18:
				Evasion += 0.01f;
				StrengthBonus += 0.5f;
				HpBonus += 2;
				SpeedBonus += 0.1f;
				break;
			case 19:
				StrengthBonus += 0.5f;
				HpBonus += 1;
				break;
			case 20:
				StrengthBonus += 0.5f;
				HpBonus += 1;
				SpeedBonus += 0.1f;
				break;
		}
	}

	public override bool isPhysical() {
		return true;
	}
}
