/*
 * A strength-and-magic-changing skill with single ally range. Hit passes the fixed value 2 to each
 * target's OnHitBySkill and returns each target's AttackResult, keyed by that target.
 */
using UnityEngine;
using System.Collections.Generic;


class EmpowermentBasicSkill : BasicSkill {

    public EmpowermentBasicSkill() {
        ColumnSpread = 0;
        RowSpread = 0;
        Range = SkillRange.RangeSingleAlly;
        Type = SkillType.TypeChangeStrengthMagic;
    }

    public override Dictionary<ChampionController, AttackResult> Hit(ChampionController source, List<ChampionController> targets, float modifier) {
        Dictionary<ChampionController, AttackResult> result = new Dictionary<ChampionController, AttackResult>();
        foreach (var t in targets) {
            // The 2 is constant, so the caster's stats and the modifier do not change what each
            // ally receives.
            result.Add(t, t.OnHitBySkill(2, this));
        }
        return result;
    }

    public override string GetName() {
        return "Empowerment";
    }

    public override string GetDescription() {
        return "Throws a stone in one selected champion";
    }
}
