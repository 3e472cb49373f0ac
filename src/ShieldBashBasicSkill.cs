using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Single melee target with no spread. Each enemy it hits is slowed by a tenth.
/// </summary>
internal class ShieldBashBasicSkill : BasicSkill {

    public ShieldBashBasicSkill() {
        ColumnSpread = 0;
        RowSpread = 0;
        Range = SkillRange.RangeSingleMelee;
        Type = SkillType.TypePhysical;
    }

    public override Dictionary<ChampionController, AttackResult> Hit(ChampionController source,
        List<ChampionController> targets, float modifier) {

        var results = new Dictionary<ChampionController, AttackResult>();

        //Reduce the speed any enemy champion that is successfully hit.
        foreach (var target in targets) {
            // Damage is Strength times 3.2 times the modifier, rounded. Strength 10 with modifier
            // 1.0 gives 32.
            var result = target.OnHitBySkill(Mathf.RoundToInt(source.Strength * 3.2f * modifier), this);

            // Speed is cut only on a plain hit. Any other result leaves Speed unchanged.
            if (result == AttackResult.Default) {
                target.Speed = target.Speed * 0.9f;
            }

            // Dictionary.Add throws if the same champion appears twice in targets.
            results.Add(target, result);

        }

        return results;
    }

    public override string GetName() {
        return "Shield Bash";
    }

    public override string GetDescription() {
        return "Shield bash description";
    }
}
