/*
 * Delegate signatures for coordinate lists from a trigger input or a base coordinate, trigger
 * groups for a block pair, a bool check, and a CheckNode action.
 */
using System.Collections.Generic;

namespace Garvibex.Core
{
    public delegate List<Coordinate> TriggerDelegate(TriggerInput input);

    public delegate Dictionary<TriggerInfo, List<Coordinate>> TriggerGroupDelegate(CoreBlock block1, CoreBlock block2);

    public delegate bool CheckDelegate();

    public delegate void PerformDelegate(CheckNode node);

    public delegate List<Coordinate> GetCoordsDelegate(Coordinate baseCoord);
}
