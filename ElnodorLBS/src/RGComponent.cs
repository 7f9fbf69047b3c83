/*
 * Draws one or more computed routes on the map, lets the user pick and step through their links,
 * and fetches new routes over the network. Route geometry is kept per route, per camera level and
 * per map block in m_aDicRouteData. The nested drawer fills the visible blocks with wide
 * translucent triangles, drawing the route the tortoise follows last in a second color, and
 * overlays link-end markers, direction icons and the tortoise sprite. The bubblator hit-tests
 * those icons and walks links forward or backward, reporting each choice through SetSelected,
 * while the banner shows the followed route's header, distance and duration. Map zoom, move and
 * view events keep widths and screen positions current, and SetData or ClearRoute replace all of
 * this state at once.
 */
using System;
using System.Collections.Generic;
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
	/// Implements the drawing, gesture, banner and bubble interfaces by handing out nested helper
	/// objects, which read this instance's private fields directly.
	/// </summary>
	public class RGComponent : IDrawable, IGesturable, IBannerSource, IBubblable
	{
		/// <summary>
		/// Base line width in pixels: the selected link's highlight is built from 3 and 4, while
		/// full routes use s_wholeLineWidth, 8, and 8 + 2 = 10.
		/// </summary>
		private static readonly int s_iLineWidth = 4;
		private static readonly int s_wholeLineWidth = s_iLineWidth * 2;

		/// <summary>
		/// Renders routes in two layers: OnDraw fills road triangles through a BasicEffect, and
		/// DrawSurface places sprites at screen positions for link ends, direction icons and the
		/// tortoise.
		/// </summary>
		private class _AbstractDrawer : ExtendedAbstractDrawer ///####画图
		{
			/// <summary>
			/// 司机
			/// </summary>
			private BasicEffect m_effect;
			/// <summary>
			/// 宿主
			/// </summary>
			private RGComponent m_host;
			/// <summary>
			/// 摄像师
			/// </summary>
			private RegularCameristBase m_camerist;
			/// <summary>
			/// 海龟的贴图
			/// </summary>
			private Texture2D m_texture;
			/// <summary>
			/// 海龟贴图的宽度 / 2
			/// </summary>
			private int m_iTextureWidthOffset;
			/// <summary>
			/// 海龟贴图的高度 / 2
			/// </summary>
			private int m_iTextureHeightOffset;
			/// <summary>
			/// 默认的link端点的贴图
			/// </summary>
			public Texture2D m_textureLinkEnd;
			/// <summary>
			/// link端点的贴图的宽度的一半
			/// </summary>
			private int m_iTextureWidthLinkEnd;
			/// <summary>
			/// link端点的贴图的高度 - 6，这样底点就是link的最终的点
			/// </summary>
			internal int m_iTextureHeightLinkEnd;

			/// <summary>
			/// icon的贴图中间，距离底点的上移的像素
			/// </summary>
			public readonly float m_fCenterIconYOffset = 37;

			/// <summary>
			/// 通用颜色
			/// </summary>
			private Vector3 m_universalColorVector3 = Color.Pink.ToVector3();
			/// <summary>
			/// 海龟的颜色
			/// </summary>
			private Vector3 m_tortoiseColorVector3 = Color.Blue.ToVector3();

			/// <summary>
			/// 选中icon贴图的表
			/// </summary>
			internal Dictionary<RGGuideCode, Texture2D> m_dicDirectionTextureTable = new Dictionary<RGGuideCode, Texture2D>();

			/// <summary>
			/// Copies the host's camerist, so the host must assign m_camerist before it builds the
			/// drawer.
			/// </summary>
			public _AbstractDrawer(RGComponent host)
			{
				m_host = host;
				m_camerist = m_host.m_camerist;
			}

			/// <summary>
			/// Redrawing follows the host's flag, which many host methods set and DrawSurface
			/// clears.
			/// </summary>
			protected override bool NeedRedraw()
			{
				return m_host.m_bNeedRedraw;
			}

			/// <summary>
			/// Draws every route except the tortoise route first in the shared color, then draws
			/// the tortoise route in its own color, so the followed route ends up on top.
			/// </summary>
			public override void OnDraw(GameTimerEventArgs e)
			{
				if (!m_host.Enabled)
				{
					return;
				}

				// ClearRoute resets m_aDicRouteData to an empty array rather than null, so a
				// Length check is enough when no route is loaded.
				if (m_host.m_aDicRouteData.Length <= 0)
				{
					return;
				}

				// Rebuilds any visible block whose geometry is older than the last zoom, before
				// its triangles are used.
				m_host.UpdateWideRoad();

				m_effect.Alpha = 0.5f;
				m_effect.DiffuseColor = m_universalColorVector3;

				for (int i = 0; i < m_host.m_aDicRouteData.Length; i++)
				{
					// The tortoise route is drawn in the second pass below.
					if (i == m_host.m_iTortoiseRoute)
					{
						continue;
					}

					Dictionary<BlockId, RouteData>[] m_aDicRouteData = m_host.m_aDicRouteData[i];
					// A route whose first level entry is null counts as having no data.
					if (m_aDicRouteData[0] == null)
					{
						continue;
					}

					for (int j = 0; j < m_camerist.CameraBlocks.Length; j++)
					{
						BlockId blockId = m_camerist.CameraBlocks[j];
						// Each block has its own view matrix, so the effect pass must be applied
						// again before each block's draw call.
						m_effect.View = m_camerist.GetViewMatrix(blockId.X, blockId.Y);
						m_effect.Techniques[0].Passes[0].Apply();

						RouteData roadData;
						// Only the dictionary for the camera's current level is drawn, and only
						// blocks listed in CameraBlocks are looked up.
						if (m_aDicRouteData[m_camerist.Level].TryGetValue(blockId, out roadData))
						{
							// The primitive count is the index count / 3 because each triangle
							// takes three indices; for example, 12 indices draw 4 triangles.
							GraphicsDevice.DrawUserIndexedPrimitives<VertexPosition>(
								PrimitiveType.TriangleList,
								roadData.WideRoadPoints, 0, roadData.WideRoadPoints.Length,
								roadData.WideRoadDrawIndex, 0, roadData.WideRoadDrawIndex.Length / 3);
						}
					}
				}

				m_effect.DiffuseColor = m_tortoiseColorVector3;

				// Skips the second pass when m_iTortoiseRoute is past the end of the route array.
				if (m_host.m_aDicRouteData.Length > m_host.m_iTortoiseRoute)
				{
					Dictionary<BlockId, RouteData>[] m_aDicRouteData = m_host.m_aDicRouteData[m_host.m_iTortoiseRoute];
					if (m_aDicRouteData[0] != null)
					{
						for (int j = 0; j < m_camerist.CameraBlocks.Length; j++)
						{
							BlockId blockId = m_camerist.CameraBlocks[j];
							m_effect.View = m_camerist.GetViewMatrix(blockId.X, blockId.Y);
							m_effect.Techniques[0].Passes[0].Apply();

							RouteData roadData;
							if (m_aDicRouteData[m_camerist.Level].TryGetValue(blockId, out roadData))
							{
								GraphicsDevice.DrawUserIndexedPrimitives<VertexPosition>(
									PrimitiveType.TriangleList,
									roadData.WideRoadPoints, 0, roadData.WideRoadPoints.Length,
									roadData.WideRoadDrawIndex, 0, roadData.WideRoadDrawIndex.Length / 3);
							}
						}
					}
				}
			}

			/// <summary>
			/// Draws sprites from route 0 only. Link markers and icons appear only when exactly one
			/// route is loaded, and the tortoise of the followed route is moved and drawn whenever
			/// it exists.
			/// </summary>
			public override void DrawSurface(GameTimerEventArgs e)
			{
				if (m_host.Enabled &&
					m_host.m_aDicRouteData.Length > 0 &&
					m_host.m_aDicRouteData[0][0] != null)
				{
					Dictionary<BlockId, RouteData>[] m_aDicRouteData = m_host.m_aDicRouteData[0];

					// 画端点
					if (m_host.m_rgRoute != null &&
						m_host.m_rgRoute.Length == 1 &&
						m_host.m_rgRoute[0].Links != null)
					{
						RGRoute rgRoute = m_host.m_rgRoute[0];
						// With more than MAX_LINK_END_COUNT links, end points come from
						// RouteData.LinkEndPointInfo of each visible block and are projected every
						// frame; with fewer links, the positions cached in m_lstLinkEndInfo by
						// Update are used.
						if (rgRoute.Links.Length > MAX_LINK_END_COUNT)
						{
							for (int j = 0; j < m_camerist.CameraBlocks.Length; j++)
							{
								BlockId blockId = m_camerist.CameraBlocks[j];
								RouteData roadData;
								if (m_aDicRouteData[m_camerist.Level].TryGetValue(blockId, out roadData))
								{
									foreach (LinkPointInfo linkPointInfo in roadData.LinkEndPointInfo)
									{
										// Links without LinkDetail get neither a marker nor an
										// icon, the same filter SetData uses when it builds
										// m_lstLinkEndInfo.
										if (rgRoute.Links[linkPointInfo.LinkId].LinkDetail != null)
										{
											Vector2 geomCoordinate = roadData.GeomCoordinates[linkPointInfo.Index];
											float screenX, screenY;
											m_host.m_screen.ConvertGeoCoordinateToScreen2DXY(geomCoordinate.X, geomCoordinate.Y, out screenX, out screenY, true);

											// 画link端点
											SpriteBatch.Draw(
												m_textureLinkEnd,
												new Vector2(
												screenX - m_iTextureWidthLinkEnd,
												screenY - m_iTextureHeightLinkEnd),
												Color.White);

											RGLink link = rgRoute.Links[linkPointInfo.LinkId];
											Texture2D texture;
											// The icon is centred horizontally on the point and
											// lifted by m_fCenterIconYOffset pixels, and the
											// bubblator's hit test uses the same lift. A guide
											// code missing from the table gets a marker but no
											// icon.
											if (m_dicDirectionTextureTable.TryGetValue(link.RGGuideCode, out texture))
											{
												SpriteBatch.Draw(
													texture,
													new Vector2(
													screenX - texture.Width / 2f,
													screenY - texture.Height / 2f - m_fCenterIconYOffset),
													Color.White);
											}
										}
									}
								}
							}
						}
						else
						{
							if (m_host.m_lstLinkEndInfo != null)
							{
								for (int i = 0; i < m_host.m_lstLinkEndInfo.Count; i++)
								{
									LinkEndInfo linkEndInfo = m_host.m_lstLinkEndInfo[i];
									if (rgRoute.Links.Length > linkEndInfo.LinkIndex)
									{
										// 画link端点
										SpriteBatch.Draw(
											m_textureLinkEnd,
											new Vector2(
											linkEndInfo.ScreenPos.X - m_iTextureWidthLinkEnd,
											linkEndInfo.ScreenPos.Y - m_iTextureHeightLinkEnd),
											Color.White);

										RGLink link = rgRoute.Links[linkEndInfo.LinkIndex];
										Texture2D texture;
										if (m_dicDirectionTextureTable.TryGetValue(link.RGGuideCode, out texture))
										{
											SpriteBatch.Draw(
												texture,
												new Vector2(
												linkEndInfo.ScreenPos.X - texture.Width / 2f,
												linkEndInfo.ScreenPos.Y - texture.Height / 2f - m_fCenterIconYOffset),
												Color.White);
										}
									}
								}
							}
						}
					}

					// 小海龟
					if (m_host.m_tortoise.Length > m_host.m_iTortoiseRoute)
					{
						SeniorTortoise<RouteData> tortoise = m_host.m_tortoise[m_host.m_iTortoiseRoute];
						// Move runs on every surface draw, before NeedDraw is checked.
						tortoise.Move();
						if (tortoise.NeedDraw)
						{
							// The half-size offsets centre the sprite on Position2D.
							SpriteBatch.Draw(
								m_texture,
								new Vector2(
								tortoise.Position2D.X - m_iTextureWidthOffset,
								tortoise.Position2D.Y - m_iTextureHeightOffset),
								Color.White);
						}
					}
				}

				// The flag is cleared here, not in OnDraw, and it is cleared even when nothing was
				// drawn.
				m_host.m_bNeedRedraw = false;
			}

			/// <summary>
			/// Must run before any draw, because it creates m_effect and loads every texture. The
			/// table is filled with Dictionary.Add, which throws on a repeated key, so a second
			/// call on the same drawer would throw.
			/// </summary>
			public override void OnLoadContent(EventArgs e)
			{
				m_effect = new BasicEffect(GraphicsDevice);
				// This view is only a starting value; OnDraw sets a view for each block before it
				// draws.
				m_effect.View = m_host.m_map.GetGeoCoordinateViewMatrix(1);
				m_effect.Projection = m_host.m_map.GetGeoCoordinateProjectionMatrix();
				m_effect.World = Matrix.Identity;
				m_effect.Alpha = 0.5f;

				// The projection is recomputed from the camerist whenever the map orientation or
				// the screen size changes.
				m_host.m_map.Orientated += (o, args) =>
				{
					m_effect.Projection = m_camerist.GetProjectionMatrix();
				};

				m_host.m_map.Screen.ScreenSizeChanged += (o, args) =>
				{
					m_effect.Projection = m_camerist.GetProjectionMatrix();
				};

				m_texture = Content.Load<Texture2D>(@"Route\CarEle");
				m_iTextureWidthOffset = m_texture.Width / 2;
				m_iTextureHeightOffset = m_texture.Height / 2;

				m_textureLinkEnd = Content.Load<Texture2D>(@"Route\LinkEnd");

				m_iTextureWidthLinkEnd = m_textureLinkEnd.Width / 2;
				m_iTextureHeightLinkEnd = m_textureLinkEnd.Height - 6;

				// Maps each guide code to its direction icon. The bubblator's GetTexture2D falls
				// back to the link-end texture for codes not listed here.
				m_dicDirectionTextureTable.Add(RGGuideCode.GoForwardPass, Content.Load<Texture2D>(@"Route\CenterIcon\Direction\Forward"));
				m_dicDirectionTextureTable.Add(RGGuideCode.LeftGoForwordPass, Content.Load<Texture2D>(@"Route\CenterIcon\Direction\LF"));
				m_dicDirectionTextureTable.Add(RGGuideCode.RightGoForwordPass, Content.Load<Texture2D>(@"Route\CenterIcon\Direction\RF"));
				m_dicDirectionTextureTable.Add(RGGuideCode.Left, Content.Load<Texture2D>(@"Route\CenterIcon\Direction\L"));
				m_dicDirectionTextureTable.Add(RGGuideCode.Right, Content.Load<Texture2D>(@"Route\CenterIcon\Direction\R"));
				m_dicDirectionTextureTable.Add(RGGuideCode.LeftBehind, Content.Load<Texture2D>(@"Route\CenterIcon\Direction\LB"));
				m_dicDirectionTextureTable.Add(RGGuideCode.RightBehind, Content.Load<Texture2D>(@"Route\CenterIcon\Direction\RB"));

				m_dicDirectionTextureTable.Add(RGGuideCode.环岛, Content.Load<Texture2D>(@"Route\CenterIcon\Direction\TurnPlate"));
				m_dicDirectionTextureTable.Add(RGGuideCode.出环岛, Content.Load<Texture2D>(@"Route\CenterIcon\Direction\OutTP"));
				m_dicDirectionTextureTable.Add(RGGuideCode.Uturn, Content.Load<Texture2D>(@"Route\CenterIcon\Direction\Back"));
				// NoGuide reuses the forward arrow.
				m_dicDirectionTextureTable.Add(RGGuideCode.NoGuide, Content.Load<Texture2D>(@"Route\CenterIcon\Direction\Forward"));
			}
		}

		/// <summary>
		/// A tap on the map moves the tortoise of the followed route to the tapped point, and then
		/// normal tap handling continues.
		/// </summary>
		private class _AbstractGesture : GestureBase
		{
			private RGComponent m_host;
			private Screen m_screen;

			public _AbstractGesture(RGComponent host)
			{
				m_host = host;
				m_screen = m_host.m_screen;
			}

			protected override void OnTap(object sender, TapEventArgs e)
			{
				if (m_host.m_tortoise.Length > m_host.m_iTortoiseRoute)
				{
					double longitude;
					double latitude;
					// Converts screen pixels to map coordinates; the doubles are narrowed to float
					// for LocateTortoise.
					m_screen.ConvertScreen2DToGeoCoordinate(e.Position.X, e.Position.Y, out longitude, out latitude);

					m_host.m_tortoise[m_host.m_iTortoiseRoute].LocateTortoise((float)longitude, (float)latitude);
				}

				base.OnTap(sender, e);
			}
		}

		/// <summary>
		/// Banner slot identified by the host's m_key; SwitchTortoise fills in its lines.
		/// </summary>
		private class Banner : SeniorBannerBase
		{
			private RGComponent m_host;
			public Banner(RGComponent host)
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

			/// <summary>
			/// ClearRoute removes the banner with this same key.
			/// </summary>
			public override int Key
			{
				get { return m_host.m_key; }
			}
		}

		/// <summary>
		/// Cached screen position of one link's end point, used when the single route has at most
		/// MAX_LINK_END_COUNT links. Because it is a struct, a list entry must be read, changed and
		/// written back.
		/// </summary>
		private struct LinkEndInfo
		{
			public Vector2 ScreenPos;
			public int LinkIndex;

			public void UpdateScreenPos(Screen screen, int longValue, int latValue)
			{
				float screenX, screenY;
				screen.ConvertGeoCoordinateToScreen2DXY(
					longValue,
					latValue,
					out screenX, out screenY, false);

				ScreenPos = new Vector2(screenX, screenY);
			}
		}

		/// <summary>
		/// Drives the info bubble for the links of a single loaded route: it hit-tests icons, pops
		/// up a given link and steps through links, and reports each choice to the host through
		/// SetSelected.
		/// </summary>
		private class _AbstractBubblator : IconBubblatorBase
		{
			private Screen Screen;
			/// <summary>
			/// 宿主
			/// </summary>
			private RGComponent m_host;
			/// <summary>
			/// 摄像师
			/// </summary>
			private RegularCameristBase m_camerist;

			/// <summary>
			/// icon的贴图
			/// </summary>
			private Texture2D Texture;
			/// <summary>
			/// Index into m_rgRoute[0].Links of the link the bubble shows, or -1 for none.
			/// </summary>
			private int m_iSelectedLinkIndex = -1;

			public _AbstractBubblator(RGComponent host)
				: base(host.TextGenerator)
			{
				m_host = host;
				this.Screen = host.m_map.Screen;
				m_camerist = host.m_camerist;
			}

			/// <summary>
			/// Returns true and prepares a bubble for the link whose direction icon lies nearest to
			/// position within HitScreenDistanceSquared. It works only while enabled and with
			/// exactly one route. Distance is measured to the icon centre, which sits
			/// m_fCenterIconYOffset pixels above the end point as DrawSurface draws it.
			/// </summary>
			public override bool HitSelect(Vector2 position)
			{
				if (!Enabled)
				{
					return false;
				}

				if (m_host.m_aDicRouteData == null ||
					m_host.m_aDicRouteData.Length != 1)
				{
					return false;
				}

				Dictionary<BlockId, RouteData>[] m_aDicRouteData = m_host.m_aDicRouteData[0];
				RGRoute rgRoute = m_host.m_rgRoute[0];
				if (m_aDicRouteData == null ||
					m_aDicRouteData.Length == 0 ||
					rgRoute == null ||
					rgRoute.Links == null)
				{
					return false;
				}

				bool bShow = false;
				Dictionary<BlockId, RouteData> roadDictionary = m_aDicRouteData[m_camerist.Level];
				RouteData roadData = null;
				int selectedEndPointIndex = 0;
				// Clears any earlier selection first. SetSelected with -1 fails its range check,
				// so it only resets the indices, breaks the bubble and requests a redraw.
				m_iSelectedLinkIndex = -1;
				m_host.SetSelected(m_iSelectedLinkIndex, false, false, false);

				RGLink rgLink = null;

				// Uses the same split as DrawSurface: large routes search end points in the
				// visible blocks, and small routes use the cached list.
				if (m_host.m_rgRoute[0].Links.Length > MAX_LINK_END_COUNT)
				{
					foreach (BlockId blockId in m_camerist.CameraBlocks)
					{
						RouteData roadDataTmp;
						if (m_aDicRouteData[m_camerist.Level].TryGetValue(blockId, out roadDataTmp))
						{
							double minDist = float.MaxValue;

							foreach (LinkPointInfo linkPointInfo in roadDataTmp.LinkEndPointInfo)
							{
								if (m_host.m_rgRoute[0].Links[linkPointInfo.LinkId].LinkDetail != null)
								{
									Vector2 geomCoordinate = roadDataTmp.GeomCoordinates[linkPointInfo.Index];
									float screenX, screenY;
									Screen.ConvertGeoCoordinateToScreen2DXY(geomCoordinate.X, geomCoordinate.Y, out screenX, out screenY, false);
									Vector2 scrPos = new Vector2(screenX, screenY - m_host.m_drawer.m_fCenterIconYOffset);
									Vector2 tmpVector2 = position - scrPos;
									double lengthSquared = tmpVector2.LengthSquared();
									// A point is kept only if it lies inside the hit radius and is
									// closer than the best so far; with squared distances 400 and
									// 100, both in range, the 100 one wins.
									if (lengthSquared < HitScreenDistanceSquared && minDist > lengthSquared)
									{
										int linkIndex = linkPointInfo.LinkId;
										rgLink = rgRoute.Links[linkIndex];
										selectedEndPointIndex = linkPointInfo.Index;
										m_iSelectedLinkIndex = linkIndex;
										minDist = lengthSquared;
										bShow = true;
										roadData = roadDataTmp;
									}
								}
							}
						}
					}

					// On a hit, the text, icon and anchor are set before Prepare reads them.
					// SetSelected receives bPopup false so that it does not pop up a bubble of its
					// own.
					if (bShow)
					{
						TextContent = rgLink.ToString();
						SetIconTexture(GetTexture2D(rgLink.RGGuideCode));
						if (roadData != null)
						{
							// Geometry is stored as floats and truncated to int for the anchor.
							Longitude = (int)roadData.GeomCoordinates[selectedEndPointIndex].X;
							Latitude = (int)roadData.GeomCoordinates[selectedEndPointIndex].Y;
							if (m_iSelectedLinkIndex != -1)
							{
								m_host.SetSelected(m_iSelectedLinkIndex, false, false, false);
							}
						}
						Prepare();
						return true;
					}
					else
					{
						return false;
					}
				}
				else
				{
					if (m_host.m_lstLinkEndInfo != null)
					{
						float minDist = float.MaxValue;
						for (int i = 0; i < m_host.m_lstLinkEndInfo.Count; i++)
						{
							LinkEndInfo linkEndInfo = m_host.m_lstLinkEndInfo[i];
							// Applies the same upward icon lift as the drawn icon.
							Vector2 scrPos = new Vector2(linkEndInfo.ScreenPos.X, linkEndInfo.ScreenPos.Y - m_host.m_drawer.m_fCenterIconYOffset);
							float lengthSquared = (position - scrPos).LengthSquared();
							if (lengthSquared < HitScreenDistanceSquared && minDist > lengthSquared)
							{
								int linkIndex = linkEndInfo.LinkIndex;
								rgLink = rgRoute.Links[linkIndex];
								m_iSelectedLinkIndex = linkIndex;
								minDist = lengthSquared;
								bShow = true;
							}
						}
					}

					if (bShow)
					{
						// The anchor is the last point of the link's geometry, so the link needs
						// at least two points.
						if (rgLink != null &&
							rgLink.LinkGeom.Length > 1)
						{
							TextContent = rgLink.ToString();
							SetIconTexture(GetTexture2D(rgLink.RGGuideCode));
							Longitude = rgLink.LinkGeom[rgLink.LinkGeom.Length - 1].X;
							Latitude = rgLink.LinkGeom[rgLink.LinkGeom.Length - 1].Y;
							if (m_iSelectedLinkIndex != -1)
							{
								m_host.SetSelected(m_iSelectedLinkIndex, false, false, false);
							}
						}
						Prepare();
						return true;
					}
					else
					{
						return false;
					}
				}
			}

			/// <summary>
			/// Shows the bubble for linkIndex, anchored at the last point of its geometry, but only
			/// when a single route is loaded and the index is below the link count.
			/// </summary>
			public void Popup(int linkIndex)
			{
				if (m_host.m_rgRoute != null &&
					m_host.m_rgRoute.Length == 1 &&
					m_host.m_rgRoute[0].Links != null &&
					m_host.m_rgRoute[0].Links.Length > linkIndex)
				{
					RGLink rgLink = m_host.m_rgRoute[0].Links[linkIndex];
					TextContent = rgLink.ToString();
					Point point = rgLink.LinkGeom[rgLink.LinkGeom.Length - 1];
					Longitude = point.X;
					Latitude = point.Y;

					SetIconTexture(GetTexture2D(rgLink.RGGuideCode));
					Prepare();
					this.Popup();
				}
			}

			private void SetIconTexture(Texture2D texture)
			{
				this.Texture = texture;
			}

			/// <summary>
			/// Builds the icon button from the current Longitude, Latitude, TextContent and
			/// Texture, so all of these must be set before it is called.
			/// </summary>
			private void Prepare()
			{
				IconButton navBtn = new IconButton(
					Longitude, Latitude, TextContent,
					this.m_iconBubble, this.Screen, this.Texture);

				base.Prepare(navBtn);
			}

			/// <summary>
			/// Forgets the selection and removes any bubble.
			/// </summary>
			public void Clear()
			{
				m_iSelectedLinkIndex = -1;
				this.BreakBubble();
			}

			/// <summary>
			/// Steps to the previous link that has an end marker, wrapping from the first link to
			/// the last, and pops up its bubble. With 5 links and index 0 or -1, the search starts
			/// at 4.
			/// </summary>
			public void GoBackward()
			{
				if (GetCanBackward())
				{
					if (m_iSelectedLinkIndex <= 0)
					{
						m_iSelectedLinkIndex = m_host.m_rgRoute[0].Links.Length;
					}
					m_iSelectedLinkIndex--;
					m_iSelectedLinkIndex %= m_host.m_rgRoute[0].Links.Length;
					bool bFind = false;
					int iLoopCount = 0;
					// Each round looks for the current index among the end points. If it is not
					// found, the index moves back one, and a value below 0 becomes the link count;
					// the loop stops after as many rounds as there are links.
					while (!bFind)
					{
						if (m_iSelectedLinkIndex != -1)
						{
							if (m_host.m_rgRoute[0].Links.Length > MAX_LINK_END_COUNT)
							{
								// Unlike the hit test, this searches every block at the current
								// level, not only those on camera, so links off screen can be
								// reached.
								Dictionary<BlockId, RouteData> roadDictionary = m_host.m_aDicRouteData[0][m_camerist.Level];
								foreach (RouteData routeData in roadDictionary.Values)
								{
									if (bFind)
									{
										break;
									}

									for (int i = 0; i < routeData.LinkEndPointInfo.Count; i++)
									{
										LinkPointInfo linkPointInfo = routeData.LinkEndPointInfo[i];
										if (m_host.m_rgRoute[0].Links[linkPointInfo.LinkId].LinkDetail != null &&
											m_iSelectedLinkIndex == linkPointInfo.LinkId)
										{
											RGLink rgLink = m_host.m_rgRoute[0].Links[linkPointInfo.LinkId];
											if (rgLink != null &&
												rgLink.LinkGeom.Length > 1)
											{
												TextContent = rgLink.ToString();
												Longitude = (int)routeData.GeomCoordinates[linkPointInfo.Index].X;
												Latitude = (int)routeData.GeomCoordinates[linkPointInfo.Index].Y;
												SetIconTexture(GetTexture2D(rgLink.RGGuideCode));
												m_host.SetSelected(m_iSelectedLinkIndex, false, false, false);
												bFind = true;
												break;
											}
										}
									}
								}
							}
							else
							{
								if (m_host.m_lstLinkEndInfo != null)
								{
									for (int i = 0; i < m_host.m_lstLinkEndInfo.Count; i++)
									{
										if (bFind)
										{
											break;
										}

										LinkEndInfo linkEndInfo = m_host.m_lstLinkEndInfo[i];
										if (m_host.m_rgRoute[0].Links.Length > linkEndInfo.LinkIndex &&
											m_iSelectedLinkIndex == linkEndInfo.LinkIndex)
										{
											RGLink rgLink = m_host.m_rgRoute[0].Links[linkEndInfo.LinkIndex];
											TextContent = rgLink.ToString();
											Longitude = rgLink.LinkGeom[rgLink.LinkGeom.Length - 1].X;
											Latitude = rgLink.LinkGeom[rgLink.LinkGeom.Length - 1].Y;
											SetIconTexture(GetTexture2D(rgLink.RGGuideCode));
											m_host.SetSelected(m_iSelectedLinkIndex, false, false, false);
											bFind = true;
											break;
										}
									}
								}
							}
							if (bFind)
							{
								break;
							}
							else
							{
								m_iSelectedLinkIndex--;
								if (m_iSelectedLinkIndex < 0)
								{
									m_iSelectedLinkIndex = m_host.m_rgRoute[0].Links.Length;
								}
							}
							iLoopCount++;
							if (iLoopCount >= m_host.m_rgRoute[0].Links.Length)
							{
								break;
							}
						}
					}
					if (bFind)
					{
						Prepare();
						Popup();
					}
				}
			}

			/// <summary>
			/// Steps to the next link that has an end marker, wrapping to 0 after the last link,
			/// and pops up its bubble. From index 4 of 5 links, or from -1 when nothing is
			/// selected, the search starts at 0.
			/// </summary>
			public void GoForward()
			{
				if (GetCanForward())
				{
					m_iSelectedLinkIndex++;
					m_iSelectedLinkIndex %= m_host.m_rgRoute[0].Links.Length;
					// Reads route 0 at the current level; GetCanForward has already confirmed that
					// exactly one route is loaded.
					Dictionary<BlockId, RouteData> roadDictionary = m_host.m_aDicRouteData[0][m_camerist.Level];
					bool bFind = false;
					int iLoopCount = 0;
					while (!bFind)
					{
						if (m_host.m_rgRoute[0].Links.Length > MAX_LINK_END_COUNT)
						{
							foreach (RouteData routeData in roadDictionary.Values)
							{
								if (bFind)
								{
									break;
								}

								for (int i = 0; i < routeData.LinkEndPointInfo.Count; i++)
								{
									LinkPointInfo linkPointInfo = routeData.LinkEndPointInfo[i];
									if (m_host.m_rgRoute[0].Links[linkPointInfo.LinkId].LinkDetail != null &&
										m_iSelectedLinkIndex == linkPointInfo.LinkId)
									{
										RGLink rgLink = m_host.m_rgRoute[0].Links[linkPointInfo.LinkId];
										TextContent = rgLink.ToString();
										Longitude = (int)routeData.GeomCoordinates[linkPointInfo.Index].X;
										Latitude = (int)routeData.GeomCoordinates[linkPointInfo.Index].Y;
										SetIconTexture(GetTexture2D(rgLink.RGGuideCode));
										m_host.SetSelected(m_iSelectedLinkIndex, false, false, false);
										bFind = true;
										break;
									}
								}
							}
						}
						else
						{
							if (m_host.m_lstLinkEndInfo != null)
							{
								for (int i = 0; i < m_host.m_lstLinkEndInfo.Count; i++)
								{
									if (bFind)
									{
										break;
									}

									LinkEndInfo linkEndInfo = m_host.m_lstLinkEndInfo[i];
									if (m_host.m_rgRoute[0].Links.Length > linkEndInfo.LinkIndex &&
										m_iSelectedLinkIndex == linkEndInfo.LinkIndex)
									{
										RGLink rgLink = m_host.m_rgRoute[0].Links[linkEndInfo.LinkIndex];
										TextContent = rgLink.ToString();
										Longitude = rgLink.LinkGeom[rgLink.LinkGeom.Length - 1].X;
										Latitude = rgLink.LinkGeom[rgLink.LinkGeom.Length - 1].Y;
										SetIconTexture(GetTexture2D(rgLink.RGGuideCode));
										m_host.SetSelected(m_iSelectedLinkIndex, false, false, false);
										bFind = true;
										break;
									}
								}
							}
						}
						if (bFind)
						{
							break;
						}
						else
						{
							// Advances with wrap-around, for example from 4 to 0 with 5 links; at
							// most Links.Length indices are tried.
							m_iSelectedLinkIndex = ++m_iSelectedLinkIndex % m_host.m_rgRoute[0].Links.Length;
						}
						iLoopCount++;
						if (iLoopCount >= m_host.m_rgRoute[0].Links.Length)
						{
							break;
						}
					}
					if (bFind)
					{
						Prepare();
						Popup();
					}
				}
			}

			/// <summary>
			/// Stepping needs exactly one route with at least two links, and GetCanBackward applies
			/// the same test.
			/// </summary>
			public bool GetCanForward()
			{
				return
					m_host.m_rgRoute != null &&
					m_host.m_rgRoute.Length == 1 &&
					m_host.m_rgRoute[0].Links != null &&
					m_host.m_rgRoute[0].Links.Length > 1;
			}

			public bool GetCanBackward()
			{
				return
					m_host.m_rgRoute != null &&
					m_host.m_rgRoute.Length == 1 &&
					m_host.m_rgRoute[0].Links != null &&
					m_host.m_rgRoute[0].Links.Length > 1;
			}

			public void SetSelectedIndex(int index)
			{
				m_iSelectedLinkIndex = index;
			}

			/// <summary>
			/// Looks up the drawer's direction icon and falls back to the link-end texture for
			/// codes without one.
			/// </summary>
			private Texture2D GetTexture2D(RGGuideCode iconType)
			{
				Texture2D texture;
				if (m_host.m_drawer.m_dicDirectionTextureTable.TryGetValue(iconType, out texture))
				{
					return texture;
				}
				else
				{
					return m_host.m_drawer.m_textureLinkEnd;
				}
			}
		}

		/// <summary>
		/// Hands out the nested helpers created in the constructor.
		/// </summary>
		public AbstractDrawer GetDrawer()
		{
			return m_drawer;
		}

		public AbstractGesture GetGesturController()
		{
			return m_gesture;
		}

		public IBanner GetBanner()
		{
			return m_banner;
		}

		/// <summary>
		/// Link count above which link ends are read from the per-block RouteData instead of being
		/// cached in m_lstLinkEndInfo; drawing, hit testing and stepping all branch on it.
		/// </summary>
		private const int MAX_LINK_END_COUNT = 100;

		private _AbstractDrawer m_drawer;
		/// <summary>
		/// Banner key shared by Banner.Key and ClearRoute.
		/// </summary>
		private readonly int m_key = 3;
		/// <summary>
		/// 是否需要重绘
		/// </summary>
		private bool m_bNeedRedraw;
		private _AbstractGesture m_gesture;
		private Banner m_banner;
		/// <summary>
		/// Together with m_iLinkDrawIndex, marks the selected link; Update rebuilds its highlight
		/// only when neither is -1.
		/// </summary>
		private int m_iRouteDrawIndex = -1;
		private int m_iLinkDrawIndex = -1;
		private RGProtocol m_protocol;
		private Map m_map;
		private Screen m_screen;
		private RegularCameristBase m_camerist;
		private RGRoute[] m_rgRoute;
		/// <summary>
		/// Indexed first by route, then by camera level, then by block. It starts empty so that
		/// Length checks work before any data arrives.
		/// </summary>
		private Dictionary<BlockId, RouteData>[][] m_aDicRouteData = new Dictionary<BlockId, RouteData>[0][];
		private RouteSurface m_selectedRoute;
		private RouteCuspComponent m_routeCusp;
		private RGType m_rgType = RGType.推荐路线;
		/// <summary>
		/// 当前要跑的海龟的路线
		/// </summary>
		private int m_iTortoiseRoute = 0;
		/// <summary>
		/// Holds one tortoise per route, parallel to m_rgRoute and m_aDicRouteData; only the one at
		/// m_iTortoiseRoute is enabled.
		/// </summary>
		private SeniorTortoise<RouteData>[] m_tortoise;
		private BannerComponent m_bannerComponent;
		/// <summary>
		/// Zoom generation counter: MakeWideRoad increments it and stamps the blocks it rebuilds,
		/// and UpdateWideRoad rebuilds any block whose stamp differs.
		/// </summary>
		private ulong m_ulUpdatedCount;
		private bool m_enabled = false;
		public bool Enabled
		{
			get
			{
				return m_enabled;
			}
			// Disabling discards all route data through ClearRoute, so enabling again does not
			// bring back an earlier route; enabling refreshes the screen data for whatever is
			// loaded.
			set
			{
				m_bNeedRedraw = true;
				m_enabled = value;
				m_bubblator.Enabled = value;

				if (!value)
				{
					ClearRoute();
				}
				else
				{
					UpdateDrawData(this, EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Cached link ends for a single route of at most MAX_LINK_END_COUNT links; SetData fills
		/// it and Update refreshes the positions.
		/// </summary>
		private List<LinkEndInfo> m_lstLinkEndInfo = new List<LinkEndInfo>();
		/// <summary>
		/// Setting the type raises RGTypeChanged, and Go sends the current value with each request;
		/// the getter is private.
		/// </summary>
		public RGType RGType
		{
			private get
			{
				return m_rgType;
			}
			set
			{
				m_rgType = value;
				RaiseRGTypeChanged();
			}
		}
		private TextBlockTextGenerator TextGenerator { get; set; }

		private _AbstractBubblator m_bubblator;

		/// <summary>
		/// Order matters here: the drawer and gesture copy m_camerist and m_screen, the bubblator
		/// reads TextGenerator, and Banner's base constructor reads m_bannerComponent, so each is
		/// created after the field it needs.
		/// </summary>
		public RGComponent(Map map, RouteCuspComponent routeCusp, RegularCameristBase camerist, string domainName, ushort port, TextBlockTextGenerator textGenerator, BannerComponent bannerComponent)
		{
			m_map = map;
			m_screen = map.Screen;
			m_camerist = camerist;
			this.TextGenerator = textGenerator;

			m_drawer = new _AbstractDrawer(this);
			m_gesture = new _AbstractGesture(this);

			m_routeCusp = routeCusp;
			// View changes refresh the screen-space data, zooms rebuild road widths for the
			// visible blocks, and moves rebuild only blocks not yet updated since the last zoom.
			m_map.ViewChanged += new EventHandler(UpdateDrawData);
			m_map.Zoomed += new EventHandler(MakeWideRoad);
			m_map.Moved += (o, e) => { UpdateWideRoad(); };

			m_protocol = new RGProtocol(domainName, port);

			// Raises RGTypeChanged, which has no handlers yet at this point.
			RGType = RGType.推荐路线;

			m_tortoise = new SeniorTortoise<RouteData>[0];

			m_bubblator = new _AbstractBubblator(this);
			m_bannerComponent = bannerComponent;

			m_banner = new Banner(this);
		}

		/// <summary>
		/// Handler for ViewChanged; it skips Update while disabled or when no route is loaded.
		/// </summary>
		private void UpdateDrawData(object sender, EventArgs e)
		{
			if (Enabled &&
				m_aDicRouteData != null &&
				m_aDicRouteData.Length > 0)
			{
				Update();
			}
		}

		/// <summary>
		/// Runs on zoom: it starts a new generation and rebuilds the wide-road geometry of every
		/// on-camera block of every route at the current level.
		/// </summary>
		private void MakeWideRoad(object sender, EventArgs e)
		{
			if (Enabled &&
				m_aDicRouteData != null &&
				m_aDicRouteData.Length > 0)
			{
				m_ulUpdatedCount++;
				for (int i = 0; i < m_aDicRouteData.Length; i++)
				{
					if (m_aDicRouteData[i][m_camerist.Level] != null)
					{
						foreach (BlockId blockId in m_camerist.CameraBlocks)
						{
							RouteData roadData;
							if (m_aDicRouteData[i][m_camerist.Level].TryGetValue(blockId, out roadData))
							{
								// Below a map scale of 25, the width factor becomes 20 / MapScale,
								// so a scale of 10 gives 2 and widens the roads; at 25 or more it
								// stays 1.
								double lineWidthMultiplier = 1;
								if (m_screen.MapScale < 25)
								{
									lineWidthMultiplier = 20 / m_screen.MapScale;
								}
								roadData.PrepareToDraw(s_wholeLineWidth, s_wholeLineWidth + 2, m_camerist.CameraZoomRatio * lineWidthMultiplier);
								roadData.UpdatedCount = m_ulUpdatedCount;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Runs on map moves and at the start of OnDraw. It rebuilds only blocks whose UpdatedCount
		/// differs from m_ulUpdatedCount, so a block that scrolls into view after a zoom is rebuilt
		/// once and then left alone.
		/// </summary>
		private void UpdateWideRoad()
		{
			if (Enabled &&
				m_aDicRouteData != null &&
				m_aDicRouteData.Length > 0)
			{
				for (int i = 0; i < m_aDicRouteData.Length; i++)
				{
					if (m_aDicRouteData[i][m_camerist.Level] != null)
					{
						foreach (BlockId blockId in m_camerist.CameraBlocks)
						{
							RouteData roadData;
							if (m_aDicRouteData[i][m_camerist.Level].TryGetValue(blockId, out roadData))
							{
								if (roadData.UpdatedCount != m_ulUpdatedCount)
								{
									double lineWidthMultiplier = 1;
									if (m_screen.MapScale < 25)
									{
										lineWidthMultiplier = 20 / m_screen.MapScale;
									}
									roadData.PrepareToDraw(s_wholeLineWidth, s_wholeLineWidth + 2, m_camerist.CameraZoomRatio * lineWidthMultiplier);
									roadData.UpdatedCount = m_ulUpdatedCount;
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Requests a route from the cusp's source to its destination for the current RGType, and
		/// does nothing when routeCusp.GetBothEffective() is false. On success, the raw route is
		/// divided into blocks before callBack sees it.
		/// </summary>
		public void Go(NetProtocolCallback<RGProtocol.Args, RGProtocol.Result<RouteData>> callBack)
		{
			if (m_routeCusp.GetBothEffective())
			{
				NetProtocolCallback<RGProtocol.Args, RGProtocol.Result<RouteData>> callBack2 = (args, result) =>
				{
					switch (result.ResultType)
					{
						case ProtocolResultType.Success:
							// A successful reply with no route, or one Divide returns null for,
							// returns without calling callBack; every other result, failures
							// included, is passed through.
							if (result.Content == null ||
								result.Content.RGRoute == null)
							{
								return;
							}

							DividedRGRoute<RouteData> dRGRoute = Divide(result.Content.RGRoute);
							if (dRGRoute == null)
							{
								return;
							}
							result.Content = dRGRoute;
							// The route header shown in the banner is the request's RGType as
							// text.
							result.Content.RGRoute.RouteHeader = args.RgType.ToString();

							break;
						default:
							break;
					}
					callBack(args, result);
				};
				m_protocol.AsyncRequest<RouteData>(new RGProtocol.Args
				{
					StartLong = m_routeCusp.SourceCoordinate.X,
					StartLat = m_routeCusp.SourceCoordinate.Y,
					EndLong = m_routeCusp.DestCoordinate.X,
					EndLat = m_routeCusp.DestCoordinate.Y,
					RgType = this.RGType
				}, callBack2);
			}
		}

		public void Abort()
		{
			m_protocol.Abort();
		}

		/// <summary>
		/// Marks linkIndex of route 0 as selected, can move or zoom the map to it, builds its
		/// highlight geometry and, if bPopup is set, shows its bubble. An index outside the link
		/// range only resets the selection, breaks any bubble and requests a redraw.
		/// </summary>
		public void SetSelected(int linkIndex, bool bLocate, bool bZoom, bool bPopup = true)
		{
			m_iRouteDrawIndex = 0;
			m_iLinkDrawIndex = linkIndex;
			m_bubblator.SetSelectedIndex(linkIndex);
			m_bubblator.BreakBubble();

			if (m_rgRoute != null &&
				m_rgRoute.Length > 0 &&
				linkIndex >= 0 &&
				linkIndex < m_rgRoute[0].Links.Length)
			{
				Point[] linkGeom = m_rgRoute[0].Links[linkIndex].LinkGeom;

				if (linkGeom == null)
				{
					return; // link的形状还没有被创建
				}

				if (bLocate || bZoom)
				{
					if (linkGeom.Length != 0)
					{
						// Computes the bounding box of the link's points in the route's integer
						// coordinates.
						int iMaxX = Int32.MinValue;
						int iMaxY = Int32.MinValue;
						int iMinX = Int32.MaxValue;
						int iMinY = Int32.MaxValue;
						for (int i = 0; i < linkGeom.Length; i++)
						{
							Point p = linkGeom[i];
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
						// Computes the centre of the box; for example, X from 100 to 300 gives
						// 200.
						double avgX = iMinX + iMaxX;
						double avgY = iMinY + iMaxY;
						avgX /= 2;
						avgY /= 2;
						if (bLocate)
						{
							if (bZoom)
							{
								/// 先缩放到原来的整个范围的矩形，然后再缩放到放大一倍的整个范围的矩形
								RaiseLocateAndZoom(new LocateAndZoomEventArgs(iMinX, iMinY, iMaxX, iMaxY, true));
								// With both flags, the map is first fitted to the link's box and
								// then to a box enlarged on every side by three times the map
								// distance that the link-end marker's height covers.
								int iDelt = (int)(m_screen.GetLongDistance(m_drawer.m_textureLinkEnd.Height) * 3);
								iMinX -= iDelt;
								iMaxX += iDelt;
								iMaxY += iDelt;
								iMinY -= iDelt;
								RaiseLocateAndZoom(new LocateAndZoomEventArgs(iMinX, iMinY, iMaxX, iMaxY, true));
							}
							else
							{
								// Locate only: raises Located with the box midpoint.
								RaiseLocated(new LocateAndZoomEventArgs(avgX, avgY));
							}
						}
						else if (bZoom)
						{
							// Zoom only: fits the box, with the last argument false.
							RaiseLocateAndZoom(new LocateAndZoomEventArgs(iMinX, iMinY, iMaxX, iMaxY, false));
						}
					}
				}

				// The highlight is built from screen points with widths 3 and 4; Update later
				// rebuilds it with widths scaled to the map.
				m_selectedRoute = new RouteSurface();

				List<Vector2> result = RouteHelper.GetScreenPoints(linkGeom, m_screen);

				m_selectedRoute.InitializeRoute(1);
				RouteHelper.CalculateDrawData(
					result,
					s_iLineWidth - 1, s_iLineWidth,
					RouteData.GetOffset,
					out m_selectedRoute.Roads[0], out m_selectedRoute.Figures[0], out m_selectedRoute.DrawIndexes[0]);

				if (bPopup)
				{
					m_bubblator.Popup(linkIndex);
				}
			}

			m_bNeedRedraw = true;
		}

		/// <summary>
		/// Raises LocatedAndZoomed with the union of all routes' LBPoint and RTPoint boxes; boxes
		/// (0,0)-(10,10) and (5,-5)-(20,8) give (0,-5)-(20,10).
		/// </summary>
		public void LocateAndZoom()
		{
			if (m_rgRoute != null &&
				m_rgRoute.Length > 0)
			{
				int iMaxX = Int32.MinValue;
				int iMaxY = Int32.MinValue;
				int iMinX = Int32.MaxValue;
				int iMinY = Int32.MaxValue;
				for (int i = 0; i < m_rgRoute.Length; i++)
				{
					RGRoute rgRoute = m_rgRoute[i];
					if (rgRoute.LBPoint.X < iMinX)
					{
						iMinX = rgRoute.LBPoint.X;
					}
					if (rgRoute.RTPoint.X > iMaxX)
					{
						iMaxX = rgRoute.RTPoint.X;
					}
					if (rgRoute.RTPoint.Y > iMaxY)
					{
						iMaxY = rgRoute.RTPoint.Y;
					}
					if (rgRoute.LBPoint.Y < iMinY)
					{
						iMinY = rgRoute.LBPoint.Y;
					}
				}
				RaiseLocateAndZoom(new LocateAndZoomEventArgs(iMinX, iMinY, iMaxX, iMaxY, true));
			}
		}

		/// <summary>
		/// Unbinds every tortoise, resets all route state to empty arrays, null or -1, and clears
		/// the bubble and this component's banner.
		/// </summary>
		public void ClearRoute()
		{
			for (int i = 0; i < m_tortoise.Length; i++)
			{
				m_tortoise[i].Bind(null, null);
			}

			m_tortoise = new SeniorTortoise<RouteData>[0];
			m_rgRoute = null;
			// Empty rather than null, so drawing and the event handlers see no routes through
			// their Length checks.
			m_aDicRouteData = new Dictionary<BlockId, RouteData>[0][];
			m_selectedRoute = null;
			m_iRouteDrawIndex = -1;
			m_iLinkDrawIndex = -1;
			m_iTortoiseRoute = 0;
			m_lstLinkEndInfo.Clear();
			if (m_bubblator != null)
			{
				m_bubblator.Clear();
			}

			m_bannerComponent.ClearBanner(this.m_key);
		}

		/// <summary>
		/// Replaces all routes at once, and a null collection clears everything. An entry missing
		/// its route, divided data or distance info leaves null slots in the three parallel arrays.
		/// After loading, Update computes screen positions, the selection is dropped and
		/// SwitchTortoise enables the first route's tortoise and shows its banner.
		/// </summary>
		public void SetData(IList<DividedRGRoute<RouteData>> dividedRouteCollection)
		{
			if (dividedRouteCollection == null)
			{
				ClearRoute();
				return;
			}

			if (m_bubblator != null)
			{
				m_bubblator.Clear();
			}

			m_lstLinkEndInfo = new List<LinkEndInfo>();
			m_iTortoiseRoute = 0;
			m_iRouteDrawIndex = -1;
			m_iLinkDrawIndex = -1;
			int iRouteCount = dividedRouteCollection.Count;
			m_aDicRouteData = new Dictionary<BlockId, RouteData>[iRouteCount][];
			m_rgRoute = new RGRoute[iRouteCount];
			m_tortoise = new SeniorTortoise<RouteData>[iRouteCount];
			for (int i = 0; i < iRouteCount; i++)
			{
				DividedRGRoute<RouteData> dRGRoute = dividedRouteCollection[i];
				if (dRGRoute != null &&
					dRGRoute.RGRoute != null &&
					dRGRoute.DividedRoute != null &&
					dRGRoute.DistanceInfo != null)
				{
					RGRoute rgRoute = dRGRoute.RGRoute;

					m_rgRoute[i] = rgRoute;

					// Link ends are cached only for a lone route with at most MAX_LINK_END_COUNT
					// links, and only for links with LinkDetail and at least two geometry points;
					// the Update call below fills their screen positions.
					if (iRouteCount == 1 &&
						rgRoute.Links.Length <= MAX_LINK_END_COUNT)
					{
						for (int j = 0; j < rgRoute.Links.Length; j++)
						{
							RGLink rgLink = rgRoute.Links[j];
							if (rgLink.LinkDetail != null &&
								rgLink.LinkGeom.Length >= 2)
							{
								LinkEndInfo linkEndInfo = new LinkEndInfo();
								linkEndInfo.LinkIndex = j;
								m_lstLinkEndInfo.Add(linkEndInfo);
							}
						}
					}

					m_aDicRouteData[i] = dRGRoute.DividedRoute;
					// Each tortoise is built with 5, the map and the camerist, and is bound to its
					// route's distance info and block data.
					m_tortoise[i] = new SeniorTortoise<RouteData>(5, m_map, m_camerist);
					m_tortoise[i].Enabled = true;
					m_tortoise[i].Bind(dRGRoute.DistanceInfo, m_aDicRouteData[i]);
				}
			}
			// The draw indices were reset to -1 above, so this call only refreshes link-end
			// positions.
			Update();
			m_selectedRoute = null;
			m_bNeedRedraw = true;
			SwitchTortoise();
		}

		/// <summary>
		/// Convenience overload for one route; unlike the list overload, a null argument is ignored
		/// rather than clearing the current route.
		/// </summary>
		public void SetData(DividedRGRoute<RouteData> dividedRoute)
		{
			if (dividedRoute != null)
			{
				List<DividedRGRoute<RouteData>> routes = new List<DividedRGRoute<RouteData>>(); routes.Add(dividedRoute);
				SetData(routes);
			}
		}

		/// <summary>
		/// With several routes, moves the tortoise to the previous route with wrap-around; with a
		/// single route, steps the bubble to the previous link.
		/// </summary>
		public void GoBackward()
		{
			if (m_rgRoute == null ||
				m_rgRoute.Length == 0)
			{
				return;
			}

			int iRouteCount = m_rgRoute.Length;

			if (iRouteCount != 1)
			{
				// Adding iRouteCount keeps the operand non-negative: with 3 routes, index 0
				// becomes (0 - 1 + 3) % 3 = 2.
				m_iTortoiseRoute = ((m_iTortoiseRoute - 1 + iRouteCount) % iRouteCount);
				SwitchTortoise();
			}
			else
			{
				m_bubblator.GoBackward();
			}
		}

		public void GoForward()
		{
			if (m_rgRoute == null ||
				m_rgRoute.Length == 0)
			{
				return;
			}

			int iRouteCount = m_rgRoute.Length;

			if (iRouteCount != 1)
			{
				// With 3 routes, index 2 becomes (2 + 1 + 3) % 3 = 0.
				m_iTortoiseRoute = ((m_iTortoiseRoute + 1 + iRouteCount) % iRouteCount);
				SwitchTortoise();
			}
			else
			{
				m_bubblator.GoForward();
			}
		}

		/// <summary>
		/// Refreshes everything held in screen coordinates after a view change, namely the selected
		/// link's highlight and the cached link-end positions, then requests a redraw.
		/// </summary>
		private void Update()
		{
			if (m_iRouteDrawIndex != -1 &&
				m_iLinkDrawIndex != -1 &&
				m_rgRoute != null &&
				m_rgRoute.Length == 1)
			{
				// The highlight widths are 3 and 4, scaled by the same map-scale factor as the
				// wide roads.
				m_selectedRoute = new RouteSurface();

				List<Vector2> result = RouteHelper.GetScreenPoints(
					m_rgRoute[0].Links[m_iLinkDrawIndex].LinkGeom,
					m_screen);

				m_selectedRoute.InitializeRoute(1);
				double lineWidthMultiplier = 1;
				if (m_screen.MapScale < 25)
				{
					lineWidthMultiplier = 20 / m_screen.MapScale;
				}
				RouteHelper.CalculateDrawData(
					result,
					(float)((s_iLineWidth - 1) * lineWidthMultiplier),
					(float)(s_iLineWidth * lineWidthMultiplier),
					RouteData.GetOffset,
					out m_selectedRoute.Roads[0], out m_selectedRoute.Figures[0], out m_selectedRoute.DrawIndexes[0]);
			}

			if (m_rgRoute != null &&
				m_rgRoute.Length == 1 &&
				m_rgRoute[0].Links != null &&
				m_rgRoute[0].Links.Length <= MAX_LINK_END_COUNT &&
				m_lstLinkEndInfo.Count != 0)
			{
				for (int i = 0; i < m_lstLinkEndInfo.Count; i++)
				{
					LinkEndInfo linkEndInfo = m_lstLinkEndInfo[i];
					RGLink rgLink = m_rgRoute[0].Links[linkEndInfo.LinkIndex];

					if (rgLink.LinkGeom.Length >= 2)
					{
						Point point = rgLink.LinkGeom[rgLink.LinkGeom.Length - 1];
						linkEndInfo.UpdateScreenPos(m_screen, point.X, point.Y);
						// LinkEndInfo is a struct, so the changed copy must be written back or the
						// cached position stays old.
						m_lstLinkEndInfo[i] = linkEndInfo;
					}
				}
			}
			m_bNeedRedraw = true;
		}

		/// <summary>
		/// Copies each link's geometry into its own point list and passes the lists to RouteDivider
		/// with widths 8 and 10 and the camera zoom ratio. The result carries the per-level block
		/// dictionaries, the distance info and the original route.
		/// </summary>
		private DividedRGRoute<RouteData> Divide(RGRoute rgRoute)
		{
			List<List<Point>> sectionCoordinates = new List<List<Point>>();
			for (int j = 0; j < rgRoute.Links.Length; j++)
			{
				List<Point> drawSurface = new List<Point>();
				drawSurface.AddRange(rgRoute.Links[j].LinkGeom);
				sectionCoordinates.Add(drawSurface);
			}
			double[] distanceInfo;
			Dictionary<BlockId, RouteData>[] dividedRoot = RouteDivider.DivideAndConvert<RouteData>(sectionCoordinates, s_wholeLineWidth, s_wholeLineWidth + 2, m_camerist.CameraZoomRatio, out distanceInfo);
			return new DividedRGRoute<RouteData>(distanceInfo, dividedRoot, rgRoute);
		}

		/// <summary>
		/// 切换海龟跑的线路，在此之前要调用Update
		/// </summary>
		private void SwitchTortoise()
		{
			// Enables only the tortoise at m_iTortoiseRoute, then rebuilds the banner from that
			// route as a header line plus a distance and duration line.
			for (int i = 0; i < m_tortoise.Length; i++)
			{
				m_tortoise[i].Enabled = (i == m_iTortoiseRoute);
			}
			if (m_rgRoute != null &&
				m_rgRoute.Length > m_iTortoiseRoute)
			{
				RGRoute rgRoute = m_rgRoute[m_iTortoiseRoute];

				#region 创建Banner
				List<BannerLine> bannerLineCollection = new List<BannerLine>();

				BannerLine bannerLine1 = new BannerLine(1, m_bannerComponent);
				BannerItem bannerItem1 = new BannerItem(5, bannerLine1);
				bannerItem1.BannerEleCollection.Add(new TextBannerEle(bannerItem1, TextGenerator, rgRoute.RouteHeader, 24, Color.White));
				bannerLine1.BannerItemCollection.Add(bannerItem1);
				bannerLineCollection.Add(bannerLine1);

				BannerLine bannerLine2 = new BannerLine(1, m_bannerComponent);
				BannerItem bannerItem2 = new BannerItem(5, bannerLine2);
				StringBuilder strBuilder = new StringBuilder();
				strBuilder.Append("行驶距离: ");
				// A distance under 1000 is shown whole with 米; otherwise it is divided by 1000 and
				// rounded to one decimal with 公里, so 12345 gives 12.3公里.
				uint uiLength = rgRoute.LinkLength;
				if (uiLength < 1000)
				{
					strBuilder.Append(String.Format("{0}米", uiLength));
				}
				else
				{
					strBuilder.Append(String.Format("{0}公里", Math.Round(uiLength / (double)1000, 1)));
				}
				strBuilder.Append("   行驶时间: ");
				// The duration comes from LinkDuration in seconds. Seconds appear only when there
				// are no whole minutes, and 钟 is added only to a minutes-only value: 150 gives
				// 2分钟, 45 gives 45秒, 3725 gives 1小时2分, and 0 adds nothing after the label.
				TimeSpan tsDuration = TimeSpan.FromSeconds(rgRoute.LinkDuration);
				if (tsDuration.Days > 0)
				{
					strBuilder.Append(String.Format("{0}天", tsDuration.Days));
				}
				if (tsDuration.Hours > 0)
				{
					strBuilder.Append(String.Format("{0}小时", tsDuration.Hours));
				}
				if (tsDuration.Minutes > 0)
				{
					strBuilder.Append(String.Format("{0}分", tsDuration.Minutes));
				}
				else if (tsDuration.Seconds > 0)
				{
					strBuilder.Append(String.Format("{0}秒", tsDuration.Seconds));
				}
				if (tsDuration.Days <= 0 && tsDuration.Hours <= 0 && tsDuration.Minutes > 0)
				{
					strBuilder.Append("钟");
				}
				bannerItem2.BannerEleCollection.Add(new TextBannerEle(bannerItem2, TextGenerator, strBuilder.ToString(), 20, GlobalXNAResource.AccentColor));
				bannerLine2.BannerItemCollection.Add(bannerItem2);
				bannerLineCollection.Add(bannerLine2);

				m_banner.SetBannerLineCollection(bannerLineCollection);
				#endregion 创建Banner

				m_bannerComponent.SetBanner(m_banner);
			}
		}

		#region EventHandler
		/// <summary>
		/// Raised by the RGType setter.
		/// </summary>
		public event EventHandler RGTypeChanged;
		// Not thread safe.
		private void RaiseRGTypeChanged()
		{
			if (RGTypeChanged != null) RGTypeChanged(this, EventArgs.Empty);
		}
		/// <summary>
		/// Raised by SetSelected when zooming and by LocateAndZoom, carrying a bounding box.
		/// </summary>
		public event EventHandler<LocateAndZoomEventArgs> LocatedAndZoomed;
		// Not thread safe.
		private void RaiseLocateAndZoom(LocateAndZoomEventArgs e)
		{
			if (LocatedAndZoomed != null) LocatedAndZoomed(this, e);
		}
		/// <summary>
		/// Raised by SetSelected when it only locates, carrying the centre of the link's box.
		/// </summary>
		public event EventHandler<LocateAndZoomEventArgs> Located;
		// Not thread safe.
		private void RaiseLocated(LocateAndZoomEventArgs e)
		{
			if (Located != null) Located(this, e);
		}
		#endregion EventHandler

		/// <summary>
		/// Returns the bubblator as the selector that handles bubble hit tests.
		/// </summary>
		public AbstractBubbleSelector GetBubblator()
		{
			return m_bubblator;
		}
	}
}
