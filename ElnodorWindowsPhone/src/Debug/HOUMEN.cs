using System;
using System.Device.Location;
using System.Globalization;
using System.IO;
using System.IO.IsolatedStorage;

namespace Elnodor.WindowsPhone.Debug
{
    /// <summary>
    /// 后门：调试用的 GPS 记录。StartRecordGPS 之后、StopRecordGPS 之前交来的每个定位，按时间、
    /// 纬度、经度、水平精度、速度、航向写成独立存储中记录文件的一行。
    /// </summary>
    public static class HOUMEN
    {
        private const string GPS_RECORD_FILENAME = "HOUMEN.GPS.txt";

        private static volatile bool s_recordingGPS;

        public static void StartRecordGPS()
        {
            s_recordingGPS = true;
        }

        public static void StopRecordGPS()
        {
            s_recordingGPS = false;
        }

        /// <summary>
        /// 记录中时追加一个定位；否则什么也不做。
        /// </summary>
        public static void RecordGPS(GeoPosition<GeoCoordinate> position)
        {
            if (!s_recordingGPS)
            {
                return;
            }
            GeoCoordinate location = position.Location;
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            using (IsolatedStorageFileStream stream = store.OpenFile(GPS_RECORD_FILENAME, FileMode.Append))
            using (StreamWriter writer = new StreamWriter(stream))
            {
                writer.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0:o},{1},{2},{3},{4},{5}",
                    position.Timestamp, location.Latitude, location.Longitude,
                    location.HorizontalAccuracy, location.Speed, location.Course));
            }
        }
    }
}
