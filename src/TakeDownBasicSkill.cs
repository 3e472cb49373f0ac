/*
 * A physical melee basic skill whose Hit strikes each target for five times the source's Strength
 * times modifier, then strikes the source itself, and returns only the targets' results.
 */
using UnityEngine;
using System.Collections.Generic;

internal class TakeDownBasicSkill : BasicSkill {

    public TakeDownBasicSkill() {
        ColumnSpread = 0;
        RowSpread = 0;
        Range = SkillRange.RangeSingleMelee;
        Type = SkillType.TypePhysical;
    }

    public override Dictionary<ChampionController, AttackResult> Hit(ChampionController source,
        List<ChampionController> targets, float modifier) {

        var results = new Dictionary<ChampionController, AttackResult>();

        foreach (var target in targets) {
            results.Add(target, target.OnHitBySkill(Mathf.RoundToInt(source.Strength * 5.0f * modifier), this));
        }

        // The self-hit runs once after all targets, even when the list is empty, for twice
        // Strength times modifier; its AttackResult is dropped. Strength 10 and modifier 1 give
        // each target 50 and the source 20.
        source.OnHitBySkill(Mathf.RoundToInt(source.Strength * 2.0f * modifier), this);

        return results;
    }


    public override string GetName() {
        return "Take down";
    }

    public override string GetDescription() {
        return "Not implemented yet";
    }
}
