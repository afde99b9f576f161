/*
 * Holds the source and target coordinates of a block switch. Both can be reassigned after
 * construction.
 */
using UnityEngine;

namespace Garvibex
{
    public class SwitchPair
    {
        public SwitchPair(Coordinate from, Coordinate to)
        {
            FromCoord = from;
            ToCoord = to;
        }

        public Coordinate FromCoord
        {
            get;
            set;
        }

        public Coordinate ToCoord
        {
            get;
            set;
        }
    }
}
