/*
 * Converts a GeoCoordinate to integer coordinates, shifted through the nested _HWInfoWrapper when
 * Enabled is true, or unshifted when it is false. The enabled path scales degrees with
 * CoordinateSystem.ConvertHourTo1024Second, passes them to ToMar, and rescales the result with
 * Convert1024SecondTo2560Second. The disabled path uses ConvertHourTo2560Second directly, so both
 * paths return the same units. _HWInfoWrapper reuses one PublicTransportRouteInfo record: it loads
 * the inputs into the record's fields, calls RecordCount, and reads the outputs back from the same
 * fields. Because this state is mutable, every conversion on one instance shares that record.
 */
using System;
using System.Device.Location;
using Elnodor.WindowsPhone.Location;

namespace Elnodor.WindowsPhone.Device.Location
{
    using System.Windows;

    /// <summary>
    /// 火星（wgtochina_lb）坐标转换器
    /// </summary>
    public class HWInfoWrapperGPSEncrypt : IGPSEncrypter
    {
        /// <summary>
        /// 火星坐标处理器
        /// </summary>
        public class _HWInfoWrapper
        {
            #region Private Variable

            private static readonly int WeekDays = 7;
            private static readonly DateTime BaseTime = new DateTime( 1980, 1, 6 );
            private static readonly TimeSpan WeekDuration = new TimeSpan( 7, 0, 0, 0 );
            /// <summary>
            /// Computed once in the static constructor and passed into every conversion, so the
            /// current clock is never consulted.
            /// </summary>
            private static readonly int s_week;
            private static readonly uint s_surplus;
            /// <summary>
            /// One record reused for all conversions; its fields carry inputs in and results out.
            /// </summary>
            private HWInfoWrapper.LBS.PublicTransportRouteInfo ri;

            /// <summary>
            /// 首次转换标识
            /// </summary>
            private bool first;
            #endregion

            /// <summary>
            /// Initializes static members of the <see cref="_HWInfoWrapper"/> class.
            /// </summary>
            static _HWInfoWrapper()
            {
                // A fixed time rather than the current clock, so the week and remainder are
                // constants for the process.
                DateTime now = new DateTime( 2008, 4, 19 );
                int week;
                int surplusMilliseconds;

                CalcWeekCountAndSurplusMilliseconds( now, out week, out surplusMilliseconds );

                s_week = week;
                s_surplus = (uint) surplusMilliseconds;
            }


            /// <summary>
            /// 计算指定时间距<see cref="BaseTime"/>的周数和剩余毫秒数
            /// </summary>
            /// <param name="gpsTime">GPS<see cref="DateTime"/></param>
            /// <param name="iWeek">周数</param>
            /// <param name="iSurplusMilliSeconds">不足一周的剩余毫秒数</param>
            private static void CalcWeekCountAndSurplusMilliseconds( DateTime gpsTime, out int iWeek,
                                                                     out int iSurplusMilliSeconds )
            {
                // Integer division gives whole weeks, and the modulo gives the rest of the partial
                // week in milliseconds. A span of 10 days and 1 hour yields week 1 and 73 hours,
                // which is 262,800,000 ms, well within int range.
                TimeSpan span = gpsTime - BaseTime;
                iWeek = span.Days / WeekDays;
                iSurplusMilliSeconds = (int) ( span.TotalMilliseconds % WeekDuration.TotalMilliseconds );
            }


            private uint wgtochina_lb( int wg_flag, uint wg_lng, uint wg_lat, int wg_heit, int wg_week, uint wg_time,
                                       out uint china_lng, out uint china_lat )
            {
                // Field mapping: flag to PublicTransportMode via byte, longitude to RouteLength,
                // latitude to InternalTime, height to StationCount as ushort, and week to
                // InternalSecond. The time value goes to RecordCount.
                ri.PublicTransportMode = (HWInfoWrapper.LBS.PublicTransportMode) (byte) wg_flag;
                ri.RouteLength = wg_lng;
                ri.InternalTime = wg_lat;
                ri.StationCount = (ushort) wg_heit;
                ri.InternalSecond = wg_week;

                uint value = (uint) ri.RecordCount( wg_time );
                // The converted values are read back from the fields that held the inputs.
                china_lng = ri.RouteLength;
                china_lat = ri.InternalTime;
                return value;
            }

