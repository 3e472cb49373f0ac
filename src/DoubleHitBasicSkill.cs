/*
 * A physical skill with single melee range. Hit calls OnHitBySkill twice per target with the
 * caster's Strength times 3 times the modifier, and records a result for each target.
 */
using UnityEngine;
using System.Collections.Generic;


class DoubleHitBasicSkill : BasicSkill {

    public DoubleHitBasicSkill() {
        ColumnSpread = 0;
        RowSpread = 0;
        Range = SkillRange.RangeSingleMelee;
        Type = SkillType.TypePhysical;
    }

    public override Dictionary<ChampionController, AttackResult> Hit(ChampionController source, List<ChampionController> targets, float modifier) {
        Dictionary<ChampionController, AttackResult> result = new Dictionary<ChampionController, AttackResult>();
        foreach (var t in targets) {
            // This first call's AttackResult is discarded. Only the second call's result reaches
            // the dictionary.
            t.OnHitBySkill(Mathf.RoundToInt(source.Strength * 3 * modifier), this);
            // Both calls use the same value. Strength 4 with modifier 1.25 gives 15 on each call,
            // so the target receives 15 twice.
            result.Add(t, t.OnHitBySkill(Mathf.RoundToInt(source.Strength * 3 * modifier), this));
        }
        return result;
    }

    public override string GetName() {
        return "Double hit";
    }

    public override string GetDescription() {
        return "Throws a stone in one selected champion";
    }
}
