/*
 * A melee speed-change basic skill with RowSpread 2 whose Hit sends every target the fixed value
 * -1 and returns each target's AttackResult keyed by target.
 */
using UnityEngine;
using System.Collections.Generic;

internal class SlowWardBasicSkill: BasicSkill {
    
    public SlowWardBasicSkill() {
        ColumnSpread = 0;
        RowSpread = 2;
        Range = SkillRange.RangeSingleMelee;
        Type = SkillType.TypeChangeSpeed;
    }

    public override Dictionary<ChampionController, AttackResult> Hit(ChampionController source,
        List<ChampionController> targets, float modifier) {

        var results = new Dictionary<ChampionController, AttackResult>();

        foreach (var target in targets) {
            // Source and modifier are not read, and a duplicate champion in targets makes
            // Dictionary.Add throw.
            results.Add(target, target.OnHitBySkill(-1, this));
        }

        return results;
    }


    public override string GetName() {
        return "Slow ward";
    }

    public override string GetDescription() {
        return "Not implemented yet";
    }

}
