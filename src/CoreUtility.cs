/*
 * Static helpers for the board grid: converting between cell coordinates and world positions,
 * bounds checks, neighbour and direction arithmetic, Manhattan distance and in-place shuffling,
 * plus a helper that parents a transform and resets its local pose.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PelviRio;

namespace Garvibex
{
    public static class CoreUtility
    {
        /// <summary>
        /// Returns the center of the cell: origin plus coord times rockLen plus half a cell on each
        /// axis.
        /// </summary>
        public static Vector2 CoordinateToPosition(Coordinate coord, float rockLen, Vector2 position)
        {
            return new Vector2(coord.x * rockLen + position.x + rockLen * 0.5f, coord.y * rockLen + position.y + rockLen * 0.5f);
        }

        /// <summary>
        /// Inverse of CoordinateToPosition. y rounds half away from zero, so -1.6 becomes -2 and
        /// 2.5 becomes 3; x adds 0.5 and truncates toward zero.
        /// </summary>
        public static Coordinate PositionToCoordinate(Vector2 pos, float rockLen, Vector2 position)
        {
            float temp_x = (pos.x - rockLen * 0.5f - position.x ) / rockLen;
            float temp_y = (pos.y - rockLen * 0.5f - position.y ) / rockLen;
            int x = (int)(temp_x + 0.5f);
            int y = (temp_y >= 0) ? (int)(temp_y + 0.5f) : (int)(temp_y - 0.5f);
            return new Coordinate(x, y);
        }

        public static Coordinate PositionToCoordinate(Vector2 pos)
        {
            return PositionToCoordinate(pos, CoreDefine.BLOCKLENTH, CoreDefine.ORIGINPOINT);
        }

        public static Vector2 CoordinateToPosition(Coordinate coord)
        {
            return CoordinateToPosition(coord, CoreDefine.BLOCKLENTH, CoreDefine.ORIGINPOINT);
        }

        public static bool ValidCoordinate(Coordinate coord)
        {
            // Bounds are inclusive at 0 and exclusive at PANWIDTH and PANHEIGHT.
            return coord.x >= 0 && coord.x < CoreDefine.PANWIDTH && coord.y >= 0 && coord.y < CoreDefine.PANHEIGHT;
        }

        public static void AddChild(GameObject parent, GameObject child)
        {
            AddChild(parent.transform, child.transform);
        }

        /// <summary>
        /// Resets local position, scale and rotation after reparenting, so the child sits exactly
        /// on the parent.
        /// </summary>
        public static void AddChild(Transform parent, Transform child)
        {
            child.SetParent(parent);
            child.localPosition = Vector3.zero;
            child.localScale = Vector3.one;
            child.localRotation = Quaternion.identity;
        }

        /// <summary>
        /// Up is +y and Down is -y; any other value logs and returns a default Coordinate.
        /// </summary>
        static public Coordinate GetCoordOffset(Direction dir)
        {
            Coordinate off = new Coordinate();

            switch (dir)
            {
                case Direction.Left: off = new Coordinate(-1, 0); break;
                case Direction.Right: off = new Coordinate(1, 0); break;
                case Direction.Up: off = new Coordinate(0, 1); break;
                case Direction.Down: off = new Coordinate(0, -1); break;
                default: Debug.LogError("Wrong direction!"); break;
            }

            return off;
        }

        /// <summary>
        /// Scales the unit step by offset before adding it. Example: (2,3), Left, offset 2 gives
        /// (0,3).
        /// </summary>
        static public Coordinate GetCoordBaseDirection(Coordinate coord, Direction dir, int offset = 1)
        {
            Coordinate off = GetCoordOffset(dir);

            off *= offset;

            off = coord + off;

            return off;
        }

        /// <summary>
        /// True only for the four orthogonal neighbours; the same cell and diagonal cells give
        /// false.
        /// </summary>
        public static bool IsNextToCoordinate(Coordinate coord1, Coordinate coord2)
        {
            return (coord1 == GetCoordBaseDirection(coord2, Direction.Left) ||
                    coord1 == GetCoordBaseDirection(coord2, Direction.Right) ||
                    coord1 == GetCoordBaseDirection(coord2, Direction.Up) ||
                    coord1 == GetCoordBaseDirection(coord2, Direction.Down));
        }

        public static List<T> Shuffle<T>(List<T> list)
        {
            // Fisher-Yates shuffle; the list is shuffled in place and the same instance
            // returned.
            for (int i = list.Count - 1; i > 0; i--)
            {
                // The integer overload of Range excludes its maximum, so i + 1 lets j equal i.
                int j = UnityEngine.Random.Range(0, i + 1);
                T temp = list[i];
                list[i] = list[j];
                list[j] = temp;
            }
            return list;
        }

        /// <summary>
        /// Manhattan distance: (1,2) and (4,0) give 3 + 2 = 5.
        /// </summary>
        public static int Distance(Coordinate coord1, Coordinate coord2)
        {
            Coordinate temp = coord1 - coord2;
            return Mathf.Abs(temp.x) + Mathf.Abs(temp.y);
        }

        /// <summary>
        /// Values other than the four directions return DirectionCount after logging.
        /// </summary>
        public static Direction GetReverseDirection(Direction dir)
        {
            Direction reverseDirection;
            switch (dir)
            {
                case Direction.Left:
                    reverseDirection = Direction.Right;
                    break;
                case Direction.Right:
                    reverseDirection = Direction.Left;
                    break;
                case Direction.Up:
                    reverseDirection = Direction.Down;
                    break;
                case Direction.Down:
                    reverseDirection = Direction.Up;
                    break;
                default:
                    reverseDirection = Direction.DirectionCount;
                    GameDebug.LogError("Get ReverseDirection Error");
                    break;
            }
            return reverseDirection;
        }

        public static Coordinate GetCoordinateStepFromAngle(int angle)
        {
            // Reduces by 360, so 405 maps to 45 and gives (1,1). The C# remainder keeps the sign,
            // so -90 stays -90, matches no case, logs and returns the default (1,0). Only
            // multiples of 45 map to a step.
            angle = angle % 360;

            Coordinate coord = new Coordinate(1, 0);

            switch (angle)
            {
                case 0:coord = new Coordinate(1, 0);
                    break;
                case 45:coord = new Coordinate(1, 1);
                    break;
                case 90:coord = new Coordinate(0, 1);
                    break;
                case 135: coord = new Coordinate(-1, 1);
                    break;
                case 180: coord = new Coordinate(-1, 0);
                    break;
                case 225: coord = new Coordinate(-1, -1);
                    break;
                case 270: coord = new Coordinate(0, -1);
                    break;
                case 315: coord = new Coordinate(1, -1);
                    break;
                case 360:coord = new Coordinate(1, 0);
                    break;
                default: Debug.LogError("Error: not expected input angle");
                    break;
            }

            return coord;
        }
    }
}
