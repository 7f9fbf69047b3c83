/*
 * Renders the map from the view data of the blocks the camera covers, using one drawer per layer
 * type plus background, mark, cloud and registered component drawers. A block change, flagged by
 * screen changes or ResynchronizationBlock, is applied at the next redraw, which asks the data
 * accessor for the camera's blocks. Blocks that are not ready then are picked up in OnUpdate as
 * they arrive. Each redraw clears to a land or sea colour, paints the background, draws layer
 * numbers in list order with marks last, then clouds. A counter chooses between drawing straight
 * to the screen, rendering once into a cached target, and reusing that target.
 */
using System.Diagnostics;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Elnodor.WindowsPhone;
using Elnodor.WindowsPhone.Component;
using System;

namespace Elnodor.LBS.View
{
	public partial class ViewComponent
	{
		internal class _AbstractDrawer : AbstractDrawer
		{
			#region Fields

			private ViewComponent m_host;
			internal Screen m_screen;
			internal Map m_map;
			internal RegularCameristBase m_camerist;
			private ViewDataAccessor m_viewDataAccessor;
			// layers			
			private readonly BlockDrawer m_blockDrawer;
			private readonly MapLandDrawer m_mapLandDrawer;
			private readonly TeleDictionary<LayerDrawerBase> m_layerDrawerTable = new TeleDictionary<LayerDrawerBase>();
			private readonly MarkDrawer m_markDrawer;
			/// <summary>
			/// Mark layers of the layer number being drawn; the bubble controller reads it to
			/// hit-test taps.
			/// </summary>
			internal List<ViewLayerDataBase> m_markLayerList = new List<ViewLayerDataBase>();
			private readonly CloudDrawer m_cloudDrawer;
			private List<ExtendedAbstractDrawer> m_lstComponentDrawer = new List<ExtendedAbstractDrawer>();
			/// <summary>
			/// Layer numbers found in the held view data; DrawEachViewData visits only the numbers
			/// listed here, in list order.
			/// </summary>
			private Elnodor.WindowsPhone.Collections.SortedList<int> m_layerNumbers = new Elnodor.WindowsPhone.Collections.SortedList<int>();
			// view datas
			private ViewDataSortedCollection m_viewData = new ViewDataSortedCollection();
			internal BlockId[] m_currentBlockIdArray;
			/// <summary>
			/// Block ids requested but not yet delivered; OnUpdate shrinks it as blocks arrive.
			/// </summary>
			internal List<BlockId> m_neededBlockIdList;
			private int m_currentBlockCount;
			/// <summary>
			/// True while m_neededBlockIdList is non-empty, telling OnUpdate to poll the accessor.
			/// </summary>
			private bool m_needBlock;
			/// <summary>
			/// Starts true so the first redraw loads the camera's blocks.
			/// </summary>
			private bool m_blockChanged = true;
			/// <summary>
			/// Value passed to SetFresh; each zoom stamps all held view data with the current value
			/// and then advances it.
			/// </summary>
			private int m_zoomedTimeLine;
			// other optimization
			private int m_sameDrawCount;
			private RenderTarget2D m_renderTarget2D;
			// level
			private int m_previousLevel = -1;
			private int m_currentLevel = -1;
			// color entities
			private Color m_mapColor;
			private Color m_seaColor;
			private Color m_dayMapColor;
			private Color m_daySeaColor;
			private Color m_nightMapColor;
			private Color m_nightSeaColor;			

			#endregion

			#region Properties

			/// <summary>
			/// Handed to the mark drawer along with each layer number's marks.
			/// </summary>
			public RectangleF ViewRange
			{
				get;
				set;
			}
			
			#endregion

			#region Constructors

			/// <summary>
			/// All layer types, in the order OnLoadContent loads their drawers; types with no entry
			/// in m_layerDrawerTable are skipped.
			/// </summary>
			static readonly TeleLayerType[] s_teleLayerTypes;
			static _AbstractDrawer()
			{
				s_teleLayerTypes = ViewExtension.GetAllTeleLayerTypes();
			}

