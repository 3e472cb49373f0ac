/*
 * A thunder basic skill with ColumnSpread and RowSpread of 1 whose Hit passes each target 2.5
 * times the source's Magic times modifier, rounded, and collects each AttackResult.
 */
using System.Collections.Generic;
using UnityEngine;

internal class ZeusBasicSkill : BasicSkill {

    public ZeusBasicSkill() {
        ColumnSpread = 1;
        RowSpread = 1;
        Range = SkillRange.RangeSingleEnemy;
        Type = SkillType.TypeMagicalThunder;
    }

    public override Dictionary<ChampionController, AttackResult> Hit(ChampionController source,
        List<ChampionController> targets, float modifier) {

        var results = new Dictionary<ChampionController, AttackResult>();

        foreach (var target in targets) {
            // Hit does not read the spread values and treats every champion in targets alike.
            // Magic 8 with modifier 1 gives 20.
            results.Add(target, target.OnHitBySkill(Mathf.RoundToInt(source.Magic * 2.5f * modifier), this));
        }

        return results;
    }


    public override string GetName() {
        return "Zeus";
    }

    public override string GetDescription() {
        return "Not implemented yet";
    }
}
