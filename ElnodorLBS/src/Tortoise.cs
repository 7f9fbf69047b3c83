/*
 * Moves a marker along a screen polyline by a fixed step on each Move call, restarting after it
 * passes the end, and scales its travelled distance by the ratio of the previous to the new map
 * scale when the points are updated.
 */
using System.Collections.Generic;

using Microsoft.Xna.Framework;


using Elnodor.WindowsPhone;


namespace Elnodor.LBS
{
    public class Tortoise
    {
        private float m_fDistance;

        private float m_fSumDistance;

        private float[] m_aDisInfo;

        private float m_fSpeed;    // px/frame

        private Screen m_screen;

        private IList<Vector2> m_lstScreenPoint;

        private double m_dLastMapScale = 1.0;

        public Tortoise(float speed, Screen screen)
        {
            m_fSpeed = speed;
            m_screen = screen;
        }

        public Vector2 Position2D { get; private set; }

        /// <summary>
        /// The reset comes before the step. With length 100 and speed 30, distances run 30, 60, 90,
        /// 120 (drawn at 20 after the modulo in GetScreen2DPosition), then 30 again.
        /// </summary>
        public void Move()
        {
            if (m_fDistance > m_fSumDistance)
            {
                m_fDistance = 0;
            }
            m_fDistance += m_fSpeed;

            if (m_aDisInfo != null && m_lstScreenPoint != null)
            {
                this.Position2D = RouteHelper.GetScreen2DPosition(this.m_lstScreenPoint, this.m_aDisInfo, this.m_fDistance, this.m_fSumDistance, this.m_screen);
            }
        }

        public void UpdateScreenPoints(IList<Vector2> lstScreenPoint)
        {
            this.m_lstScreenPoint = lstScreenPoint;
            m_fSumDistance = RouteHelper.GetPolylineDisInfo(this.m_lstScreenPoint, out this.m_aDisInfo);
            // Example: a previous scale of 2 and a new scale of 4 turn a distance of 40 into 20.
            this.m_fDistance *= (float)(this.m_dLastMapScale / this.m_screen.MapScale);
            this.m_dLastMapScale = this.m_screen.MapScale;
        }

        /// <summary>
        /// Calling this before the first UpdateScreenPoints makes that first rescale ratio 1.
        /// </summary>
        public void InitializeMapScale()
        {
            this.m_dLastMapScale = this.m_screen.MapScale;
        }
    }
}
