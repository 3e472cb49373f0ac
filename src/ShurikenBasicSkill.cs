/*
 * A single-enemy projectile basic skill whose Hit passes each target 2.5 times the source's
 * Strength times modifier, rounded, and collects each target's AttackResult.
 */
using System.Collections.Generic;
using UnityEngine;

internal class ShurikenBasicSkill: BasicSkill {
    
    public ShurikenBasicSkill() {


        ColumnSpread = 0;
        RowSpread = 0;
        Range = SkillRange.RangeSingleEnemy;
        Type = SkillType.TypeProjectile;
    }

    public override Dictionary<ChampionController, AttackResult> Hit(ChampionController source,
        List<ChampionController> targets, float modifier) {

        var results = new Dictionary<ChampionController, AttackResult>();

        foreach (var target in targets) {
            // Strength 9 with modifier 1 gives 22.5, which Mathf.RoundToInt takes to the even 22,
            // while Strength 11 gives 27.5 and rounds to 28.
            results.Add(target, target.OnHitBySkill(Mathf.RoundToInt(source.Strength * 2.5f * modifier), this));
        }

        return results;
    }

    public override string GetName() {
        return "Shuriken";
    }

    public override string GetDescription() {
        return "Not implemented yet";
    }

}
