/*
 * A berserk-type basic skill over RangeAll whose Hit sends every target the fixed value 1 and
 * collects each AttackResult keyed by target.
 */
using System.Collections.Generic;
using UnityEngine;

internal class TauntBasicSkill : BasicSkill {
    
    public TauntBasicSkill() {
        ColumnSpread = 0;
        RowSpread = 0;
        Range = SkillRange.RangeAll;
        Type = SkillType.TypeBerserk;
    }

    public override Dictionary<ChampionController, AttackResult> Hit(ChampionController source,
        List<ChampionController> targets, float modifier) {

        var results = new Dictionary<ChampionController, AttackResult>();

        foreach (var target in targets) {
            // The value ignores source and modifier, and an empty targets list returns an empty
            // map.
            results.Add(target, target.OnHitBySkill(1, this));
        }

        return results;
    }


    public override string GetName() {
        return "Taunt";
    }

    public override string GetDescription() {
        return "Not implemented yet";
    }
}
