/*
 * A magical fire skill with single enemy range. Hit scales the caster's Magic by 3.2 and the
 * modifier, passes the rounded value to each target's OnHitBySkill, and returns the results by
 * target.
 */
using UnityEngine;
using System.Collections.Generic;


class FireBasicSkill : BasicSkill {

    public FireBasicSkill() {
        ColumnSpread = 0;
        RowSpread = 0;
        Range = SkillRange.RangeSingleEnemy;
        Type = SkillType.TypeMagicalFire;
    }

    public override Dictionary<ChampionController, AttackResult> Hit(ChampionController source, List<ChampionController> targets, float modifier) {
        Dictionary<ChampionController, AttackResult> result = new Dictionary<ChampionController, AttackResult>();
        foreach (var t in targets) {
            // Magic 10 with modifier 1 gives 32. Magic 10 with modifier 0.5 gives 16.
            result.Add(t, t.OnHitBySkill(Mathf.RoundToInt(source.Magic * 3.2f * modifier), this));
        }
        return result;
    }

    public override string GetName() {
        return "Fire";
    }

    public override string GetDescription() {
        return "Uses the magic of nature against any champion";
    }
}
