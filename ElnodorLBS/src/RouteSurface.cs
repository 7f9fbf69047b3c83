/*
 * Holds per-route jagged arrays of vertices and draw indexes plus an IsReady flag.
 */
using System;
using System.Windows;

using Elnodor.WindowsPhone.Draw;

using Elnodor.WindowsPhone;

namespace Elnodor.LBS
{
    public class RouteSurface
    {
        public VertexPosition[][] Roads;
        public VertexPosition[][] Figures;

        public Int16[][] DrawIndexes;

        public Boolean IsReady;

        /// <summary>
        /// Allocates one null inner-array slot per route and resets IsReady to false.
        /// </summary>
        public void InitializeRoute(Int32 RouteCount)
        {
            Roads = new VertexPosition[RouteCount][];
            Figures = new VertexPosition[RouteCount][];
            DrawIndexes = new Int16[RouteCount][];

            IsReady = false;
        }
    }
}
