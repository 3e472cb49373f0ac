/*
 * A magical skill with single enemy range. Hit triples the caster's Magic, scales it by the
 * modifier, passes the rounded value to each target's OnHitBySkill, and returns the results by
 * target.
 */
using UnityEngine;
using System.Collections.Generic;


class MagicBoltBasicSkill : BasicSkill {

    public MagicBoltBasicSkill() {
        ColumnSpread = 0;
        RowSpread = 0;
        Range = SkillRange.RangeSingleEnemy;
        Type = SkillType.TypeMagical;
    }

    public override Dictionary<ChampionController, AttackResult> Hit(ChampionController source, List<ChampionController> targets, float modifier) {
        Dictionary<ChampionController, AttackResult> result = new Dictionary<ChampionController, AttackResult>();
        foreach (var t in targets) {
            // Magic 5 with modifier 0.5 gives 7.5, which rounds to the even 8.
            result.Add(t, t.OnHitBySkill(Mathf.RoundToInt(source.Magic * 3 * modifier), this));
        }
        return result;
    }

    public override string GetName() {
        return "Magic bolt";
    }

    public override string GetDescription() {
        return "Bolt imbued with magic";
    }
}
