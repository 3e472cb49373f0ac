/*
 * A summon-type skill aimed at an empty tile. Hit passes the fixed value 1 to each target's
 * OnHitBySkill and returns each target's AttackResult, keyed by that target.
 */
using UnityEngine;
using System.Collections.Generic;


class CallWolfBasicSkill : BasicSkill {

    public CallWolfBasicSkill() {
        ColumnSpread = 0;
        RowSpread = 0;
        Range = SkillRange.RangeEmptyTile;
        Type = SkillType.TypeSummon;
    }

    public override Dictionary<ChampionController, AttackResult> Hit(ChampionController source, List<ChampionController> targets, float modifier) {
        Dictionary<ChampionController, AttackResult> result = new Dictionary<ChampionController, AttackResult>();
        // With an empty targets list, no call is made and an empty dictionary is returned. A
        // repeated target makes Add throw.
        foreach (var t in targets) {
            result.Add(t, t.OnHitBySkill(1, this));
        }
        return result;
    }

    public override string GetName() {
        return "Call wolf";
    }

    public override string GetDescription() {
        return "Throws a stone in one selected champion";
    }
}
