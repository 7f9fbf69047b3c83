/*
 * Shows bus stations on a map as icons with selectable bubbles and a summary banner, and passes
 * fuzzy station-name queries to a network protocol. Callers hand results to
 * SetDisplayPOICollection or SetDisplayPOI, which store the stations in m_poiArray, compute their
 * screen points through UpdatePoiPosition and publish a banner under m_key; ClearData or disabling
 * drops them again. The nested drawer paints an icon and a bubble at each point, and the nested
 * bubbler hit-tests the same points and steps through m_poiArray. Both read the host's arrays
 * directly, so m_poiArray, m_poiPositions and m_poiBubblePositions must stay index-aligned.
 * m_bNeedRedraw is raised by every change and cleared by the drawer after a pass, and Locate or
 * LocateAndZoom raise events with the stations' average or bounding box.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Elnodor.WindowsPhone;
using Elnodor.WindowsPhone.Component;
using Elnodor.WindowsPhone.Component.Bubbles;
using Elnodor.WindowsPhone.Component.Bubbles.Advance;
using Elnodor.WindowsPhone.Net;
using Elnodor.WindowsPhone.Text;
using Microsoft.Phone;

namespace Elnodor.LBS
{
    /// <summary>
    /// POI展示
    /// </summary>
    public class BusStationComponent : IBubblable, IDrawable, IBannerSource
    {
        private const int EMPTY_DETAIL = -1;
        /// <summary>
        /// 气泡
        /// </summary>
        private _AbstractBubblator m_bubblator;
        /// <summary>
        /// 绘制
        /// </summary>
        private _AbstractDrawer m_drawer;
        /// <summary>
        /// 条目
        /// </summary>
        private Banner m_banner;
        /// <summary>
        /// 需要重绘
        /// </summary>
        private bool m_bNeedRedraw;

        /// <summary>			
        /// 公交站点模糊查询协议
        /// </summary>			
        private StationByFuzzyNameProtocol m_protocol;
        /// <summary>
        /// The Banner's Key property and ClearBanner use this same value, so the banner published
        /// here can later be removed by it.
        /// </summary>
        private readonly int m_key = 5;
        /// <summary>			
        /// 存放POI数组，用于获取详细信息
        /// </summary>	
        private List<BusLineInfo.Station> m_poiArray = null;
        /// <summary>			
        /// 该组件所用的地图实例		
        /// </summary>			
        private Elnodor.WindowsPhone.Map m_map = null;
        /// <summary>			
        /// 屏幕转地图的类	
        /// </summary>
        private Screen m_screen = null;
        /// <summary>
        /// Screen position of each bubble's top-left corner, index-aligned with m_poiArray and
        /// filled by UpdatePoiPosition.
        /// </summary>
        private Vector2[] m_poiBubblePositions = null;
        /// <summary>
        /// Screen point of each station, indexed the same way; drawing and hit testing both use it.
        /// </summary>
        private Vector2[] m_poiPositions = null;
        private BannerComponent m_bannerComponent = null;
        private bool m_enabled;

        /// <summary>
        /// 气泡图片对应列表
        /// </summary>
        public IBubbleButtonStyle BubbleButtonStyle
        {
            get
            {
                return m_bubblator.BubbleButtonStyle;
            }
            set
            {
                m_bubblator.BubbleButtonStyle = value;
            }
        }

        /// <summary>
        /// 获取气泡生成器
        /// </summary>
        /// <returns></returns>
        public AbstractBubbleSelector GetBubblator()
        {
            return m_bubblator;
        }

        /// <summary>
        /// 获取绘制实现
        /// </summary>
        /// <returns></returns>
        public AbstractDrawer GetDrawer()
        {
            return m_drawer;
        }

        /// <summary>
        /// 获取条目生成
        /// </summary>
        /// <returns></returns>
        public IBanner GetBanner()
        {
            return m_banner;
        }

        /// <summary>
        /// 获取或设置一个值，该值指示该组件是否被禁用
        /// </summary>
        public bool Enabled
        {
            get
            {
                return m_enabled;
            }
            set
            {
                m_enabled = value;
                m_bNeedRedraw = true;
                // The bubbler keeps its own Enabled flag, which HitSelect and SelectPoi check.
                m_bubblator.Enabled = value;
                // Disabling resets the bubbler to Some mode, removes the banner and drops all
                // station data, so re-enabling shows nothing until new stations are set.
                if (!value)
                {
                    m_bubblator.SetSomeMode();
                    m_bannerComponent.ClearBanner(m_key);
                    if (m_bubblator != null)
                    {
                        m_bubblator.Clear();
                    }
                    ClearData();
                }
            }
        }

        private TextBlockTextGenerator TextGenerator
        {
            get;
            set;
        }

        /// <summary>			
        /// 构造函数
        /// </summary>		
        /// <param name="map">Map</param>
        /// <param name="textGenerator">TextGenerator</param>
        public BusStationComponent(Elnodor.WindowsPhone.Map map, string domainName, ushort port, TextBlockTextGenerator textGenerator, BannerComponent bannerComponent)
        {
            this.m_map = map;
            this.m_screen = map.Screen;
            this.TextGenerator = textGenerator;
            m_drawer = new _AbstractDrawer(this);
            // Screen points depend on the current map view, so each view change recomputes them
            // and requests a redraw, but only while enabled.
            m_map.ViewChanged += (o, e) =>
                {
                    if (Enabled)
                    {
                        UpdatePoiPosition();
                        m_bNeedRedraw = true;
                    }
                };
            m_protocol = new StationByFuzzyNameProtocol(domainName, port);
            // The bubbler's constructor reads TextGenerator and m_map.Screen, so both must already
            // be assigned at this point.
            m_bubblator = new _AbstractBubblator(this);
            m_bannerComponent = bannerComponent;
            // Banner's base constructor reads m_bannerComponent, so it must be assigned on the
            // line before.
            m_banner = new Banner(this);
        }

        /// <summary>			
        /// 异步请求
        /// </summary>			
        /// <param name="condition"></param>
        /// <param name="callBack"></param>
        public void AsyncRequest(StationByFuzzyNameProtocol.Args condition, NetProtocolCallback<StationByFuzzyNameProtocol.Args, StationByFuzzyNameProtocol.Result> callBack)
        {
            // Results reach the caller only through callBack; nothing here displays them.
            m_protocol.AsyncRequest(condition, callBack);
        }

        /// <summary>			
        ///  中断请求			
        /// </summary>			
        public virtual void Abort()
        {
            m_protocol.Abort();
        }

        public void SetDisplayPOICollection(System.Collections.ObjectModel.ObservableCollection<BusLineInfo.Station> poiCollection, string strConditionName)
        {
            // A null collection is ignored and leaves the previous stations, bubbles and banner in
            // place.
            if (poiCollection == null)
                return;
            if (m_bubblator != null)
            {
                m_bubblator.Clear();
            }
            // A new list holds the stations, so adding to or removing from poiCollection later
            // does not change m_poiArray; both position arrays get the same length.
            m_poiArray = new List<BusLineInfo.Station>(poiCollection.Count);
            m_poiBubblePositions = new Vector2[poiCollection.Count];
            m_poiPositions = new Vector2[poiCollection.Count];
            for (int iIndex = 0; iIndex < poiCollection.Count; iIndex++)
            {
                BusLineInfo.Station poi = poiCollection[iIndex];
                m_poiArray.Add(poi);
            }
            //POI旋转排序
            m_poiArray.Sort(new POIComparer(m_screen));
            // Positions are computed after sorting, so each array index matches the sorted order
            // that hit testing and stepping use.
            UpdatePoiPosition();
            m_bNeedRedraw = true;

            // Leaves any detail bubble and returns to browsing mode, where GoForward and
            // GoBackward work.
            m_bubblator.SetSomeMode();
            var bannerLines = new List<BannerLine>();
            BannerLine bl = new BannerLine(1.0f, m_bannerComponent);
            BannerItem bi = new BannerItem(5.0f, bl);
            // The first banner line is "公交站点搜索", followed by ": " and the name when one is given;
            // the second line shows the result count.
            string strConditionNameEx = "公交站点搜索";
            if (!string.IsNullOrEmpty(strConditionName))
                strConditionNameEx += ": " + strConditionName;

            bi.BannerEleCollection.Add(new TextBannerEle(bi, TextGenerator, strConditionNameEx, 24, Color.White));
            bl.BannerItemCollection.Add(bi);
            bannerLines.Add(bl);
            bl = new BannerLine(1.0f, m_bannerComponent);
            bi = new BannerItem(5.0f, bl);
            bi.BannerEleCollection.Add(new TextBannerEle(bi, TextGenerator, string.Format("结果: {0}个", poiCollection.Count), 20.0f, GlobalXNAResource.AccentColor));
            bl.BannerItemCollection.Add(bi);
            bannerLines.Add(bl);
            m_banner.SetBannerLineCollection(bannerLines);
            m_bannerComponent.SetBanner(m_banner);
        }

        public void SetDisplayPOI(BusLineInfo.Station poi)
        {
            if (poi == null)
                return;
            if (m_bubblator != null)
            {
                m_bubblator.Clear();
            }
            // Uses the same list-based layout with one station, so index 0 is the only valid
            // selection.
            m_poiArray = new List<BusLineInfo.Station>();
            m_poiArray.Add(poi);
            m_poiBubblePositions = new Vector2[m_poiArray.Count];
            m_poiPositions = new Vector2[m_poiArray.Count];
            UpdatePoiPosition();
            m_bNeedRedraw = true;
            List<BannerLine> bannerLines = new List<BannerLine>();
            BannerLine bl = new BannerLine(1.0f, m_bannerComponent);
            BannerItem bi = new BannerItem(3f, bl);
            bi.BannerEleCollection.Add(new TextBannerEle(bi, TextGenerator, "详情", 24, Color.White));
            bl.BannerItemCollection.Add(bi);

            bannerLines.Add(bl);
            bl = new BannerLine(1.0f, m_bannerComponent);
            bi = new BannerItem(5.0f, bl);
            bi.BannerEleCollection.Add(new TextBannerEle(bi, TextGenerator, "当前: ", 20.0f, GlobalXNAResource.AccentColor));
            // The station icon can only be added once OnLoadContent has loaded it; before that the
            // line shows text only.
            if (m_drawer.m_textureStation != null)
            {
                Texture2DBannerEle t2dEle = new Texture2DBannerEle(bi, m_drawer.m_textureStation);
                t2dEle.PosType = BannerElePosType.Right;
                bi.BannerEleCollection.Add(t2dEle);
            }

            bi.BannerEleCollection.Add(new TextBannerEle(bi, TextGenerator, poi.Name, 20.0f, GlobalXNAResource.AccentColor));
            bl.BannerItemCollection.Add(bi);
            bannerLines.Add(bl);
            m_banner.SetBannerLineCollection(bannerLines);
            m_bannerComponent.SetBanner(m_banner);
        }

        /// <summary>
        /// 清除显示数据
        /// </summary>
        public void ClearData()
        {
            m_bubblator.SetSomeMode();
            m_bannerComponent.ClearBanner(m_key);
            if (m_bubblator != null)
            {
                m_bubblator.Clear();
            }
            // With the arrays null, OnDraw and HitSelect return early, and stepping, Locate and
            // LocateAndZoom raise nothing.
            m_poiArray = null;
            m_poiBubblePositions = null;
            m_poiPositions = null;
        }

        public void Popup(BusLineInfo.Station poi,bool bLocateAndZoom)
        {
            // Looks the station up in the current sorted list; if there is no list or the station
            // is not in it, nothing happens.
            if (m_poiArray != null)
            {
                int iIndex= m_poiArray.IndexOf(poi);
                if (iIndex >= 0 && iIndex < m_poiArray.Count)
                {
                    // The found index goes to SelectPoi, and the flag becomes the offset setting
                    // of that one bubble.
                    m_bubblator.SelectPoi(iIndex, bLocateAndZoom);
                    return;
                }
            }
        }

        public void LocateAndZoom()
        {
            if (m_poiArray != null && m_poiArray.Count != 0)
            {
                // Builds a bounding box over all stations, with X taken as longitude and Y as
                // latitude; for example, stations at (10,20) and (30,5) give longitude 10 to 30
                // and latitude 5 to 20.
                int minLon = int.MaxValue, maxLon = int.MinValue;
                int maxLat = int.MinValue, minLat = int.MaxValue;
                for (int iIndex = 0; iIndex < m_poiArray.Count; iIndex++)
                {
                    BusLineInfo.Station intent = m_poiArray[iIndex];
                    if (minLon > intent.Location.X)
                        minLon = intent.Location.X;
                    if (maxLon < intent.Location.X)
                        maxLon = intent.Location.X;
                    if (maxLat < intent.Location.Y)
                        maxLat = intent.Location.Y;
                    if (minLat > intent.Location.Y)
                        minLat = intent.Location.Y;
                }
                RaiseLocateAndZoom(new LocateAndZoomEventArgs(minLon, minLat, maxLon, maxLat, true));
            }
            // Runs even with no stations, since UpdatePoiPosition returns early when m_poiArray is
            // null.
            UpdatePoiPosition();
        }

        public void Locate()
        {
            if (m_poiArray != null && m_poiArray.Count != 0)
            {
                int minLon = int.MaxValue, maxLon = int.MinValue;
                int maxLat = int.MinValue, minLat = int.MaxValue;
                ulong totalLon = 0;
                ulong totalLat = 0;
                for (int iIndex = 0; iIndex < m_poiArray.Count; iIndex++)
                {
                    BusLineInfo.Station intent = m_poiArray[iIndex];
                    if (minLon > intent.Location.X)
                        minLon = intent.Location.X;
                    if (maxLon < intent.Location.X)
                        maxLon = intent.Location.X;
                    if (maxLat < intent.Location.Y)
                        maxLat = intent.Location.Y;
                    if (minLat > intent.Location.Y)
                        minLat = intent.Location.Y;
                    totalLon += (ulong)intent.Location.X;
                    totalLat += (ulong)intent.Location.Y;
                }
                // Both totals are divided as ulong before the conversion to double, so each
                // average is a whole number: totals 7 and 9 over 2 stations give 3 and 4.
                ulong divValue = (ulong)m_poiArray.Count;
                double averageLon = totalLon / divValue;
                double averageLat = totalLat / divValue;
                RaiseLocated(new LocateAndZoomEventArgs(averageLon, averageLat));
            }
            UpdatePoiPosition();
        }

        public void GoBackward()
        {
            this.m_bubblator.GoBackward();
        }

        public void GoForward()
        {
            this.m_bubblator.GoForward();
        }

        /// <summary>
        /// 通知定位并缩放
        /// </summary>
        public event EventHandler<LocateAndZoomEventArgs> LocatedAndZoomed;

        /// <summary>
        /// 触发通知	
        /// </summary>
        /// <param name="e"></param>
        private void RaiseLocateAndZoom(LocateAndZoomEventArgs e)
        {
            // The delegate is copied to a local before the null test, so a handler removed between
            // the test and the call cannot cause a null invocation.
            EventHandler<LocateAndZoomEventArgs> handler = this.LocatedAndZoomed;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        public event EventHandler<LocateAndZoomEventArgs> Located;

        private void RaiseLocated(LocateAndZoomEventArgs e)
        {
            EventHandler<LocateAndZoomEventArgs> handler = this.Located;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Converts each station's geo coordinate to a screen point and shifts the bubble left by
        /// half its width and up by its full height, so the bubble's bottom centre sits on the
        /// point. For example, a 40x50 bubble at point (100,200) is placed at (80,150). It reads
        /// m_textureBubble, so it needs OnLoadContent to have run first.
        /// </summary>
        private void UpdatePoiPosition()
        {
            if (m_poiArray != null)
            {
                float x;
                float y;
                int deltX = -m_drawer.m_textureBubble.Width / 2;
                int deltY = -m_drawer.m_textureBubble.Height;
                for (int iIndex = 0; iIndex < m_poiArray.Count; iIndex++)
                {
                    m_screen.ConvertGeoCoordinateToScreen2DXY(m_poiArray[iIndex].Location.X, m_poiArray[iIndex].Location.Y, out x, out y, false);
                    m_poiBubblePositions[iIndex] = new Vector2(x + deltX, y + deltY);
                    m_poiPositions[iIndex] = new Vector2(x, y);
                }
            }
        }

        /// <summary>
        /// Bubble logic with two states. In Some, a tap picks the nearest station, and GoForward or
        /// GoBackward step through m_poiArray. In Detail, set by SetDetailMode, every tap is
        /// accepted and stepping is ignored.
        /// </summary>
        private class _AbstractBubblator : IconBubblatorBase
        {
            private BusStationComponent m_host;

            public enum BubbleState
            {
                Detail,
                Some,
            }

            private class _Bubble : IconBubblatorBase.IconButton
            {
                public _Bubble(_AbstractBubblator bubblator)
                    : base(bubblator)
                {
                }

                protected override Vector2 GeneratePosition()
                {
                    Vector2 vector = base.GeneratePosition();
                    // Moves the bubble 6 pixels up from the base position.
                    vector.Y -= 6f;
                    return vector;
                }
            }

            private BubbleState m_state = BubbleState.Some;
            public BubbleState State
            {
                get
                {
                    return m_state;
                }
            }

            private BusLineInfo.Station m_currentPOI;

            public BusLineInfo.Station CurrentPOI
            {
                get
                {
                    return m_currentPOI;
                }
            }

            /// <summary>
            /// Offset flag copied into each new bubble; SetSomeMode sets it true, SetDetailMode
            /// sets it false, and SelectPoi overrides it for a single bubble.
            /// </summary>
            bool BubbleOffsetEnabled;
            /// <summary>
            /// Index of the current station in m_poiArray, used as the starting point for stepping.
            /// </summary>
            private int m_iPOIIndex;
            private bool m_bUpdateIndex = true;

            public _AbstractBubblator(BusStationComponent host)
                : base(host.TextGenerator)
            {
                this.m_host = host;
                this.Screen = host.m_map.Screen;
            }

            internal Texture2D BubbleIconTexture
            {
                set
                {
                    this.IconTexture = value;
                }
            }

            public void SetDetailMode()
            {
                this.m_state = BubbleState.Detail;
                // Requires m_currentPOI to have been set by an earlier hit or selection; an empty
                // name gives empty bubble text.
                if (String.IsNullOrEmpty(m_currentPOI.Name))
                    this.TextContent = String.Empty;
                else
                    this.TextContent = m_currentPOI.Name;
                this.Longitude = this.m_currentPOI.Location.X;
                this.Latitude = this.m_currentPOI.Location.Y;
                BubbleOffsetEnabled = false;
                _Bubble bubble = new _Bubble(this);
                bubble.BubbleOffsetEnabled = BubbleOffsetEnabled;
                this.Prepare(bubble);
                Popup();
            }

            public void SetSomeMode()
            {
                this.m_state = BubbleState.Some;
                BubbleOffsetEnabled = true;
                this.BreakBubble();
            }

            public override bool HitSelect(Vector2 position)
            {
                // When there is no data or the bubbler is disabled, the tap is not consumed.
                if (!this.Enabled || m_host.m_poiPositions == null)
                {
                    return false;
                }
                switch (this.m_state)
                {
                    case BubbleState.Detail:
                        return true;
                    case BubbleState.Some:
                        // Picks the nearest station among those within HitScreenDistanceSquared;
                        // comparing squared lengths avoids square roots. Each station point is
                        // raised by POI_ICON_OFFSET to match where OnDraw centres the icon, so a
                        // tap 43 pixels above a station's screen point has distance zero.
                        float bestDis = float.MaxValue;
                        bool bSelect = false;
                        for (int iIndex = 0; iIndex < m_host.m_poiPositions.Length; iIndex++)
                        {
                            Vector2 pos = m_host.m_poiPositions[iIndex];                            
                            pos.Y -= BusStationComponent._AbstractDrawer.POI_ICON_OFFSET; //减去图片带来的偏移量
                            float squareDis = (position - pos).LengthSquared();
                            if (squareDis < this.HitScreenDistanceSquared && bestDis > squareDis)
                            {
                                m_currentPOI = m_host.m_poiArray[iIndex];
                                bestDis = squareDis;
                                bSelect = true;
                                m_iPOIIndex = iIndex;
                            }
                        }
                        if (bSelect)
                        {
                            m_bUpdateIndex = true;
                        }
                        if (bSelect)
                        {
                            // The bubble is prepared for the hit station but not popped up here.
                            PrepareCore();
                            return true;
                        }
                        return false;
                    default:
                        return false;
                }
            }

            public void SelectPoi(int iIndex,bool bLocateAndZoom)
            {
                // Negative indices are not checked here; Popup passes only indices it found with
                // IndexOf.
                if (!this.Enabled || m_host.m_poiArray == null || m_host.m_poiArray.Count <= iIndex)
                    return;
                // BubbleOffsetEnabled takes the caller's flag only while PrepareCore creates the
                // bubble, then is restored, so later bubbles keep the mode's own setting.
                bool bOffSetEnable = BubbleOffsetEnabled;
                BubbleOffsetEnabled = bLocateAndZoom;
                m_currentPOI = this.m_host.m_poiArray[iIndex];
                this.m_iPOIIndex = iIndex;
                PopupCore();
                BubbleOffsetEnabled = bOffSetEnable;
            }

            private void PopupCore()
            {
                PrepareCore();
                Popup();
            }

            private void PrepareCore()
            {
                this.Longitude = m_currentPOI.Location.X;
                this.Latitude = m_currentPOI.Location.Y;
                this.TextContent = m_currentPOI.Name;
                _Bubble bubble = new _Bubble(this);
                bubble.BubbleOffsetEnabled = BubbleOffsetEnabled;
                this.Prepare(bubble);
            }

            public void Clear()
            {
                // Resets only the step index; the current station and the state stay as they are.
                m_iPOIIndex = 0;
            }

            public void GoBackward()
            {
                if (m_state == BubbleState.Some && this.m_host.m_poiArray != null && this.m_host.m_poiArray.Count > 1)
                {
                    // Wraps backwards: with 3 stations and index 0, the index becomes 3 and then 2
                    // after the decrement, selecting the last station. Needs at least two
                    // stations, unlike GoForward.
                    m_iPOIIndex %= this.m_host.m_poiArray.Count;
                    if (m_iPOIIndex <= 0)
                        m_iPOIIndex = this.m_host.m_poiArray.Count;
                    if (m_bUpdateIndex)
                    {
                        m_iPOIIndex--;
                    }
                    m_bUpdateIndex = true;
                    m_currentPOI = this.m_host.m_poiArray[m_iPOIIndex];
                    PopupCore();
                }
            }

            public void GoForward()
            {
                if (m_state == BubbleState.Some && this.m_host.m_poiArray != null && this.m_host.m_poiArray.Count > 0)
                {
                    // Steps forward and wraps: with 3 stations and index 2, the index becomes 3
                    // and then 0.
                    if (m_bUpdateIndex)
                    {
                        m_iPOIIndex++;
                    }
                    this.m_bUpdateIndex = true;
                    m_iPOIIndex %= this.m_host.m_poiArray.Count;
                    m_currentPOI = this.m_host.m_poiArray[m_iPOIIndex];
                    this.PopupCore();
                }
            }
        }

        private class _AbstractDrawer : AbstractDrawer
        {
            /// <summary>
            /// Vertical distance in pixels from a station's screen point up to the centre of its
            /// drawn icon; HitSelect uses the same value.
            /// </summary>
            public const float POI_ICON_OFFSET = 43f;
            public const float SHADOW_OFFSET = 6f;
            private BusStationComponent m_host;
            public Texture2D m_textureBubble = null;
            private Texture2D m_centerPOITexture = null;

            public _AbstractDrawer(BusStationComponent host)
            {
                this.m_host = host;
            }

            internal Texture2D m_textureStation = null;

            /// <summary>
            /// Redraw is driven by the host's flag, which station changes, view changes and Enabled
            /// raise and which OnDraw clears.
            /// </summary>
            protected override bool NeedRedraw()
            {
                return m_host.m_bNeedRedraw;
            }

            public override void OnDraw(Microsoft.Xna.Framework.GameTimerEventArgs e)
            {
                if (!m_host.Enabled || m_host.m_poiBubblePositions == null)
                    return;
                for (int iIndex = 0; iIndex < m_host.m_poiBubblePositions.Length; iIndex++)
                {
                    this.SpriteBatch.Draw(m_textureBubble, m_host.m_poiBubblePositions[iIndex], Color.White);

                    // The station icon is centred horizontally on the point, with its centre
                    // placed POI_ICON_OFFSET above it: a 30x30 icon at (100,200) is drawn from
                    // (85,142).
                    Vector2 vector = m_host.m_poiPositions[iIndex];
                    vector.X -= m_textureStation.Width / 2;
                    vector.Y -= m_textureStation.Height / 2 + POI_ICON_OFFSET;
                    this.SpriteBatch.Draw(m_textureStation, vector, Color.White);
                }
                // Cleared after drawing, so NeedRedraw reports false until the next change.
                m_host.m_bNeedRedraw = false;
            }

            public override void OnLoadContent(EventArgs e)
            {
                // Must run before UpdatePoiPosition or drawing, since both read these textures.
                m_textureBubble = Content.Load<Texture2D>("POI\\POI_Bubble");
                m_textureStation = Content.Load<Texture2D>("POI\\Common\\0x4300");
                m_centerPOITexture = Content.Load<Texture2D>("POI\\CenterPOI");
                // The station texture also serves as the bubble icon.
                m_host.m_bubblator.BubbleIconTexture = m_textureStation;
            }
        }

        private class Banner : SeniorBannerBase
        {
            private BusStationComponent m_host;

            public Banner(BusStationComponent host)
                : base(host.m_bannerComponent)
            {
                this.m_host = host;
            }

            public override int Key
            {
                get
                {
                    return m_host.m_key;
                }
            }

            /// <summary>
            /// Taps on the banner are ignored.
            /// </summary>
            public override void Hit(Vector2 hitPos)
            {
            }
        }

        class POIComparer : IComparer<BusLineInfo.Station>
        {
            private Screen m_screen;
            public POIComparer(Screen screen)
            {
                m_screen = screen;
            }

            /// <summary>
            /// Orders stations ascending by the first output of RollMinusRotateGeoProcess and
            /// ignores the second, so the order depends on the screen state at the time of sorting.
            /// </summary>
            public int Compare(BusLineInfo.Station x, BusLineInfo.Station y)
            {
                double x1, y1;
                m_screen.RollMinusRotateGeoProcess(x.Location.X, x.Location.Y, out x1, out y1);
                double dis1 = x1;
                m_screen.RollMinusRotateGeoProcess(y.Location.X, y.Location.Y, out x1, out y1);
                double dis2 = x1;
                return dis1.CompareTo(dis2);
            }
        }
    }
}
