/*
 * A single-enemy projectile basic skill whose Hit passes each target 3.1 times the source's
 * Strength times modifier, rounded, and maps each target to its AttackResult.
 */
using UnityEngine;
using System.Collections.Generic;

internal class ThrowStoneBasicSkill : BasicSkill {

    public ThrowStoneBasicSkill() {
        ColumnSpread = 0;
        RowSpread = 0;
        Range = SkillRange.RangeSingleEnemy;
        Type = SkillType.TypeProjectile;
    }

    public override Dictionary<ChampionController, AttackResult> Hit(ChampionController source,
        List<ChampionController> targets, float modifier) {

        var results = new Dictionary<ChampionController, AttackResult>();

        foreach (var target in targets) {
            // Strength 5 with modifier 2 gives 31. A champion listed twice makes Dictionary.Add
            // throw.
            results.Add(target, target.OnHitBySkill(Mathf.RoundToInt(source.Strength * 3.1f * modifier), this));
        }

        return results;
    }


    public override string GetName() {
        return "Throw stone";
    }

    public override string GetDescription() {
        return "Throws a stone in one selected champion";
    }
}
