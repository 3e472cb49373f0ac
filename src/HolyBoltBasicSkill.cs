/*
 * A healing skill with single ally range. Hit scales the caster's Magic by 1.5 and the modifier,
 * passes the rounded value to each target's OnHitBySkill, and returns the results by target.
 */
using UnityEngine;
using System.Collections.Generic;


class HolyBoltBasicSkill : BasicSkill {

    public HolyBoltBasicSkill() {
        ColumnSpread = 0;
        RowSpread = 0;
        Range = SkillRange.RangeSingleAlly;
        Type = SkillType.TypeHealing;
    }

    public override Dictionary<ChampionController, AttackResult> Hit(ChampionController source, List<ChampionController> targets, float modifier) {
        Dictionary<ChampionController, AttackResult> result = new Dictionary<ChampionController, AttackResult>();
        foreach (var t in targets) {
            // Magic 5 with modifier 1 gives 7.5, which rounds to the even 8.
            result.Add(t, t.OnHitBySkill(Mathf.RoundToInt(source.Magic * 1.5f * modifier), this));
        }
        return result;
    }

    public override string GetName() {
        return "Healing bolt";
    }

    public override string GetDescription() {
        return "Throws a stone in one selected champion";
    }
}
