/*
 * Draws a translucent filled disc with a thin dark outline on the map, centred on a traced
 * geographic position, with a radius that follows the map zoom. The disc is a fixed triangle fan
 * of radius 100 in model space. The outline is a ring of quads built around that fan's rim. Rather
 * than rebuilding geometry, zooming rescales the outline's thickness and moves the camera, so the
 * model-space disc keeps its requested on-screen radius. SetTraceCenter, SetCircleRadii and map
 * events feed OnZoomed and OnViewChanged, which keep m_zoomRatio and the effect's view matrix
 * current. OnDraw then renders both meshes when enabled.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Elnodor.WindowsPhone;
using Elnodor.WindowsPhone.Component;
using Elnodor.WindowsPhone.Draw;
namespace Elnodor.LBS.Components
{
	public class UFOCircleComponent:IDrawable
	{
		private _AbstractDrawer m_drawer;
		private Map m_map;
		/// <summary>
		/// Integer radius handed to the map screen conversion. int.MaxValue is a marker set from a
		/// NaN radius; OnZoomed then returns early and OnViewChanged uses a fixed view.
		/// </summary>
		private int m_radii;
		/// <summary>
		/// Stored as doubles but truncated to int when converted to screen coordinates in
		/// OnViewChanged.
		/// </summary>
		private double m_traceLongitude;
		private double m_traceLatitude;

		private bool m_enabled = false;

		public AbstractDrawer GetDrawer()
		{
			return m_drawer;
		}

		/// <summary>
		/// m_map and m_radii must be assigned before the drawer is built, because the drawer's
		/// constructor calls OnZoomed, which reads both through the host.
		/// </summary>
		public UFOCircleComponent(Map map,int radii=65)
		{
			this.m_map=map;
			this.m_radii=radii;
			m_drawer=new _AbstractDrawer(this);
		}

		public bool Enabled
		{
			get
			{
				return this.m_enabled;
			}
			set
			{
				this.m_enabled=value;
			}
		}

		/// <summary>
		/// Sets the centre and turns drawing on. The view is refreshed immediately, though
		/// OnViewChanged does nothing until the drawer has loaded content.
		/// </summary>
		public void SetTraceCenter(double longitude,double latitude)
		{
			this.m_traceLongitude=longitude;
			this.m_traceLatitude=latitude;
			//重绘
			this.m_drawer.OnViewChanged();
			this.Enabled=true;
		}
		/// <summary>
		/// NaN switches to the int.MaxValue marker. Otherwise the value is truncated, so 65.9
		/// becomes 65. OnZoomed runs before OnViewChanged because the view matrix is built from the
		/// freshly computed m_zoomRatio.
		/// </summary>
		public void SetCircleRadii(double radii)
		{
			if(double.IsNaN(radii))
			{
				this.m_radii=int.MaxValue;
			}
			else
			{
				this.m_radii = (int)radii;
			}
			this.m_drawer.OnZoomed();
			this.m_drawer.OnViewChanged();
		}
		/// <summary>
		/// Only hides the circle; the centre and radius are kept for the next SetTraceCenter.
		/// </summary>
		public void Reset()
		{
			this.Enabled=false;
		}
		/// <summary>
		/// 计算圆半径所对应的屏幕上的像素数
		/// </summary>
		/// <returns></returns>
		private double CalculateCircleRadii()
		{
			// Converts the stored radius into a screen-space X distance through the map screen.
			// OnZoomed uses the result as the pixel radius.
			return this.m_map.Screen.GetScreenXDistance((double)this.m_radii/0.009253038194444445);
		}

		/// <summary>
		/// Euclidean distance computed in float, then widened to double for the square root.
		/// </summary>
		private static double CalculateDistance(float aX, float aY, float bX, float bY)
		{
			float cX = aX - bX;
			float cY = aY - bY;
			return Math.Sqrt((double)(cX * cX + cY * cY));
		}
		/// <summary>
		/// 同步界线数据
		/// </summary>
		/// <param name="circleData"></param>
		/// <param name="figureData"></param>
		private static void SynchronizeCircleData(CircleData circleData, CircleFigureData figureData)
		{
			// Copies the fan's rim into the outline shape. With the drawer's 500-point fan, Points
			// gets 500 entries and DrawIndex gets (500 - 1) * 2 = 998.
			figureData.InitializeRoadShape(circleData.TriangleCount, 1, 1);
			for (int i = 0; i < figureData.Points.Length-1; i++)
			{
				Vector3 pos=circleData.Points[i].Position;
				figureData.Points[i] = new Vector2(
					pos.X,
					pos.Y
				);
			}
			// The fan's last vertex is its centre, so that slot is overwritten with the first rim
			// point to close the outline ring.
			figureData.Points[circleData.TriangleCount-1]=figureData.Points[0];
			figureData.MakeWideRoad(new int[]{ circleData.TriangleCount});
		}

		/// <summary>
		/// Owns the disc and outline meshes plus the BasicEffect. It recomputes the outline width
		/// on zoom and the camera on view changes.
		/// </summary>
		class _AbstractDrawer:AbstractDrawer
		{
			/// <summary>
			/// Outline width in screen pixels. PrepareToDraw multiplies it by m_zoomRatio, so it
			/// stays the same on screen at every zoom.
			/// </summary>
			private const int FIGURE_WIDTH = 2;
			private UFOCircleComponent m_host;
			private Map m_map;
			private CircleFigureData m_figureData;
			private CircleData m_circleData;
			private BasicEffect m_effect;

			/// <summary>
			///  半径值 = 圆数据半径 / 圆半径(像素) 
			/// </summary>
			private double m_zoomRatio;

			/// <summary>
			/// Alpha 32 and 96 out of 255 give about 0.13 for the fill and 0.38 for the outline.
			/// </summary>
			private static readonly Vector3 s_circleColor = new Color(104, 158, 232).ToVector3();
			private static readonly Vector3 s_figureColor = new Color(0,0,121).ToVector3();
			private static readonly float s_circleAlpha =Color.FromNonPremultiplied(104, 158, 232, 32).A/255f;
			private static readonly float s_figureAlpha = Color.FromNonPremultiplied(0, 0, 121, 96).A / 255f;
			public _AbstractDrawer(UFOCircleComponent host)
			{
				this.m_host=host;
				this.m_map=host.m_map;

				this.m_figureData=new CircleFigureData();
				EventHandler eventHandler = null;
				int radii = 500;

				// Radius 100 in model units, with 500 vertices: 499 on the rim plus the centre.
				this.m_circleData = new CircleData(100, radii);
				if (eventHandler == null)
				{
					eventHandler = (o, e) =>
					{
						this.OnZoomed();
					};
				}
				// The outline must be built before OnZoomed, because PrepareToDraw walks the
				// Offsets array that MakeWideRoad allocates.
				SynchronizeCircleData(this.m_circleData, this.m_figureData);
				this.m_map.Zoomed += eventHandler;

				this.OnZoomed();
			}

            protected override bool NeedRedraw()
            {
                return true;
            }

			/// <summary>
			/// Only draws while enabled. The device viewport and blend state are swapped in and
			/// restored at the end, so later drawers see them unchanged.
			/// </summary>
			public override void OnDraw(GameTimerEventArgs e)
			{
                if (this.m_host.Enabled)
				{
					Viewport viewport;
					viewport=this.GraphicsDevice.Viewport;

					//设置map渲染区域
	                var deviceViewportCousin = this.m_map.GetDeviceViewportCousin(viewport);
	                // The map's viewport is cut back where it runs past the right or bottom edge
	                // of the device viewport. For example, X 100 and Width 400 on a 480-wide
	                // viewport gives overRight 20, so Width becomes 380.
	                int overRight = deviceViewportCousin.X + deviceViewportCousin.Width - viewport.Width;
	                if (overRight > 0)
	                {
	                    deviceViewportCousin.Width -= overRight;
	                }

	                int overBottom = deviceViewportCousin.Y + deviceViewportCousin.Height - viewport.Height;
	                if (overBottom > 0)
	                {
	                    deviceViewportCousin.Height -= overBottom;
	                }
					this.GraphicsDevice.Viewport=deviceViewportCousin;


					var state = this.GraphicsDevice.BlendState;//获取原先的混合颜色计算方式 buffer
					this.GraphicsDevice.BlendState = BlendState.AlphaBlend;//设置图元颜色与现在图像颜色的混合颜色进行alpha混合，用于实现透明
					//绘制圆形
					if (this.m_circleData.Points.Length != 0)
	                {
	                    m_effect.DiffuseColor = s_circleColor;
						m_effect.Alpha = s_circleAlpha;
	                    m_effect.Techniques[0].Passes[0].Apply();
	                    GraphicsDevice.DrawUserIndexedPrimitives(
	                        PrimitiveType.TriangleList,
	                        m_circleData.Points,
	                        0,
	                        m_circleData.Points.Length,
	                        m_circleData.DrawIndex,
	                        0,
	                        m_circleData.TriangleCount
	                    );
	                }

	                // The outline is drawn after the fill, so it blends on top. Its triangle count
	                // is the index count divided by 3: 2994 / 3 = 998 for the 500-point ring.
	                if (this.m_figureData.WideRoadPoints.Length != 0)
	                {
	                    m_effect.DiffuseColor = s_figureColor;
						m_effect.Alpha = s_figureAlpha;
	                    m_effect.Techniques[0].Passes[0].Apply();
	                    GraphicsDevice.DrawUserIndexedPrimitives(
	                        PrimitiveType.TriangleList,
	                        m_figureData.WideRoadPoints,
	                        0,
	                        m_figureData.WideRoadPoints.Length,
	                        m_figureData.WideRoadDrawIndex,
	                        0,
	                        m_figureData.WideRoadDrawIndex.Length / 3
	                    );
	                }
					this.GraphicsDevice.BlendState = state;//还原原先的混合颜色计算方式
					this.GraphicsDevice.Viewport=viewport;
	            }
			}
			/// <summary>
			/// The effect exists only from here on, which is why OnViewChanged returns early before
			/// this runs. The camera sits 240 units up the Z axis looking at the origin.
			/// </summary>
			public override void OnLoadContent(EventArgs e)
			{
	            m_effect = new BasicEffect(GraphicsDevice);
	            m_effect.View = Matrix.CreateLookAt(new Vector3(0, 0, 240), Vector3.Zero, Vector3.Up);
	            m_effect.Projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver2, GraphicsDevice.Viewport.AspectRatio, 0.000001f, 1000000);
	            m_effect.World = Matrix.Identity;
	            m_map.ViewChanged += (o, args) => OnViewChanged();
	            // Keeps the projection's aspect ratio in step with the map screen when its size
	            // changes.
	            m_map.Screen.ScreenSizeChanged += (o, args) =>
	            {
	                m_effect.Projection = Matrix.CreatePerspectiveFieldOfView(
	                    MathHelper.PiOver2,
	                    (float)m_map.Screen.AspectRatio,
	                    0.000001f,
	                    1000000
	                    );
	            };

	            // Applies any centre or radius that was set before content loaded.
	            OnViewChanged();
			}
			/// <summary>
			/// m_zoomRatio converts screen pixels into model units. If CalculateCircleRadii returns
			/// 50 pixels, the ratio is 100 / 50 = 2. The 2-pixel outline then becomes 4 model units
			/// wide, which again appears as 2 pixels after the model-space disc is shown at 50
			/// pixels.
			/// </summary>
			internal void OnZoomed()
			{
				if(this.m_host.m_radii==int.MaxValue)
				{
					return;
				}
				this.m_zoomRatio=this.m_circleData.Radii/this.m_host.CalculateCircleRadii();
				this.m_figureData.PrepareToDraw(FIGURE_WIDTH,this.m_zoomRatio);
			}
	        /// <summary>
	        /// Rebuilds the view matrix from the trace position, zoom ratio and map pitch and roll,
	        /// and does nothing before OnLoadContent has created the effect.
	        /// </summary>
	        internal void OnViewChanged()
	        {
	        	if(this.m_effect==null)
				{
					return;
				}
				if (m_host.m_radii == int.MaxValue)
				{
					// With no usable radius, the view is centred on the origin with a height
					// argument taken from the viewport height alone.
					m_effect.View = Map.GetViewMatrix(0,0,(float)(GraphicsDevice.Viewport.Height*0.01/2d),m_map.Screen.PitchAngle, m_map.Screen.RollAngle);
					return;
				}

				float trace_x;
				float trace_y;
				m_map.Screen.ConvertGeoCoordinateToScreen3DXY((int) m_host.m_traceLongitude, (int) m_host.m_traceLatitude, out trace_x, out trace_y);
				// The disc sits at the model origin, so the view is shifted by the negated trace
				// position, scaled from pixels into model units by m_zoomRatio.
				trace_x = (float)(-trace_x*this.m_zoomRatio);
				trace_y = (float)(-trace_y * this.m_zoomRatio);
				//为什么不直接设置为球心，因为会出现小画面景象属于浮动点误差所导致的棱角问题。
				m_effect.View = Map.GetViewMatrix(trace_x, trace_y,
					(float)(this.m_map.Screen.MapScreenHeight*this.m_zoomRatio/2d), m_map.Screen.PitchAngle, m_map.Screen.RollAngle);
	        }
		}
		/// <summary>
		/// Triangle fan mesh: vertices 0 to triangleCount - 2 lie on the rim, and the last vertex
		/// is the centre.
		/// </summary>
		class CircleData
		{
			public float Radii;
			public int TriangleCount;
			public VertexPosition[] Points;
			public short[] DrawIndex;
			public CircleData(float radii = 100, int triangleCount=360)
			{
				this.Radii = radii;
				this.TriangleCount = triangleCount;

				this.Points = new VertexPosition[triangleCount];
				this.DrawIndex = new short[triangleCount * 3];
				double deltaRadians = Math.PI * 2 / triangleCount;
				double radian = 0;
				double x;
				double y;
				int drawIndex;
				int i;
				// Each pass writes rim point i and i + 1, each one angle step apart, plus the
				// triangle (i, centre, i + 1); point i + 1 is written again as the next pass's
				// point i. With 500 vertices the step is 2π / 500 and the rim runs from index 0 to
				// 498.
				for (i = 0; i < triangleCount-2; i++)
				{
					x = Math.Cos(radian) * radii;
					y = Math.Sin(radian) * radii;
					this.Points[i].Position = new Vector3((float)x, (float)y, 0);

					radian += deltaRadians;
					x = Math.Cos(radian) * radii;
					y = Math.Sin(radian) * radii;
					this.Points[i + 1].Position = new Vector3((float)x, (float)y, 0);

					drawIndex = i * 3;
					this.DrawIndex[drawIndex++] = (short)i;
					this.DrawIndex[drawIndex++] = (short)(triangleCount-1);
					this.DrawIndex[drawIndex] = (short)(i + 1);
				}

				//特殊处理最后一个三角形,并且没有进行闭合循环
				int lastDrawIndex = (triangleCount - 2) * 3;
				// The final triangle joins rim point triangleCount - 2 back to point 0 through the
				// centre. Only triangleCount - 1 rim points exist, so this wedge spans two angle
				// steps.
				this.DrawIndex[lastDrawIndex++] = (short)(triangleCount - 2);
				this.DrawIndex[lastDrawIndex++] = (short)(triangleCount - 1);
				this.DrawIndex[lastDrawIndex] = 0;
				// Vertex arrays start zeroed, so this assignment only makes the centre explicit.
				Points[triangleCount - 1].Position = Vector3.Zero;
			}
		}
		/// <summary>
		/// 形状数据。已进行渲染处理
		/// </summary>
		class CircleFigureData
		{
			protected const int EXTEND_DIS = 10;
			protected const float PI_MUL_2 = (float)(Math.PI * 2);
			protected const float PI_OVER_2 = (float)(Math.PI / 2);
			/// <summary>
			/// Centre line of the outline. The ring built by SynchronizeCircleData has its first
			/// and last entries equal.
			/// </summary>
			public Vector2[] Points;
			public short[] DrawIndex;
			/// <summary>
			/// Two vertices per centre point, at index 2i and 2i + 1, placed on either side of
			/// point i by PrepareToDraw.
			/// </summary>
			public VertexPosition[] WideRoadPoints;
			public short[] WideRoadDrawIndex;
			/// <summary>
			/// Per-point direction from GetOffset, with length 1 or a miter length of up to 3.
			/// PrepareToDraw scales these to half the border width.
			/// </summary>
			public Vector2[] Offsets;
			public double BorderWidth;
			#region 初始化
			/// <summary>
			/// DrawIndex is only allocated when count exceeds shapeCount, and MakeWideRoad reads
			/// DrawIndex.Length, so it must not be called on a shorter shape.
			/// </summary>
			public void InitializeRoadShape(int count, int shapeCount, int linkCount)
			{
				this.Points =new Vector2[count];

				int indexCount = (count - shapeCount) * 2;
				if (indexCount > 0)
				{
					this.DrawIndex = new short[indexCount];
				}
			}
			/// <summary>
			/// Builds the index list of a quad strip along Points, three indices per DrawIndex
			/// slot. Points 2i and 2i + 1 pair with 2i + 2 and 2i + 3 as triangles (0,1,2),
			/// (2,1,3), (2,3,4) and so on. For one 500-point segment, the start writes 2 indices,
			/// the 498 middle points 6 each, and the end 4, which totals 2994 and fills the array
			/// exactly.
			/// </summary>
			public void MakeWideRoad(int[] countArray)
			{
				int borderWidth = 1;
				this.Offsets = new Vector2[this.Points.Length];
				int vexticePointBufferLen = 2 * this.Points.Length;
				this.WideRoadPoints = new VertexPosition[vexticePointBufferLen];
				this.WideRoadDrawIndex = new short[this.DrawIndex.Length * 3];

				int firstIndexPointIndex = 0;//对最初的数据进行迭代的迭代索引值
				int secondPointIndex = 0;//生成的比较粗的路形路段顶点索引
				int drawIndex = 0;//间接绘制的索引值的赋值索引值
				int iOffsetPointIndex = 0;

				for (int segmentIndex = 0; segmentIndex < countArray.Length; segmentIndex++)
				{
					if (countArray[segmentIndex] != 0)
					{
						// The start point's direction comes from the segment towards the following
						// point, because there is no earlier neighbour.
						Vector2 offset = CircleFigureData.GetOffset(firstIndexPointIndex, this.Points, 1, PointPositionType.Start, EXTEND_DIS);
	                    Offsets[iOffsetPointIndex++] = offset;
						offset.X = offset.X * borderWidth;
						offset.Y = offset.Y * borderWidth;
						
						this.WideRoadDrawIndex[drawIndex++] = (short)secondPointIndex;
						secondPointIndex++;
						this.WideRoadDrawIndex[drawIndex++] = (short)(secondPointIndex);
						firstIndexPointIndex++;
						secondPointIndex++;
						int i;
						// Middle points get a miter direction, computed by GetOffset from both
						// neighbours.
						for (i = 1; i < countArray[segmentIndex] - 1; i++)
						{
							offset = CircleFigureData.GetOffset(firstIndexPointIndex, this.Points, 1, PointPositionType.Mid, EXTEND_DIS);
		                    Offsets[iOffsetPointIndex++] = offset;
							offset.X = offset.X * borderWidth;
							offset.Y = offset.Y * borderWidth;
							this.WideRoadDrawIndex[drawIndex++] =(short)secondPointIndex;
							this.WideRoadDrawIndex[drawIndex++] = (short)secondPointIndex;
							this.WideRoadDrawIndex[drawIndex++] = (short)(secondPointIndex - 1);
							this.WideRoadDrawIndex[drawIndex++] = (short)(secondPointIndex + 1);
							this.WideRoadDrawIndex[drawIndex++] =(short)secondPointIndex;
							secondPointIndex++;
							this.WideRoadDrawIndex[drawIndex++] = (short)secondPointIndex;
							firstIndexPointIndex++;
							secondPointIndex++;
						}
						
						// The end point's direction comes from its previous neighbour only.
						offset = CircleFigureData.GetOffset(firstIndexPointIndex, this.Points, 1, PointPositionType.End, EXTEND_DIS);
	                    Offsets[iOffsetPointIndex++] = offset;
						offset.X = offset.X * borderWidth;
						offset.Y = offset.Y * borderWidth;
						this.WideRoadDrawIndex[drawIndex++] =(short)secondPointIndex;
						this.WideRoadDrawIndex[drawIndex++] = (short)secondPointIndex;
						this.WideRoadDrawIndex[drawIndex++] = (short)(secondPointIndex - 1);
						secondPointIndex++;
						this.WideRoadDrawIndex[drawIndex++] = (short)secondPointIndex;
						firstIndexPointIndex++;
						secondPointIndex++;
					}
				}
			}
			#endregion

			/// <summary>
			/// Scaled offsets are added to and subtracted from each centre point, so the band is
			/// centred on the line. With width 2 and ratio 2, each vertex moves 2 units to either
			/// side. Only X and Y are written; Z stays at its zeroed value.
			/// </summary>
			public void PrepareToDraw(double borderWidth,double zoomRatio)
			{
				borderWidth = borderWidth * zoomRatio  ;
				this.BorderWidth = borderWidth;

				float value = (float)borderWidth / 2;
				for (int i = 0; i < this.Offsets.Length; i++)
				{
					Vector2 offset = this.Offsets[i];
					offset.X = offset.X * value;
					offset.Y = offset.Y * value;

					int index = 2 * i;
					this.WideRoadPoints[index].Position.X = this.Points[i].X + offset.X;
					this.WideRoadPoints[index].Position.Y = this.Points[i].Y + offset.Y;

					index++;
					this.WideRoadPoints[index].Position.X = this.Points[i].X - offset.X;
					this.WideRoadPoints[index].Position.Y = this.Points[i].Y - offset.Y;
				}
			}

			#region GetOffset 宽路
			/// <summary>
			/// Returns the direction in which point iIndex is pushed to form the band, with length
			/// fRadii. Start and end points use the perpendicular to their single segment. Middle
			/// points use the bisector of the corner, measured against a horizontal reference
			/// extendDis units to the right. A rotation of NaN gives a zero offset on the
			/// early-return paths, and (fRadii, fRadii) at the end.
			/// </summary>
			public static Vector2 GetOffset(int iIndex, IList<Vector2> lstPoint, double fRadii, PointPositionType type, int extendDis)
			{
				int iPrePointIndex;
				int iValidPrePointIndex;
				int iNextPointIndex;
				int iValidNextPointIndex;
				Vector2 offset = new Vector2();
				double rotation = 0.0d;

				int iCount = lstPoint.Count;
				if (type == PointPositionType.Start)
				{
					Vector2 lastPoint = lstPoint[iIndex];
					Vector2 nextPoint = lstPoint[iIndex + 1];
					Vector2 extend = new Vector2(nextPoint.X + extendDis, nextPoint.Y);

					rotation = CircleFigureData.CalcVectorAngle(extend.X, extend.Y, nextPoint.X, nextPoint.Y, lastPoint.X, lastPoint.Y) + PI_OVER_2;
				}
				else if (type == PointPositionType.End)
				{
					Vector2 lastPoint = lstPoint[iIndex];
					Vector2 prePoint = lstPoint[iIndex - 1];
					Vector2 extend = new Vector2(prePoint.X + extendDis, prePoint.Y); ;

					rotation = CircleFigureData.CalcVectorAngle(extend.X, extend.Y, prePoint.X, prePoint.Y, lastPoint.X, lastPoint.Y) - PI_OVER_2;
				}
				else
				{
					// The indices one step further out are used when a neighbour lies within
					// fMinDistance of the middle point, so near-duplicate points do not produce a
					// degenerate angle.
					iPrePointIndex = iIndex - 1;
					iValidPrePointIndex = iPrePointIndex - 1;
					iNextPointIndex = iIndex + 1;
					iValidNextPointIndex = iNextPointIndex + 1;

					float fMinDistance = 1;

					Vector2 middlePoint = lstPoint[iIndex];
					Vector2 prePoint = lstPoint[iPrePointIndex];
					Vector2 nextPoint;
					Vector2 setPoint;
					// A near-duplicate previous point falls back to the one before it. At index 1
					// there is none, so the point is treated like a start point.
					if (UFOCircleComponent.CalculateDistance(prePoint.X, prePoint.Y, middlePoint.X, middlePoint.Y) < fMinDistance)
					{
						if (iIndex > 1)
						{
							prePoint = lstPoint[iValidPrePointIndex];
						}
						else
						{
							middlePoint = lstPoint[iIndex];
							nextPoint = lstPoint[iIndex + 1];
							setPoint = new Vector2(nextPoint.X + extendDis, nextPoint.Y);
							rotation = CircleFigureData.CalcVectorAngle(setPoint.X, setPoint.Y, nextPoint.X, nextPoint.Y, middlePoint.X, middlePoint.Y) + PI_OVER_2;
							if (!double.IsNaN(rotation))
							{
								offset.X = (float)(fRadii * Math.Cos(rotation));
								offset.Y = (float)(fRadii * Math.Sin(rotation));
							}

							return offset;
						}
					}
					nextPoint = lstPoint[iNextPointIndex];
					// Same fallback for the next point; at the second-to-last index, the point is
					// treated like an end point.
					if (UFOCircleComponent.CalculateDistance(nextPoint.X, nextPoint.Y, middlePoint.X, middlePoint.Y) < fMinDistance)
					{
						if (iIndex < iCount - 2)
						{
							nextPoint = lstPoint[iValidNextPointIndex];
						}
						else
						{
							middlePoint = lstPoint[iIndex];
							prePoint = lstPoint[iIndex - 1];
							nextPoint = new Vector2(prePoint.X + extendDis, prePoint.Y);
							rotation = CircleFigureData.CalcVectorAngle(nextPoint.X, nextPoint.Y, prePoint.X, prePoint.Y, middlePoint.X, middlePoint.Y) - PI_OVER_2;

							if (!double.IsNaN(rotation))
							{
								offset.X = (float)(fRadii * Math.Cos(rotation));
								offset.Y = (float)(fRadii * Math.Sin(rotation));
							}

							return offset;
						}
					}

					// rotation1 is half the corner angle at the middle point, and f_rotation2 is
					// the angle from the previous point to the horizontal. Their difference gives
					// the bisector's absolute direction.
					double rotation1 = CircleFigureData.CalcVectorAngle((double)prePoint.X, (double)prePoint.Y,
						(double)middlePoint.X, (double)middlePoint.Y, (double)nextPoint.X, (double)nextPoint.Y) / 2;

					nextPoint.X = middlePoint.X + extendDis;
					nextPoint.Y = middlePoint.Y;
					double f_rotation2 = CircleFigureData.CalcVectorAngle((double)prePoint.X, (double)prePoint.Y,
						(double)middlePoint.X, (double)middlePoint.Y, (double)nextPoint.X, (double)nextPoint.Y);

					rotation = rotation1 - f_rotation2;
					//计算中间点到外轮廓点的距离离
					double distanceOut = fRadii / Math.Abs(Math.Sin(rotation1));

					// Miter length is fRadii / |sin(half angle)|. A straight run has a half angle
					// of 90°, so the length stays 1. A 60° corner gives 1 / 0.5 = 2, which is
					// used. A 20° corner gives about 5.76, at or above the cap of 3, so the length
					// stays 1.
					if (distanceOut < fRadii * 3)
					{
						fRadii = distanceOut;
					}
				}

				if (!double.IsNaN(rotation))
				{
					offset.X = (float)(fRadii * Math.Cos(rotation));
					offset.Y = (float)(fRadii * Math.Sin(rotation));
				}
				else
				{
					offset.X = (float)(fRadii);
					offset.Y = (float)(fRadii);
				}

				return offset;
			}
			/// <summary>
			/// Angle at p between rays p→s and p→e, in the range 0 to 2π. It uses the law of
			/// cosines on the three side lengths, then the orientation of the triangle decides
			/// whether to take the reflex angle.
			/// </summary>
			public static double CalcVectorAngle(double sx, double sy, double px, double py, double ex, double ey)
			{
				double dResultvalue = 0.0d;
				double dCpointdistance = 0.0d;
				double fPointdistance1 = 0.0d;
				double fPointdistance2 = 0.0d;

				dCpointdistance = sx - px;
				double dY = sy - py;

				double dDividerparent = Math.Sqrt(dCpointdistance * dCpointdistance + dY * dY);

				fPointdistance1 = ex - px;
				dY = ey - py;

				double dDividedby = Math.Sqrt(fPointdistance1 * fPointdistance1 + dY * dY);

				fPointdistance1 = ex - sx;
				fPointdistance2 = ey - sy;

				double pvalue = Math.Sqrt(fPointdistance1 * fPointdistance1 + fPointdistance2 * fPointdistance2);

				if ((dDividerparent == 0 && dDividedby == 0) || (dDividerparent == 0 && pvalue == 0) ||
				   (dDividedby != 0 || pvalue != 0))
				{
					double dValue;

					// Law of cosines: cos = (a² + b² − c²) / 2ab, where a = |s − p|, b = |e − p|
					// and c = |e − s|. For s = (1,0), p = (0,0), e = (0,1): a = b = 1, c = √2, so
					// cos = 0 and the angle is π/2.
					dValue = dDividerparent * dDividerparent + dDividedby * dDividedby - pvalue * pvalue;
					double dY1;
					dY1 = (dValue / (2 * dDividerparent * dDividedby));

					// Both bounds are clamped, so a cosine rounded past them doesn't yield NaN;
					// 0/0 still does, which callers check.
					dResultvalue = Math.Acos(dY1 < -1 ? -1 : (dY1 > 1 ? 1 : dY1));
				}
				double ptvalue = 0;

				double fX;

				// These three terms sum to twice the signed area of triangle s, p, e. For the
				// example above it is 1, so π/2 is kept. With e = (0,−1) it is −1, and the result
				// becomes 2π − π/2 = 3π/2.
				dY = px * (sy - ey);

				fX = sx * (ey - py);

				fPointdistance1 = ex * (py - sy);

				ptvalue = dY + fX + fPointdistance1;


				if (ptvalue < 0)
				{
					dResultvalue = PI_MUL_2 - dResultvalue;
				}

				return dResultvalue;
			}
			#endregion
		}

		/// <summary>
		/// Picks which neighbour rule GetOffset applies: Start, Mid or End.
		/// </summary>
		enum PointPositionType
		{
			Start,
			Mid,
			End
		}
	}
}
