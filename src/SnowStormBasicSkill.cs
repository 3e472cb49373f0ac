/*
 * A single-enemy magical basic skill whose Hit scales off Magic rather than Strength, passing each
 * target twice the source's Magic times modifier, rounded, and collecting the results.
 */
using System.Collections.Generic;
using UnityEngine;

internal class SnowStormBasicSkill : BasicSkill {

    public SnowStormBasicSkill() {
        ColumnSpread = 0;
        RowSpread = 0;
        Range = SkillRange.RangeSingleEnemy;
        Type = SkillType.TypeMagical;
    }

    public override Dictionary<ChampionController, AttackResult> Hit(ChampionController source,
        List<ChampionController> targets, float modifier) {

        var results = new Dictionary<ChampionController, AttackResult>();

        foreach (var target in targets) {
            // Example: Magic 8 and modifier 0.9 give 14.4, rounded to 14.
            results.Add(target, target.OnHitBySkill(Mathf.RoundToInt(source.Magic * 2.0f * modifier), this));
        }

        return results;
    }


    public override string GetName() {
        return "Snow storm";
    }

    public override string GetDescription() {
        return "Not implemented yet";
    }

}
