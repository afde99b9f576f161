/*
 * A value type for board cells that adds, subtracts and scales like a vector and compares by both
 * fields, so it can key dictionaries and sets.
 */
namespace Garvibex
{
    /// <summary>
    /// A cell of the board: x the column, y the row. Default marks "no cell".
    /// </summary>
    public struct Coordinate
    {
        public int x;
        public int y;

        public static readonly Coordinate Default = new Coordinate(-1, -1);

        public Coordinate(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        public static Coordinate operator +(Coordinate a, Coordinate b)
        {
            return new Coordinate(a.x + b.x, a.y + b.y);
        }

        public static Coordinate operator -(Coordinate a, Coordinate b)
        {
            return new Coordinate(a.x - b.x, a.y - b.y);
        }

        public static Coordinate operator *(Coordinate a, int k)
        {
            return new Coordinate(a.x * k, a.y * k);
        }

        public static bool operator ==(Coordinate a, Coordinate b)
        {
            return a.x == b.x && a.y == b.y;
        }

        public static bool operator !=(Coordinate a, Coordinate b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            // A boxed value of another type, or null, is not equal.
            return obj is Coordinate && this == (Coordinate)obj;
        }

        public override int GetHashCode()
        {
            // Gives distinct values for y from 0 to 999, for example (2,5) gives 2005. Outside
            // that range (1,0) and (0,1000) share a hash, which only slows lookups.
            return x * 1000 + y;
        }

        public override string ToString()
        {
            return "(" + x + "," + y + ")";
        }
    }
}
