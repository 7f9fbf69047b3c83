/*
 * Expands road center lines into two-sided outlines for drawing wide roads. InitializeRoadShape
 * sizes Points, DrawIndex and the cusp arrays. Once Points holds every road's points back to back,
 * MakeWideRoad computes one unscaled offset per point and an index list. PrepareToDraw then scales
 * those offsets by half the zoomed line and border widths into WideRoadPoints and FigurePoints.
 * Center point i becomes vertices 2i and 2i+1, one on each side, so PrepareToDraw can rerun at a
 * new zoom without rebuilding the indices.
 */
#region Using Directives

using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using Elnodor.WindowsPhone.Draw;

#endregion Using Directives

namespace Elnodor.LBS.View
{
	public class WideRoadDataBase:ViewLayerDataBase
	{
		/// <summary>
		/// Chooses which neighbors GetOffset reads: Start uses the next point, End the previous
		/// one, and Mid both.
		/// </summary>
		public enum PointPositionType
		{
			Start = 0,
			Mid,
			End
		}
		
		#region Fields
		private const int EXTEND_DIS = 10;
		private const float PI_OVER_2 = (float)(Math.PI / 2);
		private const float PI_MUL_2 = (float)(Math.PI * 2);

		public VertexPosition[] Points;
		public short[] DrawIndex;
		public VertexPosition[] WideRoadPoints;
		public short[] WideRoadDrawIndex;
		public VertexPosition[] FigurePoints;
		public Vector2[] Offsets;
		public int[] CuspIndex;
		public double BorderWidth;
		public double LineWidth;
		public bool[] HiddenInfo;
		public bool[] CoveredInfo;

		#endregion

		#region Constructor

		public WideRoadDataBase(TeleLayerType layerType, int shapeCount, ViewData data)
			:base(layerType,shapeCount,data)
		{
			
		}

		#endregion Constructor

		#region Public Methods
		public void InitializeRoadShape(int count, int shapeCount)
		{
			IsFresh = true;
			Points = new VertexPosition[count];
			// Consecutive points form count minus shapeCount segments, with two indices each.
			// Example: roads of 3 and 2 points give (5 - 2) * 2 = 6. When the result is zero or
			// less, DrawIndex keeps its previous value.
			int indexCount = (count - shapeCount) * 2;
			if (indexCount > 0)
			{
				DrawIndex = new short[indexCount];
			}

			// Two cusp slots per shape. CoveredInfo here, and HiddenInfo in MakeWideRoad, are
			// sized to match.
			CuspIndex = new int[shapeCount * 2];
			CoveredInfo = new bool[CuspIndex.Length];
		}

		public virtual void MakeWideRoad(int[] countArray)
		{
			int radii = 1;

			Offsets = new Vector2[Points.Length];

			// Two outline vertices per center point, and six indices per segment, which is three
			// times DrawIndex's two.
			int pointCount = 2 * Points.Length;
			WideRoadPoints = new VertexPosition[pointCount];
			WideRoadDrawIndex = new short[DrawIndex.Length * 3];
			FigurePoints = new VertexPosition[pointCount];

			int start = 0;
		
			int index = 0;
			int j = 0;
			int k = 0;
			Vector2 offset;
			// Indices form a triangle list of quads between neighboring cross-sections. One road
			// of 3 points gives 0,1,2 2,1,3 2,3,4 4,3,5. A road of n points, with n of at least 2,
			// emits 2 + 6(n - 2) + 4 = 6(n - 1) indices.
			for (int roadIndex = 0; roadIndex < countArray.Length; roadIndex++)
			{
				if (countArray[roadIndex] == 0) continue;
				offset = GetOffset(start, Points, radii,PointPositionType.Start,EXTEND_DIS);
				Offsets[k++] = offset;
				offset.X = offset.X * radii;
				offset.Y = offset.Y * radii;
				WideRoadDrawIndex[j++] = (short)index;
				index++;
				WideRoadDrawIndex[j++] = (short)index;
				start++;
				index++;

				for (int shapeGridCount = 1; shapeGridCount < countArray[roadIndex] - 1; shapeGridCount++)
				{
					offset = GetOffset(start, Points, radii, PointPositionType.Mid, EXTEND_DIS);
					Offsets[k++] = offset;
					offset.X = offset.X * radii;
					offset.Y = offset.Y * radii;
					WideRoadDrawIndex[j++] = (short)index;
					WideRoadDrawIndex[j++] = (short)index;
					WideRoadDrawIndex[j++] = (short)(index-1);
					WideRoadDrawIndex[j++] = (short)(index+1);
					WideRoadDrawIndex[j++] = (short)index;
					index++;
					WideRoadDrawIndex[j++] = (short)index;
					start++;
					index++;
				}

				offset = GetOffset(start, Points, radii, PointPositionType.End, EXTEND_DIS);
				Offsets[k++] = offset;
				offset.X = offset.X * radii;
				offset.Y = offset.Y * radii;
				WideRoadDrawIndex[j++] = (short)index;
				WideRoadDrawIndex[j++] = (short)index;
				WideRoadDrawIndex[j++] = (short)( index - 1);

				index++;
				WideRoadDrawIndex[j++] = (short)index;
				start++;
				index++;
			}

			NeedUpdate = true;
			HiddenInfo = new bool[CuspIndex.Length];
		}