			/// <summary>
			/// Takes the host's map, screen, camerist and accessor, so those must be set first; the
			/// colours start on the day scheme.
			/// </summary>
			public _AbstractDrawer(ViewComponent host)
			{
				this.m_host = host;
				this.m_map = host.m_map;
				this.m_screen = host.m_screen;
				this.m_camerist = host.m_camerist;
				this.m_viewDataAccessor = host.m_viewDataAccessor;

				// 渲染数值
				m_mapColor = ColorSchemes.DaySchemes.Header.MapLandColor;
				m_seaColor = ColorSchemes.DaySchemes.GetAreaScheme(TeleLayerType.水系).AeraColor;
				m_dayMapColor = ColorSchemes.DaySchemes.Header.MapLandColor;
				m_daySeaColor = ColorSchemes.DaySchemes.GetAreaScheme(TeleLayerType.水系).AeraColor;
				m_nightMapColor = ColorSchemes.NightSchemes.Header.MapLandColor;
				m_nightSeaColor = ColorSchemes.NightSchemes.GetAreaScheme(TeleLayerType.水系).AeraColor;
				m_mapColor = m_dayMapColor;
				m_seaColor = m_daySeaColor;

				// A screen change makes the held blocks stale and drops the cached frame; blocks
				// are requested again at the next redraw.
				m_screen.ScreenChanged += (o, e)=>
				{
					this.m_blockChanged = true;
					this.m_sameDrawCount = 0;
				};
				// All held view data get the current timeline value before it advances, so the
				// next zoom stamps a higher value.
				this.m_map.Zoomed += (o, e) =>
				{
					for(int i = 0; i < this.m_viewData.Count; i++)
					{
						this.m_viewData[i].SetFresh(this.m_zoomedTimeLine);
					}
					this.m_zoomedTimeLine++;
				};
				// Moving only marks held data for update; the block set is not requested again
				// here.
				this.m_map.Moved += (o, e) =>
				{
					for(int i = 0; i < this.m_viewData.Count; i++)
					{
						this.m_viewData[i].SetUpdate();
					}
				};

				// 加载地图
				// 区域
				m_layerDrawerTable.Add(TeleLayerType.海域, new AreaDrawer(m_map, m_camerist, TeleLayerType.海域));
				m_layerDrawerTable.Add(TeleLayerType.省级行政面, new AreaDrawer(m_map, m_camerist, TeleLayerType.省级行政面));
				m_layerDrawerTable.Add(TeleLayerType.岛, new AreaDrawer(m_map, m_camerist, TeleLayerType.岛));
				// 海国界线
				m_layerDrawerTable.Add(TeleLayerType.海疆线, new RailwayDrawer(m_map, m_camerist, TeleLayerType.海疆线));				
				// 海岸线
				m_layerDrawerTable.Add(TeleLayerType.海岸线, new RoadDrawer(m_map, m_camerist, TeleLayerType.海岸线));
				// 公园
				m_layerDrawerTable.Add(TeleLayerType.绿地公园, new AreaDrawer(m_map, m_camerist, TeleLayerType.绿地公园));
				// 水系
				m_layerDrawerTable.Add(TeleLayerType.水系, new AreaDrawer(m_map, m_camerist, TeleLayerType.水系));
				// 行政界
				m_layerDrawerTable.Add(TeleLayerType.行政界_国界, new RailwayDrawer(m_map, m_camerist, TeleLayerType.行政界_国界));
				m_layerDrawerTable.Add(TeleLayerType.行政界_未定国界, new RailwayDrawer(m_map, m_camerist, TeleLayerType.行政界_未定国界));
				m_layerDrawerTable.Add(TeleLayerType.行政界_省, new RailwayDrawer(m_map, m_camerist, TeleLayerType.行政界_省));
				m_layerDrawerTable.Add(TeleLayerType.特殊边界_当前指港澳区界, new ExtendedRoadDrawer(m_map, m_camerist, TeleLayerType.特殊边界_当前指港澳区界));
				m_layerDrawerTable.Add(TeleLayerType.行政界_市, new ExtendedRoadDrawer(m_map, m_camerist, TeleLayerType.行政界_市));
				m_layerDrawerTable.Add(TeleLayerType.行政界_县, new ExtendedRoadDrawer(m_map, m_camerist, TeleLayerType.行政界_县));
				// 道路
				m_layerDrawerTable.Add(TeleLayerType.背景道路, new BackgroundRoadDrawer(m_map, m_camerist, TeleLayerType.背景道路));
				m_layerDrawerTable.Add(TeleLayerType.铁路, new RailwayDrawer(m_map, m_camerist, TeleLayerType.铁路));
				m_layerDrawerTable.Add(TeleLayerType.航道, new ExtendedRoadDrawer(m_map, m_camerist, TeleLayerType.航道));
				m_layerDrawerTable.Add(TeleLayerType.细道路1, new ExtendedRoadDrawer(m_map, m_camerist, TeleLayerType.细道路1));
				m_layerDrawerTable.Add(TeleLayerType.细道路2, new ExtendedRoadDrawer(m_map, m_camerist, TeleLayerType.细道路2));
				m_layerDrawerTable.Add(TeleLayerType.一般道路, new ExtendedRoadDrawer(m_map, m_camerist, TeleLayerType.一般道路));
				m_layerDrawerTable.Add(TeleLayerType.城市次干道, new ExtendedRoadDrawer(m_map, m_camerist, TeleLayerType.城市次干道));
				m_layerDrawerTable.Add(TeleLayerType.城市主干道, new ExtendedRoadDrawer(m_map, m_camerist, TeleLayerType.城市主干道));
				m_layerDrawerTable.Add(TeleLayerType.省道, new ExtendedRoadDrawer(m_map, m_camerist, TeleLayerType.省道));
				m_layerDrawerTable.Add(TeleLayerType.城市快速路, new ExtendedRoadDrawer(m_map, m_camerist, TeleLayerType.城市快速路));
				m_layerDrawerTable.Add(TeleLayerType.国道, new ExtendedRoadDrawer(m_map, m_camerist, TeleLayerType.国道));
				m_layerDrawerTable.Add(TeleLayerType.高速道路, new ExtendedRoadDrawer(m_map, m_camerist, TeleLayerType.高速道路));
				// 轨道交通
				m_layerDrawerTable.Add(TeleLayerType.轻轨１, new ExtendedRoadDrawer(m_map, m_camerist, TeleLayerType.轻轨１));
				m_layerDrawerTable.Add(TeleLayerType.轻轨２, new ExtendedRoadDrawer(m_map, m_camerist, TeleLayerType.轻轨２));
				m_layerDrawerTable.Add(TeleLayerType.轻轨３, new ExtendedRoadDrawer(m_map, m_camerist, TeleLayerType.轻轨３));
				m_layerDrawerTable.Add(TeleLayerType.地铁１, new ExtendedRoadDrawer(m_map, m_camerist, TeleLayerType.地铁１));
				m_layerDrawerTable.Add(TeleLayerType.地铁２, new ExtendedRoadDrawer(m_map, m_camerist, TeleLayerType.地铁２));
				m_layerDrawerTable.Add(TeleLayerType.地铁３, new ExtendedRoadDrawer(m_map, m_camerist, TeleLayerType.地铁３));
				m_layerDrawerTable.Add(TeleLayerType.地铁４, new ExtendedRoadDrawer(m_map, m_camerist, TeleLayerType.地铁４));
				m_layerDrawerTable.Add(TeleLayerType.地铁５, new ExtendedRoadDrawer(m_map, m_camerist, TeleLayerType.地铁５));
				m_layerDrawerTable.Add(TeleLayerType.地铁６, new ExtendedRoadDrawer(m_map, m_camerist, TeleLayerType.地铁６));
				m_layerDrawerTable.Add(TeleLayerType.地铁７, new ExtendedRoadDrawer(m_map, m_camerist, TeleLayerType.地铁７));
				m_layerDrawerTable.Add(TeleLayerType.地铁８, new ExtendedRoadDrawer(m_map, m_camerist, TeleLayerType.地铁８));
				m_layerDrawerTable.Add(TeleLayerType.地铁９, new ExtendedRoadDrawer(m_map, m_camerist, TeleLayerType.地铁９));
				m_layerDrawerTable.Add(TeleLayerType.地铁１０, new ExtendedRoadDrawer(m_map, m_camerist, TeleLayerType.地铁１０));
				m_layerDrawerTable.Add(TeleLayerType.地铁１１, new ExtendedRoadDrawer(m_map, m_camerist, TeleLayerType.地铁１１));
				m_layerDrawerTable.Add(TeleLayerType.地铁１２, new ExtendedRoadDrawer(m_map, m_camerist, TeleLayerType.地铁１２));
				m_layerDrawerTable.Add(TeleLayerType.地铁１３, new ExtendedRoadDrawer(m_map, m_camerist, TeleLayerType.地铁１３));
				m_layerDrawerTable.Add(TeleLayerType.地铁１４, new ExtendedRoadDrawer(m_map, m_camerist, TeleLayerType.地铁１４));
				m_layerDrawerTable.Add(TeleLayerType.磁悬浮１, new ExtendedRoadDrawer(m_map, m_camerist, TeleLayerType.磁悬浮１));

				// 背景图和设备相关	
				m_mapLandDrawer = new MapLandDrawer(this);
				// 说明文字和图标			
				m_markDrawer = new MarkDrawer(m_map, m_camerist, TeleLayerType.标记);
				// 状态
				m_blockDrawer			= new BlockDrawer(this);
				m_cloudDrawer			= new CloudDrawer(this);
			}

