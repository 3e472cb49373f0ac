/*
 * A speed-changing skill with single ally range. Hit passes the fixed value 2 to each target's
 * OnHitBySkill and returns each target's AttackResult, keyed by that target.
 */
using UnityEngine;
using System.Collections.Generic;


class HasteBasicSkill : BasicSkill {

    public HasteBasicSkill() {
        ColumnSpread = 0;
        RowSpread = 0;
        Range = SkillRange.RangeSingleAlly;
        Type = SkillType.TypeChangeSpeed;
    }

    public override Dictionary<ChampionController, AttackResult> Hit(ChampionController source, List<ChampionController> targets, float modifier) {
        Dictionary<ChampionController, AttackResult> result = new Dictionary<ChampionController, AttackResult>();
        foreach (var t in targets) {
            // The value is constant. The modifier and the caster's stats are never read here.
            result.Add(t, t.OnHitBySkill(2, this));
        }
        return result;
    }

    public override string GetName() {
        return "Haste";
    }

    public override string GetDescription() {
        return "Throws a stone in one selected champion";
    }
}
