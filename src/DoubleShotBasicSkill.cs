/*
 * A projectile skill with single enemy range. Hit calls OnHitBySkill twice per target with the
 * caster's Strength scaled by 2.5 and the modifier, and keeps one result for each target.
 */
using UnityEngine;
using System.Collections.Generic;


class DoubleShotBasicSkill : BasicSkill {

    public DoubleShotBasicSkill() {
        ColumnSpread = 0;
        RowSpread = 0;
        Range = SkillRange.RangeSingleEnemy;
        Type = SkillType.TypeProjectile;
    }

    public override Dictionary<ChampionController, AttackResult> Hit(ChampionController source, List<ChampionController> targets, float modifier) {
        Dictionary<ChampionController, AttackResult> result = new Dictionary<ChampionController, AttackResult>();
        foreach (var t in targets) {
            // This call's result is dropped. The dictionary records only the second call's
            // AttackResult for the target.
            t.OnHitBySkill(Mathf.RoundToInt(source.Strength * 2.5f * modifier), this);
            // Strength 5 with modifier 1 gives 12.5, which rounds to the even 12, so each of the
            // two calls passes 12.
            result.Add(t, t.OnHitBySkill(Mathf.RoundToInt(source.Strength * 2.5f * modifier), this));
        }
        return result;
    }

    public override string GetName() {
        return "Double shot";
    }

    public override string GetDescription() {
        return "Throws a stone in one selected champion";
    }
}
