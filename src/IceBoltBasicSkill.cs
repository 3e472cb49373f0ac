/*
 * A magical ice skill with single enemy range. Hit scales the caster's Magic by 2.5 and the
 * modifier, passes the rounded value to each target's OnHitBySkill, and returns the results by
 * target.
 */
using UnityEngine;
using System.Collections.Generic;


class IceBoltBasicSkill : BasicSkill {

    public IceBoltBasicSkill() {
        ColumnSpread = 0;
        RowSpread = 0;
        Range = SkillRange.RangeSingleEnemy;
        Type = SkillType.TypeMagicalIce;
    }

    public override Dictionary<ChampionController, AttackResult> Hit(ChampionController source, List<ChampionController> targets, float modifier) {
        Dictionary<ChampionController, AttackResult> result = new Dictionary<ChampionController, AttackResult>();
        foreach (var t in targets) {
            // Halfway values round to even. Magic 9 with modifier 1 gives 22.5, so the target
            // receives 22.
            result.Add(t, t.OnHitBySkill(Mathf.RoundToInt(source.Magic * 2.5f * modifier), this));
        }
        return result;
    }

    public override string GetName() {
        return "Icebolt";
    }

    public override string GetDescription() {
        return "Throws a stone in one selected champion";
    }
}
