using System;
using Microsoft.Xna.Framework;
#if WINDOWS_PHONE
using Elnodor.WindowsPhone.Draw;
#else
using Elnodor.Draw;
#endif
using Elnodor.WindowsPhone;
using Microsoft.Xna.Framework.Graphics;

namespace Elnodor.LBS.View
{
    public class RailwayDataBase : ViewLayerDataBase
    {
        private const int EXTEND_DIS = 10;

        public VertexPosition[] Points;
        public short[] DrawIndex;

        //For WideRailway
        public float[] Distances;
        public VertexPositionTexture[] WideRailwayPoints;
        public short[] WideRailwayDrawIndex;
        public Vector2[] Offsets;
        private double m_dRailWayWidth = 1;
        public RailwayDataBase(TeleLayerType layerType, int shapeCount, ViewData data)
            : base(layerType, shapeCount, data)
        {
        }
        public void InitializeRailwayShape(int count, int shapeCount)
        {
            IsFresh = true;
            Points= new VertexPosition[count];

            int drawIndexCount = (count - shapeCount) * 2;
            if (drawIndexCount > 0)
            {
                DrawIndex = new short[drawIndexCount];
            }
            Distances = new float[count];
        }

        public virtual void MakeWideRailway(int[] countArray)
        {
            Offsets = new Vector2[Points.Length];
            int pointsCount = 2 * Points.Length;
            WideRailwayPoints = new VertexPositionTexture[pointsCount];
            WideRailwayDrawIndex = new short[DrawIndex.Length * 3];
            int j = 0, vertexIndex = 0, drawIndex = 0,offsetIndex=0;
            for (int i = 0; i < countArray.Length; i++)
            {
                if (countArray[i] != 0)
                {
                    Vector2 offset = WideRoadDataBase.GetOffset(j, Points, 1, WideRoadDataBase.PointPositionType.Start, EXTEND_DIS);
                    Offsets[offsetIndex++]=offset;
                    offset.X *= (float)m_dRailWayWidth;
                    offset.Y *= (float)m_dRailWayWidth;
                    WideRailwayDrawIndex[drawIndex++] = (short)vertexIndex;
                    WideRailwayPoints[vertexIndex].TextureCoordinate.Y = 0f;
                    vertexIndex++;
                    WideRailwayDrawIndex[drawIndex++] = (short)vertexIndex;
                    WideRailwayPoints[vertexIndex].TextureCoordinate.Y = 1f;
                    j++;
                    vertexIndex++;                    

                    for (int mid = 1; mid < countArray[i] - 1; mid++)
                    {
                        offset= WideRoadDataBase.GetOffset(j, Points, 1, WideRoadDataBase.PointPositionType.Mid, EXTEND_DIS);
                        Offsets[offsetIndex++]=offset;
                        offset.X *= (float)m_dRailWayWidth;
                        offset.Y *= (float)m_dRailWayWidth;

                        WideRailwayDrawIndex[drawIndex++] = (short)vertexIndex;
                        WideRailwayDrawIndex[drawIndex++] = (short)vertexIndex;
                        WideRailwayDrawIndex[drawIndex++] = (short)(vertexIndex - 1);
                        WideRailwayDrawIndex[drawIndex++] = (short)(vertexIndex + 1);
                        WideRailwayDrawIndex[drawIndex++] = (short)vertexIndex;
                        WideRailwayPoints[vertexIndex].TextureCoordinate.Y = 0f;
                        vertexIndex++;
                        WideRailwayDrawIndex[drawIndex++] = (short)vertexIndex;
                        WideRailwayPoints[vertexIndex].TextureCoordinate.Y = 1f;
                        j++;
                        vertexIndex++;                        
                    }

                    offset = WideRoadDataBase.GetOffset(j, Points, 1f, WideRoadDataBase.PointPositionType.End, EXTEND_DIS);
                    Offsets[offsetIndex++]=offset;
                    offset.X *= (float)m_dRailWayWidth;
                    offset.Y *= (float)m_dRailWayWidth;
                    WideRailwayDrawIndex[drawIndex++] = (short)vertexIndex;
                    WideRailwayDrawIndex[drawIndex++] = (short)vertexIndex;
                    WideRailwayDrawIndex[drawIndex++] = (short)(vertexIndex - 1);
                    WideRailwayPoints[vertexIndex].TextureCoordinate.Y = 0f;
                    vertexIndex++;
                    WideRailwayDrawIndex[drawIndex++] = (short)vertexIndex;
                    WideRailwayPoints[vertexIndex].TextureCoordinate.Y = 1f;
                    j++;
                    vertexIndex++;

                }
            }
        }
        public double CalculateDistance(double aX, double aY, double bX, double bY)
        {
            double dXEcart = aX - bX;
            double dYEcart = aY - bY;

            return Math.Sqrt(dXEcart * dXEcart + dYEcart * dYEcart);
        }

        public void PrepareToDraw(double width,double zoomRatio)
        {
            width *= zoomRatio;
            float halfWidth = (float)(width / 2);
            for (int i = 0; i < Offsets.Length; i++)
            {
                Vector2 offset = Offsets[i];
                offset.X = offset.X * halfWidth;
                offset.Y = offset.Y * halfWidth;
                float ratio = (float)(Distances[i] / zoomRatio / 16);
                
                int index0 = i * 2;
                WideRailwayPoints[index0].Position.X = Points[i].Position.X + offset.X;
                WideRailwayPoints[index0].Position.Y = Points[i].Position.Y + offset.Y;
                WideRailwayPoints[index0].TextureCoordinate.X = ratio;

                int index1 = index0 + 1;
                WideRailwayPoints[index1].Position.X = Points[i].Position.X - offset.X;
                WideRailwayPoints[index1].Position.Y = Points[i].Position.Y - offset.Y;
                WideRailwayPoints[index1].TextureCoordinate.X = ratio;
            }

            IsFresh = false;
        }
        public override void Dispose()
        {
        }
    }
}
