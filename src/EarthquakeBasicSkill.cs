/*
 * A magical skill that reaches every champion. Hit passes each target the caster's Magic times 3
 * times the modifier, then hits the caster with Magic times the modifier.
 */
using UnityEngine;
using System.Collections.Generic;


class EarthquakeBasicSkill : BasicSkill {

    public EarthquakeBasicSkill() {
        ColumnSpread = 0;
        RowSpread = 0;
        Range = SkillRange.RangeAll;
        Type = SkillType.TypeMagical;
    }

    public override Dictionary<ChampionController, AttackResult> Hit(ChampionController source, List<ChampionController> targets, float modifier) {
        Dictionary<ChampionController, AttackResult> result = new Dictionary<ChampionController, AttackResult>();
        foreach (var t in targets) {
            result.Add(t, t.OnHitBySkill(Mathf.RoundToInt(source.Magic * 3 * modifier), this));
        }
        // This runs after the loop, even when targets is empty. Its result is not in the returned
        // dictionary. A caster that is also listed in targets receives both calls.
        source.OnHitBySkill(Mathf.RoundToInt(source.Magic * 1 * modifier), this);
        return result;
    }

    public override string GetName() {
        return "Earthquake";
    }

    public override string GetDescription() {
        return "Throws a stone in one selected champion";
    }
}
