using System.Collections.Generic;

namespace Garvibex.UI
{
    /// <summary>
    /// Compares UIPanelType values directly and hashes them by their integer value.
    /// </summary>
    public class UIPanelTypeCompare : IEqualityComparer<UIPanelType>
    {
        public bool Equals(UIPanelType x, UIPanelType y)
        {
            return x == y;
        }

        public int GetHashCode(UIPanelType obj)
        {
            return (int)obj;
        }
    }
}
