/*
 * A magical ice skill with single enemy range. Hit scales the caster's Magic by 2.2 and the
 * modifier, passes the rounded value to each target's OnHitBySkill, and returns the results by
 * target.
 */
using UnityEngine;
using System.Collections.Generic;


class IceAgeBasicSkill : BasicSkill {

    public IceAgeBasicSkill() {
        ColumnSpread = 0;
        RowSpread = 0;
        Range = SkillRange.RangeSingleEnemy;
        Type = SkillType.TypeMagicalIce;
    }

    public override Dictionary<ChampionController, AttackResult> Hit(ChampionController source, List<ChampionController> targets, float modifier) {
        Dictionary<ChampionController, AttackResult> result = new Dictionary<ChampionController, AttackResult>();
        foreach (var t in targets) {
            // Magic 10 with modifier 1 gives 22. Magic 10 with modifier 1.5 gives 33.
            result.Add(t, t.OnHitBySkill(Mathf.RoundToInt(source.Magic * 2.2f * modifier), this));
        }
        return result;
    }

    public override string GetName() {
        return "Ice age";
    }

    public override string GetDescription() {
        return "Throws a stone in one selected champion";
    }
}
