/*
 * A WalkOrBusLink of a given LinkType that adds nothing to its base.
 */
namespace Elnodor.LBS
{
    /// <summary>
    /// 公交线路组成部分
    /// </summary>
    public class WLink : WalkOrBusLink
    {
        public WLink(LinkType type)
            : base(type)
        {
            
        }
    }
}
