using System.Collections.Generic;

namespace Garvibex.Core
{
    /// <summary>
    /// Counts cleared elements by id. TotalCounter counts every one; Counter leaves out the
    /// colours a shield on the board absorbs, since those do not reach the battle.
    /// </summary>
    public class CoreBlockCounter
    {
        private CoreBlockPan m_pan;
        private Dictionary<int, int> m_counter = new Dictionary<int, int>();
        private Dictionary<int, int> m_totalCounter = new Dictionary<int, int>();
        private int m_matchableCount;

        public CoreBlockCounter(CoreBlockPan pan)
        {
            m_pan = pan;
        }

        public Dictionary<int, int> Counter
        {
            get { return m_counter; }
        }

        public Dictionary<int, int> TotalCounter
        {
            get { return m_totalCounter; }
        }

        /// <summary>
        /// How many cleared blocks had a colour.
        /// </summary>
        public int MatchableCount
        {
            get { return m_matchableCount; }
        }

        public void AddBlock(ICollectable block, bool isDestroy, bool isNegative)
        {
            AddBlock(block.ID, isDestroy, isNegative);
        }

        /// <summary>
        /// Only an element that is gone counts; isNegative takes one off instead.
        /// </summary>
        public void AddBlock(int id, bool isDestroy, bool isNegative)
        {
            if (!isDestroy)
            {
                return;
            }
            int delta = isNegative ? -1 : 1;
            Add(m_totalCounter, id, delta);
            if (!m_pan.ShieldManager.IsBlockedByShield(id))
            {
                Add(m_counter, id, delta);
            }
            if (CoreDefine.IsMatchable(id))
            {
                m_matchableCount += delta;
            }
        }

        public void MergeCounter(CoreBlockCounter counter)
        {
            foreach (KeyValuePair<int, int> pair in counter.Counter)
            {
                Add(m_counter, pair.Key, pair.Value);
            }
            foreach (KeyValuePair<int, int> pair in counter.TotalCounter)
            {
                Add(m_totalCounter, pair.Key, pair.Value);
            }
            m_matchableCount += counter.MatchableCount;
        }

        public void Clear()
        {
            m_counter.Clear();
            m_totalCounter.Clear();
            m_matchableCount = 0;
        }

        private static void Add(Dictionary<int, int> dic, int id, int delta)
        {
            int count;
            dic.TryGetValue(id, out count);
            dic[id] = count + delta;
        }
    }
}
