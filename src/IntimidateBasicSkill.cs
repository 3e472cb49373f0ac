/*
 * A strength-and-magic-changing skill with single enemy range. Hit passes the fixed value -1 to
 * each target's OnHitBySkill and returns each target's AttackResult, keyed by that target.
 */
using UnityEngine;
using System.Collections.Generic;


class IntimidateBasicSkill : BasicSkill {

    public IntimidateBasicSkill() {
        ColumnSpread = 0;
        RowSpread = 0;
        Range = SkillRange.RangeSingleEnemy;
        Type = SkillType.TypeChangeStrengthMagic;
    }

    public override Dictionary<ChampionController, AttackResult> Hit(ChampionController source, List<ChampionController> targets, float modifier) {
        Dictionary<ChampionController, AttackResult> result = new Dictionary<ChampionController, AttackResult>();
        foreach (var t in targets) {
            // The -1 is constant. The modifier and the caster's stats do not enter the value.
            result.Add(t, t.OnHitBySkill(-1, this));
        }
        return result;
    }

    public override string GetName() {
        return "Intimidate";
    }

    public override string GetDescription() {
        return "Throws a stone in one selected champion";
    }
}
