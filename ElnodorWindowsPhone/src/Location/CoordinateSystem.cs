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
    
        /// <summary>
        /// Geo units (1/2560 second) the map covers: the box in which positions are shifted to the
        /// map's coordinates.
        /// </summary>
        private const int MIN_LONG = (int)(72.004 * 3600 * 2560);
        private const int MAX_LONG = (int)(137.8347 * 3600 * 2560);
        private const int MIN_LAT = (int)(0.8293 * 3600 * 2560);
        private const int MAX_LAT = (int)(55.8271 * 3600 * 2560);

        /// <summary>
        /// 坐标是否在地图范围内
        /// </summary>
        public static bool JudgeGeoCoordinateWithinRange(int longitude, int latitude)
        {
            return longitude >= MIN_LONG && longitude <= MAX_LONG && latitude >= MIN_LAT && latitude <= MAX_LAT;
        }

        /// <summary>
        /// 两点间的地面距离（米，按地图的比例）
        /// </summary>
        public static double CalcuateDistance(int fromLong, int fromLat, int toLong, int toLat)
        {
            double x = (toLong - fromLong) * Screen.METERS_PER_LONG_UNIT;
            double y = (toLat - fromLat) * Screen.METERS_PER_LONG_UNIT * Screen.LAT_STRETCH;
            return System.Math.Sqrt(x * x + y * y);
        }

        /// <summary>
        /// 终点相对起点的方位（地图上所见，每个方位45度）
        /// </summary>
        public static Direction GetDirection(double fromLong, double fromLat, double toLong, double toLat)
        {
            double degrees = System.Math.Atan2((toLat - fromLat) * Screen.LAT_STRETCH, toLong - fromLong) * 180 / System.Math.PI;
            return (Direction)(((int)System.Math.Round(-degrees / 45) + 8) % 8);
        }

        /// <summary>
        /// 两经度间在比例尺下的屏幕距离（像素）。比例尺为100像素所示的米数
        /// </summary>
        public static double GetScreenXDistance(double fromLong, double toLong, double mapScale)
        {
            return (toLong - fromLong) * Screen.METERS_PER_LONG_UNIT * 100 / mapScale;
        }

        /// <summary>
        /// 两纬度间在比例尺下的屏幕距离（像素）
        /// </summary>
        public static double GetScreenYDistance(double fromLat, double toLat, double mapScale)
        {
            return (toLat - fromLat) * Screen.LAT_STRETCH * Screen.METERS_PER_LONG_UNIT * 100 / mapScale;
        }

        /// <summary>
        /// 使两点在屏幕上相距指定像素的比例尺
        /// </summary>
        public static double CalculateMapScale(double fromLong, double fromLat, double toLong, double toLat, float screenDistance)
        {
            double x = GetScreenXDistance(fromLong, toLong, 100);
            double y = GetScreenYDistance(fromLat, toLat, 100);
            // At scale 100 the points lie Sqrt(x*x + y*y) pixels apart; distances go inversely with
            // the scale.
            return System.Math.Sqrt(x * x + y * y) * 100 / screenDistance;
        }
    }
}
