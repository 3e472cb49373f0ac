/*
 * A magical skill with single enemy range. Hit doubles the caster's Magic, scales it by the
 * modifier, passes the rounded value to each target's OnHitBySkill, and returns the results by
 * target.
 */
using UnityEngine;
using System.Collections.Generic;


class LavaBlastBasicSkill : BasicSkill {

    public LavaBlastBasicSkill() {
        ColumnSpread = 0;
        RowSpread = 0;
        Range = SkillRange.RangeSingleEnemy;
        Type = SkillType.TypeMagical;
    }

    public override Dictionary<ChampionController, AttackResult> Hit(ChampionController source, List<ChampionController> targets, float modifier) {
        Dictionary<ChampionController, AttackResult> result = new Dictionary<ChampionController, AttackResult>();
        foreach (var t in targets) {
            // Magic 4 with modifier 1.5 gives 4 × 2 × 1.5 = 12.
            result.Add(t, t.OnHitBySkill(Mathf.RoundToInt(source.Magic * 2 * modifier), this));
        }
        return result;
    }

    public override string GetName() {
        return "Lava blast";
    }

    public override string GetDescription() {
        return "Throws a stone in one selected champion";
    }
}
