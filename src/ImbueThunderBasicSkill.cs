/*
 * A magical thunder skill with single enemy range and a ColumnSpread of 1. Hit doubles the
 * caster's Magic, scales it by the modifier, and collects each target's OnHitBySkill result.
 */
using UnityEngine;
using System.Collections.Generic;


class ImbueThunderBasicSkill : BasicSkill {

    public ImbueThunderBasicSkill() {
        ColumnSpread = 1;
        RowSpread = 0;
        Range = SkillRange.RangeSingleEnemy;
        Type = SkillType.TypeMagicalThunder;
    }

    public override Dictionary<ChampionController, AttackResult> Hit(ChampionController source, List<ChampionController> targets, float modifier) {
        Dictionary<ChampionController, AttackResult> result = new Dictionary<ChampionController, AttackResult>();
        foreach (var t in targets) {
            // Magic 3 with modifier 1.25 gives 7.5, which rounds to the even 8.
            result.Add(t, t.OnHitBySkill(Mathf.RoundToInt(source.Magic * 2 * modifier), this));
        }
        return result;
    }

    public override string GetName() {
        return "Imbue thunder";
    }

    public override string GetDescription() {
        return "Throws a stone in one selected champion";
    }
}
