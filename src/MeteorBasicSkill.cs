/*
 * A magical fire skill with single enemy range and spreads of 1 in both directions. Hit scales the
 * caster's Magic by 1.7 and the modifier, then collects each target's OnHitBySkill result.
 */
using UnityEngine;
using System.Collections.Generic;


class MeteorBasicSkill : BasicSkill {

    public MeteorBasicSkill() {
        ColumnSpread = 1;
        RowSpread = 1;
        Range = SkillRange.RangeSingleEnemy;
        Type = SkillType.TypeMagicalFire;
    }

    public override Dictionary<ChampionController, AttackResult> Hit(ChampionController source, List<ChampionController> targets, float modifier) {
        Dictionary<ChampionController, AttackResult> result = new Dictionary<ChampionController, AttackResult>();
        foreach (var t in targets) {
            // Magic 10 with modifier 1 gives 17. Magic 10 with modifier 1.5 gives 25.5, which
            // rounds to 26.
            result.Add(t, t.OnHitBySkill(Mathf.RoundToInt(source.Magic * 1.7f * modifier), this));
        }
        return result;
    }

    public override string GetName() {
        return "Meteor";
    }

    public override string GetDescription() {
        return "Meteor description";
    }
}
