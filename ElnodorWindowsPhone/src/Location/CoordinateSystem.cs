namespace Elnodor.WindowsPhone.Location
{
    /// <summary>
    /// 坐标单位换算。地图坐标的单位是1/2560秒，火星坐标换算使用1/1024秒
    /// </summary>
    public static class CoordinateSystem
    {
        /// <summary>
        /// 度换算为1/1024秒
        /// </summary>
        /// <param name="degree">度</param>
        /// <returns>1/1024秒</returns>
        public static int ConvertHourTo1024Second(double degree)
        {
            return (int)System.Math.Round(degree * 3600 * 1024);
        }

        /// <summary>
        /// 度换算为1/2560秒
        /// </summary>
        /// <param name="degree">度</param>
        /// <returns>1/2560秒</returns>
        public static int ConvertHourTo2560Second(double degree)
        {
            return (int)System.Math.Round(degree * 3600 * 2560);
        }

        /// <summary>
        /// 1/1024秒换算为1/2560秒
        /// </summary>
        /// <param name="value">1/1024秒</param>
        /// <returns>1/2560秒</returns>
        public static long Convert1024SecondTo2560Second(long value)
        {
            return value * 2560 / 1024;
        }
    }
}
