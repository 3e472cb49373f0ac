// Who a skill can be aimed at.
public enum SkillRange {
	RangeSelf,
	RangeSingleMelee,
	RangeSingleEnemy,
	RangeSingleAlly,
	RangeAll,
	RangeAllAllies,
	RangeAllEnemies,
	RangeEmptyTile
}
