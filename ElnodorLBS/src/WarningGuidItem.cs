/*
 * Plain data record for one warning light with no behavior of its own. It holds its icon type,
 * integer longitude and latitude in X and Y, the announce and flash distances, a distance from
 * start and a warning status. GuidAheadDistance is unsigned 16-bit (0 to 65535), while
 * GuidDisapperDistance is signed 16-bit and can hold negative values.
 */
using System;

namespace Elnodor.LBS
{
    /// <summary>
    /// 警灯对象
    /// </summary>
    public class WarningGuidItem
    {
        /// <summary>
        /// 提前多少进行播报
        /// </summary>
        public UInt16 GuidAheadDistance
        {
            get;
            set;
        }

        /// <summary>
        /// 在距离当前点多少米之内会开始闪烁
        /// 0表示一直闪烁
        /// </summary>
        public Int16 GuidDisapperDistance
        {
            get;
            set;
        }

        /// <summary>
        /// 警灯类型
        /// </summary>
        public EEyeEEyeType IconType
        {
            get;
            set;
        }

        /// <summary>
        /// 经度
        /// </summary>
        public int X
        {
            get;
            set;
        }

        /// <summary>
        /// 纬度
        /// </summary>
        public int Y
        {
            get;
            set;
        }

        public int DistanceFromStart
        {
            get;
            set;
        }

        public WarningStatus WarningStatus
        {
            get;
            set;
        }
    }
}
