/*
 * Shows a set of points of interest on a map. The SetDisplay methods copy the POIs into a list,
 * sorted by POIComparer when there are several, and parse each PoiType into a texture key. They
 * then project every point to screen coordinates and publish a banner describing the set. The
 * nested drawer paints a bubble and an icon per projected point, the nested bubblator hit-tests
 * taps and steps through the list, and the nested Banner exposes the banner under a fixed key. The
 * list, the two position arrays and the key array are parallel by index; they are rebuilt
 * together, refreshed on each map ViewChanged while enabled, and nulled by ClearData.
 */
namespace Elnodor.LBS
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using Elnodor.LBS.View;
    using Elnodor.WindowsPhone;
    using Elnodor.WindowsPhone.Component;
    using Elnodor.WindowsPhone.Component.Bubbles;
    using Elnodor.WindowsPhone.Component.Bubbles.Advance;
    using Elnodor.WindowsPhone.Net;
    using Elnodor.WindowsPhone.Text;
    public class POIComponent :
        IGesturable,
        IBubblable,
        Elnodor.WindowsPhone.Component.IDrawable,
        IBannerSource
    {       
        private const Int32 EMPTY_DETAIL = -1;

        /// <summary>
        /// Network side of POI searches; AsyncRequest and Abort forward to it.
        /// </summary>
        POIProtocol m_protocol;
        /// <summary>
        /// POIs currently shown, in sorted order; null when no data is set. Index i here matches
        /// index i in m_poiBubblePositions, m_poiPositions and m_textureKeys.
        /// </summary>
        List<POI> m_poiArray;
        Map m_map;
        Screen m_screen;
        /// <summary>
        /// Top-left screen points where each POI's bubble texture is drawn, derived in
        /// UpdatePoiPosition.
        /// </summary>
        Vector2[] m_poiBubblePositions;
        /// <summary>
        /// Projected screen point of each POI, the anchor for its icon and for hit-testing.
        /// </summary>
        Vector2[] m_poiPositions;
        /// <summary>
        /// Keys parsed from each POI's PoiType, looked up in the drawer's texture table.
        /// </summary>
        UInt16[] m_textureKeys;
        /// <summary>
        /// Extra POI drawn with its own marker; it is not in m_poiArray and only the center-taking
        /// SetDisplayPOICollection sets it.
        /// </summary>
        POI m_centerPOI;
        Vector2 m_centerPOIPosition;
        BannerComponent m_bannerComponent;
        bool m_enabled;
        public Boolean Enabled
        {
            get
            {
                return m_enabled;
            }
            set
            {
                // Disabling puts the bubblator back in browse mode, removes this component's
                // banner and drops all POI data, so re-enabling shows nothing until a SetDisplay
                // method runs again.
                m_enabled = value;
                // Any change, enabling included, forces a repaint so the map shows or hides the
                // POIs.
                m_bNeedRedraw = true;
                m_bubblator.Enabled = value;
                if (!value)
                {
                    m_bubblator.SetSomeMode();
                    m_bannerComponent.ClearBanner(m_key);
                    if (m_bubblator != null)
                    {
                        m_bubblator.Clear();
                    }
                    this.ClearData();
                }
            }
        }

        private TextBlockTextGenerator TextGenerator { get; set; }

        /// <summary>
        /// Assignment order matters. The bubblator's constructor reads TextGenerator and
        /// m_map.Screen, and the Banner's constructor reads m_bannerComponent, so those are set
        /// before the objects are built.
        /// </summary>
        public POIComponent(Map map, String domainName, UInt16 port,
            TextBlockTextGenerator textGenerator, BannerComponent bannerComponent)            
        {
            m_map = map;
            m_screen = map.Screen;
            TextGenerator = textGenerator;
            m_drawer = new _AbstractDrawer(this);
            // A view change makes the projected positions stale, so they are recomputed and a
            // redraw requested. While disabled nothing is done here, and enabling later does not
            // recompute them.
            m_map.ViewChanged += delegate(object o, EventArgs e)
            {
                if (this.Enabled)
                {
                    this.UpdatePoiPosition();
                    m_bNeedRedraw = true;
                }
            };
            m_protocol = new POIProtocol(domainName, port);
            m_bubblator = new _AbstractBubblator(this);
            m_bubblator.BubbleHitted += new EventHandler(m_bubblator_BubbleHitted);
            m_bubblator.BubbleLeftButtonHitted += new EventHandler(m_bubblator_BubbleLeftButtonHitted);
            m_bubblator.BubbleRightButtonHitted += new EventHandler(m_bubblator_BubbleRightButtonHitted);
            m_bannerComponent = bannerComponent;
            m_banner = new Banner(this);
        }

        /// <summary>
        /// Each bubble handler forwards a tap to the matching public event only in browse (Some)
        /// mode, passing the POI the bubblator last selected. In Detail mode the tap is dropped.
        /// </summary>
        void m_bubblator_BubbleRightButtonHitted(object sender, EventArgs e)
        {
            _AbstractBubblator.BubbleState state = m_bubblator.State;
            switch (state)
            {
                case _AbstractBubblator.BubbleState.Some:
                    RaisePOIRightButtonHitted(new POIHittedEventArgs() { POI = m_bubblator.CurrentPOI });
                    break;
            }
        }

        /// <summary>
        /// Same rule as the right button: forwarded only in Some mode.
        /// </summary>
        void m_bubblator_BubbleLeftButtonHitted(object sender, EventArgs e)
        {
            _AbstractBubblator.BubbleState state = m_bubblator.State;
            switch (state)
            {
                case _AbstractBubblator.BubbleState.Some:
                    RaisePOILeftButtonHitted(new POIHittedEventArgs() { POI = m_bubblator.CurrentPOI });
                    break;
            }
        }

        /// <summary>
        /// Tap on the bubble body, forwarded only in Some mode.
        /// </summary>
        void m_bubblator_BubbleHitted(object sender, EventArgs e)
        {
            _AbstractBubblator.BubbleState state = m_bubblator.State;
            switch (state)
            {
                case _AbstractBubblator.BubbleState.Some:
                    RaisePOIHitted(new POIHittedEventArgs() { POI = m_bubblator.CurrentPOI });
                    break;
            }
        }
        
        /// <summary>
        /// Hands the search to the protocol; the result arrives later through callBack. The display
        /// is unchanged until a SetDisplay method is called with the results.
        /// </summary>
        public void AsyncRequest(SearchPoiCondition condition, NetProtocolCallback<SearchPoiCondition, POIProtocol.Result> callBack)
        {
            if (condition.SearchType == POISearchType.名称搜索)
            {
                Int32 longValue = condition.LongValue;
                Int32 latValue = condition.LatValue;                
            }
            m_protocol.AsyncRequest(condition, callBack);
        }

        /// <summary>
        /// Cancels the protocol's pending request.
        /// </summary>
        public virtual void Abort()
        {
            m_protocol.Abort();
        }

        /// <summary>
        /// Builds the display from a search result. It does nothing when poiCollection is null. An
        /// empty collection gives empty arrays, draws nothing and shows a count line of 0.
        /// </summary>
        public void SetDisplayPOICollection(ObservableCollection<POI> poiCollection,
            POISearchType searchType, String strConditionName)
        {
            if (poiCollection == null)
            {
                return;
            }
            if (m_bubblator != null)
            {
                m_bubblator.Clear();
            }
            
            // The four containers are reallocated together at one size, which UpdatePoiPosition
            // and the drawer rely on when indexing them in parallel.
            m_poiArray = new List<POI>(poiCollection.Count);
            m_poiBubblePositions = new Vector2[poiCollection.Count];
            m_poiPositions = new Vector2[poiCollection.Count];
            m_textureKeys = new UInt16[poiCollection.Count];
            POI poi;
            for (Int32 i = 0; i < poiCollection.Count; i++)
            {
                poi = poiCollection[i];
                m_poiArray.Add(poi);
            }
            // Sorting comes before the keys are parsed, so m_textureKeys[i] belongs to the sorted
            // m_poiArray[i]. UInt16.Parse throws for a null, non-numeric or out-of-range PoiType,
            // which leaves the new arrays partly filled.
            m_poiArray.Sort(new POIComparer(m_screen));
            for (Int32 i = 0; i < m_poiArray.Count; i++)
            {
                m_textureKeys[i] = UInt16.Parse(m_poiArray[i].PoiType);
            }

            // Positions are computed before m_centerPOI is cleared. The old center is not drawn or
            // hit-tested once it is null.
            UpdatePoiPosition();
            m_bNeedRedraw = true;
            // A new result set always starts in browse mode.
            m_bubblator.SetSomeMode();
            m_centerPOI = null;
            List<BannerLine> bannerLineCollection = new List<BannerLine>();

            BannerLine bannerLine = new BannerLine(1f, m_bannerComponent);
            BannerItem bannerItem = new BannerItem(5, bannerLine);
            String title = String.Empty;
            // The title depends on the search type, with the condition name appended after ": "
            // when it is non-empty. For a name search for "X" it becomes the name-search title
            // followed by ": X". Any other search type leaves the title empty.
            switch (searchType)
            {
                case POISearchType.名称搜索:
                    title = "名称搜索";
                    if (!String.IsNullOrEmpty(strConditionName))
                    {
                        title = title + ": " + strConditionName;
                    }
                    break;
                case POISearchType.周边搜索:
                    title = "周边分类搜索";
                    if (!String.IsNullOrEmpty(strConditionName))
                    {
                        title = title + ": " + strConditionName;
                    }
                    break;
            }
            bannerItem.BannerEleCollection.Add(new TextBannerEle(bannerItem, TextGenerator,
                title, 24f, Color.White));
            bannerLine.BannerItemCollection.Add(bannerItem);
            bannerLineCollection.Add(bannerLine);

            //Count
            bannerLine = new BannerLine(1f, m_bannerComponent);
            bannerItem = new BannerItem(5, bannerLine);
            // Second line: the size of the input collection, e.g. 12 POIs are formatted into the
            // result label with 12.
            bannerItem.BannerEleCollection.Add(new TextBannerEle(bannerItem, TextGenerator,
                String.Format("结果: {0}个", poiCollection.Count), 20f, GlobalXNAResource.AccentColor));
            bannerLine.BannerItemCollection.Add(bannerItem);
            bannerLineCollection.Add(bannerLine);
            
            // The same Banner object is reused; its lines are replaced and it is handed to the
            // banner component again.
            m_banner.SetBannerLineCollection(bannerLineCollection);
            m_bannerComponent.SetBanner(m_banner);
        }

        /// <summary>
        /// Shows a nearby-search result drawn around centerPOI. centerPOI must be non-null, since
        /// its PoiType and PoiName are read unconditionally below. A null poiCollection returns
        /// before anything changes.
        /// </summary>
        public void SetDisplayPOICollection(ObservableCollection<POI> poiCollection, POI centerPOI)
        {
            if (poiCollection == null)
            {
                return;
            }
            if (m_bubblator != null)
            {
                m_bubblator.Clear();
            }

            m_poiArray = new List<POI>(poiCollection.Count);
            m_poiBubblePositions = new Vector2[poiCollection.Count];
            m_poiPositions = new Vector2[poiCollection.Count];
            m_textureKeys = new UInt16[poiCollection.Count];
            POI poi;
            for (Int32 i = 0; i < poiCollection.Count; i++)
            {
                poi = poiCollection[i];
                m_poiArray.Add(poi);
            }
            m_poiArray.Sort(new POIComparer(m_screen));
            for (Int32 i = 0; i < m_poiArray.Count; i++)
            {
                m_textureKeys[i] = UInt16.Parse(m_poiArray[i].PoiType);
            }

            // Stored before UpdatePoiPosition so the center's screen position is computed in the
            // same pass.
            m_centerPOI = centerPOI;

            UpdatePoiPosition();
            m_bNeedRedraw = true;
            m_bubblator.SetSomeMode();
            List<BannerLine> bannerLineCollection = new List<BannerLine>();

            //title
            BannerLine bannerLine = new BannerLine(1f, m_bannerComponent);
            BannerItem bannerItem = new BannerItem(5, bannerLine);
            bannerItem.BannerEleCollection.Add(new TextBannerEle(bannerItem, TextGenerator,
                "周边", 24f, Color.White));
            bannerLine.BannerItemCollection.Add(bannerItem);
            bannerLineCollection.Add(bannerLine);

            //info
            bannerLine = new BannerLine(1f, m_bannerComponent);
            bannerItem = new BannerItem(5, bannerLine);
            bannerItem.BannerEleCollection.Add(new TextBannerEle(bannerItem, TextGenerator,
                "中心: ", 20f, GlobalXNAResource.AccentColor));
            bannerLine.BannerItemCollection.Add(bannerItem);

            bannerItem = new BannerItem(3, bannerLine);
            Texture2D icon;
            // Reads the drawer's texture table, which OnLoadContent fills. The icon is added only
            // when the center's type has an entry, while the name is always added.
            if (m_drawer.m_textureTable.TryGetValue(UInt16.Parse(m_centerPOI.PoiType), out icon))
            {
                Texture2DBannerEle poiIcon = new Texture2DBannerEle(bannerItem, icon);
                poiIcon.PosType = BannerElePosType.Left;
                bannerItem.BannerEleCollection.Add(poiIcon);
            }            
            bannerItem.BannerEleCollection.Add(new TextBannerEle(bannerItem, TextGenerator,
                m_centerPOI.PoiName, 20f, GlobalXNAResource.AccentColor));
            bannerLine.BannerItemCollection.Add(bannerItem);
            bannerLineCollection.Add(bannerLine);

            m_banner.SetBannerLineCollection(bannerLineCollection);
            m_bannerComponent.SetBanner(m_banner);
        }

        /// <summary>
        /// Shows a single POI with a detail banner; a null poi returns without change. Unlike the
        /// collection overloads, it leaves the bubblator's mode as it was.
        /// </summary>
        public void SetDisplayPOI(POI poi)
        {
            if (poi == null)
            {
                return;
            }
            // Rejected up front because PoiType is parsed into the texture key below.
            if (poi.PoiType == null)
            {
                throw new ArgumentException();
            }

            if (m_bubblator != null)
            {
                m_bubblator.Clear();
            }

            // One-element arrays keep the parallel layout that the drawer and hit-testing expect;
            // nothing needs sorting.
            m_poiArray = new List<POI>();
            m_poiArray.Add(poi);
            m_textureKeys = new UInt16[1];
            m_textureKeys[0] = UInt16.Parse(poi.PoiType);
            m_poiBubblePositions = new Vector2[m_poiArray.Count];
            m_poiPositions = new Vector2[m_poiArray.Count];

            UpdatePoiPosition();
            m_bNeedRedraw = true;
            m_centerPOI = null;
            List<BannerLine> bannerLineCollection = new List<BannerLine>();

            //Title
            BannerLine bannerLine = new BannerLine(1f, m_bannerComponent);
            BannerItem bannerItem = new BannerItem(3, bannerLine);
            bannerItem.BannerEleCollection.Add(new TextBannerEle(bannerItem,
                TextGenerator, "详情", 24f, Color.White));
            bannerLine.BannerItemCollection.Add(bannerItem);
            bannerLineCollection.Add(bannerLine);

            bannerLine = new BannerLine(1f, m_bannerComponent);
            bannerItem = new BannerItem(5, bannerLine);
            bannerItem.BannerEleCollection.Add(new TextBannerEle(bannerItem, TextGenerator,
                "当前: ", 20f, GlobalXNAResource.AccentColor));
            Texture2D icon;
            if (m_drawer.m_textureTable.TryGetValue(UInt16.Parse(poi.PoiType), out icon))
            {
                Texture2DBannerEle poiIcon = new Texture2DBannerEle(bannerItem, icon);
                poiIcon.PosType = BannerElePosType.Left;
                bannerItem.BannerEleCollection.Add(poiIcon);
            }
            bannerItem.BannerEleCollection.Add(new TextBannerEle(bannerItem,
                TextGenerator, poi.PoiName, 20f, GlobalXNAResource.AccentColor));
            bannerLine.BannerItemCollection.Add(bannerItem);
            bannerLineCollection.Add(bannerLine);

            m_banner.SetBannerLineCollection(bannerLineCollection);
            m_bannerComponent.SetBanner(m_banner);
        }

        /// <summary>
        /// Nulling the arrays is what stops the display: UpdatePoiPosition, OnDraw, HitSelect and
        /// navigation each check for null. m_centerPOI is left as it is.
        /// </summary>
        public void ClearData()
        {
            m_bubblator.SetSomeMode();
            m_bannerComponent.ClearBanner(m_key);
            if (m_bubblator != null)
            {
                m_bubblator.Clear();
            }
            m_poiArray = null;
            m_poiBubblePositions = null;
            m_poiPositions = null;
            m_textureKeys = null;
        }

        /// <summary>
        /// Finds poi with List.IndexOf, so by its equality, and selects it in the bubblator.
        /// bLocateAndZoom becomes the bubble's offset flag for that popup only. Nothing happens
        /// when no data is set or poi is not in the list.
        /// </summary>
        public void Popup(POI poi, Boolean bLocateAndZoom)
        {
            if (m_poiArray != null)
            {
                int index = m_poiArray.IndexOf(poi);
                if (index >= 0 && index < m_poiArray.Count)
                {
                    m_bubblator.SelectPoi(index, bLocateAndZoom);
                }
            }
        }

        /// <summary>
        /// Computes a bounding box: east takes the smallest longitude, west the largest, north the
        /// largest latitude and south the smallest. POIs at (100,20) and (300,40) give east 100,
        /// west 300, north 40 and south 20. The box is raised through LocatedAndZoomed.
        /// </summary>
        public void LocateAndZoom()
        {
            if (m_poiArray != null && m_poiArray.Count != 0)
            {
                Int32 east = Int32.MaxValue;
                Int32 west = Int32.MinValue;
                Int32 north = Int32.MinValue;
                Int32 south = Int32.MaxValue;
                UInt64 ave_longitude = 0;
                UInt64 ave_latitude = 0;
                POI poiTemp;
                for (Int32 i = 0; i < m_poiArray.Count; i++)
                {
                    poiTemp = m_poiArray[i];
                    if (east > poiTemp.PoiLong)
                    {
                        east = poiTemp.PoiLong;
                    }
                    if (west < poiTemp.PoiLong)
                    {
                        west = poiTemp.PoiLong;
                    }
                    if (north < poiTemp.PoiLat)
                    {
                        north = poiTemp.PoiLat;
                    }
                    if (south > poiTemp.PoiLat)
                    {
                        south = poiTemp.PoiLat;
                    }
                    ave_longitude = ave_longitude + (UInt64)poiTemp.PoiLong;
                    ave_latitude = ave_latitude + (UInt64)poiTemp.PoiLat;
                }

                RaiseLocateAndZoom(new LocateAndZoomEventArgs(east, south, west, north, true));
            }
            // Positions are refreshed even when the list is empty or null.
            this.UpdatePoiPosition();
        }

        /// <summary>
        /// Reports the mean position through Located. The sums are UInt64 and the division is
        /// integer, so the mean is truncated before it becomes a Double: longitudes 100 and 301
        /// give 200, not 200.5.
        /// </summary>
        public void Locate()
        {
            if (m_poiArray != null && m_poiArray.Count != 0)
            {
                Int32 east = Int32.MaxValue;
                Int32 west = Int32.MinValue;
                Int32 north = Int32.MinValue;
                Int32 south = Int32.MaxValue;
                UInt64 ave_longitude = 0;
                UInt64 ave_latitude = 0;
                POI poiTemp;
                for (Int32 i = 0; i < m_poiArray.Count; i++)
                {
                    poiTemp = m_poiArray[i];
                    if (east > poiTemp.PoiLong)
                    {
                        east = poiTemp.PoiLong;
                    }
                    if (west < poiTemp.PoiLong)
                    {
                        west = poiTemp.PoiLong;
                    }
                    if (north < poiTemp.PoiLat)
                    {
                        north = poiTemp.PoiLat;
                    }
                    if (south > poiTemp.PoiLat)
                    {
                        south = poiTemp.PoiLat;
                    }
                    ave_longitude = ave_longitude + (UInt64)poiTemp.PoiLong;
                    ave_latitude = ave_latitude + (UInt64)poiTemp.PoiLat;
                }
                UInt64 count = (UInt64)m_poiArray.Count;
                Double longitude = ave_longitude / count;
                Double latitude = ave_latitude / count;
                RaiseLocated(new LocateAndZoomEventArgs(longitude, latitude));
            }
            this.UpdatePoiPosition();
        }

        /// <summary>
        /// Moves the bubble to the previous POI; this acts only in browse mode.
        /// </summary>
        public void GoBackward()
        {
            m_bubblator.GoBackward();
        }

        /// <summary>
        /// Moves the bubble to the next POI; this acts only in browse mode.
        /// </summary>
        public void GoForward()
        {
            m_bubblator.GoForward();
        }

        /// <summary>
        /// Identifies this component's banner: Banner.Key returns it and ClearBanner is called with
        /// it.
        /// </summary>
        private readonly Int32 m_key = 2;

        public event EventHandler<POIHittedEventArgs> POIHitted;
        public event EventHandler<POIHittedEventArgs> POILeftButtonHitted;
        public event EventHandler<POIHittedEventArgs> POIRightButtonHitted;
        
        /// <summary>
        /// Each raiser invokes its event only when a handler is attached.
        /// </summary>
        private void RaisePOIHitted(POIHittedEventArgs e)
        {
            if (POIHitted != null)
            {
                POIHitted(this, e);
            }
        }

        private void RaisePOILeftButtonHitted(POIHittedEventArgs e)
        {
            if (POILeftButtonHitted != null)
            {
                POILeftButtonHitted(this, e);
            }
        }

        private void RaisePOIRightButtonHitted(POIHittedEventArgs e)
        {
            if (POIRightButtonHitted != null)
            {
                POIRightButtonHitted(this, e);
            }
        }

        public event EventHandler<LocateAndZoomEventArgs> LocatedAndZoomed;

        private void RaiseLocateAndZoom(LocateAndZoomEventArgs e)
        {
            if (this.LocatedAndZoomed != null)
            {
                LocatedAndZoomed(this, e);
            }
        }

        public event EventHandler<LocateAndZoomEventArgs> Located;

        private void RaiseLocated(LocateAndZoomEventArgs e)
        {
            if (this.Located != null)
            {
                Located(this, e);
            }
        }

        /// <summary>
        /// Projects each POI to the screen and moves the bubble's top-left left by half the bubble
        /// width and up by its full height, so the bubble's bottom center sits on the point. A
        /// 40x60 bubble at (200,300) is drawn from (180,240). It needs m_textureBubble loaded, and
        /// the position arrays at least as long as m_poiArray.
        /// </summary>
        private void UpdatePoiPosition()
        {
            if (m_poiArray != null)
            {
                Single x, y;
                Int32 iBubbleOffsetX = -m_drawer.m_textureBubble.Width / 2;
                Int32 iBubbleOffsetY = -m_drawer.m_textureBubble.Height;
                for (Int32 i = 0; i < m_poiArray.Count; i++)
                {
                    m_screen.ConvertGeoCoordinateToScreen2DXY(m_poiArray[i].PoiLong,
                        m_poiArray[i].PoiLat, out x, out y, false);
                    m_poiBubblePositions[i].X = x + iBubbleOffsetX;
                    m_poiBubblePositions[i].Y = y + iBubbleOffsetY;
                    m_poiPositions[i].X = x;
                    m_poiPositions[i].Y = y;
                }
            }
            // The center POI is projected separately, since it has no slot in the arrays.
            if (m_centerPOI != null)
            {
                Single x, y;
                m_screen.ConvertGeoCoordinateToScreen2DXY(m_centerPOI.PoiLong,
                    m_centerPOI.PoiLat, out x, out y, false);
                m_centerPOIPosition.X = x;
                m_centerPOIPosition.Y = y;
            }
        }

        /// <summary>
        /// Passes straight through to the bubblator.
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

        #region IGesturable 成员
        /// <summary>
        /// Gestures are not supported; every call throws NotSupportedException.
        /// </summary>
        public AbstractGesture GetGesturController()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Orders POIs ascending by the first value Screen.RollMinusRotateGeoProcess yields for
        /// each POI's coordinates; the second output is discarded. The list is sorted once when set
        /// and not re-sorted on view changes.
        /// </summary>
        class POIComparer : IComparer<POI>
        {
            private Screen m_screen;
            public POIComparer(Screen screen)
            {
                m_screen = screen;
            }
            #region IComparer<POI> 成员

            public Int32 Compare(POI x, POI y)
            {
                Double angelX, angleY;
                m_screen.RollMinusRotateGeoProcess(x.PoiLong, x.PoiLat, out angelX, out angleY);
                Double angleX = angelX;
                m_screen.RollMinusRotateGeoProcess(y.PoiLong, y.PoiLat, out angelX, out angleY);
                Double angleY1 = angelX;
                return angleX.CompareTo(angleY1);
            }
            #endregion
        }
        #endregion

        #region IBubblable 成员

        /// <summary>
        /// Gives the map the bubblator that hit-tests taps and shows POI bubbles.
        /// </summary>
        public AbstractBubbleSelector GetBubblator()
        {
            return m_bubblator;
        }
        
        _AbstractBubblator m_bubblator;

        /// <summary>
        /// Chooses which POI the bubble shows. In Some mode taps pick the nearest POI, and
        /// GoForward and GoBackward step through m_poiArray by m_iPOIIndex. In Detail mode every
        /// tap is claimed and navigation does nothing. m_currentPOI and m_poiType describe the POI
        /// whose bubble was last prepared.
        /// </summary>
        class _AbstractBubblator : IconBubblatorBase
        {
            public enum BubbleState
            {
                Detail,
                Some,
            }
            POIComponent m_host;
            UInt16 m_poiType;
            Boolean BubbleOffsetEnabled;
            /// <summary>
            /// Index in m_poiArray that navigation steps from; after a center-POI hit it holds the
            /// list POI nearest the center.
            /// </summary>
            Int32 m_iPOIIndex;
            public _AbstractBubblator(POIComponent host)
                : base(host.TextGenerator)
            {
                m_host = host;
                Screen = host.m_map.Screen;
            }
            BubbleState m_state = BubbleState.Some;
            public BubbleState State
            {
                get
                {
                    return m_state;
                }
            }
            POI m_currentPOI;
            public POI CurrentPOI
            {
                get
                {
                    return m_currentPOI;
                }
            }

            /// <summary>
            /// Switches to Detail and pops up a bubble for m_currentPOI with the offset turned off;
            /// m_currentPOI must already be set.
            /// </summary>
            public void SetDetailMode()
            {
                m_state = BubbleState.Detail;
                // A null or empty name shows as empty text.
                if (String.IsNullOrEmpty(m_currentPOI.PoiName))
                {
                    TextContent = String.Empty;
                }
                else
                {
                    TextContent = m_currentPOI.PoiName;
                }

                this.Longitude = m_currentPOI.PoiLong;
                this.Latitude = m_currentPOI.PoiLat;
                this.IconTexture = POITextureTable.NightTextureTable[m_host.m_textureKeys[0]];
                this.BubbleOffsetEnabled = false;
                _Bubble bubble = new _Bubble(this);
                bubble.BubbleOffsetEnabled = BubbleOffsetEnabled;
                this.Prepare(bubble);
                Popup();
            }

            /// <summary>
            /// Returns to browse mode, turns the offset back on for later bubbles and calls the
            /// base BreakBubble.
            /// </summary>
            public void SetSomeMode()
            {
                m_state = BubbleState.Some;
                this.BubbleOffsetEnabled = true;
                BreakBubble();
            }
            
            /// <summary>
            /// When false, the next GoForward or GoBackward shows the POI at m_iPOIIndex instead of
            /// stepping past it. Only a center-POI hit sets it false.
            /// </summary>
            Boolean m_bUpdateIndex = true;
            /// <summary>
            /// Returns whether the tap at position is claimed. It is false when disabled or without
            /// data, and Detail mode claims every tap. Some mode picks the nearest POI inside
            /// HitScreenDistanceSquared and prepares its bubble.
            /// </summary>
            public override Boolean HitSelect(Vector2 position)
            {
                if (!Enabled || m_host.m_poiPositions == null)
                {
                    return false;
                }
                switch (this.m_state)
                {
                    default:
                        throw new NotSupportedException();
                    case BubbleState.Detail:
                        return true;
                    case BubbleState.Some:
                        float minDistance = Single.MaxValue;
                        bool somePOIHitted = false;
                        for (Int32 i = 0; i < m_host.m_poiPositions.Length; i++)
                        {
                            Vector2 poiPosition = m_host.m_poiPositions[i];
                            // The tap is compared with the icon, drawn POI_ICON_OFFSET pixels
                            // above the point, not with the point itself. Squared lengths avoid a
                            // square root.
                            poiPosition.Y -= POIComponent._AbstractDrawer.POI_ICON_OFFSET;
                            Vector2 delta = position - poiPosition;
                            float distanceSquared = delta.LengthSquared();
                            // Strict comparisons keep the lower-index POI when two are equally
                            // close.
                            if (distanceSquared < this.HitScreenDistanceSquared)
                            {
                                if (minDistance > distanceSquared)
                                {
                                    m_currentPOI = m_host.m_poiArray[i];
                                    m_poiType = UInt16.Parse(m_currentPOI.PoiType);
                                    minDistance = distanceSquared;
                                    somePOIHitted = true;
                                    m_iPOIIndex = i;
                                }
                            }
                        }
                        if (somePOIHitted)
                        {
                            m_bUpdateIndex = true;
                        }
                        // The center POI wins only if it is in range and closer than the best list
                        // hit. With no list hit minDistance is still Single.MaxValue, so any
                        // in-range center wins.
                        if (m_host.m_centerPOI != null)
                        {
                            Vector2 centerPosition = m_host.m_centerPOIPosition;
                            centerPosition.Y -= POIComponent._AbstractDrawer.POI_ICON_OFFSET;
                            Vector2 delta = position - centerPosition;
                            float distanceSquared = delta.LengthSquared();
                            if (distanceSquared < this.HitScreenDistanceSquared)
                            {
                                if (minDistance > distanceSquared)
                                {
                                    m_currentPOI = m_host.m_centerPOI;
                                    m_poiType = UInt16.Parse(m_currentPOI.PoiType);

                                    // The index goes to the list POI nearest the center: with list
                                    // points 10 and 50 pixels from it, the first. m_bUpdateIndex
                                    // false then makes the next GoForward or GoBackward show that
                                    // POI rather than its neighbour.
                                    minDistance = Single.MaxValue;
                                    for (Int32 i = 0; i < m_host.m_poiPositions.Length; i++)
                                    {
                                        Vector2 poiPosition = m_host.m_poiPositions[i];
                                        Single currDst = (m_host.m_centerPOIPosition - poiPosition).LengthSquared();
                                        if (minDistance > currDst)
                                        {
                                            minDistance = currDst;
                                            m_iPOIIndex = i;
                                        }
                                    }

                                    m_bUpdateIndex = false;

                                    somePOIHitted = true;
                                }
                            }
                        }
                        // The bubble is only prepared here, not popped up as SelectPoi and
                        // navigation do.
                        if (somePOIHitted)
                        {
                            PrepareCore();
                            return true;
                        }
                        return false;
                }
            }

            /// <summary>
            /// Bounds are checked only from above, so callers pass a non-negative index.
            /// BubbleOffsetEnabled is swapped to bLocateAndZoom only while PopupCore runs, because
            /// PrepareCore copies the flag into the new _Bubble, and it is restored afterwards.
            /// </summary>
            public void SelectPoi(Int32 iIndex, Boolean bLocateAndZoom)
            {
                if (!Enabled || m_host.m_poiArray == null || m_host.m_poiArray.Count <= iIndex)
                {
                    return;
                }
                Boolean bBubbleOffsetEnabled = this.BubbleOffsetEnabled;
                this.BubbleOffsetEnabled = bLocateAndZoom;
                m_currentPOI = m_host.m_poiArray[iIndex];
                m_poiType = UInt16.Parse(m_currentPOI.PoiType);
                m_iPOIIndex = iIndex;
                PopupCore();
                this.BubbleOffsetEnabled = bBubbleOffsetEnabled;
            }

            /// <summary>
            /// Prepares the current POI's bubble, then shows it.
            /// </summary>
            private void PopupCore()
            {
                PrepareCore();
                Popup();
            }

            /// <summary>
            /// Copies m_currentPOI's position, name and icon into the base bubblator and prepares a
            /// new _Bubble. The icon is read with the dictionary indexer, so a type with no entry
            /// throws.
            /// </summary>
            private void PrepareCore()
            {
                Longitude = m_currentPOI.PoiLong;
                Latitude = m_currentPOI.PoiLat;
                TextContent = m_currentPOI.PoiName;
                IconTexture = POITextureTable.NightTextureTable[m_poiType];
                _Bubble bubble = new _Bubble(this);
                bubble.BubbleOffsetEnabled = BubbleOffsetEnabled;
                Prepare(bubble);                
            }

            /// <summary>
            /// Only resets the navigation index to 0; state, current POI and m_bUpdateIndex are
            /// kept.
            /// </summary>
            public void Clear()
            {
                m_iPOIIndex = 0;
            }

            /// <summary>
            /// Steps to the previous POI with wrap-around and needs at least two POIs. With 5 POIs,
            /// index 0 becomes 5 and then 4, and index 3 becomes 2. The modulo first brings an
            /// index left from a longer list back into range, e.g. 7 becomes 2 and then 1.
            /// </summary>
            public void GoBackward()
            {
                if (m_state == BubbleState.Some
                    && m_host.m_poiArray != null && m_host.m_poiArray.Count > 1)
                {
                    m_iPOIIndex = m_iPOIIndex % m_host.m_poiArray.Count;
                    if (m_iPOIIndex <= 0 && m_bUpdateIndex)
                    {
                        m_iPOIIndex = m_host.m_poiArray.Count;
                    }
                    if (m_bUpdateIndex)
                    {
                        m_iPOIIndex--;
                    }
                    m_bUpdateIndex = true;
                    m_currentPOI = m_host.m_poiArray[m_iPOIIndex];
                    m_poiType = UInt16.Parse(m_currentPOI.PoiType);
                    PopupCore();
                }
            }
            /// <summary>
            /// Steps to the next POI with wrap-around: with 5 POIs, index 4 becomes 5 and the
            /// modulo turns it into 0. A single POI is shown again each time.
            /// </summary>
            public void GoForward()
            {
                if (m_state == BubbleState.Some && m_host.m_poiArray != null
                    && m_host.m_poiArray.Count != 0)
                {
                    if (m_bUpdateIndex)
                    {
                        m_iPOIIndex++;
                    }
                    m_bUpdateIndex = true;
                    m_iPOIIndex = m_iPOIIndex % m_host.m_poiArray.Count;
                    m_currentPOI = m_host.m_poiArray[m_iPOIIndex];
                    m_poiType = UInt16.Parse(m_currentPOI.PoiType);
                    PopupCore();
                }
            }

            /// <summary>
            /// Bubble lifted above the base position by SHADOW_OFFSET pixels.
            /// </summary>
            class _Bubble : IconButton
            {
                public _Bubble(_AbstractBubblator bubblator)
                    : base(bubblator)
                {

                }
                protected override Vector2 GeneratePosition()
                {
                    Vector2 vec = base.GeneratePosition();
                    vec.Y -= _AbstractDrawer.SHADOW_OFFSET;
                    return vec;
                }
            }
        }
        #endregion

        #region IDrawable 成员

        /// <summary>
        /// Drawer that paints the POIs; its textures also feed UpdatePoiPosition and the banner
        /// icons.
        /// </summary>
        _AbstractDrawer m_drawer;
        public AbstractDrawer GetDrawer()
        {
            return m_drawer;
        }

        /// <summary>
        /// Paints each POI's bubble at its top-left, then its type icon centred horizontally on the
        /// point and raised above it, and finally the center marker and its icon.
        /// </summary>
        class _AbstractDrawer : AbstractDrawer
        {
            /// <summary>
            /// Pixel offsets: POI_ICON_OFFSET raises icons above the point and is also used by
            /// HitSelect; SHADOW_OFFSET lifts the popup bubble.
            /// </summary>
            public const Single POI_ICON_OFFSET = 43;
            public const Single SHADOW_OFFSET = 6;
            private POIComponent m_host;
            public Texture2D m_textureBubble;
            private Texture2D m_centerPOITexture;
            /// <summary>
            /// Set to the night texture table in OnLoadContent; the SetDisplay methods read it for
            /// banner icons, so content must be loaded first.
            /// </summary>
            public Dictionary<UInt16, Texture2D> m_textureTable;
            
            public _AbstractDrawer(POIComponent host)
            {
                m_host = host;
            }

            /// <summary>
            /// Redraws only when the host has flagged a change.
            /// </summary>
            protected override bool NeedRedraw()
            {
                return m_host.m_bNeedRedraw;
            }

            public override void OnDraw(GameTimerEventArgs e)
            {
                // Nothing is drawn, and the redraw flag stays set, while disabled or without data.
                // The center POI is drawn only inside this branch, so it needs list data too.
                if (m_host.Enabled && m_host.m_poiBubblePositions != null)
                {
                    for (Int32 i = 0; i < m_host.m_poiBubblePositions.Length; i++)
                    {
                        SpriteBatch.Draw(m_textureBubble, m_host.m_poiBubblePositions[i], Color.White);
                        Texture2D texture;
                        if (m_textureTable.TryGetValue(m_host.m_textureKeys[i], out texture))
                        {
                            Vector2 iconPosition = m_host.m_poiPositions[i];
                            // A 32x32 icon at point (200,300) is drawn from (184,241): 16 for half
                            // its size plus 43 for the offset. A missing key skips the icon but
                            // keeps the bubble.
                            iconPosition.X -= texture.Width / 2;
                            iconPosition.Y -= texture.Height / 2 + POI_ICON_OFFSET;
                            SpriteBatch.Draw(texture, iconPosition, Color.White);
                        }
                    }
                    // The center marker sits with its bottom center on the point. Its type icon
                    // comes from the day table, not from m_textureTable.
                    if (m_host.m_centerPOI != null)
                    {
                        Vector2 poiCenterIcon = m_host.m_centerPOIPosition;
                        poiCenterIcon.X -= m_centerPOITexture.Width / 2;
                        poiCenterIcon.Y -= m_centerPOITexture.Height;
                        SpriteBatch.Draw(m_centerPOITexture, poiCenterIcon,
                            Color.White);
                        Texture2D texture;
                        if (POITextureTable.DayTextureTable.TryGetValue(UInt16.Parse(m_host.m_centerPOI.PoiType), out texture))
                        {
                            poiCenterIcon = m_host.m_centerPOIPosition;
                            poiCenterIcon.X -= texture.Width / 2;
                            poiCenterIcon.Y -= texture.Height / 2 + POI_ICON_OFFSET;
                            SpriteBatch.Draw(texture, poiCenterIcon,
                            Color.White);
                        }
                    }
                    // Cleared only after a full paint, so the flag covers every change made since
                    // the last draw.
                    m_host.m_bNeedRedraw = false;
                }
            }

            /// <summary>
            /// Loads the bubble and center-marker textures and picks the icon table; this must run
            /// before any POIs are set.
            /// </summary>
            public override void OnLoadContent(EventArgs e)
            {
                m_textureBubble = Content.Load<Texture2D>(@"POI\POI_Bubble");
                m_textureTable = POITextureTable.NightTextureTable;
                m_centerPOITexture = Content.Load<Texture2D>(@"POI\CenterPOI");
            }

        }
        /// <summary>
        /// Set by data changes, view changes and Enabled; cleared by OnDraw after a paint.
        /// </summary>
        Boolean m_bNeedRedraw = false;
        #endregion

        #region IBannerSource 成员

        /// <summary>
        /// Banner reused by every SetDisplay call; its lines are replaced each time.
        /// </summary>
        Banner m_banner;
        public IBanner GetBanner()
        {
            return m_banner;
        }

        /// <summary>
        /// Banner registered under m_key. The SetDisplay methods fill its lines, and taps on it are
        /// ignored.
        /// </summary>
        class Banner : SeniorBannerBase
        {
            POIComponent m_host;
            public Banner(POIComponent host)
                : base(host.m_bannerComponent)
            {
                m_host = host;
            }

            /// <summary>
            /// Taps on the banner do nothing.
            /// </summary>
            public override void Hit(Vector2 hitPos)
            {

            }

            public override int Key
            {
                get { return m_host.m_key; }
            }
        }

        #endregion
    }
}