            /// <summary>
            /// Converts to internal.
            /// </summary>
            /// <param name="lon">The lon.</param>
            /// <param name="lat">The lat.</param>
            /// <param name="china_lon">The china_lon.</param>
            /// <param name="china_lat">The china_lat.</param>
            public void ToMar( int lon, int lat, out int china_lon, out int china_lat )
            {
                // Unchecked casts reinterpret the bits, so a negative input becomes a large
                // unsigned value.
                uint wg_lng = (uint) lon;
                uint wg_lat = (uint) lat;
                uint ck_lng;
                uint ck_lat;
                // The first conversion on an instance makes an extra call with flag 0. Its outputs
                // are discarded, because the flag-1 call below overwrites them.
                if ( first )
                {
                    wgtochina_lb( 0, wg_lng, wg_lat, 0, s_week, s_surplus, out ck_lng, out ck_lat );
                    first = false;
                }

                // Height is always 0, and RecordCount's return value is ignored.
                wgtochina_lb( 1, wg_lng, wg_lat, 0, s_week, s_surplus, out ck_lng, out ck_lat );
                china_lon = (int) ck_lng;
                china_lat = (int) ck_lat;
            }

            #region Public Constructor
            /// <summary>
            /// Initializes a new instance of the <see cref="_HWInfoWrapper"/> class.
            /// </summary>
            public _HWInfoWrapper()
            {
                // The record is built once with fixed initial values, and first is set so the next
                // ToMar makes its flag-0 call.
                ri = new HWInfoWrapper.LBS.PublicTransportRouteInfo( HWInfoWrapper.LBS.PublicTransportMode.Bus, 0, 0,
                                                                              "startTime", "endTime", 0, "guid", "name" );
                first = true;
            }
            #endregion
        }

        /// <summary>
        /// Occurs when [offset updated].
        /// </summary>
        public event EventHandler OffsetUpdated;

        /// <summary>
        /// Raises the offset updated.
        /// </summary>
        private void RaiseOffsetUpdated()
        {
            var ev = OffsetUpdated;
            if ( ev != null )
            {
                ev( this, EventArgs.Empty );
            }
        }
        #region Public Property
        /// <summary>
        /// 是否开启计算
        /// </summary>
        /// <value><c>true</c> if enabled; otherwise, <c>false</c>.</value>
        public bool Enabled { get; set; }
        #endregion

        /// <summary>
        /// One converter per instance; MarsToEarth shares a single static instance.
        /// </summary>
        private _HWInfoWrapper m_innerEncrypter = new _HWInfoWrapper();
        #region Public Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="HWInfoWrapperGPSEncrypt"/> class.
        /// </summary>
        public HWInfoWrapperGPSEncrypt()
        {
            // Conversion is on by default.
            Enabled = true;
        }
        #endregion

        /// <summary>
        /// 尝试将地理坐标换算为火星坐标
        /// </summary>
        /// <param name="source">国际标准地理坐标</param>
        /// <param name="longitude">经度</param>
        /// <param name="latitude">纬度</param>
        /// <returns>是否完成转换</returns>
        public bool TryConvertToMarCoordinate( GeoCoordinate source, out int longitude, out int latitude )
        {
            int outResultLon;
            int outResultLat;
            if ( Enabled )
            {
                int shifoujiamiLon;
                int wgtochina_lat;
                int wgtochina_lon;

                // wgtochina_lat is both the latitude input and an out argument of ToMar, so the
                // call overwrites it with the converted latitude.
                shifoujiamiLon = CoordinateSystem.ConvertHourTo1024Second( source.Longitude );
                wgtochina_lat = CoordinateSystem.ConvertHourTo1024Second( source.Latitude );
                m_innerEncrypter.ToMar( shifoujiamiLon, wgtochina_lat, out wgtochina_lon, out wgtochina_lat );
                // The 1024 results are rescaled so the output units match those of the disabled
                // path.
                longitude = (int) CoordinateSystem.Convert1024SecondTo2560Second( wgtochina_lon );
                latitude = (int) CoordinateSystem.Convert1024SecondTo2560Second( wgtochina_lat );
                return true;
            }
            // Returns false, but the outputs are still filled with unshifted values, so a caller
            // that ignores the result receives coordinates in the same scale.
            outResultLon = CoordinateSystem.ConvertHourTo2560Second( source.Longitude );
            outResultLat = CoordinateSystem.ConvertHourTo2560Second( source.Latitude );
            longitude = outResultLon;
            latitude = outResultLat;
            return false;
        }
    }
}
