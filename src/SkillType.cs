// What kind of effect a skill has.
public enum SkillType {
	TypePhysical,
	TypeProjectile,
	TypeMagical,
	TypeMagicalFire,
	TypeMagicalIce,
	TypeMagicalThunder,
	TypeHealing,
	TypeRegen,
	TypeChangeSpeed,
	TypeChangeStrengthMagic,
	TypeWaitPoints,
	TypeBerserk,
	TypeSummon,
	TypeUnavoidable
}
