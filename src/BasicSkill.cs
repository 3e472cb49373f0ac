using System.Collections.Generic;

// A job's basic skill: where it can be aimed, how far it splashes and what it does to each target.
public abstract class BasicSkill {
	public int ColumnSpread { get; protected set; }
	public int RowSpread { get; protected set; }
	public SkillRange Range { get; protected set; }
	public SkillType Type { get; protected set; }

	public abstract Dictionary<ChampionController, AttackResult> Hit(ChampionController source, List<ChampionController> targets, float modifier);
	public abstract string GetName();
	public abstract string GetDescription();

	// Parameter of the effect that follows a hit, such as the cash a mug steals; null when there is none.
	public virtual string GetAfterEffect() {
		return null;
	}

	// A skill with spread also hits the neighbours of the chosen target.
	public bool IsMultipleTargetSkill() {
		return ColumnSpread > 0 || RowSpread > 0;
	}

	public string GetLocalizedRange() {
		return Lean.LeanLocalization.GetTranslationText(Range.ToString());
	}
}
