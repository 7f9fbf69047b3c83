/*
 * Data holder for a transit stop: string guid, name and Point position.
 */
using Microsoft.Xna.Framework;

namespace Elnodor.LBS
{
    /// <summary>
    /// 公交站点。
    /// </summary>
    public class Station
    {
        public string StationGuid { get; set; }

        public string StationName { get; set; }

        public Point Position { get; set; }
    }
}
