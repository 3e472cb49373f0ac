/*
 * A physical skill with single melee range. Hit scales the caster's Strength by 3 and the
 * modifier, passes the rounded value to each target's OnHitBySkill, and returns the results by
 * target.
 */
using UnityEngine;
using System.Collections.Generic;


class HitBasicSkill : BasicSkill {

    public HitBasicSkill() {
        ColumnSpread = 0;
        RowSpread = 0;
        Range = SkillRange.RangeSingleMelee;
        Type = SkillType.TypePhysical;
    }

    public override Dictionary<ChampionController, AttackResult> Hit(ChampionController source, List<ChampionController> targets, float modifier) {
        Dictionary<ChampionController, AttackResult> result = new Dictionary<ChampionController, AttackResult>();
        foreach (var t in targets) {
            // Strength 5 with modifier 0.5 gives 7.5, which rounds to the even 8.
            result.Add(t, t.OnHitBySkill(Mathf.RoundToInt(source.Strength * 3 * modifier), this));
        }
        return result;
    }

    public override string GetName() {
        return "Hit";
    }

    public override string GetDescription() {
        return "Hits one champion";
    }
}
