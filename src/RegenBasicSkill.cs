/*
 * A regen-type skill aimed at the caster. Hit scales the caster's Magic by 2.5 and the modifier,
 * passes the rounded value to each target's OnHitBySkill, and returns the results by target.
 */
using UnityEngine;
using System.Collections.Generic;


class RegenBasicSkill : BasicSkill {

    public RegenBasicSkill() {
        ColumnSpread = 0;
        RowSpread = 0;
        Range = SkillRange.RangeSelf;
        Type = SkillType.TypeRegen;
    }

    public override Dictionary<ChampionController, AttackResult> Hit(ChampionController source, List<ChampionController> targets, float modifier) {
        Dictionary<ChampionController, AttackResult> result = new Dictionary<ChampionController, AttackResult>();
        foreach (var t in targets) {
            // Magic 4 with modifier 1.25 gives 12.5, which rounds to the even 12.
            result.Add(t, t.OnHitBySkill(Mathf.RoundToInt(source.Magic * 2.5f * modifier), this));
        }
        return result;
    }

    public override string GetName() {
        return "Regen";
    }

    public override string GetDescription() {
        return "Throws a stone in one selected champion";
    }
}
