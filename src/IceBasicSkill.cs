/*
 * A magical ice skill with single enemy range. Hit triples the caster's Magic, scales it by the
 * modifier, passes the rounded value to each target's OnHitBySkill, and returns the results by
 * target.
 */
using UnityEngine;
using System.Collections.Generic;


class IceBasicSkill : BasicSkill {

    public IceBasicSkill() {
        ColumnSpread = 0;
        RowSpread = 0;
        Range = SkillRange.RangeSingleEnemy;
        Type = SkillType.TypeMagicalIce;
    }

    public override Dictionary<ChampionController, AttackResult> Hit(ChampionController source, List<ChampionController> targets, float modifier) {
        Dictionary<ChampionController, AttackResult> result = new Dictionary<ChampionController, AttackResult>();
        foreach (var t in targets) {
            // Magic 3 with modifier 1.5 gives 13.5, which rounds to the even 14.
            result.Add(t, t.OnHitBySkill(Mathf.RoundToInt(source.Magic * 3 * modifier), this));
        }
        return result;
    }

    public override string GetName() {
        return "Water";
    }

    public override string GetDescription() {
        return "Uses the magic of nature against any champion";
    }
}
