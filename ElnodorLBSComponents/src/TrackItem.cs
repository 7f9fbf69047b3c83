/*
 * Holds one recorded track: a TrackId carrying creation ticks, distance in metres, point count and
 * name, plus an in-memory list of points. The file in isolated storage is named by
 * TrackId.ToFileName, and its points are stored as a JSON TrackPoint array. A new track is built
 * from a time, gathers points through AddTrackPoint and is written by Save; a stored track is
 * rebuilt from its file name and reads its points once through Load. EditName renames the file and
 * Delete removes it, both finding it by the name computed from the current id.
 */
using Microsoft.Xna.Framework;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Runtime.Serialization.Json;

namespace Elnodor.LBS.Components
{
    /// <summary>
    /// 足迹项
    /// </summary>
    public class TrackItem
    {
        TrackId m_trackId;
        bool m_bLoaded;
        List<TrackPoint> m_lstTrackPoint = new List<TrackPoint>();
        /// <summary>
        /// One serializer per item, used both to read and to write the whole point list as a
        /// TrackPoint array.
        /// </summary>
        DataContractJsonSerializer m_jsonSerializer = new DataContractJsonSerializer(typeof(TrackPoint[]));

        /// <summary>
        /// 初始化一个 TrackItem 类的新实例
        /// </summary>
        /// <param name="time">创建的时间</param>
        internal TrackItem(DateTime time)
        {
            // A new track starts with the creation ticks and zero distance.
            m_trackId = new TrackId(time.Ticks, 0, "足迹");
        }

        /// <summary>
        /// 初始化一个 TrackItem 类的新实例
        /// </summary>
        /// <param name="strFileName">文件名</param>
        internal TrackItem(string strFileName)
        {
            m_trackId = TrackId.FromFileName(strFileName);
            if (m_trackId == null)
            {
                // When the file name cannot be parsed, zero ticks are used, so DateTime returns
                // DateTime.MinValue.
                m_trackId = new TrackId(0, 0,"足迹");
            }
        }

        /// <summary>
        /// 获取名称
        /// </summary>
        public string Name { get { return m_trackId.Name; } }

        /// <summary>
        /// 日期及时间
        /// </summary>
        public DateTime DateTime { get { return new DateTime(m_trackId.DateTimeTicks); } }

        /// <summary>
        /// 里程
        /// </summary>
        /// <value>
        /// 单位米
        /// </value>
        public int Distance { get { return m_trackId.Distance; } }
      
        /// <summary>
        /// 返回足迹点列表
        /// </summary>
        /// <returns></returns>
        internal List<TrackPoint> TrackPoints { get { return m_lstTrackPoint; } }

        /// <summary>
        /// 载入足迹点
        /// </summary>
        /// <param name="file">文件系统</param>
        /// <param name="directory">相对的目录名</param>
        internal void Load(IsolatedStorageFile file,string directory)
        {
            // Points load at most once; m_bLoaded is set only when the file exists, so a missing
            // file leaves the list empty and a later call tries again.
            if (m_bLoaded || m_trackId == null)
            {
                return;
            }
            m_lstTrackPoint.Clear();
            var fileName = m_trackId.ToFileName();
            var path = Path.Combine(directory, fileName);
            if (file.FileExists(path))
            {
                using (var stream = file.OpenFile(path, FileMode.Open, FileAccess.Read))
                {
                    stream.Seek(0, SeekOrigin.Begin);
                    var sr = new StreamReader(stream);
                    sr.ReadToEnd();
                    // ReadToEnd leaves the stream at its end, so it is rewound before the
                    // serializer reads from the start.
                    stream.Seek(0, SeekOrigin.Begin);
                    // If the JSON is not a TrackPoint array, the cast yields null and the list
                    // stays empty.
                    var trackPoints = m_jsonSerializer.ReadObject(stream) as TrackPoint[];
                    if (trackPoints != null)
                    {
                        m_lstTrackPoint.AddRange(trackPoints);
                    }
                }
                m_bLoaded = true;
            }
        }

        /// <summary>
        /// 保存足迹点
        /// </summary>
        /// <param name="file">文件系统</param>
        /// <param name="directory">相对目录</param>
        internal bool Save(IsolatedStorageFile file,string directory)
        {
            // An empty track is not written, and false tells the caller nothing was saved.
            if (m_trackId == null || m_lstTrackPoint == null || m_lstTrackPoint.Count <= 0)
            {
                return false;
            }

            // Count and distance are stamped onto the id before the file name is computed from it;
            // a zero distance is stored as 1.
            m_trackId.Count = m_lstTrackPoint.Count;
            if (m_trackId.Distance == 0)
            {
                m_trackId.Distance = 1;
            }
             var fileName = m_trackId.ToFileName();
            var path = Path.Combine(directory, fileName);
            // The file is written only when none exists at that path; an existing file is left
            // unchanged and true is still returned.
            if (!file.FileExists(path))
            {
                if (!file.DirectoryExists(directory))
                {
                    file.CreateDirectory(directory);
                }
                using (var stream = file.CreateFile(path))
                {
                    var trackPoints = m_lstTrackPoint.ToArray();
                    m_jsonSerializer.WriteObject(stream, trackPoints);
                }
            }
            return true;
        }
 
        /// <summary>
        /// 添加足迹点
        /// </summary>
        /// <param name="point">足迹点</param>
        internal void AddTrackPoint(Point point,int distance)
        {
            if (m_lstTrackPoint == null)
            {
                m_lstTrackPoint = new List<TrackPoint>();
            }
            var trackPoint = new TrackPoint() {Longitude = point.X, Latitude = point.Y};
            m_trackId.Distance += distance;
            m_lstTrackPoint.Add(trackPoint);
        }

        /// <summary>
        /// 修改名字
        /// </summary>
        /// <param name="file">文件系统</param>
        /// <param name="directory">点目录名</param>
        /// <param name="newName">新的名字</param>
        internal void EditName(IsolatedStorageFile file,string directory, string newName)
        {
            if (m_trackId == null || string.IsNullOrEmpty(newName))
            {
                return;
            }
            // A track read from its file name keeps the count that name gives until its points
            // are loaded.
            if (m_bLoaded)
            {
                m_trackId.Count = m_lstTrackPoint.Count;
            }
            // The old path is worked out before Name changes and the new one after; the file moves
            // only if the old file exists and the new name is free, otherwise only the in-memory
            // name changes.
            var oldFileName = m_trackId.ToFileName();
            var oldPath = Path.Combine(directory, oldFileName);
            m_trackId.Name = newName;
            var newPath = Path.Combine(directory, m_trackId.ToFileName());
            if (file.FileExists(oldPath) && !file.FileExists(newPath))
            {
                file.MoveFile(oldPath, newPath);
            }
        }

        /// <summary>
        /// Removes the stored file only; the in-memory points and id are left as they are.
        /// </summary>
        internal void Delete(IsolatedStorageFile file, string directory)
        {
            if (m_trackId == null)
            {
                return;
            }
            var fileName = m_trackId.ToFileName();
            var path = Path.Combine(directory, fileName);
            if (file.FileExists(path))
            {
                file.DeleteFile(path);
            }
        }
    }
}
