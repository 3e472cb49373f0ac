/*
 * A single-enemy speed-change basic skill whose Hit sends every target the fixed value -2 and
 * records each target's AttackResult.
 */
using System.Collections.Generic;
using UnityEngine;

internal class SlowBasicSkill: BasicSkill {
    
    public SlowBasicSkill() {
        ColumnSpread = 0;
        RowSpread = 0;
        Range = SkillRange.RangeSingleEnemy;
        Type = SkillType.TypeChangeSpeed;
    }

    public override Dictionary<ChampionController, AttackResult> Hit(ChampionController source,
        List<ChampionController> targets, float modifier) {

        var results = new Dictionary<ChampionController, AttackResult>();

        foreach (var target in targets) {
            // The value is constant, so neither the source's stats nor modifier affect it, and
            // both parameters go unused here.
            results.Add(target, target.OnHitBySkill(-2, this));
        }

        return results;
    }


    public override string GetName() {
        return "Slow";
    }

    public override string GetDescription() {
        return "Not implemented yet";
    }

}
