/*
 * A physical melee basic skill: Hit hands every target twice the source's Strength times modifier,
 * rounded, and maps each target to the AttackResult it reports.
 */
using System.Collections.Generic;
using UnityEngine;

internal class ShockWaveBasicSkill : BasicSkill {

    public ShockWaveBasicSkill() {
        ColumnSpread = 0;
        RowSpread = 2;
        Range = SkillRange.RangeSingleMelee;
        Type = SkillType.TypePhysical;
    }

    public override Dictionary<ChampionController, AttackResult> Hit(ChampionController source,
        List<ChampionController> targets, float modifier) {

        var results = new Dictionary<ChampionController, AttackResult>();

        foreach (var target in targets) {
            // Example: Strength 12 and modifier 1.25 give 30. An empty list yields an empty map,
            // and a champion listed twice makes Dictionary.Add throw.
            results.Add(target, target.OnHitBySkill(Mathf.RoundToInt(source.Strength * 2.0f * modifier), this));
        }

        return results;
    }

    public override string GetName() {
        return "Shockwave";
    }

    public override string GetDescription() {
        return "Throws a stone in one selected champion";
    }
}
