using System.Collections.Generic;

namespace Garvibex.Core
{
    /// <summary>
    /// Blocks to clear together and what started it: a run of one colour (its shape read from
    /// the run through the trigger block), a swapped pair of specials, a collected block, or the
    /// cells a skill or item hits.
    /// </summary>
    public class CoreMatchListUnit
    {
        private List<CoreBlock> m_matchList = new List<CoreBlock>();
        private List<Coordinate> m_coords = new List<Coordinate>();
        private CoreBlock[] m_triggerBlock = new CoreBlock[2];
        private TriggerType m_triggerType = TriggerType.SwitchMatch;
        private BlockProperType m_triggerProperType = BlockProperType.None;
        private bool m_isRun;

        /// <summary>
        /// A run found through center; center is its trigger.
        /// </summary>
        public CoreMatchListUnit(List<CoreBlock> matchList, CoreBlock center)
        {
            m_isRun = true;
            m_triggerBlock[0] = center;
            for (int i = 0; i < matchList.Count; i++)
            {
                AddBlock(matchList[i]);
            }
        }

        public CoreMatchListUnit(CoreBlock block, TriggerType triggerType)
        {
            m_triggerType = triggerType;
            m_triggerBlock[0] = block;
            AddBlock(block);
        }

        public CoreMatchListUnit(CoreBlock block1, CoreBlock block2, TriggerType triggerType)
        {
            m_triggerType = triggerType;
            m_triggerBlock[0] = block1;
            m_triggerBlock[1] = block2;
            AddBlock(block1);
            AddBlock(block2);
        }

        public List<CoreBlock> MatchList
        {
            get { return m_matchList; }
        }

        public List<Coordinate> Coords
        {
            get { return m_coords; }
        }

        public CoreBlock[] TriggerBlock
        {
            get { return m_triggerBlock; }
        }

        public TriggerType TriggerType
        {
            get { return m_triggerType; }
            set { m_triggerType = value; }
        }

        public BlockProperType TriggerProperType
        {
            get { return m_triggerProperType; }
            set { m_triggerProperType = value; }
        }

        /// <summary>
        /// For a run: five or more in a line, an L (the trigger ends both lines) or T (any other
        /// crossing), four in a row (H) or column (V), three, or None. Other units: MatchNone.
        /// </summary>
        public MatchMethod Method
        {
            get
            {
                if (!m_isRun)
                {
                    return MatchMethod.MatchNone;
                }
                CoreBlock center = m_triggerBlock[0];
                int left = CountRun(center, -1, 0);
                int right = CountRun(center, 1, 0);
                int down = CountRun(center, 0, -1);
                int up = CountRun(center, 0, 1);
                int row = left + right + 1;
                int column = down + up + 1;
                if (row >= 5 || column >= 5)
                {
                    return MatchMethod.MatchFive;
                }
                if (row >= 3 && column >= 3)
                {
                    bool rowEnd = left == 0 || right == 0;
                    bool columnEnd = down == 0 || up == 0;
                    return rowEnd && columnEnd ? MatchMethod.MatchL : MatchMethod.MatchT;
                }
                if (row == 4)
                {
                    return MatchMethod.MatchFourH;
                }
                if (column == 4)
                {
                    return MatchMethod.MatchFourV;
                }
                if (row == 3 || column == 3)
                {
                    return MatchMethod.MatchThree;
                }
                return MatchMethod.None;
            }
        }

        /// <summary>
        /// Takes in another unit's blocks that are not yet in this one.
        /// </summary>
        public void Append(CoreMatchListUnit unit)
        {
            for (int i = 0; i < unit.MatchList.Count; i++)
            {
                AddBlock(unit.MatchList[i]);
            }
        }

        /// <summary>
        /// A block both units hold, or null.
        /// </summary>
        public CoreBlock GetOverlapedBlock(CoreMatchListUnit unit)
        {
            for (int i = 0; i < m_matchList.Count; i++)
            {
                if (unit.MatchList.Contains(m_matchList[i]))
                {
                    return m_matchList[i];
                }
            }
            return null;
        }

        private void AddBlock(CoreBlock block)
        {
            if (block != null && !m_matchList.Contains(block))
            {
                m_matchList.Add(block);
                m_coords.Add(block.Coord);
            }
        }

        /// <summary>
        /// How many blocks of this unit follow center without a gap in the step's direction.
        /// </summary>
        private int CountRun(CoreBlock center, int stepX, int stepY)
        {
            int count = 0;
            Coordinate next = new Coordinate(center.Coord.x + stepX, center.Coord.y + stepY);
            while (m_coords.Contains(next))
            {
                count++;
                next = new Coordinate(next.x + stepX, next.y + stepY);
            }
            return count;
        }
    }
}