		public void PrepareToDraw(double lineWidth,double borderWidth,double zoomRatio)
		{
			lineWidth = lineWidth * zoomRatio;
			borderWidth =borderWidth * zoomRatio;

			BorderWidth =  borderWidth ;
			LineWidth = lineWidth;

			// Example: lineWidth 4 and zoomRatio 2 give LineWidth 8 and radii 4. A stored offset
			// (0,-1) at center (10,0) then puts vertex 2i at (10,-4) and vertex 2i+1 at (10,4).
			float radii = (float)(lineWidth/2);
			float radii2 = (float)(borderWidth/2);

			Vector2 offset,offset2;
			for (int i = 0; i < Offsets.Length; i++)
			{
				offset = Offsets[i];
				offset.X = offset.X * radii;
				offset.Y = offset.Y * radii;

				offset2 = Offsets[i];
				offset2.X = offset2.X * radii2;
				offset2.Y = offset2.Y * radii2;

				int index = i * 2;
				// Only X and Y are written; Z stays 0 from allocation.
				WideRoadPoints[index].Position.X = Points[i].Position.X + offset.X;
				WideRoadPoints[index].Position.Y = Points[i].Position.Y + offset.Y;
				FigurePoints[index].Position.X = Points[i].Position.X + offset2.X;
				FigurePoints[index].Position.Y = Points[i].Position.Y + offset2.Y;


				++index;
				WideRoadPoints[index].Position.X = Points[i].Position.X - offset.X;
				WideRoadPoints[index].Position.Y = Points[i].Position.Y - offset.Y;
				FigurePoints[index].Position.X = Points[i].Position.X - offset2.X;
				FigurePoints[index].Position.Y = Points[i].Position.Y - offset2.Y;
			}

			IsFresh = false;
		}

