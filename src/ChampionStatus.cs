// State of a champion's piece on the board; the animator receives it as an integer.
public enum ChampionStatus {
	InactiveTargetable,
	InactiveUntargetable,
	InactiveTargeted,
	Draggable,
	Dragging,
	Clickable,
	Orderable,
	Ordering,
	Fading
}
