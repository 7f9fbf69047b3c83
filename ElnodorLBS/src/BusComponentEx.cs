/*
 * Displays one or more public-transport lines on a map: route shapes drawn as wide triangle lists
 * for each visible camera block, numbered station pins, a moving SeniorTortoise marker on the
 * selected line, a two-line banner and a station bubble. SetPublicTransportShape loads the lines,
 * builds per-level route data and one marker per line, then SwitchTortoise enables the selected
 * marker and rebuilds the banner. Only when exactly one line is loaded are stations kept, placed
 * on screen, hit-tested and stepped through by the bubble; with several lines GoForward and
 * GoBackward cycle the selected line instead. Map view changes refresh screen positions and route
 * geometry, and the Enabled setter tears this state down or refreshes it. Requests for lines by
 * fuzzy name, guid or station are passed through to the protocol objects.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Elnodor.LBS.View;
using Elnodor.WindowsPhone;
using Elnodor.WindowsPhone.Component;
using Elnodor.WindowsPhone.Component.Bubbles;
using Elnodor.WindowsPhone.Component.Bubbles.Advance;
using Elnodor.WindowsPhone.Draw;
using Elnodor.WindowsPhone.Net;
using Elnodor.WindowsPhone.Text;


namespace Elnodor.LBS
{
	public class BusComponentEx : IDrawable, IGesturable, IBannerSource, IBubblable
	{
		//----begin const
		private const int EMPTY_DETAIL = -1;

		/// <summary>
		/// Route width handed to RouteDivider.DivideAndConvert and PrepareToDraw; the second width
		/// argument is this plus 2, so 8 and 10.
		/// </summary>
		private static readonly int s_wholeLineWidth = 8;

		/// <summary>
		/// Key of this component's banner: Banner.Key returns it, and disabling clears the banner
		/// under the same key.
		/// </summary>
		private readonly int m_key = 4;
		//----end const

		#region   private Attributes(Properties)

		//----begin drawer
		private _AbstractDrawer m_drawer;
		private Texture2D m_textureBusStation;
		/// <summary>
		/// Set whenever lines, view or enabled state change; the drawer's NeedRedraw reports it and
		/// DrawSurface resets it to false after each pass.
		/// </summary>
		private bool m_bNeedRedraw;
		//----end drawer

		//----begin gesture
		private _AbstractGesture m_gesture;

		/// <summary>
		/// 根据线路请求路线的协议
		/// </summary>
		private BusLineByFuzzyNameProtocol m_busFuzzyProtocol;
		private BusLineByGuidProtocol m_busGuidProtocol;
		private BusLineByStationProtocol m_busLineByStationProtocol;

		/// <summary>
		/// Stations of the single loaded line, filled only when exactly one line is set; indices
		/// held in m_stationNumber, m_stationPositions, m_fontPositions and m_lstStationIndex all
		/// point into this array.
		/// </summary>
		private BusLineInfo.Station[] m_stationArray;
		private string[] m_stationNumber;
		private BusLineInfo[] m_busLineInfo;

		private Map m_map;
		private Screen m_screen;
		private RegularCameristBase m_camerist;

		/// <summary>
		/// Screen positions of each station pin, already shifted by the pin texture offset;
		/// recomputed by UpdatePosition on every view change.
		/// </summary>
		private Vector2[] m_stationPositions;
		private Vector2[] m_fontPositions;

		/// <summary>
		/// Half the width of the bus station texture, set in OnLoadContent and used to centre that
		/// texture horizontally.
		/// </summary>
		private int m_iTextureStationWidthOffset;

		/// <summary>
		/// Screen position for the station texture, placed by UpdatePosition so the texture's
		/// bottom centre sits on m_selectedStationData's location.
		/// </summary>
		private Vector2 m_selectedStation;
		private BusLineInfo.Station m_selectedStationData;

		/// <summary>
		/// Text offset from the pin position: m_1fontOffset is used for station indices 0 to 8,
		/// m_2fontOffset for index 9 and up.
		/// </summary>
		public Vector2 m_1fontOffset = new Vector2(11, 5);
		public Vector2 m_2fontOffset = new Vector2(5, 5);

		private int m_iSelectedStationFlag = EMPTY_DETAIL;
		private BannerComponent m_bannerComponent;

		/// <summary>
		/// Order in which station pins are drawn, so later entries paint over earlier ones;
		/// re-sorted by StationIndexComparer whenever the screen roll changes.
		/// </summary>
		private List<int> m_lstStationIndex = new List<int>();
		/// <summary>
		/// Index into m_busLineInfo of the selected line, which gets the route colour, the enabled
		/// marker and the banner text; reset to 0 on each new shape and on disable.
		/// </summary>
		private int m_iTortoiseRoute = 0;

		/// <summary>
		/// Pins and numbers are drawn only while Screen.MapScale is at or below this value.
		/// </summary>
		private int m_stationScaleLimit;
		//----end gesture

		//----begin common
		private bool m_enabled;
		public bool Enabled
		{
			get { return m_enabled; }
			set
			{
				m_enabled = value;
				m_bNeedRedraw = true;
				// The bubble selector follows the component's enabled state.
				m_bubblator.Enabled = value;

				if (!value)
				{
					// Disabling breaks any open bubble, removes the banner, empties the pin draw
					// list, unbinds each marker and drops the marker array, and resets the
					// selected line to 0; m_busLineInfo and the station arrays are kept, while
					// pins and markers stay off until SetPublicTransportShape runs again.
					m_bubblator.SetSomeMode();
					m_bannerComponent.ClearBanner(m_key);
					this.m_lstStationIndex.Clear();
					if (m_drawer.m_tortoise != null)
					{
						for (int i = 0; i < m_drawer.m_tortoise.Length; i++)
							m_drawer.m_tortoise[i].Bind(null, null);

						m_drawer.m_tortoise = null;
					}
					if (this.m_bubblator != null)
					{
						this.m_bubblator.Clear();
					}
					this.m_iTortoiseRoute = 0;
				}
				else
				{
					// Enabling refreshes screen positions and route geometry right away rather
					// than waiting for the next ViewChanged.
					this.UpdatePosition();
					this.m_bNeedRedraw = true;
					this.m_drawer.UpdateDrawData(this, EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Longitude held by the bubble, which is the Location.X of the station it last showed.
		/// </summary>
		public int StationLongitude
		{
			get { return m_bubblator.StationLongitude; }
		}

		public int StationLatitude
		{
			get { return m_bubblator.StationLatitude; }
		}

		public string StationName
		{
			get { return m_bubblator.StationName; }
		}
		//----end common
		#endregion

		#region ctr


		public BusComponentEx(RegularCameristBase camerist, string domainName, UInt16 port, TextBlockTextGenerator textGenerator, BannerComponent bannerComponent, float r = 0, float g = 0, float b = 1, int stationScaleLimit = 1000000)
		{
			// The camerist and map must be set before the drawer is built, because _AbstractDrawer
			// reads host.m_camerist and host.m_map in its constructor.
			m_camerist = camerist;
			m_map = camerist.Map;
			m_screen = m_map.Screen;
			// Set before the bubblator is created, since its base constructor takes
			// host.TextGenerator.
			this.TextGenerator = textGenerator;
			this.m_stationScaleLimit = stationScaleLimit;
			// The drawer subscribes its UpdateDrawData to ViewChanged inside its constructor, so
			// on each view change route geometry is prepared before the handler below recomputes
			// station positions.
			this.m_drawer = new _AbstractDrawer(this, new Vector3(r, g, b));
			this.m_gesture = new _AbstractGesture(this);
			m_map.ViewChanged += (o, e) =>
						{
							if (this.Enabled)
							{
								this.UpdatePosition();
								this.m_bNeedRedraw = true;
							}
						};

			m_busFuzzyProtocol = new BusLineByFuzzyNameProtocol(domainName, port);
			m_busGuidProtocol = new BusLineByGuidProtocol(domainName, port);
			m_busLineByStationProtocol = new BusLineByStationProtocol(domainName, port);

			this.m_bubblator = new _AbstractBubblator(this);
			this.m_bubblator.BubbleHitted += (o, e) => this.RaiseBubbleHit();
			this.m_bubblator.BubbleLeftButtonHitted += (o, e) => this.RaiseLeftBubbleButtonHitted();
			this.m_bubblator.BubbleRightButtonHitted += (o, e) => this.RaiseRightBubbleButtonHitted();

			this.m_bannerComponent = bannerComponent;

			// Banner's base constructor reads host.m_bannerComponent, so it is built after that
			// field is assigned.
			this.m_banner = new Banner(this);

			// The comparer orders stations by rotated coordinates, so a roll change can alter the
			// drawing order.
			this.m_screen.RollChanged += (o, e) =>
				this.m_lstStationIndex.Sort(new StationIndexComparer(this));
		}

		#endregion

		#region Request

		/// <summary>
		/// Starts an asynchronous fuzzy-name line query; the result is delivered to callback, and
		/// this component is not updated until the caller passes the lines to
		/// SetPublicTransportShape.
		/// </summary>
		public void AsyncRequestLineName(BusLineByFuzzyNameProtocol.Args args, NetProtocolCallback<BusLineByFuzzyNameProtocol.Args, BusLineByFuzzyNameProtocol.Result> callback)
		{
			this.m_busFuzzyProtocol.AsyncRequest(args, callback);
		}

		public void AsyncRequestGuid(BusLineByGuidProtocol.Args args, NetProtocolCallback<BusLineByGuidProtocol.Args, BusLineByGuidProtocol.Result> callback)
		{
			this.m_busGuidProtocol.AsyncRequest(args, callback);
		}

		public void AsyncRequestStation(BusLineByStationProtocol.Args args, NetProtocolCallback<BusLineByStationProtocol.Args, BusLineByStationProtocol.Result> callback)
		{
			this.m_busLineByStationProtocol.AsyncRequest(args, callback);
		}

		/// <summary>
		/// Cancels only the fuzzy-name request; the guid and station requests have their own abort
		/// methods below.
		/// </summary>
		public void Abort()
		{
			this.m_busFuzzyProtocol.Abort();
		}
		public void AbortGuidProtocol()
		{
			this.m_busGuidProtocol.Abort();
		}

		public void AbortStationProtocol()
		{
			this.m_busLineByStationProtocol.Abort();
		}
		#endregion

		#region public Function

		/// <summary>
		/// 定位缩放到地铁的大小
		/// </summary>
		public void LocateAndZoom()
		{
			// Computes one bounding box over every point of every loaded line and raises
			// LocatedAndZoomed with it, e.g. points (3,7) and (5,2) give minX 3, minY 2, maxX 5,
			// maxY 7. Nothing is raised with no lines; if every polyline is empty the event still
			// fires with minX Int32.MaxValue and maxX Int32.MinValue.
			if (this.m_busLineInfo != null && this.m_busLineInfo.Length > 0)
			{
				int minX = Int32.MaxValue;
				int maxX = Int32.MinValue;
				int maxY = Int32.MinValue;
				int minY = Int32.MaxValue;
				for (int j = 0; j < m_busLineInfo.Length; j++)
				{
					var lineInfo = m_busLineInfo[j];
					for (int i = 0; i < lineInfo.Polyline.Length; i++)
					{
						var point = lineInfo.Polyline[i];
						if (point.X < minX)
						{
							minX = point.X;
						}

						if (point.Y < minY)
						{
							minY = point.Y;
						}

						if (point.X > maxX)
						{
							maxX = point.X;
						}

						if (point.Y > maxY)
						{
							maxY = point.Y;
						}
					}
				}

				this.RaiseLocateAndZoom(new LocateAndZoomEventArgs(minX, minY, maxX, maxY, true));
			}
		}

		public void SetPublicTransportShape(IList<BusLineInfo> busInfoCollection)
		{
			// Null or empty input only clears m_busLineInfo and returns; stations, markers, banner
			// and the redraw flag are left as they were.
			if (busInfoCollection == null || busInfoCollection.Count == 0)
			{
				m_busLineInfo = null;
				return;
			}

			if (this.m_bubblator != null)
			{
				this.m_bubblator.Clear();
			}


			// Enumerable.ToArray makes a new array, so later changes to the caller's list do not
			// reach this component.
			m_busLineInfo = System.Linq.Enumerable.ToArray(busInfoCollection);

			// Station data is rebuilt only for exactly one line; with several lines the previous
			// station arrays remain, but every path that reads them first checks that one line is
			// loaded.
			if (m_busLineInfo.Length == 1)
			{
				var firstLine = m_busLineInfo[0];
				int totalCount = 0;

				totalCount = firstLine.StationCount;


				this.m_stationArray = new BusLineInfo.Station[totalCount];
				this.m_stationPositions = new Vector2[totalCount];
				this.m_fontPositions = new Vector2[totalCount];

				m_lstStationIndex.Clear();

				m_stationNumber = new string[totalCount];
				for (int i = 0; i < totalCount; i++)
				{
					m_stationNumber[i] = firstLine.Stations[i].Number.ToString();
					this.m_lstStationIndex.Add(i);
				}

				int currentLenth = 0;
				// Stations must hold exactly StationCount entries: the loop above reads that many,
				// and this copy fails if there are more than m_stationArray holds.
				firstLine.Stations.CopyTo(m_stationArray, currentLenth);
				currentLenth += firstLine.StationCount;

				// Sorting comes after the copy because the comparer reads m_stationArray.
				this.m_lstStationIndex.Sort(new StationIndexComparer(this));

				// Positions need the arrays just sized to StationCount and use m_PinTextureOffset,
				// which is set once content is loaded.
				UpdatePosition();
			}

			m_bNeedRedraw = true;

			this.m_iTortoiseRoute = 0;


			// One marker and one route-data array per line; index j here matches index j in
			// m_busLineInfo and m_iTortoiseRoute.
			this.m_drawer.m_tortoise = new SeniorTortoise<RouteData>[m_busLineInfo.Length];

			m_drawer.m_aDicRouteData = new Dictionary<BlockId, RouteData>[m_busLineInfo.Length][];
			for (int i = 0; i < m_busLineInfo.Length; i++)
			{
				//传统交通现在只对应一组折点集
				var lstRouteTemp = new List<List<Point>>();
				lstRouteTemp.Add(new List<Point>(m_busLineInfo[i].Polyline));
				double[] aLength;
				// Each line is passed as a single polyline; the result holds one dictionary per
				// zoom level mapping BlockId to RouteData, indexed later by m_camerist.Level, and
				// aLength is handed to the marker's Bind.
				m_drawer.m_aDicRouteData[i] = RouteDivider.DivideAndConvert<RouteData>(lstRouteTemp, s_wholeLineWidth, s_wholeLineWidth + 2, m_camerist.CameraZoomRatio, out aLength);

				// Each marker is bound to the same route data and lengths as its line, so it moves
				// along that line.
				this.m_drawer.m_tortoise[i] = new SeniorTortoise<RouteData>(5, this.m_camerist.Map, m_camerist);
				this.m_drawer.m_tortoise[i].Bind(aLength, m_drawer.m_aDicRouteData[i]);
			}

			// m_iTortoiseRoute was reset to 0 above, so the first line becomes selected and its
			// banner is shown.
			this.SwitchTortoise();
		}

		public void SetPublicTransportShape(BusLineInfo busInfo)
		{
			if (busInfo == null)
				return;
			IList<BusLineInfo> busList = new List<BusLineInfo>();
			busList.Add(busInfo);
			SetPublicTransportShape(busList);
		}

		/// <summary>
		/// Works only with one line loaded; the station is found with Array.IndexOf, which uses
		/// Equals, and StationPoped is raised whenever an index is found, even if SelectStation
		/// then returns early.
		/// </summary>
		public void Popup(BusLineInfo.Station poi, bool bLocateAndZoom)
		{
			if (this.m_stationArray == null || this.m_busLineInfo == null || this.m_busLineInfo.Length != 1)
				return;
			int num = Array.IndexOf(this.m_stationArray, poi);
			if (0 <= num && num < this.m_stationArray.Length)
			{
				this.m_bubblator.SelectStation(num, bLocateAndZoom);
				RaiseStationPoped();
			}
		}

		public void GoBackward()
		{
			if (this.m_busLineInfo == null || this.m_busLineInfo.Length == 0)
				return;
			int count = this.m_busLineInfo.Length;
			if (count != 1)
			{
				// Wraps backwards through the lines, e.g. with 3 lines index 0 becomes (0 - 1 + 3)
				// % 3 = 2.
				this.m_iTortoiseRoute = (this.m_iTortoiseRoute - 1 + count) % count;
				this.SwitchTortoise();
				return;
			}
			// With a single line, stepping moves the station bubble instead of switching lines.
			this.m_bubblator.GoBackward();

		}

		public void GoForward()
		{
			if (this.m_busLineInfo == null || this.m_busLineInfo.Length == 0)
				return;
			int count = this.m_busLineInfo.Length;
			if (count != 1)
			{
				// Wraps forwards, e.g. with 3 lines index 2 becomes (2 + 1 + 3) % 3 = 0.
				this.m_iTortoiseRoute = (this.m_iTortoiseRoute + 1 + count) % count;
				this.SwitchTortoise();
				return;
			}
			this.m_bubblator.GoForward();
		}

		#endregion

		#region inner Function

		/// <summary>
		/// Places each station pin so the pin texture is centred horizontally and sits above the
		/// point by its height plus SHADOW_OFFSET: with a 40x50 pin the offset is (-20, -56), so a
		/// station at screen (100, 200) gets pin (80, 144) and, for index 0, text at (91, 149).
		/// </summary>
		private void UpdatePosition()
		{
			if (this.m_busLineInfo == null || this.m_busLineInfo.Length != 1)
				return;

			for (int i = 0; i < this.m_stationArray.Length; i++)
			{
				float x, y;
				m_screen.ConvertGeoCoordinateToScreen2DXY((double)this.m_stationArray[i].Location.X, (double)this.m_stationArray[i].Location.Y, out x, out y);

				Vector2 fontOffset = i > 8 ? m_2fontOffset : m_1fontOffset;
				m_fontPositions[i] = (m_stationPositions[i] = new Vector2(x + m_drawer.m_PinTextureOffset.X, y + m_drawer.m_PinTextureOffset.Y)) + fontOffset;
			}

			if (this.m_selectedStationData != null)
			{
				float tempX, tempY;
				this.m_screen.ConvertGeoCoordinateToScreen2DXY((double)this.m_selectedStationData.Location.X, (double)this.m_selectedStationData.Location.Y, out tempX, out tempY);
				// Relies on m_textureBusStation having been loaded in OnLoadContent.
				this.m_selectedStation = new Vector2(tempX - this.m_iTextureStationWidthOffset, tempY - this.m_textureBusStation.Height);
			}
		}

		/// <summary>
		/// Enables only the marker of the selected line, then rebuilds the two-line banner for it:
		/// the line name at size 24 in white, then route length and first and last service times in
		/// the accent colour.
		/// </summary>
		private void SwitchTortoise()
		{
			for (int i = 0; i < this.m_drawer.m_tortoise.Length; i++)
			{
				if (i == this.m_iTortoiseRoute)
					this.m_drawer.m_tortoise[i].Enabled = true;
				else
					this.m_drawer.m_tortoise[i].Enabled = false;
			}

			// Guards against m_iTortoiseRoute lying past the end of the line list, in which case
			// the banner is left unchanged.
			if (this.m_busLineInfo != null && this.m_busLineInfo.Length > this.m_iTortoiseRoute)
			{
				var line = this.m_busLineInfo[this.m_iTortoiseRoute];

				//----begin update banner
				var lineCollection = new List<BannerLine>();
				//first line
				{
					BannerLine bannerLine = new BannerLine(1, m_bannerComponent);
					BannerItem bannerItem = new BannerItem(3, bannerLine);
					TextBannerEle textBannerEle = new TextBannerEle(bannerItem, this.TextGenerator, line.Name, 24, Microsoft.Xna.Framework.Color.White);
					bannerItem.BannerEleCollection.Add(textBannerEle);
					bannerLine.BannerItemCollection.Add(bannerItem);
					lineCollection.Add(bannerLine);
				}

				//second one
				{
					BannerLine bannerLine = new BannerLine(1, m_bannerComponent);
					BannerItem bannerItem = new BannerItem(5, bannerLine);

					// A length of 850 shows as 850米, and 12345 shows as 12.3公里 after rounding
					// 12.345 to one decimal.
					StringBuilder sb = new StringBuilder();
					sb.Append("总里程: ");
					uint length = line.RouteLength;
					if (length < 1000)
						sb.Append(string.Format("{0}米", length));
					else
						sb.Append(string.Format("{0}公里", Math.Round(length / 1000.0, 1)));
					sb.Append("    首末车时间: ");
					// Times are appended only when both are present; otherwise the label ends with
					// nothing after it.
					if (!string.IsNullOrEmpty(line.StartTime) && !string.IsNullOrEmpty(line.EndTime))
					{
						sb.Append(line.StartTime);
						sb.Append("-");
						sb.Append(line.EndTime);
					}

					TextBannerEle textBannerEle = new TextBannerEle(bannerItem, this.TextGenerator, sb.ToString(), 20, GlobalXNAResource.AccentColor);
					bannerItem.BannerEleCollection.Add(textBannerEle);
					bannerLine.BannerItemCollection.Add(bannerItem);
					lineCollection.Add(bannerLine);
				}
				// The banner is registered under m_key, the same key that disabling clears.
				m_banner.SetBannerLineCollection(lineCollection);
				this.m_bannerComponent.SetBanner(m_banner);
				//----end update banner
			}
		}

		#endregion

		#region IDrawable private Attributes(Properties)

		public AbstractDrawer GetDrawer()
		{
			return this.m_drawer;
		}

		/// <summary>
		/// Draws for the component: route triangles through a half-transparent BasicEffect,
		/// non-selected lines in pink and the selected line in the constructor colour, and on the
		/// surface layer the station pins with numbers and the moving marker.
		/// </summary>
		private class _AbstractDrawer : ExtendedAbstractDrawer
		{
			public const int SHADOW_OFFSET = 6;

			private BasicEffect m_effect;

			private BusComponentEx m_host;

			private Texture2D m_texture;
			private int m_iTextureWidthOffset;
			private int m_iTextureHeightOffset;

			public Vector2 m_PinTextureOffset;
			public Texture2D m_pinTexture;
			private SpriteFont m_spriteFont;

			private Vector3 m_otherRouteColor = Color.Pink.ToVector3();
			private RegularCameristBase m_camerist;
			private Map m_map;
			private Vector3 m_routeColor;

			/// <summary>
			/// Starts as an empty array so the Length checks in the draw paths pass before any line
			/// is loaded.
			/// </summary>
			public Dictionary<BlockId, RouteData>[][] m_aDicRouteData = new Dictionary<BlockId, RouteData>[0][];
			public SeniorTortoise<RouteData>[] m_tortoise;

			public _AbstractDrawer(BusComponentEx host, Vector3 routeColor)
			{
				this.m_host = host;
				this.m_camerist = host.m_camerist;
				this.m_map = host.m_map;
				this.m_tortoise = new SeniorTortoise<RouteData>[0];
				this.m_map.ViewChanged += new EventHandler(this.UpdateDrawData);
				this.m_routeColor = routeColor;
			}

			/// <summary>
			/// Runs on ViewChanged and when the component is enabled; for each line it prepares
			/// route geometry at the current level only for blocks in CameraBlocks, skipping lines
			/// with no data at that level.
			/// </summary>
			internal void UpdateDrawData(object sender, EventArgs e)
			{
				if (!this.m_host.Enabled || m_aDicRouteData == null || m_aDicRouteData.Length <= 0)
					return;

				for (int j = 0; j < m_aDicRouteData.Length; j++)
				{
					var dicData = m_aDicRouteData[j];
					if (dicData[m_camerist.Level] == null)
						continue;

					//缩放系数，由于放在地图左下角，缩放比例按实际跑出来

					double zoomOutTimes = 1;
					// Below MapScale 25 the widths grow, e.g. MapScale 10 gives 20 / 10 = 2,
					// doubling the zoom ratio passed to PrepareToDraw.
					if (m_host.m_screen.MapScale < 25)
						zoomOutTimes = 20.0 / m_host.m_screen.MapScale;

					RouteData routeData;
					foreach (var blockId in m_camerist.CameraBlocks)
					{
						if (dicData[m_camerist.Level].TryGetValue(blockId, out routeData))
						{
							routeData.PrepareToDraw(s_wholeLineWidth, s_wholeLineWidth + 2,
									m_camerist.CameraZoomRatio * zoomOutTimes);
						}
					}
				}
			}

			protected override bool NeedRedraw()
			{
				return this.m_host.m_bNeedRedraw;
			}

			/// <summary>
			/// Draws non-selected lines first and the selected line last, so the selected one is
			/// painted over the others; each camera block gets its own view matrix, and the effect
			/// pass is applied before that block is drawn.
			/// </summary>
			public override void OnDraw(GameTimerEventArgs e)
			{
				if (m_host.Enabled && this.m_host.m_busLineInfo != null && m_aDicRouteData != null && m_aDicRouteData.Length > 0)
				{
					this.m_effect.DiffuseColor = m_otherRouteColor;

					//非选择
					for (int j = 0; j < m_aDicRouteData.Length; j++)
					{
						// The selected line is skipped here and drawn after the colour switch
						// below.
						if (j == this.m_host.m_iTortoiseRoute)
							continue;

						var dicData = m_aDicRouteData[j];
						if (dicData[0] == null)
							continue;

						//绘制当前层级
						for (int i = 0; i < m_camerist.CameraBlocks.Length; i++)
						{
							var blockId = m_camerist.CameraBlocks[i];

							this.m_effect.View = m_camerist.GetViewMatrix(blockId.X, blockId.Y);
							this.m_effect.Techniques[0].Passes[0].Apply();

							RouteData routeData;
							if (dicData[m_camerist.Level].TryGetValue(blockId, out routeData))
							{
								this.GraphicsDevice.DrawUserIndexedPrimitives<VertexPosition>(PrimitiveType.TriangleList,
										routeData.WideRoadPoints, 0, routeData.WideRoadPoints.Length, routeData.WideRoadDrawIndex,
										0, routeData.WideRoadDrawIndex.Length / 3);
							}
						}
					}

					//开始选择处理
					m_effect.DiffuseColor = m_routeColor;

					if (m_aDicRouteData.Length > this.m_host.m_iTortoiseRoute)
					{
						var dicData = m_aDicRouteData[this.m_host.m_iTortoiseRoute];
						if (dicData[0] != null)
						{
							//绘制当前层级
							for (int i = 0; i < m_camerist.CameraBlocks.Length; i++)
							{
								var blockId = m_camerist.CameraBlocks[i];

								this.m_effect.View = m_camerist.GetViewMatrix(blockId.X, blockId.Y);
								this.m_effect.Techniques[0].Passes[0].Apply();

								RouteData routeData;
								if (dicData[m_camerist.Level].TryGetValue(blockId, out routeData))
								{
									this.GraphicsDevice.DrawUserIndexedPrimitives<VertexPosition>(PrimitiveType.TriangleList,
											routeData.WideRoadPoints, 0, routeData.WideRoadPoints.Length, routeData.WideRoadDrawIndex,
											0, routeData.WideRoadDrawIndex.Length / 3);
								}
							}
						}
					}
				}
			}

			/// <summary>
			/// Pins are drawn only with a single line, within the scale limit and after positions
			/// exist; the marker is moved on every frame and drawn only when it reports NeedDraw.
			/// The redraw flag is cleared on every call, even while disabled.
			/// </summary>
			public override void DrawSurface(GameTimerEventArgs e)
			{
				if (m_host.Enabled && this.m_host.m_busLineInfo != null && m_aDicRouteData != null)
				{
					if (this.m_map.Screen.MapScale <= this.m_host.m_stationScaleLimit
							&& m_aDicRouteData.Length == 1
							&& this.m_host.m_stationPositions != null)
					{
						for (int i = 0; i < this.m_host.m_lstStationIndex.Count; i++)
						{
							int index = this.m_host.m_lstStationIndex[i];
							SpriteBatch.Draw(this.m_pinTexture, this.m_host.m_stationPositions[index], Microsoft.Xna.Framework.Color.White);
							SpriteBatch.DrawString(this.m_spriteFont, this.m_host.m_stationNumber[index], this.m_host.m_fontPositions[index], Color.White);
						}
					}

					if (this.m_tortoise != null)
					{
						if (this.m_tortoise.Length > this.m_host.m_iTortoiseRoute)
						{
							var tortoise = this.m_tortoise[this.m_host.m_iTortoiseRoute];
							tortoise.Move();
							if (tortoise.NeedDraw)
							{
								// The marker texture is centred on the marker's screen position.
								SpriteBatch.Draw(this.m_texture, new Vector2(tortoise.Position2D.X - this.m_iTextureWidthOffset, tortoise.Position2D.Y - this.m_iTextureHeightOffset), Color.White);
							}
						}
					}
				}
				this.m_host.m_bNeedRedraw = false;
			}

			/// <summary>
			/// Loads the bus station texture from the day texture table, falling back to a content
			/// asset, and sets up the route effect, marker texture, pin texture and font.
			/// </summary>
			public override void OnLoadContent(EventArgs e)
			{
				//准备绘制的图
				if (POITextureTable.DayTextureTable.TryGetValue(UInt16.Parse(POITextureTable.BusIconString),
							out m_host.m_textureBusStation))
				{
					m_host.m_iTextureStationWidthOffset = m_host.m_textureBusStation.Width / 2;
				}
				else
				{
					m_host.m_textureBusStation = this.Content.Load<Texture2D>("Route\\LinkEnd");
					m_host.m_iTextureStationWidthOffset = m_host.m_textureBusStation.Width / 2;
				}

				//轨迹层
				this.m_effect = new BasicEffect(this.GraphicsDevice);
				this.m_effect.View = m_host.m_map.GetGeoCoordinateViewMatrix();
				this.m_effect.Projection = m_host.m_map.GetGeoCoordinateProjectionMatrix();
				this.m_effect.World = Microsoft.Xna.Framework.Matrix.Identity;
				// On a change of orientation, only the projection is replaced with the device's
				// current one.
				m_host.m_map.Orientated += new EventHandler((o, args) => m_effect.Projection = this.GraphicsDevice.GetProjectionMatrix());

				this.m_texture = this.Content.Load<Texture2D>("Route\\BusEle");
				m_iTextureWidthOffset = m_texture.Width / 2;
				m_iTextureHeightOffset = m_texture.Height / 2;

				this.m_effect.Alpha = .5f;

				//POI选择层
				m_pinTexture = this.Content.Load<Texture2D>("POI\\POI_Bubble");
				m_spriteFont = this.Content.Load<SpriteFont>("BusFont");
				// UpdatePosition applies this offset to every station's screen point.
				m_PinTextureOffset = new Vector2(-(m_pinTexture.Width / 2), -(m_pinTexture.Height + SHADOW_OFFSET));
			}
		}
		#endregion

		#region IGesturable private Attributes(Properties)

		public WindowsPhone.Component.AbstractGesture GetGesturController()
		{
			return this.m_gesture;
		}

		/// <summary>
		/// Handles taps by converting the screen point to geo coordinates and asking the selected
		/// line's marker to locate itself there before the base handling runs.
		/// </summary>
		private class _AbstractGesture : GestureBase
		{
			private BusComponentEx m_host;
			private Screen m_screen;

			public _AbstractGesture(BusComponentEx host)
			{
				this.m_host = host;
				this.m_screen = this.m_host.m_screen;
			}

			protected override void OnTap(object sender, TapEventArgs e)
			{
				if (m_host.m_drawer.m_tortoise != null && m_host.m_drawer.m_tortoise.Length > m_host.m_iTortoiseRoute)
				{
					double lx, ly;
					m_screen.ConvertScreen2DToGeoCoordinate(e.Position.X, e.Position.Y, out lx, out ly);
					m_host.m_drawer.m_tortoise[m_host.m_iTortoiseRoute].LocateTortoise((float)lx, (float)ly);
				}

				base.OnTap(sender, e);
			}

			/// <summary>
			/// Returns an empty default rectangle.
			/// </summary>
			public override RectangleF ClientRectangle
			{
				get { return default(RectangleF); }
			}
		}

		/// <summary>
		/// Orders station indices by the second value RollMinusRotateGeoProcess gives for each
		/// station, largest first: d1 = 5 and d2 = 3 give a negative result, so x comes before y.
		/// </summary>
		private class StationIndexComparer : IComparer<int>
		{
			private BusComponentEx m_host;
			private Screen m_screen;

			public StationIndexComparer(BusComponentEx host)
			{
				this.m_host = host;
				this.m_screen = host.m_screen;
			}

			/// <summary>
			/// Indices outside the station array, or no station array, count as equal.
			/// </summary>
			public int Compare(int x, int y)
			{
				if (this.m_host.m_stationArray == null
					|| this.m_host.m_stationArray.Length <= x
					|| this.m_host.m_stationArray.Length <= y)
					return 0;

				double m1, m2;
				this.m_screen.RollMinusRotateGeoProcess(
					this.m_host.m_stationArray[x].Location.X,
					this.m_host.m_stationArray[x].Location.Y,
					out m1, out m2);
				double d1 = m2;
				this.m_screen.RollMinusRotateGeoProcess(
					this.m_host.m_stationArray[y].Location.X,
					this.m_host.m_stationArray[y].Location.Y,
					out m1, out m2);
				double d2 = m2;

				return d2.CompareTo(d1);
			}
		}
		#endregion

		#region Banner
		/// <summary>
		/// Banner whose Key is the host's m_key; Hit ignores taps.
		/// </summary>
		private class Banner : SeniorBannerBase
		{
			private BusComponentEx m_host;
			public Banner(BusComponentEx host)
				: base(host.m_bannerComponent)
			{
				this.m_host = host;
			}

			public override void Hit(Vector2 hitPos)
			{
			}

			override public int Key
			{
				get { return this.m_host.m_key; }
			}
		}

		public IBanner GetBanner()
		{
			return this.m_banner;
		}


		#endregion

		#region BusBubble

		/// <summary>
		/// Station bubble: in Detail state HitSelect claims every tap, in Some state it picks the
		/// nearest station within hit distance, and it also steps through stations for GoForward
		/// and GoBackward.
		/// </summary>
		private class _AbstractBubblator : SNBubblatorBase
		{
			private BusComponentEx m_host;

			private BubbleState m_state = BubbleState.Some;

			private BusLineInfo.Station m_currentStation;

			//用于选择某一地点的bubble,在定位和缩放后禁用
			private bool BubbleOffsetEnabled;

			/// <summary>
			/// Index of the station last shown, or -1 for none; GoForward from -1 goes to 0, and
			/// GoBackward from -1 goes to the last station.
			/// </summary>
			private int m_iStationIndex = -1;

			public int StationLongitude
			{
				get
				{
					return Longitude;
				}
			}
			public int StationLatitude
			{
				get
				{
					return Latitude;
				}
			}
			public string StationName
			{
				get
				{
					return TextContent;
				}
			}

			private enum BubbleState
			{
				Detail,
				Some,
			}

			public _AbstractBubblator(BusComponentEx host)
				: base(host.TextGenerator)
			{
				this.m_host = host;
				Screen = host.m_map.Screen;
				this.SNColor = Microsoft.Xna.Framework.Color.White;
				this.BubbleOffsetEnabled = true;
			}

			/// <summary>
			/// Needs m_host.m_selectedStationData to be set, since its name and location are read
			/// without a null check.
			/// </summary>
			public void SetDetailMode()
			{
				this.m_state = BubbleState.Detail;
				this.m_currentStation = this.m_host.m_selectedStationData;
				this.TextContent = this.m_currentStation.Name;
				this.Longitude = this.m_currentStation.Location.X;
				this.Latitude = this.m_currentStation.Location.Y;
				this.Popup();
			}

			public void SetSomeMode()
			{
				this.m_state = BubbleState.Some;
				this.BreakBubble();
			}

			public void Clear()
			{
				this.m_iStationIndex = -1;
			}

			/// <summary>
			/// Clears the stepping index first, so a miss leaves no station selected.
			/// </summary>
			public override bool HitSelect(Vector2 position)
			{
				if (!this.Enabled || this.m_host.m_stationArray == null)
					return false;
				this.m_iStationIndex = -1;
				switch (m_state)
				{
					case BubbleState.Detail:
						return true;
					default:
						break;
				}
				// Station hit-testing applies only when exactly one line is loaded.
				if (this.m_host.m_busLineInfo == null || this.m_host.m_busLineInfo.Length != 1)
					return false;
				float minLength = float.MaxValue; //当到达这个长度的时候来选择的话, 可以快速剪枝，把不必要的长度计算去掉
				bool bHit = false;
				//一次搜索找到
				for (int i = 0; i < this.m_host.m_stationArray.Length; i++)
				{
					//这里对公交站特别处理，选择公交站的点当作公交图片的中心位置
					Vector2 stationCenter = this.m_host.m_stationPositions[i];
					// The hit centre is the pin position plus half the station texture's width and
					// height.
					stationCenter.X += this.m_host.m_iTextureStationWidthOffset;
					stationCenter.Y += this.m_host.m_textureBusStation.Height / 2f;
					float distance = (position - stationCenter).LengthSquared();
					// Squared distances are compared, so no square root is needed; a station must
					// lie within HitScreenDistanceSquared and be strictly nearer than the best so
					// far, so ties keep the earlier index.
					if (distance < this.HitScreenDistanceSquared && minLength > distance)
					{
						this.m_currentStation = this.m_host.m_stationArray[i];
						minLength = distance;
						bHit = true;
						this.m_iStationIndex = i;
					}
				}
				if (bHit)
				{
					this.TextContent = this.GenerateTextContent(this.m_currentStation);
					this.Longitude = this.m_currentStation.Location.X;
					this.Latitude = this.m_currentStation.Location.Y;
					Prepare();
					return true;
				}
				return false;
			}

			/// <summary>
			/// Sets both the bubble text and SN from the station, and returns the text.
			/// </summary>
			private string GenerateTextContent(BusLineInfo.Station station)
			{
				this.TextContent = station.Name;
				SN = station.Number;
				return TextContent;
			}

			private void Prepare()
			{
				// Each bubble copies the current BubbleOffsetEnabled value when it is created.
				base.Prepare(new _Bubble(this) { BubbleOffsetEnabled = this.BubbleOffsetEnabled });
			}

			/// <summary>
			/// Popup checks m_busLineInfo for null before calling this; BubbleOffsetEnabled is
			/// swapped for bLocateAndZoom only around this one Prepare and Popup, then restored.
			/// </summary>
			public void SelectStation(int iIndex, bool bLocateAndZoom)
			{
				if (!this.Enabled || this.m_host.m_busLineInfo.Length != 1)
					return;
				if (this.m_host.m_stationArray == null || this.m_host.m_stationArray.Length <= iIndex)
					return;
				bool bBack = this.BubbleOffsetEnabled;
				this.BubbleOffsetEnabled = bLocateAndZoom;
				this.m_currentStation = this.m_host.m_stationArray[iIndex];
				this.TextContent = this.GenerateTextContent(this.m_currentStation);
				this.Longitude = this.m_currentStation.Location.X;
				this.Latitude = this.m_currentStation.Location.Y;
				m_iStationIndex = iIndex;
				this.Prepare();
				this.Popup();
				this.BubbleOffsetEnabled = bBack;
			}

			public void GoBackward()
			{
				if (this.m_state == BubbleState.Some && this.m_host.m_stationArray != null && this.m_host.m_stationArray.Length > 1 && this.m_host.m_busLineInfo.Length == 1)
				{
					// In C#, -1 % n stays -1, so an unset index falls through to the wrap below.
					this.m_iStationIndex = this.m_iStationIndex % this.m_host.m_stationArray.Length;

					// Indices 0 and below wrap to the array length, which the decrement turns into
					// the last station: 0 becomes n - 1, and 3 becomes 2.
					if (m_iStationIndex <= 0)
						m_iStationIndex = m_host.m_stationArray.Length;
					this.m_currentStation = this.m_host.m_stationArray[this.m_iStationIndex = this.m_iStationIndex - 1];
					this.TextContent = this.GenerateTextContent(this.m_currentStation);
					this.Longitude = this.m_currentStation.Location.X;
					this.Latitude = this.m_currentStation.Location.Y;

					this.Prepare();
					this.Popup();
				}
			}

			/// <summary>
			/// Advances with wrap-around, e.g. the last index n - 1 becomes n and then 0; from -1
			/// it becomes 0.
			/// </summary>
			public void GoForward()
			{
				if (this.m_state == BubbleState.Some && this.m_host.m_stationArray != null && this.m_host.m_stationArray.Length != 0 && this.m_host.m_busLineInfo.Length == 1)
				{
					this.m_iStationIndex++;
					this.m_iStationIndex = this.m_iStationIndex % this.m_host.m_stationArray.Length;
					this.m_currentStation = this.m_host.m_stationArray[this.m_iStationIndex];
					this.TextContent = this.GenerateTextContent(this.m_currentStation);
					this.Longitude = this.m_currentStation.Location.X;
					this.Latitude = this.m_currentStation.Location.Y;

					this.Prepare();
					this.Popup();
				}
			}

			private class _Bubble : SNBubble
			{
				public _Bubble(_AbstractBubblator bubblator)
					: base(bubblator)
				{
				}

				/// <summary>
				/// Raises the bubble 13 pixels above the position the base bubble computes.
				/// </summary>
				protected override Vector2 GeneratePosition()
				{
					var position = base.GeneratePosition();
					Vector2 offset = new Vector2(0, -13f);
					return position + offset;
				}
			}
		}
		#endregion

		#region IBubblable 成员

		public Elnodor.WindowsPhone.Component.Bubbles.AbstractBubbleSelector GetBubblator()
		{
			return m_bubblator;
		}

		public event EventHandler BubbleHit;

		/// <summary>
		/// This and the raise helpers below forward events with this component as sender and do
		/// nothing when there are no subscribers.
		/// </summary>
		private void RaiseBubbleHit()
		{
			if (this.BubbleHit != null)
				this.BubbleHit(this, EventArgs.Empty);
		}

		public event EventHandler LeftBubbleButtonHitted;

		private void RaiseLeftBubbleButtonHitted()
		{
			if (this.LeftBubbleButtonHitted != null)
				this.LeftBubbleButtonHitted(this, EventArgs.Empty);
		}

		public event EventHandler RightBubbleButtonHitted;

		private void RaiseRightBubbleButtonHitted()
		{
			if (this.RightBubbleButtonHitted != null)
				this.RightBubbleButtonHitted(this, EventArgs.Empty);
		}

		public event EventHandler<LocateAndZoomEventArgs> LocatedAndZoomed;

		private void RaiseLocateAndZoom(LocateAndZoomEventArgs e)
		{
			if (this.LocatedAndZoomed != null)
				this.LocatedAndZoomed(this, e);
		}

		public event EventHandler StationPoped;

		private void RaiseStationPoped()
		{
			if (this.StationPoped != null)
				this.StationPoped(this, EventArgs.Empty);
		}

		/// <summary>
		/// Assigned in the constructor and shared by the bubblator and the banner text elements.
		/// </summary>
		private TextBlockTextGenerator TextGenerator
		{
			get;
			set;
		}

		/// <summary>
		/// Passes straight through to the bubble selector.
		/// </summary>
		public IBubbleButtonStyle BubbleButtonStyle
		{
			get
			{
				return this.m_bubblator.BubbleButtonStyle;
			}
			set
			{
				this.m_bubblator.BubbleButtonStyle = value;
			}
		}

		private _AbstractBubblator m_bubblator;
		private Banner m_banner;
		#endregion

	}
}
