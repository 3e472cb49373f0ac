/*
 * A magical fire skill with single enemy range and a RowSpread of 1. Hit doubles the caster's
 * Magic, scales it by the modifier, and collects each target's OnHitBySkill result.
 */
using UnityEngine;
using System.Collections.Generic;


class HephaestusBasicSkill : BasicSkill {

    public HephaestusBasicSkill() {
        ColumnSpread = 0;
        RowSpread = 1;
        Range = SkillRange.RangeSingleEnemy;
        Type = SkillType.TypeMagicalFire;
    }

    public override Dictionary<ChampionController, AttackResult> Hit(ChampionController source, List<ChampionController> targets, float modifier) {
        Dictionary<ChampionController, AttackResult> result = new Dictionary<ChampionController, AttackResult>();
        foreach (var t in targets) {
            // Magic 7 with modifier 1.5 gives 7 × 2 × 1.5 = 21 for each target in the list.
            result.Add(t, t.OnHitBySkill(Mathf.RoundToInt(source.Magic * 2 * modifier), this));
        }
        return result;
    }

    public override string GetName() {
        return "Hephaestus";
    }

    public override string GetDescription() {
        return "Throws a stone in one selected champion";
    }
}
