/*
 * Named base for actions whose subclasses check skill requirements, supply damage modifiers, and
 * react to final damage and to the action ending.
 */
using System.Collections.Generic;

public abstract class ActionSkill  {
	private string name;
	/// <summary>
	/// The constructor does not set this list, so it stays null until assigned.
	/// </summary>
	public List<ChampionController> Targets;

	public abstract bool MeetsRequirements(BasicSkill skill);
	public abstract float GetDamageModifier();
	protected abstract void ApplyAfterEffects(int finalDamage);
	public abstract void OnActionFinished();
	public abstract float GetRandomDamageModifier();

	public ActionSkill(string name)
	{
		this.name = name;
	}

	public string GetName()
	{
		return name;
	}
}
