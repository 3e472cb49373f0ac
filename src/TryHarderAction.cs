using UnityEngine;

// The Brawler's action: each tap in the tapping window adds one percent to the damage, up to 25.
public class TryHarderAction : ActionSkill {
	public const int MAX_HITS = 25;

	public int NumHits { get; set; }

	public TryHarderAction() : base("Try harder") {
	}

	public override bool MeetsRequirements(BasicSkill skill) {
		return skill.Type == SkillType.TypePhysical || skill.Type == SkillType.TypeProjectile;
	}

	public override float GetDamageModifier() {
		return 1f + Mathf.Min(NumHits, MAX_HITS) / 100f;
	}

	protected override void ApplyAfterEffects(int finalDamage) {
	}

	public override void OnActionFinished() {
		if (BattleController.Instance != null) {
			BattleController.Instance.ApplyCurrentSkill(this);
		} else {
			SoloBattleController.Instance.ApplyCurrentSkill(this);
		}
	}

	// The computer's taps.
	public override float GetRandomDamageModifier() {
		NumHits = Random.Range(0, MAX_HITS + 1);
		return GetDamageModifier();
	}
}
