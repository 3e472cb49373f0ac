/*
 * A healing skill that reaches all allies. Hit scales the caster's Magic by 2.5 and the modifier,
 * passes the rounded value to each target's OnHitBySkill, and returns the results by target.
 */
using UnityEngine;
using System.Collections.Generic;


class CureAllBasicSkill : BasicSkill {

    public CureAllBasicSkill() {
        ColumnSpread = 0;
        RowSpread = 0;
        Range = SkillRange.RangeAllAllies;
        Type = SkillType.TypeHealing;
    }

    public override Dictionary<ChampionController, AttackResult> Hit(ChampionController source, List<ChampionController> targets, float modifier) {
        Dictionary<ChampionController, AttackResult> result = new Dictionary<ChampionController, AttackResult>();
        foreach (var t in targets) {
            // Halfway values round to even. Magic 5 with modifier 1 gives 12.5, so each ally
            // receives 12, not 13.
            result.Add(t, t.OnHitBySkill(Mathf.RoundToInt(source.Magic * 2.5f * modifier), this));
        }
        return result;
    }

    public override string GetName() {
        return "Cure all";
    }

    public override string GetDescription() {
        return "Throws a stone in one selected champion";
    }
}
