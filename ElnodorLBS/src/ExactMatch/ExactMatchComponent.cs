/*
 * Looks up a fuller match for a POI over the network and shows it in a map bubble. ExactMatchPOI
 * picks a path by the POI's ID. A negative numeric ID runs a nearby search with a radius of 500
 * and, if that finds no address or fails, a city lookup by coordinates. Any other ID runs an
 * explicit POI search. Each path shows a waiting bubble through the nested bubblator, stores its
 * result in MatchPOI and raises AsyncExactSucessed, AsyncExactFailed or AsyncExactCancelled;
 * ShowFinishPOI then pops MatchPOI. Taps and button hits on the bubble are raised again from this
 * component, and breaking the bubble aborts both requests.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Elnodor.LBS;
using Elnodor.WindowsPhone;
using Elnodor.WindowsPhone.Component;
using Elnodor.WindowsPhone.Component.Bubbles;
using Elnodor.WindowsPhone.Component.Bubbles.Advance;
using Elnodor.WindowsPhone.Net;
using Elnodor.WindowsPhone.Text;
using Elnodor.LBS.View;

namespace Elnodor.LBS.ExactMatch
{
    public class ExactMatchComponent : IBubblable
    {
        /// <summary>
        /// Owns the map bubble. BubbleButtonStyle, DetailColor, Enabled and CanPop all read and
        /// write straight through to it, so it must exist before any of them is used.
        /// </summary>
        private _AbstractBubblator m_bubblator;
        /// <summary>
        /// Runs both the explicit POI search and the nearby search, and each path aborts the
        /// request already on this object before starting its own.
        /// </summary>
        private POIProtocol m_protocol;
        /// <summary>
        /// Used only for the fallback lookup by coordinates, when the nearby search gives no
        /// address or fails.
        /// </summary>
        private Elnodor.LBS.View.SearchCityProtocol m_scProtocol;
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
        public AbstractBubbleSelector GetBubblator()
        {
            return m_bubblator;
        }
        public bool Enabled
        {
            get
            {
                return m_bubblator.Enabled;
            }
            set
            {
                m_bubblator.Enabled = value;
            }
        }
        public bool CanPop
        {
            get
            {
                return m_bubblator.CanPop;
            }
            set
            {
                m_bubblator.CanPop = value;
            }
        }
        /// <summary>
        /// Holds the POI passed to ExactMatchPOI until a request succeeds, then the matched or
        /// rebuilt POI; ShowFinishPOI displays whatever it holds at that moment.
        /// </summary>
        public Elnodor.LBS.POI MatchPOI
        {
            get;
            set;
        }

        Map m_map;
        TextBlockTextGenerator m_textGenerator;
        public Color DetailColor
        {
            get
            {
                return m_bubblator.DetailColor;
            }
            set
            {
                m_bubblator.DetailColor = value;
            }
        }

        /// <summary>
        /// m_map and m_textGenerator are assigned before the bubblator is built because its
        /// constructor reads the map's Screen and the text generator from this host. Both protocols
        /// use the same domainName and port.
        /// </summary>
        public ExactMatchComponent(Map map, string domainName, ushort port, TextBlockTextGenerator textGenerator)
        {
            m_map = map;
            m_textGenerator = textGenerator;
            m_bubblator = new _AbstractBubblator(this);
            m_bubblator.BubbleBroken += new EventHandler<BubbleEventArgs>(m_bubblator_BubbleBroken);
            m_bubblator.BubbleLeftButtonHitted += new EventHandler(m_bubblator_BubbleLeftButtonHitted);
            m_bubblator.BubbleRightButtonHitted += new EventHandler(m_bubblator_BubbleRightButtonHitted);
            m_bubblator.BubbleHitted += new EventHandler(m_bubblator_BubbleHitted);

            m_protocol = new POIProtocol(domainName ,port);
            m_scProtocol = new Elnodor.LBS.View.SearchCityProtocol(domainName, port);
            Enabled = true;
        }

        /// <summary>
        /// Taps are passed on only when the bubble is not waiting, so touching the loading bubble
        /// raises nothing; ShowWaiting sets the flag and ShowPOI clears it.
        /// </summary>
        void m_bubblator_BubbleHitted(object sender, EventArgs e)
        {
            if (!m_bubblator.WaitingFlags)
            {
                if (null != BubbleHitted)
                {
                    BubbleHitted(this, EventArgs.Empty);
                }
            }
        }

        void m_bubblator_BubbleRightButtonHitted(object sender, EventArgs e)
        {
            if (null != BubbleRightButtonHitted)
            {
                BubbleRightButtonHitted(this, EventArgs.Empty);
            }
        }

        void m_bubblator_BubbleLeftButtonHitted(object sender, EventArgs e)
        {
            if (null != BubbleLeftButtonHitted)
            {
                BubbleLeftButtonHitted(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Breaking the bubble aborts both requests, whichever search path is running.
        /// </summary>
        void m_bubblator_BubbleBroken(object sender, BubbleEventArgs e)
        {
            m_protocol.Abort();
            m_scProtocol.Abort();
        }

        /// <summary>
        /// 精确匹配一个POI并将匹配后的POI Popup信息
        /// </summary>
        /// <param name="poi">匹配的原始POI</param>
        public void ExactMatchPOI(POI poi)
        {
            MatchPOI = poi;
            // 定义目前的逻辑是当ID合法且为-1(POI为当前位置)时，跳到正常弹框
            int idValue;
            // Example: ID "-1" or "-5" parses to a negative value and takes the my-location path;
            // "123", a non-numeric ID, null or empty all go to POIExactMatch.
            if (!string.IsNullOrEmpty(poi.ID) && int.TryParse(poi.ID,out idValue))
            {
                if(idValue < 0)
                {
                   MyLocationExactMatch(poi);
                   return;
                }
                POIExactMatch(poi);
            }
            else
            {
                POIExactMatch(poi);
            }
        }

        private void POIExactMatch(POI poi)
        {
            // Searches by the POI's coordinates, name and type. The waiting bubble is shown at the
            // same coordinates, and the earlier request is aborted before the new one starts.
            SearchPoiCondition condition = SearchPoiCondition.GenerateExplicitCondition(poi.PoiLong, poi.PoiLat, poi.PoiName, poi.PoiType);
            m_bubblator.ShowWaiting(poi.PoiLong, poi.PoiLat);
            m_protocol.Abort();
            m_protocol.AsyncRequest(condition, (SearchPoiCondition args1, POIProtocol.Result result) =>
                {
                    switch (result.ResultType)
                    {
                        case ProtocolResultType.Success:
                            var pois = result.Content.SearchPoies;
                            // Only the first returned POI is kept, and an empty result counts as a
                            // failure, not a cancel. On success this code updates only MatchPOI
                            // and raises the event; ShowFinishPOI updates the bubble.
                            if (pois.Length > 0)
                            {
                                MatchPOI = pois[0];
                                RaiseExactSucessed();
                            }
                            else
                            {
                                RaiseExactFailed();
                            }
                            break;
                        // A cancelled request removes the waiting bubble before notifying
                        // listeners; the failure paths do not break the bubble here.
                        case ProtocolResultType.Canceled:
                            m_bubblator.BreakBubble();
                            RaiseExactCancelled();
                            break;
                        default:
                            RaiseExactFailed();
                            break;
                    }
                });
        }

        private void MyLocationExactMatch(POI poi)
        {
            // Nearby search around the given position: radius 500, first page, up to 10 results.
            // Only an address is taken from the results and merged into a copy of the input POI.
            SearchPoiCondition condition = new SearchPoiCondition()
            {
                SearchType = POISearchType.周边搜索,
                LongValue = poi.PoiLong,
                LatValue = poi.PoiLat,
                Ratius = 500,
                StartPage = 1,
                DisplayCount = 10
            };
            m_bubblator.ShowWaiting(poi.PoiLong, poi.PoiLat);
            m_protocol.Abort();
            m_protocol.AsyncRequest(condition, (SearchPoiCondition args1, POIProtocol.Result result) =>
            {
                switch (result.ResultType)
                {
                    case ProtocolResultType.Success:
                        var pois = result.Content.SearchPoies;
                        bool found = false;
                        for(int i =0; i < pois.Length; i ++)
                        {
                            // The first result (the nearest) that carries an address is used.
                            if(!string.IsNullOrEmpty(pois[i].PoiAddress))
                            {
                                // Name, coordinates and type stay those of the input POI, and only
                                // the address comes from the nearby result. Example: results [no
                                // address, "A Road", "B Road"] give the input POI with address "A
                                // Road".
                                MatchPOI = new POI {  PoiName = poi.PoiName,
                                                      PoiLong = poi.PoiLong,
                                                      PoiLat = poi.PoiLat,
                                                      PoiAddress = pois[i].PoiAddress,
                                                      PoiType = poi.PoiType 
                                                    };
                                RaiseExactSucessed();
                                found = true;
                                break;
                            }
                        }
                        // When no result has an address, the code falls back to the city lookup by
                        // coordinates, as it also does for any failure other than a cancel.
                        if (!found)
                        {
                            CitySearch(poi);
                        }
                        break;
                    case ProtocolResultType.Canceled:
                        m_bubblator.BreakBubble(); 
                        RaiseExactCancelled();
                        break;
                    default:
                        CitySearch(poi);
                        break;
                }
            });

        }

        private void CitySearch(POI poi)
        {
            // Builds the same merged POI as the nearby path, with the lookup result's ToString()
            // text as the address. Result types not named in the switch raise no event.
            m_scProtocol.AsyncRequest(
                new Elnodor.LBS.View.SearchCityProtocol.Args { Longitude = poi.PoiLong, Latitude = poi.PoiLat },
                (args,result) =>
                {
                    switch (result.ResultType)
                    {
                        case ProtocolResultType.Success:
                            MatchPOI = new POI
                            {
                                PoiName = poi.PoiName,
                                PoiLong = poi.PoiLong,
                                PoiLat = poi.PoiLat,
                                PoiAddress = ((object)result.Content).ToString(),
                                PoiType = poi.PoiType
                            };
                            RaiseExactSucessed();
                            break;
                        case ProtocolResultType.Canceled:
                        case ProtocolResultType.NetException:
                        case ProtocolResultType.Timeout:
                            RaiseExactFailed();
                            break;
                    }
                });
        }

        /// <summary>
        /// 终止请求
        /// </summary>
        public void Abort()
        {
            m_protocol.Abort();
            m_scProtocol.Abort();
        }

        /// <summary>
        /// 直接Popup一个不是从周边来的POI
        /// </summary>
        public void ShowFinishPOI()
        {
            // Does nothing when CanPop is false. Otherwise it leaves the waiting state, so taps
            // are forwarded again, and pops a bubble built from MatchPOI.
            m_bubblator.ShowPOI(MatchPOI);
        }

        /// <summary>
        /// Each Raise method checks for null because an event with no subscribers has no delegate
        /// to call.
        /// </summary>
        private void RaiseExactSucessed()
        {
            if (null != AsyncExactSucessed)
            {
                AsyncExactSucessed(this, EventArgs.Empty);
            }
        }
        private void RaiseExactFailed()
        {
            if (null != AsyncExactFailed)
            {
                AsyncExactFailed(this, EventArgs.Empty);
            }
        }
        private void RaiseExactCancelled()
        {
            if (null != AsyncExactCancelled)
            {
                AsyncExactCancelled(this, EventArgs.Empty);
            }
        }
        public event EventHandler AsyncExactSucessed;
        public event EventHandler AsyncExactFailed;
        public event EventHandler AsyncExactCancelled;

        private void RaiseBubbleHitted()
        {
            if (null != BubbleHitted)
            {
                BubbleHitted(this, EventArgs.Empty);
            }
        }
        private void RaiseBubbleLeftButtonHitted()
        {
            if (null != BubbleLeftButtonHitted)
            {
                BubbleLeftButtonHitted(this, EventArgs.Empty);
            }
        }
        private void RaiseBubbleRightButtonHitted()
        {
            if (null != BubbleRightButtonHitted)
            {
                BubbleRightButtonHitted(this, EventArgs.Empty);
            }
        }
        public event EventHandler BubbleHitted;
        public event EventHandler BubbleLeftButtonHitted;
        public event EventHandler BubbleRightButtonHitted;

        /// <summary>
        /// _AbstractBubblator继承自气泡选择器基类
        /// </summary>
        private class _AbstractBubblator : BubbleSelectorBase
        {
            private const string WAITING_TEXT = "数据获取中...";
            private const string PHONE_TEXT = "电话:";

            private ExactMatchComponent m_host;
            /// <summary>
            /// Typed view of the base class's ButtonBubble, kept so DetailColor can be read and set
            /// without a cast each time.
            /// </summary>
            DetailButtonBubble DetailButtonBubble;
            int Longitude;
            int Latitude;
            string TextContent;
            /// <summary>
            /// True from ShowWaiting until ShowPOI; the host reads it to hold back BubbleHitted
            /// while waiting.
            /// </summary>
            public bool WaitingFlags { get; set; }
            public bool CanPop { get; set; }

            public Color DetailColor
            {
                get
                {
                    return DetailButtonBubble.DetailColor;
                }
                set
                {
                    DetailButtonBubble.DetailColor = value;
                }
            }
            string Detail { get; set; }
            /// <summary>
            /// The base class gets a new DetailButtonBubble, which is then read back from
            /// ButtonBubble as that type. The default detail color is an opaque light gray (220,
            /// 220, 220).
            /// </summary>
            public _AbstractBubblator(ExactMatchComponent host)
                : base(new DetailButtonBubble(host.m_textGenerator))
            {
                CanPop = true;
                m_host = host;
                Screen = host.m_map.Screen;
                DetailButtonBubble = ButtonBubble as DetailButtonBubble;
                DetailButtonBubble.DetailColor = Color.FromNonPremultiplied(220, 220, 220, 255);
            }
            /// <summary>
            /// Shows a text-only bubble at the given point: clearing the button textures leaves no
            /// buttons, and the detail line is cleared. When CanPop is false the call returns early
            /// and WaitingFlags is left unchanged.
            /// </summary>
            public void ShowWaiting(int longitude,int latitude)
            {
                if (!CanPop)
                {
                    return;
                }
                WaitingFlags = true;
                Longitude = longitude;
                Latitude = latitude;
                TextContent = WAITING_TEXT;
                Detail = null;
                RemoveButton();
                Prepare();
                Popup(true);
            }
            public void ShowPOI(POI poi)
            {
                if(!CanPop)
                {
                    return;
                }
                WaitingFlags = false;
                Longitude = poi.PoiLong;
                Latitude = poi.PoiLat;
                TextContent = poi.PoiName;
                // The detail line is PHONE_TEXT followed by the number, for example "电话:12345" for
                // the number 12345.
                if (!string.IsNullOrEmpty(poi.PoiTeleNumber))
                {
                    Detail = PHONE_TEXT + poi.PoiTeleNumber;
                }
                SetButton();
                Prepare();
                Popup(false);
            }
            
            private void SetButton()
            {
                ButtonBubble.SetButtonStyle();
            }
            private void RemoveButton()
            {
                ButtonBubble.LeftButtonTexture = null;
                ButtonBubble.RightButtonTexture = null;
                ButtonBubble.LeftButtonCenterTexture = null;
                ButtonBubble.RightButtonCenterTexture = null;
            }
            /// <summary>
            /// Builds the bubble from the current Longitude, Latitude, TextContent and Detail, so
            /// ShowWaiting and ShowPOI set these before calling it.
            /// </summary>
            private void Prepare()
            {
                Prepare(new DetailBubble(Longitude, Latitude, TextContent, DetailButtonBubble ,Screen)
                {
                    DetailButtonBubble = DetailButtonBubble,
                    Detail = Detail
                });
            }

            /// <summary>
            /// Returns false for every position.
            /// </summary>
            public override bool HitSelect(Microsoft.Xna.Framework.Vector2 position)
            {
                return false;
            }
        }
    }
}
