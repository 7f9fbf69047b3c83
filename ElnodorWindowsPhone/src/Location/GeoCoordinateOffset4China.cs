namespace Elnodor.WindowsPhone.Location
{
    /// <summary>
    /// 中国坐标偏移的缓存，调试页面显示它：缓存的偏移数，以及一个缓存的偏移在多少米内通用。
    /// 本应用的定位经 HWInfoWrapperGPSEncrypt 逐个换算，不缓存偏移。
    /// </summary>
    public static class GeoCoordinateOffset4China
    {
        public static int CacheCount
        {
            get { return 0; }
        }

        public static double OffsetAccuracyInMeter { get; set; }
    }
}
