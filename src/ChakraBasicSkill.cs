/*
 * A healing skill aimed at the caster. Hit scales the caster's Magic by 4 and the modifier, passes
 * the rounded value to each target's OnHitBySkill, and returns the results by target.
 */
using UnityEngine;
using System.Collections.Generic;


class ChakraBasicSkill : BasicSkill {

    public ChakraBasicSkill() {
        ColumnSpread = 0;
        RowSpread = 0;
        Range = SkillRange.RangeSelf;
        Type = SkillType.TypeHealing;
    }

    public override Dictionary<ChampionController, AttackResult> Hit(ChampionController source, List<ChampionController> targets, float modifier) {
        Dictionary<ChampionController, AttackResult> result = new Dictionary<ChampionController, AttackResult>();
        foreach (var t in targets) {
            // Magic 6 with modifier 0.8 gives 19.2, which rounds to 19.
            result.Add(t, t.OnHitBySkill(Mathf.RoundToInt(source.Magic * 4 * modifier), this));
        }
        return result;
    }

    public override string GetName() {
        return "Chakra";
    }

    public override string GetDescription() {
        return "Throws a stone in one selected champion";
    }
}
