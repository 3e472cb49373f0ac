/*
 * A berserk-type skill aimed at the caster. Hit passes the fixed value 1 to each target's
 * OnHitBySkill and returns each target's AttackResult, keyed by that target.
 */
using UnityEngine;
using System.Collections.Generic;


class BerserkBasicSkill : BasicSkill {

    public BerserkBasicSkill() {
        ColumnSpread = 0;
        RowSpread = 0;
        Range = SkillRange.RangeSelf;
        Type = SkillType.TypeBerserk;
    }

    public override Dictionary<ChampionController, AttackResult> Hit(ChampionController source, List<ChampionController> targets, float modifier) {
        Dictionary<ChampionController, AttackResult> result = new Dictionary<ChampionController, AttackResult>();
        // The caster's stats and the modifier play no part in the value. A target listed twice
        // makes Dictionary.Add throw on the repeat.
        foreach (var t in targets) {
            result.Add(t, t.OnHitBySkill(1, this));
        }
        return result;
    }

    public override string GetName() {
        return "Berserk";
    }

    public override string GetDescription() {
        return "Throws a stone in one selected champion";
    }
}