		/// <summary>
		/// Start and End offsets have length fRadii and are perpendicular to the first or last
		/// segment. A Mid offset takes its direction from half the corner angle measured against
		/// the +x reference. Its length is fRadii / |sin(half angle)|, capped at the shorter
		/// neighboring segment. On a straight run along +x, all three types give (0,-1). Coincident
		/// neighbor points produce a NaN angle and leave the offset at (0,0).
		/// </summary>
		public static Vector2 GetOffset(int iIndex, VertexPosition[] lstPoint, float fRadii, PointPositionType type,int extendDis)
		{
			Vector2 offset = new Vector2();

			double vectorAngle = 0;

			if (type == PointPositionType.Start)
			{
				VertexPosition sPoints = lstPoint[iIndex];
				VertexPosition ePoints = lstPoint[iIndex + 1];
				Vector2 extend = new Vector2(ePoints.Position.X + extendDis,ePoints.Position.Y);

				vectorAngle = CalcVectorAngle(extend.X, extend.Y,
										 ePoints.Position.X, ePoints.Position.Y,
										 sPoints.Position.X, sPoints.Position.Y) + PI_OVER_2;
			}
			else if (type == PointPositionType.End)
			{
				VertexPosition endPoints = lstPoint[iIndex];
				VertexPosition startPoints = lstPoint[iIndex - 1];
				Vector2 extend = new Vector2(startPoints.Position.X + extendDis,startPoints.Position.Y);

				vectorAngle = CalcVectorAngle(extend.X, extend.Y,
										 startPoints.Position.X, startPoints.Position.Y,
										 endPoints.Position.X, endPoints.Position.Y) - PI_OVER_2;
			}
			else
			{
				VertexPosition a1 = lstPoint[iIndex - 1];
				VertexPosition mid = lstPoint[iIndex];
				VertexPosition a2 = lstPoint[iIndex + 1];

				double minDistance = CalculateMinDistance(a1.Position.X, a1.Position.Y, mid.Position.X, mid.Position.Y,
										  a2.Position.X, a2.Position.Y);
				double angle = CalcVectorAngle(a1.Position.X, a1.Position.Y,
										  mid.Position.X, mid.Position.Y,
										  a2.Position.X, a2.Position.Y)/2;

				// a2 is a copy of the struct, so it can be reused as the +x reference point
				// without changing lstPoint.
				a2.Position.X = mid.Position.X + extendDis;
				a2.Position.Y = mid.Position.Y;

				double vectorAngle2 = CalcVectorAngle(a1.Position.X, a1.Position.Y,
										  mid.Position.X, mid.Position.Y,
										  a2.Position.X, a2.Position.Y);

				vectorAngle = angle - vectorAngle2;
				// A 90-degree corner has half angle pi/4, giving a length of about 1.414 times
				// fRadii. A straight run has half angle pi/2, giving a length of fRadii.
				// MakeWideRoad passes fRadii 1, so the cap compares the unscaled length against
				// the segment length.
				float newDistance = (float)(fRadii / Math.Abs(Math.Sin(angle)));
				if (newDistance > minDistance)
				{
					fRadii = (float)minDistance;
				}
				else
				{
					fRadii = newDistance;
				}
			}

			
			if (!double.IsNaN(vectorAngle))
			{
				offset.X = (float)(fRadii * Math.Cos(vectorAngle));
				offset.Y = (float)(fRadii * Math.Sin(vectorAngle));
			}

			return offset;
		}
		/// <summary>
		/// Angle at p from p-&gt;s to p-&gt;e, found with the law of cosines in 0..pi and mirrored
		/// to 2pi minus the angle when the cross product is negative. Example: s(1,0), p(0,0),
		/// e(0,1) gives pi/2. Values are clamped to -1..1 before Acos. When the distance guard
		/// fails, the result stays 0.
		/// </summary>
		public static double CalcVectorAngle(double sx, double sy, double px, double py, double ex, double ey)
		{
			double dAngle = 0;
			double dX, dY;
			dX = sx - px;
			dY = sy - py;
			double d1 = Math.Sqrt(dX * dX + dY * dY);

			dX = ex - px;
			dY = ey - py;
			double d2 = Math.Sqrt(dX * dX + dY * dY);

			dX = ex - sx;
			dY = ey - sy;
			double d3 = Math.Sqrt(dX * dX + dY * dY);
			// When s equals p, d1 is 0 while e lies elsewhere. The guard still passes, the ratio
			// is 0/0, and NaN comes back, which GetOffset checks for.
			if ((d1 != 0 || d2 != 0) && ((d1 != 0 && d3 !=0) || (d2 != 0 && d3 != 0)))
			{
				dAngle = (d1 * d1 + d2 * d2 - d3 * d3) / (2 * d1 * d2);
				dAngle = Math.Acos(dAngle < -1 ? -1 : (dAngle > 1 ? 1 : dAngle));
			}

			double cross = 0;
			// This is the z component of (s - p) x (e - p). A negative value moves the angle into
			// the range pi to 2pi.
			cross = px * (sy - ey) + sx * (ey - py)+ ex * (py - sy);
			if (cross < 0)
			{
				dAngle = PI_MUL_2 - dAngle;
			}

			return dAngle;
		}

		/// <summary>
		/// Example: a (0,0), b (3,4) and c (3,10) give distances 5 and 6, so 5 is returned.
		/// </summary>
		public static double CalculateMinDistance(double aX, double aY, double bX, double bY, double cX, double cY)
		{
			double dX, dY;
			dX = aX - bX;
			dY = aY - bY;
			double dDistanceA = Math.Sqrt(dX * dX + dY * dY);

			dX = cX - bX;
			dY = cY - bY;
			double dDistanceC = Math.Sqrt(dX * dX + dY * dY);

			return dDistanceA > dDistanceC ? dDistanceC : dDistanceA;

		}

		public override void Dispose()
		{
		}

		#endregion Public Methods
	}
}