			#endregion

			#region Methods

			/// <summary>
			/// The layer, mark and land drawers switch first; a mode other than Day or Night then
			/// throws after those drawers have already switched.
			/// </summary>
			public void SetStyleMode(StyleMode styleMode)
			{
				foreach(var item in m_layerDrawerTable.Values)
				{
					item.SetStyleMode(styleMode);
				}
				this.m_markDrawer.SetStyleMode(styleMode);
				m_mapLandDrawer.SetStyleMode(styleMode);
				switch(styleMode)
				{
					case StyleMode.Day:
						m_mapColor = m_dayMapColor;
						m_seaColor = m_daySeaColor;
						break;
					case StyleMode.Night:
						m_mapColor = m_nightMapColor;
						m_seaColor = m_nightSeaColor;
						break;
					default: throw new NotImplementedException();
				}
			}

			/// <summary>
			/// Registered drawers join the update, content load and device change calls, draw on
			/// the last layer number of each redraw, and draw in the surface pass.
			/// </summary>
			public void RegisterComponentDrawer(ExtendedAbstractDrawer drawer)
			{
				m_lstComponentDrawer.Add(drawer);				
			}

			/// <summary>
			/// Makes the next redraw reload the camera's blocks and draw live instead of reusing
			/// the cached frame.
			/// </summary>
			public void ResynchronizationBlock()
			{
				m_sameDrawCount = 0;
				m_blockChanged = true;
			}

