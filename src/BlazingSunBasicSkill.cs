/*
 * A magical fire skill that reaches all enemies. Hit scales the caster's Magic by the modifier,
 * passes the rounded value to each target's OnHitBySkill, and collects the results by target.
 */
using UnityEngine;
using System.Collections.Generic;


class BlazingSunBasicSkill : BasicSkill {

    public BlazingSunBasicSkill() {
        ColumnSpread = 0;
        RowSpread = 0;
        Range = SkillRange.RangeAllEnemies;
        Type = SkillType.TypeMagicalFire;
    }

    public override Dictionary<ChampionController, AttackResult> Hit(ChampionController source, List<ChampionController> targets, float modifier) {
        Dictionary<ChampionController, AttackResult> result = new Dictionary<ChampionController, AttackResult>();
        foreach (var t in targets) {
            // The factor 1 leaves Magic times modifier. Magic 9 with modifier 1.25 gives 11.25,
            // which rounds to 11.
            result.Add(t, t.OnHitBySkill(Mathf.RoundToInt(source.Magic * 1* modifier), this));
        }
        return result;
    }

    public override string GetName() {
        return "Blazing sun";
    }

    public override string GetDescription() {
        return "Throws a stone in one selected champion";
    }
}
