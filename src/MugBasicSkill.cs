/*
 * A physical skill with single melee range. Hit scales the caster's Strength by 3 and the modifier
 * for each target. GetAfterEffect returns a random number as text.
 */
using UnityEngine;
using System.Collections.Generic;


class MugBasicSkill : BasicSkill {

    public MugBasicSkill() {
        ColumnSpread = 0;
        RowSpread = 0;
        Range = SkillRange.RangeSingleMelee;
        Type = SkillType.TypePhysical;
    }

    /// <summary>
    /// Unity's integer Random.Range excludes its upper bound, so the result is 7 to 15 inclusive.
    /// Each call draws a new value.
    /// </summary>
    public override string GetAfterEffect() {
        return Random.Range(7,16).ToString();
    }

    public override Dictionary<ChampionController, AttackResult> Hit(ChampionController source, List<ChampionController> targets, float modifier) {
        Dictionary<ChampionController, AttackResult> result = new Dictionary<ChampionController, AttackResult>();
        foreach (var t in targets) {
            // Strength 4 with modifier 1.5 gives 18 for the target.
            result.Add(t, t.OnHitBySkill(Mathf.RoundToInt(source.Strength * 3 * modifier), this));
        }
        return result;
    }

    public override string GetName() {
        return "Mug";
    }

    public override string GetDescription() {
        return "Mugs one champion";
    }
}
