/*
 * A single-enemy fire-typed magical basic skill whose Hit gives every target twice the source's
 * Magic times modifier, rounded, and returns each target's AttackResult.
 */
using System.Collections.Generic;
using UnityEngine;

internal class SolarFlareBasicSkill: BasicSkill {

    public SolarFlareBasicSkill() {
        ColumnSpread = 0;
        RowSpread = 0;
        Range = SkillRange.RangeSingleEnemy;
        Type = SkillType.TypeMagicalFire;
    }

    public override Dictionary<ChampionController, AttackResult> Hit(ChampionController source,
        List<ChampionController> targets, float modifier) {

        var results = new Dictionary<ChampionController, AttackResult>();

        foreach (var target in targets) {
            // Magic 15 with modifier 1.1 gives 33. The same champion twice in targets makes
            // Dictionary.Add throw.
            results.Add(target, target.OnHitBySkill(Mathf.RoundToInt(source.Magic * 2.0f * modifier), this));
        }

        return results;
    }


    public override string GetName() {
        return "Solar flare";
    }

    public override string GetDescription() {
        return "Not implemented yet";
    }

}
