/*
 * A physical skill with single melee range and a ColumnSpread of 1. Hit triples the caster's
 * Strength, scales it by the modifier, and collects each target's OnHitBySkill result.
 */
using UnityEngine;
using System.Collections.Generic;


class LongHitBasicSkill : BasicSkill {

    public LongHitBasicSkill() {
        ColumnSpread = 1;
        RowSpread = 0;
        Range = SkillRange.RangeSingleMelee;
        Type = SkillType.TypePhysical;
    }

    public override Dictionary<ChampionController, AttackResult> Hit(ChampionController source, List<ChampionController> targets, float modifier) {
        Dictionary<ChampionController, AttackResult> result = new Dictionary<ChampionController, AttackResult>();
        foreach (var t in targets) {
            // Strength 6 with modifier 1.25 gives 22.5, which rounds to the even 22.
            result.Add(t, t.OnHitBySkill(Mathf.RoundToInt(source.Strength * 3 * modifier), this));
        }
        return result;
    }

    public override string GetName() {
        return "Long hit";
    }

    public override string GetDescription() {
        return "Throws a stone in one selected champion";
    }
}
