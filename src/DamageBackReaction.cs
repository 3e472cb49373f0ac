using UnityEngine;

// The Thief takes a melee hit in full and strikes the attacker back with its own strength.
public class DamageBackReaction : ReactionSkill {

	public DamageBackReaction() : base("Damage back") {
	}

	public override bool MeetsRequirements(BasicSkill skill) {
		return skill.Range == SkillRange.RangeSingleMelee && skill.Type == SkillType.TypePhysical;
	}

	public override float GetDamageModifier() {
		return 1f;
	}

	public override string GetAfterEffect(ChampionController reactingChampion) {
		return Mathf.RoundToInt(reactingChampion.Strength * 1.5f).ToString();
	}
}
