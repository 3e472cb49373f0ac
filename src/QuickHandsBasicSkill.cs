/*
 * A physical skill with single melee range. Hit scales the caster's Strength by 3 and the modifier
 * for each target. GetAfterEffect returns a random number as text.
 */
using UnityEngine;
using System.Collections.Generic;


class QuickHandsBasicSkill : BasicSkill {

    public QuickHandsBasicSkill() {
        ColumnSpread = 0;
        RowSpread = 0;
        Range = SkillRange.RangeSingleMelee;
        Type = SkillType.TypePhysical;
    }

    /// <summary>
    /// The integer overload of Random.Range excludes 26, so the string holds 15 to 25 inclusive. A
    /// fresh value is drawn on every call.
    /// </summary>
    public override string GetAfterEffect() {
        return Random.Range(15,26).ToString();
    }

    public override Dictionary<ChampionController, AttackResult> Hit(ChampionController source, List<ChampionController> targets, float modifier) {
        Dictionary<ChampionController, AttackResult> result = new Dictionary<ChampionController, AttackResult>();
        foreach (var t in targets) {
            // Strength 5 with modifier 0.5 gives 7.5, which rounds to the even 8.
            result.Add(t, t.OnHitBySkill(Mathf.RoundToInt(source.Strength * 3 * modifier), this));
        }
        return result;
    }

    public override string GetName() {
        return "Quick hands";
    }

    public override string GetDescription() {
        return "Mugs one champion";
    }
}
