/*
 * Places a route's start and destination markers on a map. Each end is an integer
 * longitude/latitude Point, and an X of int.MaxValue means unset. Update converts set ends to
 * screen positions and flags a redraw. Three nested helpers read that shared state: the drawer
 * paints the markers, the bubblator opens a bubble for the marker nearest a tap whose buttons
 * clear that end or raise RouteCalculate, and the prompters draw at a marker and raise
 * JumpToMyLocation when hit. Locations given to SetSource or SetDestination keep the markers in
 * step through their change events.
 */
using System;
using System.Linq;
using Elnodor.WindowsPhone;
using Microsoft.Devices;
using Microsoft.Phone.Shell;
using Elnodor.WindowsPhone.Component;
using System.ComponentModel;
using Elnodor.LBS.GPS;
using Elnodor.WindowsPhone.Component.Bubbles;
using Microsoft.Xna.Framework;
using Elnodor.WindowsPhone.Text;
using Microsoft.Xna.Framework.Graphics;
using System.Windows.Resources;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Elnodor.LBS
{
    public class RouteCuspComponent : IBubblable, IPromptable, IDrawable
    {
        /// <summary>
        /// Sentinel for an unset end; only the X coordinate is compared against it, by
        /// GetSourceEffective, GetDestEffective, Update and the drawer.
        /// </summary>
        private const int EMPTY_POSITION = int.MaxValue;
        /// <summary>
        /// Value both ends are reset to by ClearSource and ClearDest.
        /// </summary>
        static readonly Point s_iEmptyPosition = new Point(int.MaxValue, int.MaxValue);

        #region  痰黨
        /// <summary>
        /// Gates drawing and the updates triggered by map view changes; point changes through
        /// SetStart and SetDestination still call Update.
        /// </summary>
        public bool Enabled { get; set; }
        /// <summary>
        /// Only turns the bubblator on or off; when off, HitSelect returns false so no bubble
        /// opens, while markers are still drawn.
        /// </summary>
        public void SetEditable(bool bEditable)
        {
            m_bubblator.Enabled = bEditable;
        }
        #endregion

        /// <summary>
        /// Bubble selector that picks the marker nearest a tap and opens a bubble for it. It is
        /// built from the host's text generator and screen, so the host must set both first.
        /// </summary>
        private class RouteCuspBubblator : BubbleSelectorBase
        {
            private const int TEXTURE_TEXT_INTERVAL = 10;

            #region 냔땍밑균뵨렴蕨
            private RouteCuspComponent m_host;
            #endregion

            /// <summary>
            /// Set when a tap hits no marker; this is separate from the host's m_bNeedRedraw, which
            /// the drawer reads.
            /// </summary>
            private bool m_bNeedRedraw;

            #region 땔땍
            /// <summary>
            /// Bubble for one end, chosen by m_select: 1 is the source and 2 the destination.
            /// Prepare assigns m_host right after construction.
            /// </summary>
            private class _Bubble : BubbleBase
            {
                public RouteCuspComponent m_host;
                private int m_select;
                public _Bubble(double longitude, double latitude, string text, ButtonBubbleShape buttonBubble, Screen screen, int selected)
                    : base(longitude, latitude, text, buttonBubble, screen)
                {
                    m_select = selected;
                }
                /// <summary>
                /// While the bubble is showing, hiding or in the Showed status, taps are not
                /// handled. Otherwise the left button clears the selected end and the right one
                /// raises RouteCalculate, and either button closes the bubble. A tap elsewhere
                /// inside the bubble is consumed with no action, and one outside it returns false.
                /// </summary>
                public override bool HitBubble(Vector2 position)
                {
                    switch (BubbleStatus)
                    {
                        case BubbleStatus.GoingShow:
                        case BubbleStatus.GoingHide:
                        case BubbleStatus.Showed:
                            return false;
                        case BubbleStatus.Shown:
                        default:
                            if (ButtonBubbleShape.HitLeftButton(position, ContentRange))
                            {
                                //Clear POI
                                if (m_select == 1)
                                    m_host.ClearSource();
                                else if (m_select == 2)
                                    m_host.ClearDest();

                                Break();
                                return true;
                            }
                            else if (ButtonBubbleShape.HitRightButton(position, ContentRange))
                            {
                                //re-calculate route
                                m_host.RaiseRouteCalculate();
                                Break();
                                return true;
                            }
                            else if (BubbleRange.Contains(position))
                            {
                                return true;
                            }
                            return false;
                    }
                }
                /// <summary>
                /// Lifts the bubble by the marker texture height: the marker is drawn with its
                /// bottom edge on the point, so this puts the bubble above the marker rather than
                /// over it.
                /// </summary>
                protected override Vector2 GeneratePosition()
                {
                    Vector2 vec = base.GeneratePosition();
                    vec.Y -= m_host.m_iTextureHeightOffset;

                    return vec;
                }
                /// <summary>
                /// Moves the bubble to the current coordinate of its end, which the location's
                /// events may have changed since the bubble opened.
                /// </summary>
                protected override void AdjustBubbleLocation()
                {
                    Point pointPin = Point.Zero;
                    if (m_select == 1)
                        pointPin = m_host.SourceCoordinate;
                    else if (m_select == 2)
                        pointPin = m_host.DestCoordinate;

                    // Point.Zero is the starting value, so the bubble stays put when m_select is
                    // neither 1 nor 2, or when the coordinate is exactly (0, 0).
                    if (pointPin != Point.Zero)
                    {
                        RaiseBubbleLocation(pointPin);
                    }
                    
                }
            }
            #endregion
            /// <summary>
            /// Which end the last HitSelect picked: 0 none, 1 source, 2 destination; every
            /// HitSelect resets it to 0 first.
            /// </summary>
            private int m_select;
            private Texture2D m_delTexture;
            /// <summary>
            /// Left button centre texture width plus TEXTURE_TEXT_INTERVAL, set in LoadContent;
            /// stays 0 when that texture is null.
            /// </summary>
            private int m_textOffset;

            public RouteCuspBubblator(RouteCuspComponent host) : base(host.TextGenerator)
            {
                m_host = host;
                Screen = host.m_screen;
                this.Enabled = true;
            }
            /// <summary>
            /// Compares squared distances from the tap to each marker's anchor, which is its
            /// horizontal centre at half its height, so no square root is needed. An end that is
            /// unset, hidden or not selectable keeps float.MaxValue and cannot win. Example: for a
            /// marker drawn at (184, 260) with a 32 by 40 texture, the anchor is (200, 280). A tap
            /// at (206, 288) then gives 36 + 64 = 100, which selects it if 100 is below
            /// HitScreenDistanceSquared.
            /// </summary>
            public override bool HitSelect(Vector2 position)
            {
                if (!this.Enabled)
                    return false;

                m_select = 0;

                float fSource = float.MaxValue;
                if (m_host.GetSourceEffective() && m_host.SourceVisible && m_host.SourceSelectable)
                {
                    Vector2 vecSource = m_host.m_sourceScreenPos;
                    vecSource.X += m_host.m_iTextureWidthOffset;
                    vecSource.Y += m_host.m_iTextureHeightOffset / 2f;
                    Vector2 vecDiff = position - vecSource;
                    fSource = vecDiff.LengthSquared();
                }

                float fDest = float.MaxValue;
                if (m_host.GetDestEffective() && m_host.DestVisible && m_host.DestSelectable)
                {
                    Vector2 vecDest = m_host.m_destScreenPos;
                    vecDest.X += m_host.m_iTextureWidthOffset;
                    vecDest.Y += m_host.m_iTextureHeightOffset / 2f;
                    fDest = (position - vecDest).LengthSquared();
                }

                // Only the nearer end is tested against the threshold. On a tie, including both
                // left at float.MaxValue, the destination branch runs.
                if (fSource < fDest)
                {
                    if (fSource < HitScreenDistanceSquared)
                    {
                        m_select = 1;
                        // The source bubble text comes from GetSourceName, which gives an empty
                        // string when no source location is held; the destination bubble below
                        // reads m_destLocation.Name directly.
                        Prepare(m_host.SourceCoordinate.X, m_host.SourceCoordinate.Y, m_host.GetSourceName(), 1);
                        return true;
                    }
                }
                else
                {
                    if (fDest < HitScreenDistanceSquared)
                    {
                        m_select = 2;
                        Prepare(m_host.DestCoordinate.X, m_host.DestCoordinate.Y, m_host.m_destLocation.Name, 2);
                        return true;
                    }
                }

                // Reached when neither end is close enough; m_select stays 0.
                m_bNeedRedraw = true;
                return false;
            }

            /// <summary>
            /// Wraps the end's coordinate, X as longitude and Y as latitude, in a new bubble linked
            /// to the host and hands it to the base Prepare.
            /// </summary>
            void Prepare(int longitude, int latitude, string text, int selected)
            {
                Prepare(new _Bubble(longitude, latitude, text, ButtonBubble, Screen, selected) { m_host = m_host });
            }

            public override void LoadContent()
            {
                base.LoadContent();
                if (ButtonBubble.LeftButtonCenterTexture != null)
                    m_textOffset = ButtonBubble.LeftButtonCenterTexture.Width + TEXTURE_TEXT_INTERVAL;
            }
        }

        #region 撼謙졍놓闕
        /// <summary>
        /// Prompter for one end, the source when bSource is true; GetAbstractPrompter hands out one
        /// for each end.
        /// </summary>
        private class _AbstractPrompter : StandardPrompter
        {
            

            RouteCuspComponent m_host;
            bool m_bSource;
            public _AbstractPrompter(RouteCuspComponent host, bool bSource)
            {
                m_host = host;
                m_bSource = bSource;
            }

            #region IPromptable 냥묘
            /// <summary>
            /// Draws only while its end is set, in black, at the same anchor HitSelect uses; the
            /// visibility flags are not checked here.
            /// </summary>
            public override void Draw(Microsoft.Xna.Framework.GameTimerEventArgs e)
            {
                if ((m_bSource && m_host.GetSourceEffective()) || (!m_bSource && m_host.GetDestEffective()))
                {
                    Vector2 vecStart;
                    if (m_bSource)
                        vecStart = m_host.m_sourceScreenPos;
                    else
                        vecStart = m_host.m_destScreenPos;

                    vecStart.X += m_host.m_iTextureWidthOffset;
                    // Integer division here: an odd texture height such as 25 gives 12, where
                    // HitSelect uses 12.5.
                    vecStart.Y += m_host.m_iTextureHeightOffset / 2;
                    DrawPrompt(vecStart, Color.Black);
                }
            }

            /// <summary>
            /// Always asks for a redraw, unlike the drawer, which waits for the host flag.
            /// </summary>
            public override bool NeedRedraw()
            {
                return true;
            }
            public override void LoadContent()
            {
                base.LoadContent();
            }
            
            #endregion

            #region PromptableBase 냥묘
            /// <summary>
            /// Raises JumpToMyLocation with the location's coordinates when that end has a
            /// location, and reports the hit as handled either way.
            /// </summary>
            protected override bool Hitted(Vector2 position)
            {
                ICuspLocation location = m_host.m_sourceLocation;
                if (!m_bSource)
                {
                    location = m_host.m_destLocation;
                }
                if (location != null)
                {
                    JumpToMyLocationEventArgs args = new JumpToMyLocationEventArgs() { Location = new Point(location.LongValue, location.LatValue) };
                    m_host.RaiseJumpToMyLocation(args);
                }
                return true;
            }
            #endregion
        }
        #endregion
        /// <summary>
        /// Paints both markers from the host's textures and screen positions. It also loads those
        /// textures and sets the offsets that Update and the hit tests use.
        /// </summary>
        private class _AbstractDrawer : AbstractDrawer
        {
            BasicEffect m_effect;
            RouteCuspComponent m_host;

            public _AbstractDrawer(RouteCuspComponent host)
            {
                m_host = host;
            }
            /// <summary>
            /// Redraw follows the host flag, which Update sets and OnDraw clears.
            /// </summary>
            protected override bool NeedRedraw()
            {
                return m_host.m_bNeedRedraw;
            }
        
            public override void OnDraw(Microsoft.Xna.Framework.GameTimerEventArgs e)
            {
                if (m_host.Enabled)
                {
                    if (m_host.SourceCoordinate.X != EMPTY_POSITION && m_host.SourceVisible)
                        this.SpriteBatch.Draw(m_host.m_startTexture, m_host.m_sourceScreenPos, Color.White);

                    if (m_host.DestCoordinate.X != EMPTY_POSITION && m_host.DestVisible)
                        this.SpriteBatch.Draw(m_host.m_destTexture, m_host.m_destScreenPos, Color.White);

                    // Cleared only while enabled, so a redraw requested while disabled stays
                    // pending.
                    m_host.m_bNeedRedraw = false;
                }

            }

            /// <summary>
            /// Both offsets come from the start texture and serve both markers. Half its width
            /// centres a marker on its point, and its full height puts the marker's bottom edge on
            /// it. Before this runs they are 0, so positions computed earlier lack the offset until
            /// the next Update.
            /// </summary>
            public override void OnLoadContent(EventArgs e)
            {
                m_host.m_startTexture = Content.Load<Texture2D>("Route\\StarPos");
                m_host.m_destTexture = Content.Load<Texture2D>("Route\\DestPos");

                m_host.m_iTextureWidthOffset = m_host.m_startTexture.Width / 2;
                m_host.m_iTextureHeightOffset = m_host.m_startTexture.Height;
            }
        }

        #region 휴朞嶝롸溝눈왯
        /// <summary>
        /// Top-left draw position of the source marker, computed by Update. Clearing the source
        /// leaves it in place, but every reader checks that the source is set first.
        /// </summary>
        Vector2 m_sourceScreenPos;
        /// <summary>
        /// Integer longitude in X and latitude in Y, or s_iEmptyPosition when unset.
        /// </summary>
        public Point SourceCoordinate { get; private set; }
        

        Vector2 m_destScreenPos;
        public Point DestCoordinate { get; private set; }
        

        Map m_map;
        Screen m_screen;

        /// <summary>
        /// A null location is ignored, so the current source stays. Every call attaches a new pair
        /// of handlers to the location, which act only while it is the source: disabling it then
        /// clears the source.
        /// </summary>
        public void SetSource(ICuspLocation location)
        {
            if (location == null)
                return;

            m_sourceLocation = location;
            SetStart(location.LongValue, location.LatValue);
            location.LocationChanged += (o, e) =>
            {
                if (m_sourceLocation == location)
                    SetStart(location.LongValue, location.LatValue);
            };
            location.EnabledChanged += (o, e) =>
            {
                if (m_sourceLocation != location)
                    return;
                if (location.Enabled)
                {
                    SetStart(location.LongValue, location.LatValue);
                }
                else
                {
                    ClearSource();
                }
            }; ;
        }
        /// <summary>
        /// A null location is ignored, so the current destination stays. Every call attaches a new
        /// pair of handlers to the location, which act only while it is the destination: disabling
        /// it then clears the destination.
        /// </summary>
        public void SetDestination(ICuspLocation location)
        {
            if (location == null)
                return;

            m_destLocation = location;
            SetDestination(location.LongValue, location.LatValue);
            location.LocationChanged += (o, e) =>
            {
                if (m_destLocation == location)
                    SetDestination(location.LongValue, location.LatValue);
            };
            location.EnabledChanged += (o, e) =>
            {
                if (m_destLocation != location)
                    return;
                if (location.Enabled)
                {
                    SetDestination(location.LongValue, location.LatValue);
                }
                else
                {
                    ClearDest();
                }
            }; ;
        }

        ICuspLocation m_sourceLocation;
        public ICuspLocation GetSourceLocation()
        {
            return m_sourceLocation;
        }

        ICuspLocation m_destLocation;
        public ICuspLocation GetDestinationLocation()
        {
            return m_destLocation;
        }


        /// <summary>
        /// Swaps the two ends. With both set, the destination is first set from the old source,
        /// then the source from the saved destination. With only one set, that location moves to
        /// the other end and its old end is cleared, so the handlers attached for the old end no
        /// longer act. With neither set nothing happens.
        /// </summary>
        public void Exchange()
        {
            if (m_sourceLocation != null)
            {
                if (m_destLocation != null)
                {
                    ICuspLocation temp = m_destLocation;
                    SetDestination(m_sourceLocation);
                    SetSource(temp);
                }
                else
                {
                    SetDestination(m_sourceLocation);
                    m_sourceLocation = null;
                    ClearSource();
                }
            }
            else
            {
                if (m_destLocation != null)
                {
                    SetSource(m_destLocation);
                    m_destLocation = null;
                    ClearDest();
                }
            }
        }

        public void ClearSourceAndDest()
        {
            this.ClearSource();
            this.ClearDest();
        }
        /// <summary>
        /// Resets the coordinate and drops the location without calling Update, so no redraw is
        /// flagged here; ClearDest does the same for the destination.
        /// </summary>
        public void ClearSource()
        {
            SourceCoordinate = s_iEmptyPosition;
            m_sourceLocation = null;
        }
        public void ClearDest()
        {
            DestCoordinate = s_iEmptyPosition;
            m_destLocation = null;
        }

        public bool GetBothEffective()
        {
            return GetSourceEffective() && GetDestEffective();
        }

        /// <summary>
        /// Only X is compared, so an end counts as set whenever X is not int.MaxValue.
        /// </summary>
        public bool GetSourceEffective()
        {
            return SourceCoordinate.X != EMPTY_POSITION;
        }

        public bool GetDestEffective()
        {
            return DestCoordinate.X != EMPTY_POSITION;
        }

        /// <summary>
        /// Returns an empty string, never null, when no source location is held; GetDestName
        /// behaves the same way.
        /// </summary>
        public string GetSourceName()
        {
            if (m_sourceLocation != null)
                return m_sourceLocation.Name;
            else
                return string.Empty;
        }
        public string GetDestName()
        {
            if (m_destLocation != null)
                return m_destLocation.Name;
            else
                return string.Empty;
        }

        #endregion

        #region 寧땍俚륜눔慤숭
        /// <summary>
        /// Forwards to the bubblator, which the constructor creates.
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
        /// Set in the constructor before the bubblator is built, since the bubblator's base
        /// constructor receives it.
        /// </summary>
        private TextBlockTextGenerator TextGenerator { get; set; }

        public event EventHandler<JumpToMyLocationEventArgs> JumpToMyLocation;
        /// <summary>
        /// Raised by a prompter when its marker is hit; nothing happens when there are no
        /// subscribers.
        /// </summary>
        private void RaiseJumpToMyLocation(JumpToMyLocationEventArgs e)
        {
            if (this.JumpToMyLocation != null)
                this.JumpToMyLocation(this, e);
        }

        public event EventHandler RouteCalculate;
        /// <summary>
        /// Raised by the right button of an open bubble.
        /// </summary>
        private void RaiseRouteCalculate()
        {
            if (RouteCalculate != null)
                RouteCalculate(this, EventArgs.Empty);
        }


        #endregion

        #region 謙猿
        /// <summary>
        /// Maps each set end to screen space and stores its top-left draw position: the mapped
        /// point minus half the texture width and the full texture height. Example: a point mapped
        /// to (200, 300) with a 32 by 40 texture is drawn at (184, 260). A redraw is flagged even
        /// when neither end is set.
        /// </summary>
        void Update()
        {
            float fScreenX, fScreenY;
            if (this.SourceCoordinate.X != EMPTY_POSITION)
            {
                m_screen.ConvertGeoCoordinateToScreen2DXY((double)this.SourceCoordinate.X, (double)this.SourceCoordinate.Y, out fScreenX, out fScreenY, false);
                m_sourceScreenPos = new Vector2(fScreenX - m_iTextureWidthOffset, fScreenY - m_iTextureHeightOffset);
            }

            if (this.DestCoordinate.X != EMPTY_POSITION)
            {
                m_screen.ConvertGeoCoordinateToScreen2DXY((double)this.DestCoordinate.X, (double)this.DestCoordinate.Y, out fScreenX, out fScreenY, false);
                m_destScreenPos = new Vector2(fScreenX - m_iTextureWidthOffset, fScreenY - m_iTextureHeightOffset);
            }

            m_bNeedRedraw = true;
        }

        #region jsJ

        /// <summary>
        /// Stores the source point and recomputes screen positions; the destination overload below
        /// does the same for that end.
        /// </summary>
        void SetStart(int longValue, int latValue)
        {
            SourceCoordinate = new Point(longValue, latValue);
            Update();
        }

        void SetDestination(int longValue, int latValue)
        {
            DestCoordinate = new Point(longValue, latValue);
            Update();
        }
        
        #endregion

        #endregion

        /// <summary>
        /// A hidden end is neither drawn nor hit-tested; an unselectable one is drawn but skipped
        /// by HitSelect.
        /// </summary>
        public bool SourceVisible = true;
        public bool SourceSelectable = true;
        public bool DestVisible = true;
        public bool DestSelectable = true;
        
        #region 놔눈왯

        /// <summary>
        /// Order matters here: the text generator and screen must be set before the bubblator is
        /// built, since its constructor reads both.
        /// </summary>
        public RouteCuspComponent(Map map, TextBlockTextGenerator textGenerator)
        {
            m_drawer = new _AbstractDrawer(this);

            this.TextGenerator = textGenerator;

            m_map = map;
            m_screen = map.Screen;
            // Recomputes screen positions on every view change, but only while Enabled.
            m_map.ViewChanged += (o, e) =>
            {
                if (this.Enabled)
                    Update();
            };

            m_bubblator = new RouteCuspBubblator(this);
            m_prompter = new _AbstractPrompter(this, true);

            // Both ends start unset; a default Point of (0, 0) would otherwise count as set.
            ClearSourceAndDest();

            Enabled = true;
        }
        #endregion

        #region 俚륜눔뵨혤뒵땑듐
        RouteCuspBubblator m_bubblator;
        public Elnodor.WindowsPhone.Component.Bubbles.AbstractBubbleSelector GetBubblator()
        {
            return m_bubblator;
        }

        _AbstractPrompter m_prompter;
        /// <summary>
        /// The first call returns the source prompter made by the constructor. Every call then
        /// replaces the stored prompter with a new destination prompter, so each later call returns
        /// a destination prompter.
        /// </summary>
        public AbstractPrompter GetAbstractPrompter()
        {
            _AbstractPrompter returned = m_prompter;
            m_prompter = new _AbstractPrompter(this, false);
            return returned;
        }
        #endregion

        //IDrawable
        _AbstractDrawer m_drawer;
        public Elnodor.WindowsPhone.Component.AbstractDrawer GetDrawer()
        {
            return m_drawer;
        }

        #region 뉩젉뵨긍陋tou
        Texture2D m_startTexture;
        Texture2D m_destTexture;
        /// <summary>
        /// Half the start texture's width and its full height; both stay 0 until the drawer loads
        /// content.
        /// </summary>
        int m_iTextureWidthOffset, m_iTextureHeightOffset;
        /// <summary>
        /// Set by Update and cleared by the drawer after painting while enabled.
        /// </summary>
        bool m_bNeedRedraw;
        #endregion
    }
}
