/*
 * Displays walking or bus routes on a map and lets the user step through them. Walk and Bus send
 * asynchronous route requests between the cusp's two points. SetData splits each route's link
 * geometry into per-level, per-block draw data and builds one moving marker per route, and
 * SwitchTortoise shows a banner for the active route. Nested helpers read the host's private
 * fields directly: the drawer paints strips and sprites, the gesture passes taps to the markers,
 * and the bubble selector shows link icons and steps through links. SetData must run before
 * drawing or navigation has anything to work on, and disabling the component clears all of it
 * through ClearRoute.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using Elnodor.WindowsPhone;
using Elnodor.WindowsPhone.Component;
using Elnodor.WindowsPhone.Component.Bubbles;
using Elnodor.WindowsPhone.Component.Bubbles.Advance;
using Elnodor.WindowsPhone.Draw;
using Elnodor.WindowsPhone.Net;
using Elnodor.WindowsPhone.Text;

namespace Elnodor.LBS
{
    /// <summary>
    /// this is a facade controller for walk and bus route
    /// </summary>
    public class WalkOrBusComponent : IBannerSource, IGesturable, IBubblable, IDrawable
    {
        /// <summary>
        /// banner implement
        /// </summary>
        private class Banner : SeniorBannerBase
        {
            /// <summary>
            /// constructor
            /// </summary>
            /// <param name="host">host instance</param>
            public Banner(WalkOrBusComponent host)
                : base(host.m_bannerComponent)
            {
                // Key reads m_key through this stored host on every call.
                m_host = host;
            }

            /// <summary>
            /// the key of the banner
            /// </summary>
            public override int Key
            {
                get
                {
                    return m_host.m_key;
                }
            }

            /// <summary>
            /// The override has no body, so a tap on the banner neither selects a route nor moves a
            /// marker.
            /// </summary>
            public override void Hit(Vector2 hitPos)
            {
            }

            /// <summary>
            /// host instance
            /// </summary>
            private WalkOrBusComponent m_host;
        }

        #region extended classes
        /// <summary>
        /// Gesture handler that turns a tap into a geographic coordinate and offers it to every
        /// route marker before the base class handles the tap.
        /// </summary>
        private class _AbstractGesture : GestureBase
        {
            public _AbstractGesture(WalkOrBusComponent host)
            {
                m_host = host;
                // The screen is captured once here, so OnTap converts taps with the Screen the
                // host held at construction.
                m_screen = m_host.m_screen;
            }

            protected override void OnTap(object sender, TapEventArgs e)
            {
                double worldX, worldY;
                // Converts the tap's screen pixel into world coordinates as doubles. The markers
                // take floats, so the values are narrowed below and keep only about seven
                // significant digits.
                m_screen.ConvertScreen2DToGeoCoordinate(e.Position.X, e.Position.Y, out worldX, out worldY);
                float fWorldX = (float)worldX;
                float fWorldY = (float)worldY;
                List<SeniorTortoise<WalkOrBusRouteData>> lstTortoise = m_host.m_drawer.m_lstTortoise;
                // With no routes loaded the list is empty and the loop does nothing.
                if (lstTortoise != null)
                {
                    foreach (SeniorTortoise<WalkOrBusRouteData> tortoise in lstTortoise)
                    {
                        // Every marker receives the same tap position, whether or not its route is
                        // the active one.
                        tortoise.LocateTortoise(fWorldX, fWorldY);
                    }
                }
                // The base OnTap still runs afterwards, so locating the markers does not consume
                // the tap.
                base.OnTap(sender, e);
            }

            /// <summary>
            /// not supported by this gesture
            /// </summary>
            public override RectangleF ClientRectangle
            {
                // This gesture has no hit rectangle; any caller reading ClientRectangle gets a
                // NotSupportedException.
                get { throw new NotSupportedException(); }
            }


            /// <summary>
            /// component host
            /// </summary>
            private WalkOrBusComponent m_host;

            /// <summary>
            /// map controller
            /// </summary>
            private Screen m_screen;
        }

        /// <summary>
        /// Bubble selector that finds the link endpoint nearest a touch and shows an icon bubble
        /// for it. It also steps forward or backward through the active route's links and keeps the
        /// host's selected link in step.
        /// </summary>
        private class _AbstractBubblator : IconBubblatorBase
        {
            public _AbstractBubblator(WalkOrBusComponent host)
                : base(host.TextGenerator)
            {
                m_host = host;
                // Uses the map's Screen, the same object the host stores as m_screen.
                Screen = host.m_map.Screen;
                m_camerist = host.m_camerist;
            }

            public override bool HitSelect(Vector2 position)
            {
                // A touch is claimed only when the selector is enabled, exactly one route is
                // loaded and m_iTortoiseRoute indexes it. Because the route count must be 1, the
                // only accepted active index is 0. With several routes, no routes or an index of
                // -1 the method returns false.
                if (!Enabled
                || m_host.m_aWalkorBusRoutes == null
                || m_host.m_aWalkorBusRoutes.Routes == null
                || m_host.m_aWalkorBusRoutes.Routes.Length != 1
                || m_host.m_aWalkorBusRoutes.Routes.Length <= m_host.m_iTortoiseRoute || m_host.m_iTortoiseRoute == -1)
                {
                    return false;
                }
                // Per-level dictionaries of block draw data for the active route. If Divide
                // produced none, there is nothing to hit.
                Dictionary<BlockId, WalkOrBusRouteData>[] aDicRouteData = m_host.m_drawer.m_aDicRouteData[m_host.m_iTortoiseRoute];
                WalkOrBusRoute[] routes = m_host.m_aWalkorBusRoutes.Routes;
                if (aDicRouteData == null || aDicRouteData.Length == 0 || routes == null)
                {
                    return false;
                }
                bool result = false;
                // Clears the selection first. With index -1, SetSelectedLink drops the highlighted
                // leg and breaks the bubble, so a miss leaves nothing selected.
                m_iSelectedLinkIndex = -1;
                m_host.SetSelectedLink(0, m_iSelectedLinkIndex, false, false);
                WalkOrBusLink currentLink = null;
                for (int i = 0; i < m_host.m_aWalkorBusRoutes.Routes.Length; i++)
                {
                    WalkOrBusRoute route = m_host.m_aWalkorBusRoutes.Routes[i];
                    // The closest distance restarts for each route. The guard above allows only
                    // one route, so in practice it is set once per touch.
                    float fCloseDistanceSquared = float.MaxValue;
                    for (int j = 0; j < route.Links.Length; j++)
                    {
                        // Links with one point or fewer are skipped, just as DrawSurface skips
                        // them, so only links that carry drawn icons can be hit.
                        if (route.Links[j].LinkGeom.Length <= 1)
                        {
                            continue;
                        }
                        // The hit target is the link's last geometry point, where DrawSurface
                        // places both the end icon and the centre icon.
                        Microsoft.Xna.Framework.Point waypt = route.Links[j].LinkGeom[route.Links[j].LinkGeom.Length - 1];
                        float fScreenPtX, fScreenPtY;
                        Screen.ConvertGeoCoordinateToScreen2DXY(waypt.X, waypt.Y, out fScreenPtX, out fScreenPtY, false);
                        // Lifts the target by m_fCenterIconYOffset (37 pixels), so the hit point
                        // sits at the centre of the icon drawn above the endpoint rather than at
                        // the endpoint itself.
                        Vector2 waypt2 = new Vector2(fScreenPtX, fScreenPtY - m_host.m_drawer.m_fCenterIconYOffset);
                        // Squared distances avoid a square root, and ordering is kept because both
                        // sides of each comparison are squared. Example: a touch at (100,200) and
                        // a target at (103,196) give 9+16=25.
                        float fDistanceSquared = (position - waypt2).LengthSquared();
                        // A candidate must lie inside HitScreenDistanceSquared and be strictly
                        // closer than the best so far, so on an exact tie the earlier link wins.
                        if (fDistanceSquared < HitScreenDistanceSquared
                            && fCloseDistanceSquared > fDistanceSquared)
                        {
                            currentLink = routes[i].Links[j];
                            m_iSelectedLinkIndex = j;
                            fCloseDistanceSquared = fDistanceSquared;
                            result = true;
                        }
                    }
                }
                if (result)
                {
                    // Builds the bubble for the closest link. Its index was recorded in the loop.
                    Prepare(currentLink);
                    if (m_iSelectedLinkIndex != -1)
                    {
                        // Records the hit as the host's selected link with bLocateAndZoom and
                        // bPopup both false, so the map does not move and no second bubble is
                        // requested.
                        m_host.SetSelectedLink(m_host.m_iTortoiseRoute, m_iSelectedLinkIndex, false, false);
                    }
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Builds an IconButton anchored at the link's last geometry point, titled with the
            /// link's ToString text and carrying the icon for its type, then passes it to the base
            /// Prepare. Every caller here first checks that LinkGeom has more than one point.
            /// </summary>
            private void Prepare(WalkOrBusLink currentLink)
            {
                string title = currentLink.ToString();
                int link = currentLink.LinkGeom[currentLink.LinkGeom.Length - 1].X;
                int link1 = currentLink.LinkGeom[currentLink.LinkGeom.Length - 1].Y;
                IconButton bubble = new IconButton(link, link1, title, m_iconBubble, Screen, GetTexture2D(currentLink.LinkType));
                Prepare(bubble);
            }


            /// <summary>
            /// Shows the bubble for one link on demand, under the same single-route rule as
            /// HitSelect. linkIndex is bounded only from above; SetSelectedLink, the caller in this
            /// class, has already excluded -1. A link with one point or fewer shows nothing.
            /// </summary>
            public void Popup(int routeIndex, int linkIndex)
            {
                if (m_host.m_aWalkorBusRoutes != null
                    && m_host.m_aWalkorBusRoutes.Routes != null
                    && m_host.m_aWalkorBusRoutes.Routes.Length == 1
                    && routeIndex != -1
                    && m_host.m_aWalkorBusRoutes.Routes.Length > routeIndex
                    && m_host.m_aWalkorBusRoutes.Routes[routeIndex].Links != null
                    && m_host.m_aWalkorBusRoutes.Routes[routeIndex].Links.Length > linkIndex)
                {
                    WalkOrBusLink currentLink = m_host.m_aWalkorBusRoutes.Routes[routeIndex].Links[linkIndex];
                    if (currentLink.LinkGeom.Length <= 1)
                    {
                        return;
                    }
                    Prepare(currentLink);
                    Popup();
                }
            }

            /// <summary>
            /// Resets the stepping position to none and removes any bubble. SetData and ClearRoute
            /// call this when the route set changes.
            /// </summary>
            public void Clear()
            {
                m_iSelectedLinkIndex = -1;
                BreakBubble();
            }

            /// <summary>
            /// Steps to the previous link of the active route, wrapping from the first link to the
            /// last. Example with 4 links: index 2 becomes 1, and index 0 first becomes 4 and then
            /// 3.
            /// </summary>
            public void GoBackward()
            {
                if (!GetCanBackward())
                {
                    return;
                }
                // Both -1 (nothing selected) and 0 jump to the link count, so the decrement lands
                // on the last link.
                if (m_iSelectedLinkIndex <= 0)
                {
                    m_iSelectedLinkIndex = m_host.m_aWalkorBusRoutes.Routes[m_host.m_iTortoiseRoute].Links.Length;
                }
                m_iSelectedLinkIndex--;
                // After the adjustment above the index is already below the link count, so the
                // modulo leaves it unchanged.
                m_iSelectedLinkIndex %= m_host.m_aWalkorBusRoutes.Routes[m_host.m_iTortoiseRoute].Links.Length;
                WalkOrBusLink currentLink = m_host.m_aWalkorBusRoutes.Routes[m_host.m_iTortoiseRoute].Links[m_iSelectedLinkIndex];
                // A link too short to carry an icon stops the step here. The index has already
                // moved, so the next step continues from this link.
                if (currentLink.LinkGeom.Length <= 1)
                {
                    return;
                }
                Prepare(currentLink);
                m_host.SetSelectedLink(m_host.m_iTortoiseRoute, m_iSelectedLinkIndex, false, false);
                Popup();
            }

            /// <summary>
            /// Steps to the next link with wrap-around. Example with 4 links: -1 becomes 0, and 3
            /// becomes 4 and then 0 after the modulo.
            /// </summary>
            public void GoForward()
            {
                if (!GetCanForward())
                {
                    return;
                }
                m_iSelectedLinkIndex++;
                m_iSelectedLinkIndex %= m_host.m_aWalkorBusRoutes.Routes[m_host.m_iTortoiseRoute].Links.Length;
                WalkOrBusLink currentLink = m_host.m_aWalkorBusRoutes.Routes[m_host.m_iTortoiseRoute].Links[m_iSelectedLinkIndex];
                if (currentLink.LinkGeom.Length <= 1)
                {
                    return;
                }
                Prepare(currentLink);
                m_host.SetSelectedLink(m_host.m_iTortoiseRoute, m_iSelectedLinkIndex, false, false);
                Popup();
            }

            /// <summary>
            /// Stepping needs exactly one route, a valid active index and more than one link; a
            /// route with a single link has nowhere to step.
            /// </summary>
            public bool GetCanForward()
            {
                return m_host.m_aWalkorBusRoutes != null
                    && m_host.m_aWalkorBusRoutes.Routes != null
                    && m_host.m_aWalkorBusRoutes.Routes.Length == 1
                    && m_host.m_iTortoiseRoute != -1
                    && m_host.m_aWalkorBusRoutes.Routes.Length > m_host.m_iTortoiseRoute
                    && m_host.m_aWalkorBusRoutes.Routes[m_host.m_iTortoiseRoute].Links != null
                    && m_host.m_aWalkorBusRoutes.Routes[m_host.m_iTortoiseRoute].Links.Length > 1;
            }

            /// <summary>
            /// Same test as GetCanForward. Both directions wrap, so whenever one is possible the
            /// other is too.
            /// </summary>
            public bool GetCanBackward()
            {
                return m_host.m_aWalkorBusRoutes != null
                    && m_host.m_aWalkorBusRoutes.Routes != null
                    && m_host.m_aWalkorBusRoutes.Routes.Length == 1
                    && m_host.m_iTortoiseRoute != -1
                    && m_host.m_aWalkorBusRoutes.Routes.Length > m_host.m_iTortoiseRoute
                    && m_host.m_aWalkorBusRoutes.Routes[m_host.m_iTortoiseRoute].Links != null
                    && m_host.m_aWalkorBusRoutes.Routes[m_host.m_iTortoiseRoute].Links.Length > 1;
            }

            /// <summary>
            /// Lets the host align the stepping position with a link chosen elsewhere, so the next
            /// GoForward or GoBackward starts from that link.
            /// </summary>
            public void SetSelectedIndex(int index)
            {
                m_iSelectedLinkIndex = index;
            }

            /// <summary>
            /// Maps a link type to the centre icon: B, M and U get the bus icon, while W, V and any
            /// other type get the Boy icon. These textures are null until the drawer's
            /// OnLoadContent has run.
            /// </summary>
            private Texture2D GetTexture2D(LinkType linkType)
            {
                switch (linkType)
                {
                    case LinkType.B:
                    case LinkType.M:
                    case LinkType.U:
                        {
                            return m_host.m_drawer.m_textureCenterBus;
                        }
                    case LinkType.W:
                    case LinkType.V:
                        return m_host.m_drawer.m_textureCenterBoy;
                    default:
                        return m_host.m_drawer.m_textureCenterBoy;
                }
            }

            private WalkOrBusComponent m_host;

            private Screen Screen;

            private RegularCameristBase m_camerist;

            /// <summary>
            /// current index selected
            /// </summary>
            private int m_iSelectedLinkIndex = -1;
        }

        /// <summary>
        /// Draw helper that holds the per-route, per-level, per-block draw data built by Divide,
        /// the route markers and all textures. OnDraw fills the route strips through a BasicEffect,
        /// and DrawSurface draws sprites on top and clears the host's redraw flag.
        /// </summary>
        private class _AbstractDrawer : ExtendedAbstractDrawer
        {
            /// <summary>
            /// Vertical lift of the centre icon in screen pixels. HitSelect subtracts the same
            /// value so that hits land on the drawn icon.
            /// </summary>
            public readonly float m_fCenterIconYOffset = 37;

            /// <summary>
            /// the busRoute data, step 1, the first index indicate the routeIndex, it means for a given route (multiple router), each router is assiged a directory.
            /// </summary>
            internal Dictionary<BlockId, WalkOrBusRouteData>[][] m_aDicRouteData = new Dictionary<BlockId, WalkOrBusRouteData>[0][];
            /// <summary>
            /// the busRoute info, using to confirm the output route is the bus route or not, step 1.
            /// </summary>
            private List<int>[] m_aBusLinkInfo = new List<int>[0];

            /// <summary>
            /// Travel or traveller
            /// </summary>
            public List<SeniorTortoise<WalkOrBusRouteData>> m_lstTortoise = new List<SeniorTortoise<WalkOrBusRouteData>>();

            /// <summary>
            /// basic effect used to draw the routes
            /// </summary>
            private BasicEffect m_effect;

            /// <summary>
            /// board boy picture
            /// </summary>
            private Texture2D m_textureBoy = null;
            /// <summary>
            /// width of image Boy offset for demonstrating
            /// </summary>
            private int m_iTextureWidthOffset;
            /// <summary>
            /// high of image Boy offset for demonstrating
            /// </summary>
            private int m_iTextureHeightOffset;

            /// <summary>
            /// board bus picture
            /// </summary>
            private Texture2D m_textureBus = null;
            /// <summary>
            /// board train picture
            /// </summary>
            private Texture2D m_textureTrain = null;

            /// <summary>
            /// the component host
            /// </summary>
            private WalkOrBusComponent m_host;

            /// <summary>
            /// used to minor map info
            /// </summary>
            private RegularCameristBase m_camerist;

            /// <summary>
            /// the endpoint icon texture
            /// </summary>
            public Texture2D m_textureLinkEnd;
            /// <summary>
            /// offset of the endpoint icon x.
            /// </summary>
            private int m_iTextureWidthLinkEnd;
            /// <summary>
            /// offset of the endpoint icon y.
            /// </summary>
            internal int m_iTextureHeightLinkEnd;

            /// <summary>
            /// 大圆中小人图片
            /// </summary>
            internal Texture2D m_textureCenterBoy;
            /// <summary>
            /// 大圆中公交车图片
            /// </summary>
            internal Texture2D m_textureCenterBus;

            public _AbstractDrawer(WalkOrBusComponent host)
            {
                m_host = host;
                m_camerist = host.m_camerist;
                // The drawer rebuilds block geometry for the new zoom on every map view change;
                // the host constructor adds its own ViewChanged handler separately.
                m_host.m_map.ViewChanged += new EventHandler(UpdateDrawData);
            }

            /// <summary>
            /// Recomputes the draw geometry of every route for the blocks in view at the current
            /// camera level. It runs only while the host is enabled, and the Enabled setter also
            /// calls it directly after enabling.
            /// </summary>
            internal void UpdateDrawData(object sender, EventArgs e)
            {
                if (m_host.Enabled)
                {
                    if (m_aDicRouteData != null && m_aDicRouteData.Length > 0)
                    {
                        for (int i = 0; i < m_aDicRouteData.Length; i++)
                        {
                            Dictionary<BlockId, WalkOrBusRouteData>[] aDicData = m_aDicRouteData[i];
                            // Indexing by (int)m_camerist.Level needs the array to have an entry
                            // for that level. A null entry skips the route.
                            if (aDicData != null && aDicData.Length > 0 && aDicData[(int)m_camerist.Level] != null)
                            {
                                WalkOrBusRouteData dicVData;
                                // Below a map scale of 25 the zoom factor is multiplied by
                                // 20/MapScale; at 25 and above it stays 1. Examples: scale 10
                                // gives 2, scale 20 gives 1, scale 24 gives about 0.83.
                                double dRatio = 1;
                                if (m_host.m_screen.MapScale < 25)
                                {
                                    dRatio = 20 / m_host.m_screen.MapScale;
                                }
                                // Only blocks the camera currently sees are prepared; data for
                                // other blocks keeps whatever was prepared for it last.
                                foreach (BlockId blockId in m_camerist.CameraBlocks)
                                {
                                    if (aDicData[(int)m_camerist.Level].TryGetValue(blockId, out dicVData))
                                    {
                                        // The inner width s_wholeLineWidth (8) and the outer width
                                        // 10 are the same pair that Divide passes to RouteDivider.
                                        dicVData.PrepareToDraw(s_wholeLineWidth, s_wholeLineWidth + 2, m_camerist.CameraZoomRatio * dRatio);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Determine whether is need draw
            /// </summary>
            /// <returns>yes or no</returns>
            protected override bool NeedRedraw()
            {
                // Redraw is driven by the host flag. SetData, SetSelectedLink, Update, Enabled and
                // route stepping set it, and DrawSurface clears it.
                return m_host.m_bNeedRedraw;
            }

            /// <summary>
            /// the handle of the OnDraw event
            /// </summary>
            /// <param name="e">event args</param>
            public override void OnDraw(GameTimerEventArgs e)
            {
                // prevent the error
                if (m_host.Enabled
                    && m_host.m_aWalkorBusRoutes != null
                    && m_aBusLinkInfo != null
                    && m_aDicRouteData != null
                    && m_host.m_aWalkorBusRoutes != null)
                {
                    // With no selected route, every route except the active one is painted as a
                    // pink strip at half transparency, and then the active route is painted
                    // segment by segment in a bus or walking colour.
                    if (m_host.m_iSelectedRouteIndex == -1)
                    {
                        // The loop bound uses the host's camerist and the body uses the drawer's;
                        // both were copied from the same host field.
                        for (int i = 0; i < m_host.m_camerist.CameraBlocks.Length; i++)
                        {
                            BlockId blockId = m_camerist.CameraBlocks[i];
                            // Each block has its own view matrix, so the effect is set up and
                            // applied again for each block before that block's vertices are drawn.
                            m_effect.View = m_camerist.GetViewMatrix(blockId.X, blockId.Y);
                            // Alpha is never set back, so the effect keeps 0.5 for the
                            // active-route pass below and for later frames.
                            m_effect.Alpha = 0.5f;
                            m_effect.DiffuseColor = Color.Pink.ToVector3();
                            m_effect.Techniques[0].Passes[0].Apply();
                            for (int j = 0; j < m_aDicRouteData.Length; j++)
                            {
                                // Skipping the active route keeps the pink strips from painting
                                // under the coloured active route drawn next.
                                if (j != m_host.m_iTortoiseRoute)
                                {
                                    Dictionary<BlockId, WalkOrBusRouteData>[] temp = m_aDicRouteData[j];
                                    WalkOrBusRouteData data;
                                    if (temp[(int)m_camerist.Level].TryGetValue(blockId, out data))
                                    {
                                        // Draws the block's whole strip in one call. The triangle
                                        // count is the index count divided by three, since each
                                        // triangle uses three indices.
                                        GraphicsDevice.DrawUserIndexedPrimitives(
                                            PrimitiveType.TriangleList,
                                            data.WideRoadPoints,
                                            0,
                                            data.WideRoadPoints.Length,
                                            data.WideRoadDrawIndex,
                                            0,
                                            data.WideRoadDrawIndex.Length / 3);
                                    }
                                }
                            }
                            // The active route is drawn after the pink strips so it appears on
                            // top. The pass is skipped when m_iTortoiseRoute is -1.
                            if (m_host.m_iTortoiseRoute != -1)
                            {
                                WalkOrBusRouteData data;
                                if (m_aDicRouteData[m_host.m_iTortoiseRoute][(int)m_camerist.Level].TryGetValue(blockId, out data))
                                {
                                    // Each segment is coloured by the link it belongs to, found
                                    // from the link start offsets.
                                    for (int j = 0; j < data.SegmentOffsetInfo.Length; j++)
                                    {
                                        int LinkIndex = -1;
                                        // Linear scan for the last link whose start offset is not
                                        // after the segment's offset, reading LinkStartInfo as
                                        // ascending. Example: starts {0,5,12} and a segment offset
                                        // of 7 pick the second entry's id. If the first start
                                        // already exceeds the offset, LinkIndex stays -1 and the
                                        // segment gets the walking colour.
                                        for (int k = 0; k < data.LinkStartInfo.Length; k++)
                                        {
                                            if (data.LinkStartInfo[k] > data.SegmentOffsetInfo[j])
                                            {
                                                break;
                                            }
                                            LinkIndex = data.LinkIdInfo[k];
                                        }
                                        // Links that Divide recorded as B, M or U use the first
                                        // colour scheme, and all others are orange-red.
                                        if (m_aBusLinkInfo[m_host.m_iTortoiseRoute].Contains(LinkIndex))
                                        {
                                            m_effect.DiffuseColor = RouteHelper.ColorSchemes[0];
                                        }
                                        else
                                        {
                                            m_effect.DiffuseColor = Color.OrangeRed.ToVector3();
                                        }
                                        int offset;
                                        // RouteData.CalculateIndexInfo gives the position in
                                        // WideRoadDrawIndex at which this segment's draw call
                                        // starts.
                                        RouteData.CalculateIndexInfo(j, data.SegmentOffsetInfo[j], out offset);
                                        // Apply must follow the colour change so that the new
                                        // DiffuseColor reaches the device for this segment.
                                        m_effect.Techniques[0].Passes[0].Apply();
                                        // The primitive count is twice the segment's point count
                                        // minus two; a 5-point segment draws 8 triangles.
                                        GraphicsDevice.DrawUserIndexedPrimitives(
                                            PrimitiveType.TriangleList,
                                            data.WideRoadPoints,
                                            0,
                                            data.WideRoadPoints.Length,
                                            data.WideRoadDrawIndex,
                                            offset,
                                            data.SegmentPointCountInfo[j] * 2 - 2);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // When a route is selected, only that route is drawn, in solid green, as
                        // whole block strips.
                        for (int i = 0; i < m_host.m_camerist.CameraBlocks.Length; i++)
                        {
                            BlockId blockId = m_camerist.CameraBlocks[i];
                            m_effect.DiffuseColor = Color.Green.ToVector3();

                            m_effect.View = m_camerist.GetViewMatrix(blockId.X, blockId.Y);
                            m_effect.Techniques[0].Passes[0].Apply();
                            {
                                // m_iSelectedRouteIndex must be a valid index into m_aDicRouteData
                                // here, because the array entry is read without a range check.
                                Dictionary<BlockId, WalkOrBusRouteData>[] temp = m_aDicRouteData[m_host.m_iSelectedRouteIndex];
                                WalkOrBusRouteData data;
                                if (temp[(int)m_camerist.Level].TryGetValue(blockId, out data))
                                {
                                    GraphicsDevice.DrawUserIndexedPrimitives(
                                        PrimitiveType.TriangleList,
                                        data.WideRoadPoints,
                                        0,
                                        data.WideRoadPoints.Length,
                                        data.WideRoadDrawIndex,
                                        0,
                                        data.WideRoadDrawIndex.Length / 3);
                                }
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Draws sprites over the route strips. When a single route is shown it draws end and
            /// centre icons for each link, then it draws the marker of the active or selected route
            /// with an icon chosen from the link the marker is on. It clears m_bNeedRedraw at the
            /// end, even when nothing was drawn.
            /// </summary>
            public override void DrawSurface(GameTimerEventArgs e)
            {
                if (m_host.Enabled
                    && m_host.m_aWalkorBusRoutes != null
                    && m_host.m_aWalkorBusRoutes.Routes.Length != 0
                    && m_aBusLinkInfo != null
                    && m_aDicRouteData != null
                    && m_host.m_aWalkorBusRoutes != null)
                {
                    // Link icons appear only for a single route with no route selected, the same
                    // single-route condition that hit selection and link stepping use.
                    if (m_host.m_iSelectedRouteIndex == -1
                        && m_host.m_iTortoiseRoute != -1
                        && m_host.m_aWalkorBusRoutes.Routes.Length == 1)
                    {
                        for (int j = 0; j < m_host.m_aWalkorBusRoutes.Routes[0].Links.Length; j++)
                        {
                            WalkOrBusLink link = m_host.m_aWalkorBusRoutes.Routes[0].Links[j];
                            if (link.LinkGeom.Length <= 1)
                            {
                                continue;
                            }
                            Microsoft.Xna.Framework.Point waypt = link.LinkGeom[link.LinkGeom.Length - 1];
                            float fScreenPtX, fScreenPtY;
                            m_host.m_screen.ConvertGeoCoordinateToScreen2DXY(waypt.X, waypt.Y, out fScreenPtX, out fScreenPtY, true);
                            // The end icon is centred horizontally and drawn
                            // m_iTextureHeightLinkEnd pixels above the point. Its lowest 6 pixels
                            // therefore hang below the link endpoint.
                            SpriteBatch.Draw(
                                m_textureLinkEnd,
                                new Vector2(fScreenPtX - m_iTextureWidthLinkEnd, fScreenPtY - m_iTextureHeightLinkEnd),
                                Color.White);

                            // Types other than B, M, U, W and V keep the Boy centre icon, as in
                            // the bubble's GetTexture2D.
                            Texture2D texture = m_textureCenterBoy;
                            switch (link.LinkType)
                            {
                                case LinkType.B:
                                case LinkType.M:
                                case LinkType.U:
                                    {
                                        texture = m_textureCenterBus;
                                        break;
                                    }
                                case LinkType.W:
                                case LinkType.V:
                                    texture = m_textureCenterBoy;
                                    break;
                            }
                            // The centre icon is centred on the endpoint and lifted by
                            // m_fCenterIconYOffset, the same lift HitSelect applies.
                            SpriteBatch.Draw(
                                texture,
                                new Vector2(fScreenPtX - texture.Width / 2f, fScreenPtY - texture.Height / 2f - m_fCenterIconYOffset),
                                Color.White);
                        }
                    }
                    // With no route selected, the marker of the active route is used. Move is
                    // called once per DrawSurface pass, before NeedDraw is checked.
                    if (m_host.m_iSelectedRouteIndex == -1)
                    {
                        int routeIndex = m_host.m_iTortoiseRoute;
                        // m_lstTortoise holds one marker per route, built in Divide in route
                        // order, so m_iTortoiseRoute indexes both the markers and Routes.
                        m_lstTortoise[routeIndex].Move();
                        if (m_lstTortoise[routeIndex].NeedDraw)
                        {
                            Texture2D texturePedestrian = m_textureBoy;
                            int linkIndex = m_lstTortoise[routeIndex].LinkIndex;
                            // Here B gets the bus sprite, M and U get the train sprite, and any
                            // other type keeps the Boy sprite.
                            switch (m_host.m_aWalkorBusRoutes.Routes[routeIndex].Links[linkIndex].LinkType)
                            {
                                case LinkType.B:
                                    {
                                        texturePedestrian = m_textureBus;
                                        break;
                                    }
                                case LinkType.M:
                                case LinkType.U:
                                    {
                                        texturePedestrian = m_textureTrain;
                                        break;
                                    }
                                case LinkType.W:
                                case LinkType.V:
                                    {
                                        texturePedestrian = m_textureBoy;
                                        break;
                                    }
                            }
                            // Every marker sprite is offset by half the Boy texture's size, so bus
                            // and train sprites are positioned using the Boy dimensions.
                            SpriteBatch.Draw(
                                texturePedestrian,
                                new Vector2(m_lstTortoise[routeIndex].Position2D.X - m_iTextureWidthOffset, m_lstTortoise[routeIndex].Position2D.Y - m_iTextureHeightOffset),
                                Color.White);
                        }
                    }
                    else
                    {
                        m_lstTortoise[m_host.m_iSelectedRouteIndex].Move();
                        if (m_lstTortoise[m_host.m_iSelectedRouteIndex].NeedDraw)
                        {
                            Texture2D texturePedestrian = m_textureBoy;
                            int linkIndex = m_lstTortoise[m_host.m_iSelectedRouteIndex].LinkIndex;
                            // With a route selected, the sprite is chosen from the drawer's
                            // bus-link list, so any B, M or U link shows the bus sprite and the
                            // train sprite is not used.
                            if (m_aBusLinkInfo[m_host.m_iSelectedRouteIndex].Contains(linkIndex))
                            {
                                texturePedestrian = m_textureBus;
                            }
                            SpriteBatch.Draw(
                                texturePedestrian,
                                new Vector2(m_lstTortoise[m_host.m_iSelectedRouteIndex].Position2D.X - m_iTextureWidthOffset, m_lstTortoise[m_host.m_iSelectedRouteIndex].Position2D.Y - m_iTextureHeightOffset),
                                Color.White);
                        }
                    }
                }
                // After this, nothing is redrawn until some other path sets the flag again.
                m_host.m_bNeedRedraw = false;
            }

            /// <summary>
            /// the handle of the LoadContent event
            /// </summary>
            /// <param name="e">event args</param>
            public override void OnLoadContent(EventArgs e)
            {
                // Creates the effect and loads every texture. It has to run before OnDraw,
                // DrawSurface or a zooming SetSelectedLink, because those read the effect or the
                // textures.
                m_effect = new BasicEffect(GraphicsDevice);
                // The initial view uses level 1; OnDraw replaces View for each block anyway.
                m_effect.View = m_host.m_map.GetGeoCoordinateViewMatrix(1);
                m_effect.Projection = m_host.m_map.GetGeoCoordinateProjectionMatrix();
                m_effect.World = Matrix.Identity;
                m_effect.DiffuseColor = Color.Blue.ToVector3();
                // After an orientation change the projection comes from the graphics device
                // instead of the map, and later frames keep it.
                m_host.m_map.Orientated += delegate(object o, EventArgs args)
                {
                    m_effect.Projection = GraphicsDevice.GetProjectionMatrix();
                };

                m_textureBoy = Content.Load<Texture2D>("Route\\Boy");
                m_textureBus = Content.Load<Texture2D>("Route\\BusEle");
                m_textureTrain = Content.Load<Texture2D>("Route\\TrainEle");
                // Marker offsets are taken from the Boy texture only and are reused for the bus
                // and train sprites.
                m_iTextureWidthOffset = m_textureBoy.Width / 2;
                m_iTextureHeightOffset = m_textureBoy.Height / 2;

                m_textureLinkEnd = Content.Load<Texture2D>("Route\\LinkEnd");
                m_iTextureWidthLinkEnd = m_textureLinkEnd.Width / 2;
                // Example: a 40-pixel-high end icon gives 34, so when drawn the icon's lower 6
                // pixels extend below the endpoint.
                m_iTextureHeightLinkEnd = m_textureLinkEnd.Height - 6;

                m_textureCenterBoy = Content.Load<Texture2D>("Route\\CenterIcon\\Boy");
                m_textureCenterBus = Content.Load<Texture2D>("Route\\CenterIcon\\Bus");
            }

            /// <summary>
            /// Replaces both arrays together. Divide passes freshly built arrays and ClearRoute
            /// passes nulls, which OnDraw, DrawSurface and UpdateDrawData check before using them.
            /// </summary>
            public void SetDrawData(Dictionary<BlockId, WalkOrBusRouteData>[][] aDicRouteData, List<int>[] busLinkInfo)
            {
                m_aDicRouteData = aDicRouteData;
                m_aBusLinkInfo = busLinkInfo;
            }
        #endregion 
        }

        /// <summary>
        /// draw the line
        /// </summary>
        private static readonly int s_iLineWidth = 4;
        /// <summary>
        /// The full strip width of 8 is used for per-block draw data; the highlighted link uses
        /// widths 3 and 4, taken from s_iLineWidth.
        /// </summary>
        private static readonly int s_wholeLineWidth = s_iLineWidth * 2;

        /// <summary>
        /// empty detail
        /// </summary>
        private const int EMPTY_DETAIL = -1;
        /// <summary>
        /// the banner
        /// </summary>
        private Banner m_banner = null;
        /// <summary>
        /// Help to get the walk or bus route
        /// </summary>
        private WalkOrBusRouteProtocol m_protocol;

        /// <summary>
        /// manage the map control units.
        /// </summary>
        private Elnodor.WindowsPhone.Map m_map;
        /// <summary>
        /// used to locate data.
        /// </summary>
        private Screen m_screen;
        /// <summary>
        /// used to minor map info
        /// </summary>
        private RegularCameristBase m_camerist;

        /// <summary>
        /// route data
        /// </summary>
        private WalkOrBusRouteCollection m_aWalkorBusRoutes;

        /// <summary>
        /// bus route link select
        /// </summary>
        private RouteSurface m_selectedRoute;

        /// <summary>
        /// RouteCuspComponent instance to operate the cusp
        /// </summary>
        private RouteCuspComponent m_routeCusp;

        /// <summary>
        /// Shared banner host. The banner is set on it and cleared from it under m_key.
        /// </summary>
        private BannerComponent m_bannerComponent;

        /// <summary>
        /// Backing flag for Enabled, checked by the drawer before any drawing or geometry update.
        /// </summary>
        private bool m_enabled;

        /// <summary>
        /// the index of the attached to the travel of the route, tortoise-> travel or traveller
        /// </summary>
        private int m_iTortoiseRoute = 0;

        /// <summary>
        /// road drawing attribute
        /// </summary>
        private WalkOrBusComponent._AbstractDrawer m_drawer;
        /// <summary>
        /// Gesture attribute
        /// </summary>
        private WalkOrBusComponent._AbstractGesture m_gesture;
        /// <summary>
        /// Bubble attribute
        /// </summary>
        private WalkOrBusComponent._AbstractBubblator m_bubblator;
        /// <summary>
        /// redraw flag
        /// </summary>
        private bool m_bNeedRedraw;

        /// <summary>
        /// Key under which this component's banner is set and cleared.
        /// </summary>
        private readonly int m_key = 1;
        /// <summary>
        /// the route index of the selected link, -1:empty
        /// </summary>
        private int m_iRouteDrawIndex = EMPTY_DETAIL;
        /// <summary>
        /// the index of the selected link, -1:empty
        /// </summary>
        private int m_iLinkDrawIndex = EMPTY_DETAIL;
        /// <summary>
        /// has selected route
        /// </summary>
        private int m_iSelectedRouteIndex = EMPTY_DETAIL;

        /// <summary>
        /// Backing delegate for LocatedAndZoomed. The accessors below update it with
        /// compare-and-swap instead of a lock.
        /// </summary>
        event EventHandler<LocateAndZoomEventArgs> m_locatedAndZoomedEventHandler;

        /// <summary>
        /// locate and zoom event
        /// </summary>
        public event EventHandler<LocateAndZoomEventArgs> LocatedAndZoomed
        {
            // Combines the handler with the current list and stores the result only if the field
            // still holds that list. If another thread changed it meanwhile, the loop retries with
            // the newer value. Delegates are immutable, so every attempt builds a new list.
            add
            {
                EventHandler<LocateAndZoomEventArgs> _locatedAndZoomed = m_locatedAndZoomedEventHandler;
                EventHandler<LocateAndZoomEventArgs> comparand;
                do
                {
                    comparand = _locatedAndZoomed;
                    _locatedAndZoomed = System.Threading.Interlocked.CompareExchange(ref m_locatedAndZoomedEventHandler, comparand + value, comparand);
                } while (_locatedAndZoomed != comparand);
            }
            // Same compare-and-swap retry as add, removing the handler instead of adding it.
            remove
            {
                EventHandler<LocateAndZoomEventArgs> _locatedAndZoomed = m_locatedAndZoomedEventHandler;
                EventHandler<LocateAndZoomEventArgs> comparand;
                do
                {
                    comparand = _locatedAndZoomed;
                    _locatedAndZoomed = System.Threading.Interlocked.CompareExchange(ref m_locatedAndZoomedEventHandler, comparand - value, comparand);
                } while (_locatedAndZoomed != comparand);
            }
        }
        /// <summary>
        /// Invokes every attached handler with this component as sender; does nothing when no
        /// handler is attached.
        /// </summary>
        private void RaiseLocateAndZoom(LocateAndZoomEventArgs e)
        {
            if (m_locatedAndZoomedEventHandler != null)
            {
                m_locatedAndZoomedEventHandler(this, e);
            }
        }

        /// <summary>
        /// Setting the value marks a redraw and passes the flag to the bubble selector. Disabling
        /// clears all route data through ClearRoute, so re-enabling does not bring routes back.
        /// Enabling rebuilds the highlighted link and the block geometry for the current view.
        /// </summary>
        public bool Enabled
        {
            set
            {
                m_bNeedRedraw = true;
                m_enabled = value;
                // m_bubblator must already exist when Enabled is set; the constructor creates it
                // and does not set Enabled itself.
                m_bubblator.Enabled = value;
                if (!value)
                {
                    ClearRoute();
                }
                else
                {
                    Update();
                    m_drawer.UpdateDrawData(this, EventArgs.Empty);
                }
            }
            get
            {
                return m_enabled;
            }
        }

        public IBanner GetBanner()
        {
            return m_banner;
        }


        /// <summary>
        /// Read only inside this class when building requests. The constructor sets it to 最佳路线
        /// (best route).
        /// </summary>
        public BusRouteType BusRouteType
        {
            private get;
            set;
        }

        /// <summary>
        /// text generator
        /// </summary>
        private TextBlockTextGenerator TextGenerator { get; set; }

        /// <summary>
        /// contructor
        /// </summary>
        public WalkOrBusComponent(Elnodor.WindowsPhone.Map map, RouteCuspComponent routeCusp, RegularCameristBase camerist, string domainName, ushort port, TextBlockTextGenerator textGenerator, BannerComponent bannerComponent)
        {
            // Order matters here. The drawer reads m_camerist and m_map, the gesture reads
            // m_screen, the bubble selector reads TextGenerator, m_map and m_camerist, and the
            // banner reads m_bannerComponent, so each is created after the fields it copies.
            m_map = map;
            m_screen = map.Screen;
            m_camerist = camerist;
            TextGenerator = textGenerator;
            m_drawer = new _AbstractDrawer(this);
            m_gesture = new _AbstractGesture(this);
            m_routeCusp = routeCusp;
            // While enabled, the highlighted link's screen geometry is rebuilt on every view
            // change, alongside the drawer's own ViewChanged handler.
            m_map.ViewChanged += delegate
            {
                if (Enabled)
                {
                    Update();
                }
            };
            m_protocol = new WalkOrBusRouteProtocol(domainName, port);
            BusRouteType = BusRouteType.最佳路线;
            m_bubblator = new _AbstractBubblator(this);
            m_bannerComponent = bannerComponent;
            m_banner = new Banner(this);
        }

        /// <summary>
        /// Requests a walking route from the cusp's source coordinate to its destination
        /// coordinate. Nothing is sent unless GetBothEffective returns true.
        /// </summary>
        public void Walk(NetProtocolCallback<WalkOrBusRouteProtocol.Args, WalkOrBusRouteProtocol.Result> callBack)
        {
            if (m_routeCusp.GetBothEffective())
            {
                NetProtocolCallback<WalkOrBusRouteProtocol.Args, WalkOrBusRouteProtocol.Result> func =
                    delegate(WalkOrBusRouteProtocol.Args args, WalkOrBusRouteProtocol.Result result)
                    {
                        // The caller's callback runs before ProcessWalkOrBusRoute, so it sees the
                        // header before any renaming and m_iSelectedRouteIndex before it is reset.
                        callBack(args, result);
                        ProcessWalkOrBusRoute(args, result);
                    };
                m_protocol.AsyncRequest(
                    new WalkOrBusRouteProtocol.Args
                    {
                        StartLong = m_routeCusp.SourceCoordinate.X,
                        StartLat = m_routeCusp.SourceCoordinate.Y,
                        EndLong = m_routeCusp.DestCoordinate.X,
                        EndLat = m_routeCusp.DestCoordinate.Y,
                        BusRouteType = BusRouteType,
                        Walk = true
                    },
                    func);
            }
        }

        /// <summary>
        /// Same request as Walk, with Walk set to false.
        /// </summary>
        public void Bus(NetProtocolCallback<WalkOrBusRouteProtocol.Args, WalkOrBusRouteProtocol.Result> callBack)
        {
            if (m_routeCusp.GetBothEffective())
            {
                NetProtocolCallback<WalkOrBusRouteProtocol.Args, WalkOrBusRouteProtocol.Result> func =
                    delegate(WalkOrBusRouteProtocol.Args args, WalkOrBusRouteProtocol.Result result)
                    {
                        callBack(args, result);
                        ProcessWalkOrBusRoute(args, result);
                    };
                m_protocol.AsyncRequest(
                    new WalkOrBusRouteProtocol.Args
                    {
                        StartLong = m_routeCusp.SourceCoordinate.X,
                        StartLat = m_routeCusp.SourceCoordinate.Y,
                        EndLong = m_routeCusp.DestCoordinate.X,
                        EndLat = m_routeCusp.DestCoordinate.Y,
                        BusRouteType = BusRouteType,
                        Walk = false
                    },
                    func);
            }
        }

        public void Abort()
        {
            m_protocol.Abort();
        }

        /// <summary>
        /// Highlights one link. It records the indices, syncs the bubble's stepping position and
        /// drops any bubble, then rebuilds m_selectedRoute as a narrow strip from the link's screen
        /// points. Passing -1 for either index only clears the highlight. It can optionally zoom to
        /// the link and pop up its bubble.
        /// </summary>
        public void SetSelectedLink(int routeIndex, int linkIndex, bool bLocateAndZoom, bool bPopup = true)
        {
            m_iRouteDrawIndex = routeIndex;
            m_iLinkDrawIndex = linkIndex;
            // Cleared first so that a -1 index leaves no stale highlight.
            m_selectedRoute = null;
            {
                m_bubblator.SetSelectedIndex(linkIndex);
                m_bubblator.BreakBubble();
            }
            // routeIndex and linkIndex are not range-checked here, so they must refer to the
            // routes currently loaded.
            if (m_aWalkorBusRoutes != null && routeIndex != EMPTY_DETAIL && linkIndex != EMPTY_DETAIL)
            {
                m_selectedRoute = new RouteSurface();

                Microsoft.Xna.Framework.Point[] geoPoints = m_aWalkorBusRoutes.Routes[routeIndex].Links[linkIndex].LinkGeom;
                // With no geometry the method returns before setting the redraw flag, leaving an
                // empty RouteSurface in m_selectedRoute.
                if (geoPoints == null)
                {
                    return;
                }

                if (bLocateAndZoom && geoPoints.Length != 0)
                {
                    // Bounding box of the link's points in geographic integer units. Example:
                    // points (10,20) and (30,5) give X 10..30 and Y 5..20.
                    int iMinX = int.MaxValue;
                    int iMaxX = int.MinValue;
                    int iMaxY = int.MinValue;
                    int iMinY = int.MaxValue;
                    for (int i = 0; i < geoPoints.Length; i++)
                    {
                        Microsoft.Xna.Framework.Point p = geoPoints[i];
                        if (iMinX > p.X)
                        {
                            iMinX = p.X;
                        }
                        if (iMaxX < p.X)
                        {
                            iMaxX = p.X;
                        }
                        if (iMaxY < p.Y)
                        {
                            iMaxY = p.Y;
                        }
                        if (iMinY > p.Y)
                        {
                            iMinY = p.Y;
                        }
                    }
                    // The event is raised twice: first with the tight box, then with a box widened
                    // so the end icons fit.
                    RaiseLocateAndZoom(new LocateAndZoomEventArgs(iMinX, iMinY, iMaxX, iMaxY, true));
                    // The margin is three times the end icon's height, converted by the screen
                    // into a longitude distance. Example: if that height maps to 50 units, each
                    // side grows by 150.
                    int iLongDistance = (int)(m_screen.GetLongDistance(m_drawer.m_textureLinkEnd.Height) * 3);
                    iMinX -= iLongDistance;
                    iMaxX += iLongDistance;
                    iMaxY += iLongDistance;
                    iMinY -= iLongDistance;
                    RaiseLocateAndZoom(new LocateAndZoomEventArgs(iMinX, iMinY, iMaxX, iMaxY, true));
                }
                // Screen points are taken at the current view. Update recomputes them after view
                // changes, with widths scaled for small map scales.
                List<Vector2> aPoints = RouteHelper.GetScreenPoints(geoPoints, m_screen);
                m_selectedRoute.InitializeRoute(1);
                // Widths 3 and 4 from s_iLineWidth, unscaled; Update applies the 20/MapScale ratio
                // afterwards.
                RouteHelper.CalculateDrawData(aPoints, s_iLineWidth - 1, s_iLineWidth, WalkOrBusRouteData.GetOffset, out m_selectedRoute.Roads[0], out m_selectedRoute.Figures[0], out m_selectedRoute.DrawIndexes[0]);

                if (bPopup)
                {
                    // Popup receives the same indices and shows nothing unless exactly one route
                    // is loaded.
                    m_bubblator.Popup(routeIndex, linkIndex);
                }
            }
            m_bNeedRedraw = true;
        }
        /// <summary>
        /// Fits the whole route set by taking the bounding box over every point of every link of
        /// every route. If no link has points, the box keeps the int.MaxValue and int.MinValue
        /// starting values and the event is still raised.
        /// </summary>
        public void LocateAndZoom()
        {
            if (m_aWalkorBusRoutes != null
                && m_aWalkorBusRoutes.Routes != null
                && m_aWalkorBusRoutes.Routes.Length != 0)
            {
                int iMinX = int.MaxValue;
                int iMaxX = int.MinValue;
                int iMaxY = int.MinValue;
                int iMinY = int.MaxValue;
                for (int i = 0; i < m_aWalkorBusRoutes.Routes.Length; i++)
                {
                    WalkOrBusLink[] aLocation = m_aWalkorBusRoutes.Routes[i].Links;
                    if (aLocation != null
                        && aLocation.Length != 0)
                    {
                        for (int j = 0; j < aLocation.Length; j++)
                        {
                            Microsoft.Xna.Framework.Point[] geoPoints = aLocation[j].LinkGeom;
                            if (geoPoints != null)
                            {
                                for (int k = 0; k < geoPoints.Length; k++)
                                {
                                    Microsoft.Xna.Framework.Point p = geoPoints[k];
                                    if (iMinX > p.X)
                                    {
                                        iMinX = p.X;
                                    }
                                    if (iMaxX < p.X)
                                    {
                                        iMaxX = p.X;
                                    }
                                    if (iMaxY < p.Y)
                                    {
                                        iMaxY = p.Y;
                                    }
                                    if (iMinY > p.Y)
                                    {
                                        iMinY = p.Y;
                                    }
                                }
                            }
                        }
                    }
                }
                RaiseLocateAndZoom(new LocateAndZoomEventArgs(iMinX, iMinY, iMaxX, iMaxY, true));
            }
        }

        /// <summary>
        /// clear the router
        /// </summary>
        public void ClearRoute()
        {
            // Each marker is unbound from its data before the list is emptied.
            foreach (SeniorTortoise<WalkOrBusRouteData> tortoise in m_drawer.m_lstTortoise)
            {
                tortoise.Bind(null, null);
            }
            m_drawer.m_lstTortoise.Clear();
            if (m_bubblator != null)
            {
                m_bubblator.Clear();
            }
            // The active route goes back to the first index, as it does in SetData.
            m_iTortoiseRoute = 0;

            m_selectedRoute = null;

            m_aWalkorBusRoutes = null;

            // Null arrays make OnDraw, DrawSurface and UpdateDrawData skip all route drawing.
            m_drawer.SetDrawData(null, null);
            m_bannerComponent.ClearBanner(m_key);
        }

        /// <summary>
        /// Loads a new route set; null or empty input clears everything. Otherwise it clears the
        /// bubble, rebuilds the block draw data and markers through Divide, drops the old
        /// highlight, and makes the first route active with its banner shown.
        /// </summary>
        public void SetData(WalkOrBusRouteCollection routes)
        {
            if (routes == null
                || routes.Routes == null
                || routes.Routes.Length == 0)
            {
                ClearRoute();
                return;
            }

            if (m_bubblator != null)
            {
                m_bubblator.Clear();
            }

            m_aWalkorBusRoutes = routes;
            Divide(routes.Routes);    // update m_aDicRouteData and m_aBusLinkInfo
            // The picked leg belongs to the old routes, so it is dropped before Update.
            m_selectedRoute = null;
            // With m_selectedRoute null, Update only sets the redraw flag.
            Update();

            m_bNeedRedraw = true;

            // The first route becomes active; SwitchTortoise enables only its marker and fills the
            // banner from it.
            m_iTortoiseRoute = 0;
            SwitchTortoise();
        }

        /// <summary>
        /// Wraps one route in a new collection and hands it to the other overload. Unlike that
        /// overload, a null argument is ignored here and the current data is left unchanged.
        /// </summary>
        public void SetData(WalkOrBusRoute route)
        {
            if (route == null)
            {
                return;
            }
            WalkOrBusRoute[] aRoute = new WalkOrBusRoute[] { route };
            WalkOrBusRouteCollection collect = new WalkOrBusRouteCollection();
            collect.Routes = aRoute;
            SetData(collect);
        }

        public Elnodor.WindowsPhone.Component.AbstractGesture GetGesturController()
        {
            return m_gesture;
        }

        public Elnodor.WindowsPhone.Component.Bubbles.AbstractBubbleSelector GetBubblator()
        {
            return m_bubblator;
        }

        public Elnodor.WindowsPhone.Component.AbstractDrawer GetDrawer()
        {
            return m_drawer;
        }

        ///<summary>
        /// get the data
        ///</summary>
        ///<returns>the route data</returns>
        public WalkOrBusRouteCollection GetData()
        {
            return m_aWalkorBusRoutes;
        }

        public void GoBackwardLink()
        {
            m_bubblator.GoBackward();
        }

        public void GoForwardLink()
        {
            m_bubblator.GoForward();
        }

        public bool GetCanForwardLink()
        {
            return m_bubblator.GetCanForward();
        }

        public bool GetCanBackwardLink()
        {
            return m_bubblator.GetCanBackward();
        }

        /// <summary>
        /// With more than one route, steps the active route backward with wrap-around; otherwise it
        /// falls back to stepping links, which needs exactly one route. Example with 3 routes: 2
        /// becomes 1, and 0 becomes 3 and then 2.
        /// </summary>
        public void GoBackwardRoute()
        {
            if (GetCanBackwardRoute())
            {
                if (m_iTortoiseRoute == 0)
                {
                    m_iTortoiseRoute = m_aWalkorBusRoutes.Routes.Length;
                }
                m_iTortoiseRoute--;
                m_iTortoiseRoute %= m_aWalkorBusRoutes.Routes.Length;
                SwitchTortoise();
                m_bNeedRedraw = true;
            }
            else if (GetCanBackwardLink())
            {
                GoBackwardLink();
                m_bNeedRedraw = true;
            }
        }

        /// <summary>
        /// Steps the active route forward. Example with 3 routes: 2 becomes 3 and then 0 after the
        /// modulo. With a single route it steps links instead.
        /// </summary>
        public void GoForwardRoute()
        {
            if (GetCanForwardRoute())
            {
                m_iTortoiseRoute++;
                m_iTortoiseRoute %= m_aWalkorBusRoutes.Routes.Length;
                SwitchTortoise();
                m_bNeedRedraw = true;
            }
            else if (GetCanForwardLink())
            {
                GoForwardLink();
                m_bNeedRedraw = true;
            }
        }

        /// <summary>
        /// Route stepping needs at least two routes. Routes is read without a null check; SetData
        /// stores only collections whose Routes is non-null.
        /// </summary>
        public bool GetCanForwardRoute()
        {
            return m_aWalkorBusRoutes != null && m_aWalkorBusRoutes.Routes.Length > 1;
        }

        public bool GetCanBackwardRoute()
        {
            return m_aWalkorBusRoutes != null && m_aWalkorBusRoutes.Routes.Length > 1;
        }
        /// <summary>
        /// update drawdata
        /// </summary>
        private void Update()
        {
            // current link
            if (m_selectedRoute != null)
            {
                // Uses the indices from the SetSelectedLink call that built m_selectedRoute, so
                // they have to be valid for the current routes.
                List<Vector2> aPoints = RouteHelper.GetScreenPoints(m_aWalkorBusRoutes.Routes[m_iRouteDrawIndex].Links[m_iLinkDrawIndex].LinkGeom, m_screen);
                m_selectedRoute.InitializeRoute(1);
                double ratio = 1;
                // Same ratio rule as UpdateDrawData. Example: scale 10 gives ratio 2, so the
                // widths become 6 and 8 instead of 3 and 4.
                if (m_screen.MapScale < 25)
                {
                    ratio = 20 / m_screen.MapScale;
                }
                RouteHelper.CalculateDrawData(aPoints, (float)((s_iLineWidth - 1) * ratio), (float)(s_iLineWidth * ratio), WalkOrBusRouteData.GetOffset, out m_selectedRoute.Roads[0], out m_selectedRoute.Figures[0], out m_selectedRoute.DrawIndexes[0]);
            }
            m_bNeedRedraw = true;
        }
        /// <summary>
        /// divide the routes into block draw data and bus link info, and pass them to the drawer
        /// </summary>
        /// <param name="routes">the routs</param>
        private void Divide(WalkOrBusRoute[] routes)
        {
            // For each route, records the indices of B, M and U links, copies every link's
            // geometry into a list of lines, and has RouteDivider split the lines into per-level,
            // per-block draw data. A new marker is bound to each route's data, so marker i, draw
            // data i and route i stay aligned.
            Dictionary<BlockId, WalkOrBusRouteData>[][] aDicRouteData = new Dictionary<BlockId, WalkOrBusRouteData>[routes.Length][];
            List<int>[] aBusLinkInfo = new List<int>[routes.Length];
            // Markers are rebuilt from scratch, one per route, in route order.
            m_drawer.m_lstTortoise.Clear();
            for (int i = 0; i < routes.Length; i++)
            {
                List<List<Microsoft.Xna.Framework.Point>> lines = new List<List<Microsoft.Xna.Framework.Point>>();
                aBusLinkInfo[i] = new List<int>();
                for (int j = 0; j < routes[i].Links.Length; j++)
                {
                    LinkType type = routes[i].Links[j].LinkType;
                    // Only B, M and U are recorded; V, W and any other type count as non-bus
                    // links.
                    switch (type)
                    {
                        case LinkType.B:
                        case LinkType.M:
                        case LinkType.U:
                            aBusLinkInfo[i].Add(j);
                            break;
                        case LinkType.V:
                        case LinkType.W:
                            break;
                    }
                    List<Microsoft.Xna.Framework.Point> geos = new List<Microsoft.Xna.Framework.Point>();
                    // Copies the geometry into a new list for the divider. A null LinkGeom would
                    // make AddRange throw.
                    geos.AddRange(routes[i].Links[j].LinkGeom);
                    lines.Add(geos);
                }
                // temporary tortoise
                SeniorTortoise<WalkOrBusRouteData> paris = new SeniorTortoise<WalkOrBusRouteData>(5, m_map, m_camerist);
                double[] aDictionaryIndex;
                // The divider also returns aDictionaryIndex, which is bound into the marker
                // together with the route's draw data.
                aDicRouteData[i] = RouteDivider.DivideAndConvert(lines, (float)s_wholeLineWidth, (float)s_wholeLineWidth + 2, m_camerist.CameraZoomRatio, aBusLinkInfo[i], out aDictionaryIndex);
                paris.Bind(aDictionaryIndex, aDicRouteData[i]);
                m_drawer.m_lstTortoise.Add(paris);
            }
            // The arrays go to the drawer in the same route order as the markers.
            m_drawer.SetDrawData(aDicRouteData, aBusLinkInfo);
            // Drops any bubble that belonged to the previous routes.
            m_bubblator.BreakBubble();
        }

        /// <summary>
        /// Runs after every reply. It resets the selected route to none and, for a bus request that
        /// returned exactly one route headed 步行路线 (walking route), renames that header to 步行即可
        /// (walking is enough). It does not load the routes, and the caller's callback has already
        /// run.
        /// </summary>
        private void ProcessWalkOrBusRoute(WalkOrBusRouteProtocol.Args args, WalkOrBusRouteProtocol.Result result)
        {
            m_iSelectedRouteIndex = EMPTY_DETAIL;
            if (result.Content != null && args.Walk == false)
            {
                WalkOrBusRoute[] aRoute = result.Content.Routes;
                if (aRoute != null && aRoute.Length == 1)
                {
                    WalkOrBusRoute busRoute = aRoute[0];
                    if (busRoute.RouteHeader == "步行路线")
                    {
                        busRoute.RouteHeader = "步行即可";
                    }
                }
            }
        }

        /// <summary>
        /// Enables only the active route's marker and rebuilds the banner from that route, with one
        /// line for the header and one for walking distance and estimated time. It expects
        /// m_aWalkorBusRoutes to hold at least as many routes as there are markers.
        /// </summary>
        private void SwitchTortoise()
        {
            for (int i = 0; i < m_drawer.m_lstTortoise.Count; i++)
            {
                if (i == m_iTortoiseRoute)
                {
                    m_drawer.m_lstTortoise[i].Enabled = true;
                    List<BannerLine> banner = new List<BannerLine>();

                    {
                        BannerLine bannerLine = new BannerLine(1, m_bannerComponent);
                        BannerItem item = new BannerItem(5, bannerLine);
                        string strText = m_aWalkorBusRoutes.Routes[i].RouteHeader;
                        // A header equal to 步行路线 (walking route) is shown as is; any other header
                        // is prefixed with 公交路线 (bus route).
                        if (strText != "步行路线")
                        {
                            strText = string.Format("公交路线: {0}", m_aWalkorBusRoutes.Routes[i].RouteHeader);
                        }
                        item.BannerEleCollection.Add(new TextBannerEle(item,
                            TextGenerator,
                            strText,
                            24,
                            Color.White));
                        bannerLine.BannerItemCollection.Add(item);
                        banner.Add(bannerLine);
                    }

                    {
                        BannerLine bannerLine = new BannerLine(1, m_bannerComponent);
                        BannerItem item = new BannerItem(5, bannerLine);
                        StringBuilder msg = new StringBuilder();

                        msg.Append("步行距离: ");
                        uint walkLength = m_aWalkorBusRoutes.Routes[i].RouteWalkLength;
                        // Example: 1234 m shows as 1.2 followed by 公里 (km), and 999 shows as 999
                        // followed by 米 (m). Math.Round rounds midpoints to even by default, so
                        // 1250 m also shows as 1.2.
                        if (walkLength >= 1000)
                        {
                            msg.Append(string.Format("{0}公里", System.Math.Round(walkLength / 1000.0, 1)));
                        }
                        else
                        {
                            msg.Append(string.Format("{0}米", walkLength));
                        }

                        msg.Append("   ");

                        msg.Append("预计时间: ");
                        // RouteDuration is interpreted as a number of seconds.
                        TimeSpan ts = TimeSpan.FromSeconds(m_aWalkorBusRoutes.Routes[i].RouteDuration);
                        // Days and hours print when non-zero. Minutes print when non-zero, and
                        // seconds print only when minutes are zero. Example: 3725 s gives 1小时2分
                        // and drops the 5 seconds; 45 s gives 45秒; 0 s prints no time at all.
                        if (ts.Days > 0)
                        {
                            msg.Append(string.Format("{0}天", ts.Days));
                        }
                        if (ts.Hours > 0)
                        {
                            msg.Append(string.Format("{0}小时", ts.Hours));
                        }
                        if (ts.Minutes > 0)
                        {
                            msg.Append(string.Format("{0}分", ts.Minutes));
                        }
                        else if (ts.Seconds > 0)
                        {
                            msg.Append(string.Format("{0}秒", ts.Seconds));
                        }
                        // 钟 is appended only when minutes are the largest unit shown, turning 分
                        // into 分钟. Example: 600 s gives 10分钟.
                        if (ts.Days <= 0 && ts.Hours <= 0 && ts.Minutes > 0)
                        {
                            msg.Append("钟");
                        }
                        item.BannerEleCollection.Add(new TextBannerEle(item,
                            TextGenerator,
                            msg.ToString(),
                            20,
                            GlobalXNAResource.AccentColor));
                        bannerLine.BannerItemCollection.Add(item);
                        banner.Add(bannerLine);
                    }
                    // The new lines replace the banner's previous ones, and then the banner is
                    // handed to the shared banner component.
                    m_banner.SetBannerLineCollection(banner);
                    m_bannerComponent.SetBanner(m_banner);
                }
                else
                {
                    // Markers of inactive routes are disabled, so only the active route's marker
                    // stays enabled.
                    m_drawer.m_lstTortoise[i].Enabled = false;
                }
            }
        }
    }
}
