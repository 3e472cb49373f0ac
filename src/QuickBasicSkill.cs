/*
 * A wait-points skill with single ally range. Hit passes the fixed value 0 to each target's
 * OnHitBySkill and returns each target's AttackResult, keyed by that target.
 */
using UnityEngine;
using System.Collections.Generic;


class QuickBasicSkill : BasicSkill {

    public QuickBasicSkill() {
        ColumnSpread = 0;
        RowSpread = 0;
        Range = SkillRange.RangeSingleAlly;
        Type = SkillType.TypeWaitPoints;
    }

    public override Dictionary<ChampionController, AttackResult> Hit(ChampionController source, List<ChampionController> targets, float modifier) {
        Dictionary<ChampionController, AttackResult> result = new Dictionary<ChampionController, AttackResult>();
        foreach (var t in targets) {
            // The 0 is constant. Neither the modifier nor the caster's stats are read.
            result.Add(t, t.OnHitBySkill(0, this));
        }
        return result;
    }

    public override string GetName() {
        return "Quick";
    }

    public override string GetDescription() {
        return "Throws a stone in one selected champion";
    }
}
