/*
 * A magical ice skill that reaches all enemies. Hit scales the caster's Magic by the modifier,
 * passes the rounded value to each target's OnHitBySkill, and collects the results by target.
 */
using UnityEngine;
using System.Collections.Generic;


class BlizzardBasicSkill : BasicSkill {

    public BlizzardBasicSkill() {
        ColumnSpread = 0;
        RowSpread = 0;
        Range = SkillRange.RangeAllEnemies;
        Type = SkillType.TypeMagicalIce;
    }

    public override Dictionary<ChampionController, AttackResult> Hit(ChampionController source, List<ChampionController> targets, float modifier) {
        Dictionary<ChampionController, AttackResult> result = new Dictionary<ChampionController, AttackResult>();
        foreach (var t in targets) {
            // Halfway values round to the even integer. Magic 7 with modifier 1.5 gives 10.5, so
            // each target receives 10.
            result.Add(t, t.OnHitBySkill(Mathf.RoundToInt(source.Magic * 1 * modifier), this));
        }
        return result;
    }

    public override string GetName() {
        return "Blizzard";
    }

    public override string GetDescription() {
        return "Throws a stone in one selected champion";
    }
}
