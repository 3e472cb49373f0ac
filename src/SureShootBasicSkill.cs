/*
 * A single-enemy basic skill of type TypeUnavoidable whose Hit passes each target 2.5 times the
 * source's Strength times modifier, rounded, and returns every AttackResult.
 */
using UnityEngine;
using System.Collections.Generic;

internal class SureShootBasicSkill : BasicSkill {
    
    public SureShootBasicSkill() {
        ColumnSpread = 0;
        RowSpread = 0;
        Range = SkillRange.RangeSingleEnemy;
        Type = SkillType.TypeUnavoidable;
    }

    public override Dictionary<ChampionController, AttackResult> Hit(ChampionController source,
        List<ChampionController> targets, float modifier) {

        var results = new Dictionary<ChampionController, AttackResult>();

        foreach (var target in targets) {
            // Strength 6 with modifier 1 gives 15. Hit records every result exactly as
            // OnHitBySkill returns it, whatever that result is.
            results.Add(target, target.OnHitBySkill(Mathf.RoundToInt(source.Strength * 2.5f * modifier), this));
        }

        return results;
    }


    public override string GetName() {
        return "Sure shoot";
    }

    public override string GetDescription() {
        return "Not implemented yet";
    }

}
