/*
 * Describes how blocks fall into and out of one pan cell. Parents are the cells a block can come
 * from, keyed by direction one row up (y+1). Children are the cells it can fall to, one row down
 * (y-1). A priority list gives the order in which directions are tried. The constructor only
 * stores the pan and coordinate, so Init must run before any lookup; until then the order list is
 * empty. Transporter cells replace the normal neighbour in one direction with the paired
 * coordinate reported by the pan.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace Garvibex.Core
{
    public class CoreCoordChain
    {

        public CoreCoordChain(CoreBlockPan pan, Coordinate coord)
        {
            m_pan = pan;
            m_coord = coord;
        }


        /// <summary>
        /// Reads the first priority entry, so it needs Init to have filled the order.
        /// </summary>
        public Direction DefaultDirection
        {
            get
            {
                return m_directionOrder[0];
            }
        }

        public void Init()
        {
            m_directionOrder.Clear();
            CorePanBlock panBlock = m_pan.PanBlockArray[m_coord.x, m_coord.y];
            if (CoreDefine.IsTransporterOut(panBlock.TransporterType))
            {
                Coordinate from = m_pan.GetTransportedCoord(m_coord);
                m_parents.Add(Direction.Up, from);
                m_directionOrder.Add(Direction.Up);
                SetDefaultChildren();
            }
            else if (CoreDefine.IsTransporterIn(panBlock.TransporterType))
            {
                // A transporter entrance passes blocks to its paired cell, stored as the Down
                // child. Parents and order stay default.
                Coordinate to = m_pan.GetTransportedCoord(m_coord);
                m_children.Add(Direction.Down, to);
                SetDefaultOrder();
                SetDefaultParent();
            }
            else
            {
                SetDefaultOrder();
                SetDefaultParent();
                SetDefaultChildren();
            }
        }

        private void SetDefaultOrder()
        {
            // Straight up is tried first, then the two diagonals.
            m_directionOrder.Add(Direction.Up);
            m_directionOrder.Add(Direction.Left);
            m_directionOrder.Add(Direction.Right);
        }

        private void SetDefaultParent()
        {
            m_parents.Clear();
            // For cell (3,4) the parents are Left (2,5), Up (3,5) and Right (4,5).
            m_parents.Add(Direction.Left, m_coord + new Coordinate(-1, 1));
            m_parents.Add(Direction.Up, m_coord + new Coordinate(0, 1));
            m_parents.Add(Direction.Right, m_coord + new Coordinate(+1, 1));
        }

        private void SetDefaultChildren()
        {
            m_children.Clear();
            // For cell (3,4) the children are Left (2,3), Down (3,3) and Right (4,3).
            m_children.Add(Direction.Left, m_coord + new Coordinate(-1, -1));
            m_children.Add(Direction.Down, m_coord + new Coordinate(0, -1));
            m_children.Add(Direction.Right, m_coord + new Coordinate(+1, -1));
        }

        public Direction GetNextDirection(Direction dir)
        {
            if (m_directionOrder.Contains(dir))
            {
                int index = m_directionOrder.IndexOf(dir);
                if (index == m_directionOrder.Count - 1)
                {
                    // After the last direction, DirectionCount is returned as an end marker. With
                    // the default order, Left gives Right and Right gives DirectionCount.
                    return Direction.DirectionCount;
                }
                else
                {
                    return m_directionOrder[index + 1];
                }
            }
            // A direction missing from the order is logged and treated as Up.
            Debug.LogError("Error to get Next Direction");
            return Direction.Up;
        }

        public Coordinate GetParent(Direction dir)
        {
            if (m_parents.ContainsKey(dir))
            {
                return m_parents[dir];
            }
            Debug.LogError("Error to get Direction");
            // Every Init branch adds an Up parent, so this fallback key exists once Init has run.
            return m_parents[Direction.Up];
        }

        public Coordinate GetChildren(Direction dir)
        {
            if (m_children.ContainsKey(dir))
            {
                return m_children[dir];
            }
            Debug.LogError("Error to get Direction");
            // Every Init branch adds a Down child, so this fallback key exists once Init has run.
            return m_children[Direction.Down];
        }

        /// <summary>
        /// The child and parent in the first-priority direction; an Up parent pairs with the
        /// Down child.
        /// </summary>
        public Coordinate GetPreviewCoord()
        {
            Direction dir = m_directionOrder[0];
            // On a transporter entrance the first direction is Up, so this returns the paired cell
            // stored as the Down child.
            return m_children[dir == Direction.Up ? Direction.Down : dir];
        }

        public Coordinate GetNextCoord()
        {
            // Gives the transported source on an exit, otherwise the cell straight above.
            return m_parents[m_directionOrder[0]];
        }

        public bool CanFallFrom(Coordinate coord)
        {
            // Matches by value over at most three stored coordinates.
            return m_parents.ContainsValue(coord);
        }

        public bool CanFallTo(Coordinate coord)
        {
            return m_children.ContainsValue(coord);
        }

        public bool IsReachEnd(Direction dir)
        {
            // A direction not in the list gives IndexOf -1, which equals Count - 1 only while the
            // order is empty.
            if (m_directionOrder.IndexOf(dir) == m_directionOrder.Count - 1)
            {
                return true;
            }

            return false;
        }


        #region MemberVariables

        private Dictionary<Direction, Coordinate> m_parents = new Dictionary<Direction, Coordinate>();

        private Dictionary<Direction, Coordinate> m_children = new Dictionary<Direction, Coordinate>();
        private CoreBlockPan m_pan;
        private Coordinate m_coord;

        private List<Direction> m_directionOrder = new List<Direction>();
        /// <summary>
        /// Public handlers that nothing in this class raises.
        /// </summary>
        public EventHandler OnEnter;

        public EventHandler OnLeave;

        #endregion
    }
}
