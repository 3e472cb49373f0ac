/*
 * A single-enemy ice-typed magical basic skill whose Hit passes each target 3.1 times the source's
 * Magic times modifier, rounded, and collects each AttackResult.
 */
using UnityEngine;
using System.Collections.Generic;

internal class WindBasicSkill : BasicSkill {
    
    public WindBasicSkill() {
        ColumnSpread = 0;
        RowSpread = 0;
        Range = SkillRange.RangeSingleEnemy;
        Type = SkillType.TypeMagicalIce;
    }

    public override Dictionary<ChampionController, AttackResult> Hit(ChampionController source,
        List<ChampionController> targets, float modifier) {

        var results = new Dictionary<ChampionController, AttackResult>();

        foreach (var target in targets) {
            // Magic 10 and modifier 2 give 62. An empty targets list returns an empty map without
            // any calls.
            results.Add(target, target.OnHitBySkill(Mathf.RoundToInt(source.Magic * 3.1f * modifier), this));
        }

        return results;
    }


    public override string GetName() {
        return "Wind";
    }

    public override string GetDescription() {
        return "Uses the magic of nature against any champion";
    }

}
