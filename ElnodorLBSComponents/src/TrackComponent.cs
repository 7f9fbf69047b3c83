/*
 * Records GPS tracks as items, saves them under a directory in isolated storage, keeps the saved
 * items newest first, and draws one chosen item's points on the map. Begin starts an in-memory
 * item, Add appends points along with the distance since the previous call, and End saves the item
 * and puts it at the front of the list. DrawTrackItem loads a saved item's points and hands them
 * to the nested drawer, which thins them by their on-screen spacing and converts the kept points
 * to screen positions. The drawer redoes this work whenever the map zooms or the view changes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO.IsolatedStorage;
using Microsoft.Xna.Framework.Graphics;
using Elnodor.WindowsPhone;
using Microsoft.Xna.Framework;
using Elnodor.WindowsPhone.Component;

namespace Elnodor.LBS.Components
{
    /// <summary>
    /// 轨迹组件，可以管理轨迹记录过程。
    /// </summary>
    public class TrackComponent : IDrawable
    {
        #region members
        /// <summary>
        /// 记录轨迹文件所在目录名称
        /// </summary>
        private const string DIR_NAME = "TrackBonjour";

        /// <summary>
        /// 文件搜索模式
        /// </summary>
        private const string FILE_SEARCH_PATTERN = "/*";
        #endregion

        private Map m_map;
        private string m_strDirName;
        /// <summary>
        /// Last distance passed to Add, from which the per-point increment is taken. Zero means no
        /// baseline yet.
        /// </summary>
        private int m_iAccumulateDistance;
        /// <summary>
        /// Item being recorded. It is null before Begin and after End, and Add drops points while
        /// it is null.
        /// </summary>
        private TrackItem m_currentTrackItem;
        /// <summary>
        /// Item whose points the drawer shows, or null when nothing is drawn.
        /// </summary>
        private TrackItem m_drawingTrackItem;
        private _AbstractDrawer m_drawer;
        /// <summary>
        /// Saved items, newest first. SortByDateTime replaces this collection with a new instance.
        /// </summary>
        private ObservableCollection<TrackItem> m_lstTrackItem = new ObservableCollection<TrackItem>();

        /// <summary>
        /// 初始化一个轨迹记录组件
        /// </summary>
        /// <param name="map">电子地图</param>
        /// <param name="strDirName">轨迹文件所在目录名称</param>
        public TrackComponent(Map map, string strDirName = DIR_NAME)
        {
            this.m_map = map;
            m_strDirName = strDirName;
            // Items are loaded before the drawer is created. The drawer reads m_map.Screen and
            // subscribes to the map's events, so map must not be null.
            LoadTrack();
            m_drawer = new _AbstractDrawer(this);
        }

        /// <summary>
        /// 获取或设置绘制轨迹点的可用性
        /// </summary>
        public bool Enabled
        {
            get;
            set;
        }

        /// <summary>
        /// 获取记录集
        /// </summary>
        public ObservableCollection<TrackItem> TrackItemCollection
        {
            get { return m_lstTrackItem; }
        }

        /// <summary>
        /// 开始记录轨迹
        /// </summary>
        /// <param name="dateTime">开始记录轨迹时间</param>
        public void Begin(DateTime dateTime)
        {
            // Ignored while an item is already being recorded, so a second Begin does not restart
            // it.
            if (m_currentTrackItem == null)
            {
                m_currentTrackItem = new TrackItem(dateTime);
            }
        }

        /// <summary>
        ///  结束记录轨迹
        /// </summary>
        public void End()
        {
            if (m_currentTrackItem != null)
            {
                // Each storage call opens its own store and disposes it when the using block ends.
                using (IsolatedStorageFile isolatedStorageFile = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    // The item joins the list only if Save returns true. In every case recording
                    // stops afterwards.
                    if (m_currentTrackItem.Save(isolatedStorageFile, m_strDirName))
                    {
                        m_lstTrackItem.Insert(0, m_currentTrackItem);
                    }
                }
                m_currentTrackItem = null;
            }
        }

        /// <summary>
        /// 记录一个新的轨迹点
        /// </summary>
        /// <param name="longitude">经度</param>
        /// <param name="latitude">纬度</param>
        /// <param name="distance">距离起点的距离</param>
        public void Add(Int32 longitude, Int32 latitude, Int32 distance)
        {
            // Example: the first call passes distance 120, and since the baseline is 0 the
            // increment is 0; the next call passes 150, giving 30. The baseline is updated even
            // when nothing is being recorded.
            int db = 0;
            if (m_iAccumulateDistance != 0)
            {
                db = distance - m_iAccumulateDistance;
            }

            m_iAccumulateDistance = distance;

            if (m_currentTrackItem != null)
            {
                m_currentTrackItem.AddTrackPoint(new Point(longitude, latitude), db);
            }
        }

        /// <summary>
        /// 绘制轨迹项
        /// </summary>
        /// <param name="trackItem">轨迹项，该轨迹项的轨迹文件必须存在。</param>
        public void DrawTrackItem(TrackItem trackItem)
        {
            if (trackItem != null)
            {
                using (IsolatedStorageFile isolatedStorageFile = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    // The item's points are read from its file on every call before drawing, which
                    // is why the file must exist.
                    trackItem.Load(isolatedStorageFile, m_strDirName);
                }
                m_drawingTrackItem = trackItem;
                // Rebuilds the thinned points and screen positions for the newly chosen item.
                m_drawer.UpdateCoordinate();
            }
        }

        /// <summary>
        /// 更改轨迹名称
        /// </summary>
        /// <param name="item">轨迹项</param>
        /// <param name="newName">新名称</param>
        public void EditTrackItemName(TrackItem item, string newName)
        {
            // A null item or an empty name is ignored, and the rename is handed to the item
            // together with the directory.
            if (item != null && !string.IsNullOrEmpty(newName))
            {
                using (IsolatedStorageFile isolatedStorageFile = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    item.EditName(isolatedStorageFile, m_strDirName, newName);
                }
            }
        }

        /// <summary>
        /// 删除轨迹项
        /// </summary>
        /// <param name="item">轨迹项</param>
        public void Delete(TrackItem item)
        {
            if (item != null)
            {
                int index = -1;
                // Matches by reference, so only an instance that is in the list itself is found.
                for (int i = 0; i < m_lstTrackItem.Count; i++)
                {
                    TrackItem temp = m_lstTrackItem[i];
                    if (temp == item)
                    {
                        index = i;
                        break;
                    }
                }

                if (index != -1)
                {
                    using (IsolatedStorageFile isolatedStorageFile = IsolatedStorageFile.GetUserStoreForApplication())
                    {
                        // The file is deleted before the list entry is removed, and the list is
                        // then re-sorted.
                        m_lstTrackItem[index].Delete(isolatedStorageFile, m_strDirName);
                    }
                    m_lstTrackItem.RemoveAt(index);
                    SortByDateTime();
                }

                // The drawing is cleared even when the item was not found in the list.
                if (item == m_drawingTrackItem)
                {
                    m_drawingTrackItem = null;
                    m_drawer.UpdateCoordinate();
                }
            }
        }

        /// <summary>
        /// 按DateTime字段排序
        /// </summary>
        private void SortByDateTime()
        {
            if (m_lstTrackItem != null)
            {
                List<TrackItem> list = new List<TrackItem>(m_lstTrackItem);
                list.Sort(delegate(TrackItem a, TrackItem b)
                {
                    // Negated comparison, so later DateTime values come first. For example, an
                    // item from the 5th sorts ahead of one from the 3rd.
                    return -a.DateTime.CompareTo(b.DateTime);
                });
                m_lstTrackItem = new ObservableCollection<TrackItem>(list);
            }
        }

        /// <summary>
        /// 加载所有的轨迹项
        /// </summary>
        private void LoadTrack()
        {
            using (IsolatedStorageFile isolatedStorageFile = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (isolatedStorageFile.DirectoryExists(m_strDirName))
                {
                    string[] fileNames = isolatedStorageFile.GetFileNames(string.Format("{0}{1}", m_strDirName, FILE_SEARCH_PATTERN));
                    foreach (var p in fileNames)
                    {
                        m_lstTrackItem.Add(new TrackItem(p));
                    }
                }
            }
            SortByDateTime();
        }

        /// <summary>
        /// 获取绘制器
        /// </summary>
        /// <returns>绘制器</returns>
        public AbstractDrawer GetDrawer()
        {
            return m_drawer;
        }

        /// <summary>
        /// 轨迹执行器
        /// </summary>
        private class _AbstractDrawer : AbstractDrawer
        {
            #region members

            /// <summary>
            /// 轨迹点与轨迹点之间的最小屏幕距离。如果该距离小于该值，则折叠
            /// </summary>
            private const Int32 TRACK_POINT_DISTANCE = 30;
            /// <summary>
            /// Owning component, which the drawer reads for the drawn item, Enabled and the map.
            /// </summary>
            private TrackComponent m_host;
            private Screen m_screen;
            private Texture2D m_texture;
            private Vector2 m_origin;
            /// <summary>
            /// Screen positions of the kept points, rebuilt on every zoom or view change and drawn
            /// each frame.
            /// </summary>
            private List<Vector2> m_lstScreenPosition = new List<Vector2>();
            /// <summary>
            /// Points kept after thinning. They change on zoom because the pixel spacing between
            /// points depends on the scale.
            /// </summary>
            private List<TrackPoint> m_lstTrackPoint = new List<TrackPoint>();

            #endregion

            #region private functions

            public _AbstractDrawer(TrackComponent host)
            {
                this.m_host = host;
                this.m_screen = m_host.m_map.Screen;
                // Thinning depends on scale, so the kept points are rebuilt on zoom. Screen
                // positions are recalculated on ViewChanged and whenever the kept points change.
                m_host.m_map.Zoomed += (object o, EventArgs e) =>
                {
                    UpdateCoordinate();
                };
                m_host.m_map.ViewChanged += (object o, EventArgs e) =>
                {
                    UpdateScreenPosition();
                };
            }

            protected override bool NeedRedraw()
            {
                return true;
            }

            public override void OnLoadContent(EventArgs e)
            {
                m_texture = Content.Load<Texture2D>(@"Track\TrackPoint");
                // Centre origin, so each marker is drawn centred on its point.
                m_origin = new Vector2(m_texture.Width / 2, m_texture.Height / 2);
            }

            public override void OnDraw(GameTimerEventArgs e)
            {
                // Nothing is drawn while Enabled is false, although positions are still kept up to
                // date.
                if (m_host.Enabled && m_lstScreenPosition.Count > 0)
                {
                    for (int i = 0; i < m_lstScreenPosition.Count; ++i)
                    {
                        Vector2 p = m_lstScreenPosition[i];
                        SpriteBatch.Draw(m_texture, p, null, Color.White, 0, m_origin, 1.0f, SpriteEffects.None, 0f);
                    }
                }
            }

            /// <summary>
            /// 根据轨迹项的轨迹点更新地理坐标
            /// </summary>
            internal void UpdateCoordinate()
            {
                // With nothing to draw the kept-point list is emptied and screen positions are
                // recomputed.
                if (m_host.m_drawingTrackItem == null || m_host.m_drawingTrackItem.TrackPoints == null || m_host.m_drawingTrackItem.TrackPoints.Count == 0)
                {
                    m_lstTrackPoint = new List<TrackPoint>();
                    UpdateScreenPosition();
                    return;
                }
                // Keeps the first point, then each point whose screen-x distance from the last
                // kept point is at least 30. Example: kept a, then b at 20 px is skipped and c at
                // 35 px from a is kept; the distance is measured from a, not from b.
                m_lstTrackPoint.Clear();
                TrackPoint a = m_host.m_drawingTrackItem.TrackPoints[0];
                m_lstTrackPoint.Add(a);
                for (int i = 1; i < m_host.m_drawingTrackItem.TrackPoints.Count; ++i)
                {
                    TrackPoint b = m_host.m_drawingTrackItem.TrackPoints[i];
                    float distance = TrackPoint.CalculateDistance(a, b);
                    // The geographic distance is converted to horizontal pixels at the screen's
                    // current scale.
                    double screendistance = m_screen.GetScreenXDistance(distance);
                    if (screendistance >= TRACK_POINT_DISTANCE)
                    {
                        a = b;
                        m_lstTrackPoint.Add(a);
                    }
                }
                UpdateScreenPosition();
            }

            /// <summary>
            /// 根据轨迹更新屏幕位置
            /// </summary>
            private void UpdateScreenPosition()
            {
                if (m_lstTrackPoint != null)
                {
                    List<TrackPoint> list = m_lstTrackPoint;
                    m_lstScreenPosition.Clear();
                    foreach (var p in list)
                    {
                        float x, y;
                        // Each kept point is projected with the screen's current view, which is
                        // why ViewChanged alone is enough to refresh the positions.
                        m_screen.ConvertGeoCoordinateToScreen2DXY((Double)p.Longitude, (Double)p.Latitude, out x, out y);
                        m_lstScreenPosition.Add(new Vector2(x, y));
                    }
                }
            }

            #endregion
        }
    }
}
