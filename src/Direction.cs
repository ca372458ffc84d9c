/// <summary>
/// Defines twelve direction values: four compass points, four diagonals and four doubled letters.
/// </summary>
public enum Direction {
	N,
	S,
	E,
	W,
	NE,
	SE,
	NW,
	SW,
	NN,
	SS,
	EE,
	WW
}
