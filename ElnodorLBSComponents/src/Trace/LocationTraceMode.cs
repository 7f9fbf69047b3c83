/*
 * Lists the location trace modes: fixed position, trace, or none.
 */
namespace Elnodor.LBS.Components.Trace
{
    public enum LocationTraceMode
    {
        //固定位置
        Fixed,
        //追踪
        Trace,
        None,
    }
}
