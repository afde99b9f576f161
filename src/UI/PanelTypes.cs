/*
 * Small UI helper types: an enum comparer, an open/close panel pair and a reward entry.
 */
using System.Collections.Generic;

namespace Garvibex.UI
{
    public class NewMaskTypeCompare : IEqualityComparer<NewMaskType>
    {
        public bool Equals(NewMaskType x, NewMaskType y)
        {
            return x == y;
        }

        /// <summary>
        /// Hashes by the underlying integer, so equal values always share a hash.
        /// </summary>
        public int GetHashCode(NewMaskType obj)
        {
            return (int)obj;
        }
    }
    
    public class UIRelation
    {
        public UIPanelType CloseUI;
        public UIPanelType OpenUI;
    }
    
    public class GetRewardItem
    {
        public UserItemData data;
        public UserItemData pieceData;
        public bool isDoubleDrop;
    }
}
