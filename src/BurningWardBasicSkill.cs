/*
 * A magical fire skill with single melee range and a RowSpread of 2. Hit scales the caster's Magic
 * by 1.8 and the modifier, then collects each target's OnHitBySkill result.
 */
using UnityEngine;
using System.Collections.Generic;


class BurningWardBasicSkill : BasicSkill {

    public BurningWardBasicSkill() {
        ColumnSpread = 0;
        RowSpread = 2;
        Range = SkillRange.RangeSingleMelee;
        Type = SkillType.TypeMagicalFire;
    }

    public override Dictionary<ChampionController, AttackResult> Hit(ChampionController source, List<ChampionController> targets, float modifier) {
        Dictionary<ChampionController, AttackResult> result = new Dictionary<ChampionController, AttackResult>();
        foreach (var t in targets) {
            // Magic 10 with modifier 1.5 gives 10 × 1.8 × 1.5 = 27, rounded to the nearest integer
            // before the call.
            result.Add(t, t.OnHitBySkill(Mathf.RoundToInt(source.Magic * 1.8f * modifier), this));
        }
        return result;
    }

    public override string GetName() {
        return "Burning ward";
    }

    public override string GetDescription() {
        return "Throws a stone in one selected champion";
    }
}
