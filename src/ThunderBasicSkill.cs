/*
 * A single-enemy thunder-typed magical basic skill whose Hit passes every target 3.3 times the
 * source's Magic times modifier, rounded, and returns each target's AttackResult.
 */
using UnityEngine;
using System.Collections.Generic;

internal class ThunderBasicSkill : BasicSkill {

    public ThunderBasicSkill() {
        ColumnSpread = 0;
        RowSpread = 0;
        Range = SkillRange.RangeSingleEnemy;
        Type = SkillType.TypeMagicalThunder;
    }

    public override Dictionary<ChampionController, AttackResult> Hit(ChampionController source,
        List<ChampionController> targets, float modifier) {

        var results = new Dictionary<ChampionController, AttackResult>();

        foreach (var target in targets) {
            // Magic 10 with modifier 1 gives 33, and Magic 4 gives 13.2, rounded to 13.
            results.Add(target, target.OnHitBySkill(Mathf.RoundToInt(source.Magic * 3.3f * modifier), this));
        }

        return results;
    }

    public override string GetName() {
        return "Thunder";
    }

    public override string GetDescription() {
        return "Uses the magic of nature against any champion";
    }


}