			public void BeforeDraw()
			{
				m_host.OnTextGenerate();
			}

			#endregion

			#region Overrides

			/// <summary>
			/// Blocks are taken only when a request is pending and no block change waits, because a
			/// waiting change will replace m_neededBlockIdList at the next redraw. Delivered data
			/// that match a needed id are prepared as in SynchronizationBlock, the unmatched ids
			/// stay needed, and the cached frame is dropped. Component drawers update on every
			/// call.
			/// </summary>
			public override void OnUpdate(Microsoft.Xna.Framework.GameTimerEventArgs e)
			{
				if(m_needBlock && !m_blockChanged)
				{
					var list = m_host.m_viewDataAccessor.SyncTake();
					if(list.Count != 0)
					{
						m_sameDrawCount = 0;
						List<ViewData> needDrawList;
						List<BlockId> stillNeedList;
						ViewDataSortedCollection.Intersection(list, this.m_neededBlockIdList, out needDrawList, out stillNeedList);
						foreach(var item in needDrawList)
						{
							item.SetFresh(this.m_zoomedTimeLine);
							item.CalculateViewMatrix(this.m_camerist);
							item.Using = true;
						}
						m_viewData.AddRange(needDrawList);
						UpdateViewDataLayerNumber();
						this.m_neededBlockIdList = stillNeedList;
						m_needBlock = stillNeedList.Count != 0;
					}
				}

				foreach(var item in m_lstComponentDrawer)
				{
					item.OnUpdate(e);
				}

			}

			/// <summary>
			/// Loads the fixed drawers first, then the layer drawers in s_teleLayerTypes order,
			/// then the component drawers.
			/// </summary>
			public override void OnLoadContent(EventArgs e)
			{
				m_blockDrawer.LoadContent();
				m_mapLandDrawer.LoadContent();
				m_markDrawer.LoadContent();
				m_cloudDrawer.LoadContent();				
				LayerDrawerBase drawer;
				foreach(var item in s_teleLayerTypes)
				{
					if(this.m_layerDrawerTable.TryGetValue(item, out drawer))
					{
						drawer.LoadContent();
					}					
				}

				foreach(var item in m_lstComponentDrawer)
				{
					item.OnLoadContent(e);
				}
			}

