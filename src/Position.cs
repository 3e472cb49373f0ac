using System;

// A cell of the grid: X is the column, Y the row. ToString gives "X,Y", which the string
// constructor reads back.
public class Position {
	public int X { get; private set; }
	public int Y { get; private set; }

	public Position(int x, int y) {
		X = x;
		Y = y;
	}

	public Position(string position) {
		string[] parts = position.Split(',');
		X = int.Parse(parts[0]);
		Y = int.Parse(parts[1]);
	}

	public override bool Equals(object obj) {
		Position other = obj as Position;
		return other != null && other.X == X && other.Y == Y;
	}

	public override int GetHashCode() {
		return X * 31 + Y;
	}

	public override string ToString() {
		return X + "," + Y;
	}
}
