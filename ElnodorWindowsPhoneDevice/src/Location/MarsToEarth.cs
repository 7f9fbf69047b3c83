/*
 * Static helpers over one shared HWInfoWrapperGPSEncrypt that convert a GeoCoordinate and record
 * the latest result in the public Coordinate field. Both overloads discard
 * TryConvertToMarCoordinate's bool result. Coordinate is a mutable static struct field overwritten
 * on every call, and nothing synchronizes access to it.
 */
using System;
using System.Device.Location;
using HWInfoWrapper.LBS;
using Microsoft.Xna.Framework;
using Elnodor.WindowsPhone.Location;


namespace Elnodor.WindowsPhone.Device.Location
{
    /// <summary>
    /// 地球火星坐标换算转换器
    /// </summary>
    public static class MarsToEarth
    {
        /// <summary>
        /// 最新火星坐标
        /// </summary>
        public static Point Coordinate;
        
        /// <summary>
        /// 火星坐标换算器
        /// </summary>
        private static HWInfoWrapperGPSEncrypt HWInfoWrapperGPSEncrypt = new HWInfoWrapperGPSEncrypt();

        /// <summary>
        /// 将地理坐标转换为火星坐标
        /// </summary>
        /// <param name="coordinate">源地理坐标</param>
        /// <param name="longitude">转换后的火星坐标经度</param>
        /// <param name="latitude">转换后的火星坐标纬度</param>
        public static void ConvertToEarth( GeoCoordinate coordinate, out int longitude, out int latitude )
        {
            // The out parameters are filled first and then copied into the shared field.
            HWInfoWrapperGPSEncrypt.TryConvertToMarCoordinate( coordinate, out longitude, out latitude );
            Coordinate.X = longitude;
            Coordinate.Y = latitude;  
        }

        /// <summary>
        /// 将地理坐标转换为火星坐标
        /// </summary>
        /// <param name="coordinate">源地理坐标</param>
        /// <param name="process">转换回调。火星坐标经度（longitude）和纬度（latitude）将传入回调方法中。</param>
        public static void ConvertToEarth( GeoCoordinate coordinate, Action<int, int> process )
        {
            // Because Coordinate is a static struct field, its members can be passed as out
            // arguments and are written in place. The callback then receives the updated values.
            HWInfoWrapperGPSEncrypt.TryConvertToMarCoordinate( coordinate, out Coordinate.X, out Coordinate.Y );
            process( Coordinate.X, Coordinate.Y );
        }
    }
}
