/*
 * A magical skill with single enemy range. Hit scales the caster's Magic by 4 and the modifier,
 * passes the rounded value to each target's OnHitBySkill, and returns the results keyed by target.
 */
using UnityEngine;
using System.Collections.Generic;


class HolyBasicSkill : BasicSkill {

    public HolyBasicSkill() {
        ColumnSpread = 0;
        RowSpread = 0;
        Range = SkillRange.RangeSingleEnemy;
        Type = SkillType.TypeMagical;
    }

    public override Dictionary<ChampionController, AttackResult> Hit(ChampionController source, List<ChampionController> targets, float modifier) {
        Dictionary<ChampionController, AttackResult> result = new Dictionary<ChampionController, AttackResult>();
        foreach (var t in targets) {
            // Magic 5 with modifier 1.5 gives 5 × 4 × 1.5 = 30 for the target.
            result.Add(t, t.OnHitBySkill(Mathf.RoundToInt(source.Magic * 4 * modifier), this));
        }
        return result;
    }

    public override string GetName() {
        return "Holy";
    }

    public override string GetDescription() {
        return "Throws a stone in one selected champion";
    }
}
