// The Knight parries melee hits and takes half their damage.
public class ParryReaction : ReactionSkill {

	public ParryReaction() : base("Parry") {
	}

	public override bool MeetsRequirements(BasicSkill skill) {
		return skill.Range == SkillRange.RangeSingleMelee;
	}

	public override float GetDamageModifier() {
		return 0.5f;
	}

	public override string GetAfterEffect(ChampionController reactingChampion) {
		return null;
	}
}
