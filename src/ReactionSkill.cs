// A job's answer to being hit. MeetsRequirements depends on the skill alone, so both copies of the
// game agree on it.
public abstract class ReactionSkill {
	private string name;

	public ReactionSkill(string name) {
		this.name = name;
	}

	public string GetName() {
		return name;
	}

	public abstract bool MeetsRequirements(BasicSkill skill);

	// Scales the damage the reacting champion takes.
	public abstract float GetDamageModifier();

	// Parameter of what the reaction does after the hit; null when it does nothing more.
	public abstract string GetAfterEffect(ChampionController reactingChampion);
}
