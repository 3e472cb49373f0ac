/*
 * A speed-changing skill with single melee range. Hit passes the fixed value -1 to each target's
 * OnHitBySkill and returns each target's AttackResult, keyed by that target.
 */
using UnityEngine;
using System.Collections.Generic;


class BreakSpeedBasicSkill : BasicSkill {

    public BreakSpeedBasicSkill() {
        ColumnSpread = 0;
        RowSpread = 0;
        Range = SkillRange.RangeSingleMelee;
        Type = SkillType.TypeChangeSpeed;
    }

    public override Dictionary<ChampionController, AttackResult> Hit(ChampionController source, List<ChampionController> targets, float modifier) {
        Dictionary<ChampionController, AttackResult> result = new Dictionary<ChampionController, AttackResult>();
        // The -1 is constant, so neither the caster's stats nor the modifier alter what each
        // target receives.
        foreach (var t in targets) {
            result.Add(t, t.OnHitBySkill(-1, this));
        }
        return result;
    }

    public override string GetName() {
        return "Break speed";
    }

    public override string GetDescription() {
        return "Throws a stone in one selected champion";
    }
}
