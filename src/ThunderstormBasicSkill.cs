/*
 * An all-enemies thunder basic skill whose Hit passes each target the source's Magic times
 * modifier, rounded, with a multiplier of 1.0, and collects every AttackResult.
 */
using System.Collections.Generic;
using UnityEngine;

internal class ThunderstormBasicSkill: BasicSkill {
    
    public ThunderstormBasicSkill() {
        ColumnSpread = 0;
        RowSpread = 0;
        Range = SkillRange.RangeAllEnemies;
        Type = SkillType.TypeMagicalThunder;
    }

    public override Dictionary<ChampionController, AttackResult> Hit(ChampionController source,
        List<ChampionController> targets, float modifier) {

        var results = new Dictionary<ChampionController, AttackResult>();

        foreach (var target in targets) {
            // Magic 7 with modifier 1.5 gives 10.5, which Mathf.RoundToInt rounds to the even 10.
            // The map gains one entry per target.
            results.Add(target, target.OnHitBySkill(Mathf.RoundToInt(source.Magic * 1.0f * modifier), this));
        }

        return results;
    }

    public override string GetName() {
        return "Thunderstorm";
    }

    public override string GetDescription() {
        return "Not implemented yet";
    }


}
