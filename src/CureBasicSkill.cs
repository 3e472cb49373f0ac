/*
 * A healing skill with single ally range and spreads of 1 in both directions. Hit scales the
 * caster's Magic by 3 and the modifier, then collects each target's OnHitBySkill result.
 */
using UnityEngine;
using System.Collections.Generic;


class CureBasicSkill : BasicSkill {

    public CureBasicSkill() {
        ColumnSpread = 1;
        RowSpread = 1;
        Range = SkillRange.RangeSingleAlly;
        Type = SkillType.TypeHealing;
    }

    public override Dictionary<ChampionController, AttackResult> Hit(ChampionController source, List<ChampionController> targets, float modifier) {
        Dictionary<ChampionController, AttackResult> result = new Dictionary<ChampionController, AttackResult>();
        foreach (var t in targets) {
            // Magic 8 with modifier 1.1 gives 26.4, so each target receives 26.
            result.Add(t, t.OnHitBySkill(Mathf.RoundToInt(source.Magic * 3 * modifier), this));
        }
        return result;
    }

    public override string GetName() {
        return "Cure";
    }

    public override string GetDescription() {
        return "Throws a stone in one selected champion";
    }
}
