using Elnodor.WindowsPhone;

namespace Elnodor.LBS.View
{
    /// <summary>
    /// Films the map view's blocks, on TeleRule's grid.
    /// </summary>
    public class TeleViewCamerist : RegularCameristBase
    {
        public TeleViewCamerist(Map map)
            : base(map)
        {
        }
    }
}