			public override void OnDraw(Microsoft.Xna.Framework.GameTimerEventArgs e)
			{
				// Case 3 only blits the cached target into the map's viewport bounds; case 2
				// renders into the target, blits it over the whole device viewport and advances to
				// 3; cases 0 and 1 draw live inside the map's viewport; any other value throws.
				switch(m_sameDrawCount)
				{
					case 3:
						var originalViewport1 = this.m_map.GetDeviceViewportCousin(GraphicsDevice.Viewport);
						SpriteBatch.Draw(this.m_renderTarget2D, originalViewport1.Bounds, Color.White);
					break;
					case 2:
						GraphicsDevice.SetRenderTarget(m_renderTarget2D);
						ReDraw(e);
						GraphicsDevice.SetRenderTarget(null);
						var originalViewport = this.m_map.GetDeviceViewportCousin(GraphicsDevice.Viewport);
						SpriteBatch.Draw(this.m_renderTarget2D, GraphicsDevice.Viewport.Bounds, Color.White);
						m_sameDrawCount++;
					break;
					case 0:
					case 1:
						var viewport0 = GraphicsDevice.Viewport;
						var viewport1 = this.m_map.GetDeviceViewportCousin(viewport0);
						// 相对视口可能不小心出了边界，这里要修正一下
						int offSet = viewport1.X + viewport1.Width - viewport0.Width;
						if(offSet > 0)
						{
							viewport1.Width -= offSet;
						}
						offSet =  viewport1.Y + viewport1.Height - viewport0.Height;
						if(offSet > 0)
						{
							viewport1.Height -= offSet;
						}

						GraphicsDevice.Viewport = viewport1;
						ReDraw(e);
						// The device viewport is restored so that later drawing in the frame is
						// not clipped to the map's area.
						GraphicsDevice.Viewport = viewport0;
					break;
					default: throw new NotImplementedException();
				}
			}

			/// <summary>
			/// Block sync runs first so the passes below see the current block set; the colour
			/// clear comes before the background so the land drawer paints over it.
			/// </summary>
			private void ReDraw(Microsoft.Xna.Framework.GameTimerEventArgs e)
			{
				SynchronizationBlock();
				DrawBlock();
				DrawClear(e);
				DrawEachViewData(e);
				DrawCloud(e);
			}

			/// <summary>
			/// The old target is disposed, a new one is sized to the map's viewport, and the
			/// counter resets so the cache is rebuilt.
			/// </summary>
			public override void OnDeviceAndRenderTargetUpdated()
			{
				if(this.m_renderTarget2D != null)
				{
					this.m_renderTarget2D.Dispose();
				}
				m_sameDrawCount = 0;
				this.m_renderTarget2D = GenerateRenderTarget2D(this.m_map.GetDeviceViewportCousin(GraphicsDevice.Viewport));
				foreach(var item in m_lstComponentDrawer)
				{
					item.OnDeviceAndRenderTargetUpdated();
				}
			}

			/// <summary>
			/// Only the fully cached state, count 3, reports that no redraw is needed.
			/// </summary>
			protected override bool NeedRedraw()
			{
				return this.m_sameDrawCount != 3;
			}

			#endregion

			#region Privates

			/// <summary>
			/// 清空背景
			/// </summary>
			/// <param name="e"></param>
			private void DrawClear(Microsoft.Xna.Framework.GameTimerEventArgs e)
			{
				// 画背景
				m_mapLandDrawer.Draw(e);
			}

			/// <summary>
			/// 同步块，告知传感器镜头已范围改变
			/// </summary>
			private void SynchronizationBlock()
			{
				// Does nothing until a block change has been flagged.
				if(m_blockChanged)
				{
					int level = m_camerist.Level;
					if(m_currentLevel != level)
					{
						this.m_previousLevel = m_currentLevel;
						this.m_currentLevel = level;
					}
					// Held data are released, and those flagged for disposal are disposed, before
					// the collection is emptied.
					foreach(var item in m_viewData)
					{
						item.Using = false;
						if(item.NeededDispose)
						{
							item.Dispose();
						}
					}
					m_viewData.Clear();					
					m_currentBlockIdArray = m_camerist.GetCameraBlocks(level);
					m_currentBlockCount = m_currentBlockIdArray.Length;
					List<ViewData> blockArray;
					// SyncAsk splits the camera's block ids into data already available and ids
					// still needed; the needed ones are later collected through OnUpdate.
					m_viewDataAccessor.SyncAsk(m_currentBlockIdArray, out blockArray, out m_neededBlockIdList);
					// 预处理的东西
					foreach(var item in blockArray)
					{
						item.SetFresh(this.m_zoomedTimeLine);
						item.CalculateViewMatrix(this.m_camerist);
						item.Using = true;
					}
					m_viewData.AddRange(blockArray);
					// Runs after AddRange so layer numbers of the held blocks are included.
					UpdateViewDataLayerNumber();
					m_needBlock = m_neededBlockIdList.Count != 0;
					// 清除变化记录
					m_blockChanged = false;
				}
			}

