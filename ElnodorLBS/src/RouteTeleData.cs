/*
 * Holds route data as an array of dictionaries keyed by block id, one per level, with an array of
 * summed geometry distances.
 */
using System.Collections.Generic;
using Elnodor.WindowsPhone;

namespace Elnodor.LBS
{
    public class RouteTeleData
    {
        public Dictionary<BlockId, RouteTeleLevelData>[] LevelData;
        public double[] SumGeomDistance;
    }
}