			// 更新图层顺序号
			private void UpdateViewDataLayerNumber()
			{
                // Called after every batch is added, so layer numbers from newly held blocks
                // become visible to the drawing loop.
                foreach(var item in m_viewData)
                {
                    foreach(var key in item.Layers.Keys)
                    {
						m_layerNumbers.DistinctAdd(key);
                    }
                }
			}

			/// <summary>
			/// 画块
			/// </summary>
			private void DrawBlock()
			{
				// Levels 0 to 5 clear to the land colour, 6 and 7 to the sea colour; any other
				// camera level throws.
				switch(m_camerist.Level)
				{
					case 0:
					case 1:
					case 2:
					case 3:
					case 4:
					case 5:
						this.GraphicsDevice.Clear(m_mapColor);
					break;
					case 6:
					case 7:
						this.GraphicsDevice.Clear(m_seaColor);
					break;
					default: throw new NotImplementedException();
				}
			}

			/// <summary>
			/// 画数据
			/// </summary>
			/// <param name="e"></param>
			private void DrawEachViewData(Microsoft.Xna.Framework.GameTimerEventArgs e)
			{
				// For each layer number, every drawer runs Draw over all blocks before any
				// DrawNoumenon runs, so the second pass lies over the first across block edges;
				// marks are gathered and drawn last.
				for(int layerIndex = 0; layerIndex < m_layerNumbers.Count; layerIndex++)
				{
					int layerNumber = m_layerNumbers[layerIndex];
					// Cleared for each layer number, so after the loop it holds only the last
					// layer's marks, which the bubble controller then reads.
					m_markLayerList.Clear();
					foreach(var layerDrawerItem in m_layerDrawerTable)
					{
						foreach(var item in m_viewData)
						{
							TeleDictionary<ViewLayerDataBase> value = null;
							ViewLayerDataBase viewLayerDataBase;
							if(item.Layers.TryGetValue(layerNumber, ref value))
							{
								if(value.TryGetValue(layerDrawerItem.Key, out viewLayerDataBase))
								{
									layerDrawerItem.Value.Draw(viewLayerDataBase);
								}
							}
						}
					}

					foreach(var layerDrawerItem in m_layerDrawerTable)
					{
						foreach(var item in m_viewData)
						{
							TeleDictionary<ViewLayerDataBase> value = null;
							ViewLayerDataBase viewLayerDataBase;
							if(item.Layers.TryGetValue(layerNumber, ref value))
							{
								if(value.TryGetValue(layerDrawerItem.Key, out viewLayerDataBase))
								{
									layerDrawerItem.Value.DrawNoumenon(viewLayerDataBase);
								}
							}
						}
					}

                    foreach(var item in m_viewData)
                    {
						TeleDictionary<ViewLayerDataBase> value = null;
						ViewLayerDataBase viewLayerDataBase;
						if(item.Layers.TryGetValue(layerNumber, ref value))
						{
							if(value.TryGetValue(TeleLayerType.标记, out viewLayerDataBase))
							{
								m_markLayerList.Add(viewLayerDataBase);
							}
						}
                    }
					

					// 绘图组件
					if(layerIndex == m_layerNumbers.Count - 1)
					{
						foreach(var item in m_lstComponentDrawer)
						{
							item.OnDraw(e);
						}
					}


					//标记
					m_markDrawer.DrawMark(m_markLayerList, null, ViewRange);
				}

				// 表面覆持
				foreach(var item in m_lstComponentDrawer)
				{
					// The surface pass runs after all layers; when no layer numbers are known it
					// is the only component drawing.
					item.DrawSurface(e);
				}
			}

			private void DrawEachZoomViewData()
			{
			}

			private void DrawCloud(Microsoft.Xna.Framework.GameTimerEventArgs e)
			{
				m_cloudDrawer.Draw(e);
			}

			#endregion

			#region Debugs

			/// <summary>
			/// Conditional DEBUG removes calls to these methods from builds without that symbol.
			/// </summary>
			[Conditional("DEBUG")]
			void DebugDisplay()
			{		
			}

			[Conditional("DEBUG")]
			private void DrawBlockAndScreenRegion(Microsoft.Xna.Framework.GameTimerEventArgs e)
			{
				m_blockDrawer.Draw(e);
			}

			#endregion
		}
	}
}
